/*
 * Builds help page addresses for the viewer by filling the configured help base URL format with
 * the viewer subfolder, the client application version and a topic.
 */
using System;
using System.Globalization;
using Belnetor.Framework;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Settings;

namespace Belnetor.Viewer
{
  public sealed class ViewerHelpUriProvider : IHelpUriProvider
  {
    private const string ViewerHelpSubfolder = @"viewer";

    private readonly IApplicationInformation m_applicationInformation;

    private readonly IServerUrlConfiguration m_configuration;

    public ViewerHelpUriProvider(IApplicationInformation applicationInformation, IServerUrlConfiguration configuration)
    {
      m_applicationInformation = applicationInformation;
      m_configuration          = configuration;
    }

    public Uri ContentsUri
    {
      get { return ConstructUri("content"); }
    }

    public Uri ConstructUri(string topic)
    {
      // HelpBaseUrl serves as the format string. Argument 0 is the subfolder, 1 the version and 2
      // the topic. The invariant culture keeps the result the same under any user locale.
      return new Uri(string.Format(CultureInfo.InvariantCulture, m_configuration.HelpBaseUrl, ViewerHelpSubfolder, m_applicationInformation.ClientApplicationVersion, topic));
    }
  }
}
