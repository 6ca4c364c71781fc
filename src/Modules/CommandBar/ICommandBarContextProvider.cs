namespace Belnetor.Viewer.Modules.CommandBar
{
    /// <summary>
    /// Provides the command bar context currently shown, if any.
    /// </summary>
    public interface ICommandBarContextProvider
    {
        ICommandBarContext CommandBarContext { get; }
    }
}
