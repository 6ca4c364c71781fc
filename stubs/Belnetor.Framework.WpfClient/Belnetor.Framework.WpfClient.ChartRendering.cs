// Stand-in for the framework's Belnetor.Framework.WpfClient.ChartRendering namespace; not the real code.
using System.Windows.Media.Imaging;

namespace Belnetor.Framework.WpfClient.ChartRendering
{
    /// <summary>
    /// Renders presentations to pictures; the stand-in has no renderer, so there is no picture.
    /// </summary>
    public sealed class ImageGenerator
    {
        public BitmapSource CreateImage(object presentationViewModel)
        {
            return null;
        }
    }
}
