/*
 * Declares the service that owns the viewer's activities. It tracks and switches the current
 * activity, opens links and creates new documents from a style sheet source. It also reports
 * whether the application may close and takes part in WPF routed command handling.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Belnetor.Framework.AnalyticsProperties.Stylesheet;
using Belnetor.Framework.Common;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;

namespace Belnetor.Viewer.Activities
{
    /// <summary>
    /// Keeps the activities, selects one, hands routed commands and links to them and closes them.
    /// </summary>
    public interface IActivityManager : IActivityRegister, IActiveDocumentProvider, IApplicationService
    {
        IActivity Current { get; }

        void Activate(IActivity activity);

        void Activate(int index);

        void OpenShell(IReadOnlyCollection<Mri> links);

        void InitializationDone();

        void CreateNew(AnalysisStyleSheetSource source);

        CancelResult Closing();

        void PreviewExecute(ExecutedRoutedEventArgs e);

        void Execute(ExecutedRoutedEventArgs e);

        void CanExecute(CanExecuteRoutedEventArgs e);
    }
}
