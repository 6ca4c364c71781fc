// Stand-in for the framework's Belnetor.Framework.WpfClient.Controls.SeriesGridControl namespace; not the real code.
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Controls.SeriesGridControl
{
    public interface ICopySpecialSettings
    {
    }

    public sealed class CopySpecialSettings : AutoSaveSettingsViewModel, ICopySpecialSettings
    {
        public CopySpecialSettings(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }
    }
}
