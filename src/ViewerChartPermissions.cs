/*
 * Chart permissions for the Viewer: IsReadOnly is always true, having no setter.
 */
using Belnetor.Framework.Browse;
using Belnetor.Framework.WpfClient.Chart;

namespace Belnetor.Viewer
{
  /// <summary>
  /// ViewerChartPermissions
  /// </summary>
  public sealed class ViewerChartPermissions : IChartPermissions
  {
    public bool IsReadOnly { get; } = true;
  }
}
