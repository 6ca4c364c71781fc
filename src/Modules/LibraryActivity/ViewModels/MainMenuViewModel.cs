using System.Collections.Generic;
using System.ComponentModel;
using Belnetor.Framework;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.WpfClient;
using Belnetor.Viewer.Activities;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Belnetor.Framework.Common;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Framework.WpfClient.Modules.ChartSize;
using Belnetor.Framework.WpfClient.Utilities;
using System.Collections.Specialized;
using System.Windows;
using Belnetor.Framework.WpfClient.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
    /// <summary>
    /// View model for the main menu in this activity.
    /// </summary>
    public sealed class MainMenuViewModel : MainMenuViewModelBase<IView<MainMenuViewModel>>
    {
        private readonly IMostRecentlyUsedStyleSheetService m_styleSheetService;
        private readonly IRecentFilesService m_recentFiles;
        private bool m_isChart;
        private List<UIElement> m_styleSheetMenuItems;
        private AnalysisViewModelCapabilities m_viewModelCapabilities;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainMenuViewModel" /> class.
        /// </summary>
        public MainMenuViewModel(
            IView<MainMenuViewModel> view,
            IResolver resolver,
            IMainViewProperties mainViewProperties,
            IDocumentCollection documents,
            IMostRecentlyUsedStyleSheetService styleSheetService,
            IChartSizeState chartSizeState,
            IRecentFilesService recentFiles)
            : base(view, resolver, mainViewProperties)
        {
            m_styleSheetService = styleSheetService;
            ChartSizeState = chartSizeState;
            m_recentFiles = recentFiles;
            Documents = documents;

            // The document active at construction is hooked here, because the collection handler
            // only reacts to later ActiveDocument changes.
            if (ActiveDocument is DataDocumentBase dataDocument)
            {
                // The property name string must match ManuscriptView's property. The weak manager
                // keeps the view from holding this menu alive.
                PropertyChangedEventManager.AddHandler(dataDocument.ManuscriptView, (_, __) => RefreshCurrentPresentationState(), "ActivePresentationViewModel");
                RefreshCurrentPresentationState();
            }

            Documents.PropertyChanged += HandleDocumentCollectionPropertyChanged;
            
            // If StyleSheets does not raise collection changes, the cached menu items are never
            // rebuilt.
            if(styleSheetService.StyleSheets is INotifyCollectionChanged notifyCollectionChanged)
                notifyCollectionChanged.CollectionChanged += HandleStyleSheetsChanged;

            // The model is assigned after the subscriptions and the first refresh, so the view
            // sees initialized state.
            view.Model = this;
        }

        private void HandleStyleSheetsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Dropping the cache forces the next read to rebuild. The notification makes bindings
            // re-read it.
            m_styleSheetMenuItems = null;
            OnPropertyChanged(nameof(StyleSheetMenuItems));
        }

        /// <summary>
        /// The most recently used files by the user
        /// </summary>
        public IEnumerable<ValueDescription<PinnableMri>> RecentFiles => m_recentFiles.RecentFiles;

        /// <summary>
        /// The documents being managed in this activity
        /// </summary>
        public IDocumentCollection Documents { get; }

        /// <summary>
        /// Gets the style sheet menu items.
        /// </summary>
        public IEnumerable<UIElement> StyleSheetMenuItems
        {
            get
            {
                // The cached list is reused until the style sheets change.
                if (m_styleSheetMenuItems != null)
                    return m_styleSheetMenuItems;

                var menuItems = m_styleSheetService.StyleSheets
                    .Select(item =>
                    {
                        // DataContext is the style sheet entry, so the tooltip binding "Data"
                        // resolves against it.
                        var menuItem = new MenuItem
                        {
                            DataContext = item,
                            Header = item.Description,
                            CommandParameter = item.Value,
                            Command = CommonCommands.ApplyStyleSheet
                        };
                        menuItem.SetBinding(FrameworkElement.ToolTipProperty, new Binding("Data"));
                        return menuItem;
                    })
                    .Cast<UIElement>()
                    .ToList();

                // The fixed entries are always appended. With no style sheets, the menu is just
                // the separator and these two items.
                menuItems.Add(new Separator());
                // The underscore marks the access key in a WPF menu header.
                menuItems.Add(new MenuItem {Header = "_Select chart style sheet...", Command = CommonCommands.SelectStyleSheet});
                menuItems.Add(new MenuItem {Header = "_Open in style sheet editor", Command = CommonCommands.OpenAsStyleSheet});

                m_styleSheetMenuItems = menuItems;
                return m_styleSheetMenuItems;
            }
        }

        /// <summary>
        /// Gets the chart size state which is an abstraction layer for the main window size
        /// when in chart maximized mode.
        /// </summary>
        public IChartSizeState ChartSizeState { get; }

        /// <summary>
        /// Gets a value indicating whether the active document represents a chart.
        /// </summary>
        public bool IsChart
        {
            get => m_isChart;
            private set => UpdateProperty(ref m_isChart, value);
        }

        /// <summary>
        /// <value>
        /// <c>true</c> if this document can support edit expression; otherwise, <c>false</c>.
        /// </value>
        /// </summary>
        public bool SupportsEditExpression => m_viewModelCapabilities.HasFlag(AnalysisViewModelCapabilities.EditExpression);

        /// <summary>
        /// <value>
        /// <c>true</c> if this document can support style sheet; otherwise, <c>false</c>.
        /// </value>
        /// </summary>
        public bool SupportsStyleSheet => m_viewModelCapabilities.HasFlag(AnalysisViewModelCapabilities.StyleSheet);

        /// <summary>
        /// Gets the active document.
        /// </summary>
        private IDocument ActiveDocument => Documents.ActiveDocument;

        private void HandleDocumentCollectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IDocumentCollection.ActiveDocument))
                return;

            // Only data documents have a manuscript view whose active presentation can change. The
            // handler is removed first, so a document activated again has it once.
            if (ActiveDocument is DataDocumentBase document)
            {
                PropertyChangedEventManager.RemoveHandler(document.ManuscriptView, HandleActivePresentationChanged, "ActivePresentationViewModel");
                PropertyChangedEventManager.AddHandler(document.ManuscriptView, HandleActivePresentationChanged, "ActivePresentationViewModel");
            }

            // Refreshed in every case. A null or non-data active document gives IsChart false and
            // no capabilities.
            RefreshCurrentPresentationState();
        }

        private void HandleActivePresentationChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshCurrentPresentationState();
        }

        private void RefreshCurrentPresentationState()
        {
            // Null when the active document is not a DataDocumentBase. The cast in the argument
            // runs only after the null-conditional has passed.
            var analysis = (ActiveDocument as DataDocumentBase)?.ManuscriptView.GetAnalysisInformation(((DataDocumentBase)ActiveDocument).ManuscriptData.PrimaryAnalysisId);

            // Only an analysis with presentation output counts as a chart.
            IsChart = analysis != null && analysis.OutputCapabilities.HasFlag(OutputCapabilities.Presentation);
            // The capability properties are computed from this field, so their changes are raised
            // by hand.
            m_viewModelCapabilities = LookupCurrentViewModelCapabilities();

            OnPropertyChanged(nameof(SupportsStyleSheet));
            OnPropertyChanged(nameof(SupportsEditExpression));
        }

        private AnalysisViewModelCapabilities LookupCurrentViewModelCapabilities()
        {
            // The result is None when there is no active presentation view model or it is not an
            // IAnalysisViewModel.
            if ((ActiveDocument as DataDocumentBase)?.ManuscriptView.ActivePresentationViewModel is IAnalysisViewModel viewModel)
                return viewModel.Capabilities;

            return AnalysisViewModelCapabilities.None;
        }
    }
}
