/*
 * Fixed feature flags for the viewer. Navigator document activity and the read-only closing prompt
 * are on; document paths, default style sheets, new-series chart settings and Amplify saving are
 * off.
 */
using Belnetor.Framework.WpfClient;

namespace Belnetor.Viewer;

public class ApplicationCapabilities : IApplicationCapabilities
{
    public DocumentActivity DocumentActivity => DocumentActivity.Navigator;

    public bool UsesDocumentPaths { get; } = false;

    public bool SupportsClosingReadOnlyDocumentsPrompt => true;

    public bool SupportsDefaultStyleSheet { get; } = false;

    public bool SupportsChartSettingsForNewSeries { get; } = false;

    public bool SupportsSaveToAmplify { get; } = false;
}
