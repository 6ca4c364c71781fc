// Stand-in for the framework's Belnetor.Framework.WpfClient.Controls.FontPickerControl namespace; not the real code.
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Controls.FontPickerControl
{
    public interface IFontFavoriteSettings
    {
    }

    public sealed class FontFavoriteSettings : AutoSaveSettingsViewModel, IFontFavoriteSettings
    {
        public FontFavoriteSettings(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }
    }
}
