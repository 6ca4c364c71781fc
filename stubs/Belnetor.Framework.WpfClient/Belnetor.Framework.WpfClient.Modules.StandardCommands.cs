// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.StandardCommands namespace; not the real code.
namespace Belnetor.Framework.WpfClient.Modules.StandardCommands
{
    public interface ISettingsController
    {
        void ShowSettings();
    }

    public interface IAboutBoxController
    {
        void ShowDialog();
    }

    public interface IFeedbackController
    {
        void ShowDialog();
    }

    /// <summary>
    /// Dialogs are a host service: the stand-in shows none.
    /// </summary>
    internal sealed class StandardDialogs : ISettingsController, IAboutBoxController, IFeedbackController
    {
        public void ShowSettings()
        {
        }

        public void ShowDialog()
        {
        }
    }
}
