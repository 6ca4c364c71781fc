/*
 * Keeps the library activity's layout state: pane width, two collapse flags and the selected tab.
 * Each property reads and writes through the base class's GetValue/SetValue. The module registers
 * it as a container singleton with a registry key ending in LibraryActivity\ViewState.
 */
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
    public sealed class LibraryActivityViewState : AutoSaveSettingsViewModel, ILibraryActivityViewState
    {
        public LibraryActivityViewState(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource) :
            base(logger, errorSink, metadata, settingsSource, true)
        {
        }

        /// <summary>
        /// The attribute supplies the default of 160; the getter unboxes the stored object, so the
        /// stored value must be a double.
        /// </summary>
        [Setting(160d)]
        public double FileWidth
        {
            get { return (double)GetValue(); }
            set { SetValue(value); }
        }

        [Setting(false)]
        public bool IsFileTreeCollapsed
        {
            get { return (bool)GetValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Tab index, defaulting to 0; stored as int, so the getter's cast needs an int value.
        /// </summary>
        [Setting(0)]
        public int SelectedTab
        {
            get { return (int)GetValue(); }
            set { SetValue(value); }
        }

        [Setting(false)]
        public bool IsAnalysisTreeCollapsed
        {
            get { return (bool)GetValue(); }
            set { SetValue(value); }
        }
    }
}
