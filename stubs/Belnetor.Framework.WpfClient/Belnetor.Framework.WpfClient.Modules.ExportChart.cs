// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.ExportChart namespace; not the real code.
namespace Belnetor.Framework.WpfClient.Modules.ExportChart
{
    /// <summary>
    /// Loads the default export favorites; they come with the chart renderer, which the stand-in
    /// lacks.
    /// </summary>
    public sealed class DefaultExportFavoritesLoader
    {
        public void LoadDefaults(bool overwrite)
        {
        }
    }
}
