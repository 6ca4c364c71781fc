// Stand-in for the framework's Belnetor.Framework.WpfClient.Settings namespace; not the real code.
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Framework.WpfClient.Settings
{
    /// <summary>
    /// The addresses of the server's pages. HelpBaseUrl is a format: {0} the application's help
    /// folder, {1} its version and {2} the topic.
    /// </summary>
    public interface IServerUrlConfiguration
    {
        string HelpBaseUrl { get; }

        string SupportUrl { get; }

        string PolicyUrl { get; }
    }

    /// <summary>
    /// The server addresses are settings; the stand-in's defaults point at this machine.
    /// </summary>
    public sealed class ServerUrlConfiguration : AutoSaveSettingsViewModel, IServerUrlConfiguration
    {
        public ServerUrlConfiguration(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }

        [Setting("http://localhost/help/{0}/{1}/{2}.html")]
        public string HelpBaseUrl => (string)GetValue();

        [Setting("http://localhost/support")]
        public string SupportUrl => (string)GetValue();

        [Setting("http://localhost/policy")]
        public string PolicyUrl => (string)GetValue();
    }
}
