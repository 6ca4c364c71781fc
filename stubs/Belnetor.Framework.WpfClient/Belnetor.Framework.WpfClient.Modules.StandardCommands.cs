// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.StandardCommands namespace; not the real code.
using System.Reflection;
using System.Windows;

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
    /// The About box shows the application's name and version in a message box; the settings pages
    /// and the feedback form are host dialogs that the stand-in shows none of.
    /// </summary>
    internal sealed class StandardDialogs : ISettingsController, IAboutBoxController, IFeedbackController
    {
        private readonly IApplicationInformation m_applicationInformation;

        public StandardDialogs(IApplicationInformation applicationInformation)
        {
            m_applicationInformation = applicationInformation;
        }

        public void ShowSettings()
        {
        }

        void IAboutBoxController.ShowDialog()
        {
            var name = Assembly.GetEntryAssembly().GetName().Name;
            MessageBox.Show($"{name} {m_applicationInformation.ClientApplicationVersion}", name, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        void IFeedbackController.ShowDialog()
        {
        }
    }
}
