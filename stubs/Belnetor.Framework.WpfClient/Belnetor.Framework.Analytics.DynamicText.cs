// Stand-in for the framework's Belnetor.Framework.Analytics.DynamicText namespace; not the real code.
namespace Belnetor.Framework.Analytics.DynamicText
{
    public interface IExpressionContextData
    {
    }

    public interface IEditableDynamicTextItem
    {
        object ExpressionContext { get; }
    }

    public interface IEditableDynamicTextItemSource
    {
        IEditableDynamicTextItem EditableItem { get; }
    }
}
