/*
 * Holds the activity manager's state between starts as an auto-saving settings view model;
 * CurrentActivity is kept by the base class, read through GetValue and written through SetValue.
 */
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Activities
{
    public sealed class ActivityManagerSettings : AutoSaveSettingsViewModel, IActivityManagerState
    {
        public ActivityManagerSettings(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource) :
            base(logger, errorSink, metadata, settingsSource, true)
        {
        }

        /// <summary>
        /// A first start selects the library activity.
        /// </summary>
        [Setting("Library")]
        public string CurrentActivity
        {
            // The cast throws if the stored value is not a string; a null value passes through as
            // null.
            get { return (string)GetValue(); }
            set { SetValue(value); }
        }
    }
}
