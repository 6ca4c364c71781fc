// Stand-in for the framework's Belnetor.Framework.Analytics.Properties namespace; not the real code.
namespace Belnetor.Framework.Analytics.Properties
{
    /// <summary>
    /// What a presentation tells about itself.
    /// </summary>
    public interface IAnalysisViewMetadata
    {
        string Title { get; }
    }
}
