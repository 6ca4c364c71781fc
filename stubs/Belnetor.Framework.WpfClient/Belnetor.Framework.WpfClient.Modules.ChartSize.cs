// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.ChartSize namespace; not the real code.
namespace Belnetor.Framework.WpfClient.Modules.ChartSize
{
    /// <summary>
    /// The size of the main window while a chart is maximized.
    /// </summary>
    public interface IChartSizeState
    {
    }

    internal sealed class ChartSizeState : IChartSizeState
    {
    }
}
