// Stand-in for the framework's Belnetor.Framework.WpfClient.ViewModels namespace; not the real code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Infrastructure;

namespace Belnetor.Framework.WpfClient.ViewModels
{
    public abstract class ViewModelBase : PropertyChangedBase
    {
    }

    public abstract class ViewModel<TView> : ViewModelBase
        where TView : class
    {
        protected ViewModel(TView view)
        {
            View = view;
        }

        public TView View { get; }
    }

    public sealed class ExtendedHeader
    {
        public string IconicBrushId { get; set; }

        public string Title { get; set; }

        public string ToolTip { get; set; }
    }

    public interface IHeaderInfoProvider<out THeader>
    {
    }

    /// <summary>
    /// The header of a document tab: its name, path and state.
    /// </summary>
    public class DocumentHeaderInfo
    {
        public static readonly DocumentHeaderInfo Empty = new DocumentHeaderInfo();

        public string Name { get; private set; }

        public Mri Path { get; private set; }

        public DocumentState State { get; private set; }

        public DocumentHeaderInfo Initialize(string name, Mri path, DocumentState state)
        {
            Name = name;
            Path = path;
            State = state;
            return this;
        }
    }

    /// <summary>
    /// Settings whose properties read and write through GetValue and SetValue: a stored value, as
    /// the type of the default, else the default from the metadata. Changes are stored at once.
    /// </summary>
    public abstract class AutoSaveSettingsViewModel : ViewModelBase
    {
        private readonly ISettingsMetadata m_metadata;
        private readonly ISettingsSource m_settingsSource;

        protected AutoSaveSettingsViewModel(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource, bool autoSave)
        {
            m_metadata = metadata;
            m_settingsSource = settingsSource;
        }

        protected object GetValue([CallerMemberName] string name = null)
        {
            var defaultValue = m_metadata.GetDefault(name);
            return !m_settingsSource.TryGetValue(name, out var stored) ? defaultValue
                : defaultValue == null ? stored
                : Convert.ChangeType(stored, defaultValue.GetType(), CultureInfo.InvariantCulture);
        }

        protected void SetValue(object value, [CallerMemberName] string name = null)
        {
            if (Equals(GetValue(name), value))
            {
                return;
            }

            m_settingsSource.SetValue(name, value);
            OnPropertyChanged(name);
        }
    }

    [Flags]
    public enum OutputCapabilities
    {
        None = 0,
        Presentation = 1,
    }

    [Flags]
    public enum AnalysisViewModelCapabilities
    {
        None = 0,
        EditExpression = 1,
        StyleSheet = 2,
    }

    public interface IAnalysisViewModel
    {
        AnalysisViewModelCapabilities Capabilities { get; }
    }

    public sealed class AnalysisViewInformation
    {
        public string AnalysisName { get; set; }

        public OutputCapabilities OutputCapabilities { get; set; }
    }

    public sealed class AnalysisViewModel : ViewModelBase
    {
        private bool m_isSelected;

        public Guid AnalysisId { get; set; }

        public AnalysisViewInformation AnalysisInformation { get; set; }

        public AnalysisViewModel Parent { get; set; }

        public IList<AnalysisViewModel> Children { get; } = new List<AnalysisViewModel>();

        public bool HasError => ErrorMessage != null;

        public string ErrorMessage { get; set; }

        public bool IsSelected
        {
            get => m_isSelected;
            set => UpdateProperty(ref m_isSelected, value);
        }
    }

    public interface IManuscriptViewModel : INotifyPropertyChanged
    {
        Guid SelectedAnalysisId { get; set; }

        AnalysisViewModel AnalysisTreeRoot { get; }

        object ActivePresentationViewModel { get; }

        bool ShowPresentationPropertiesCommandBar { get; set; }

        AnalysisViewInformation GetAnalysisInformation(Guid analysisId);

        void InitializePresentation(bool keepNonMissingSelectedAnalysisId);
    }

    /// <summary>
    /// The view model of a presentation: it routes the commands added for it and gathers its
    /// command bars. The stand-in analytics engine selects no values.
    /// </summary>
    public abstract class AnalysisViewModelBase : ViewModelBase, IAnalysisViewModel, ICommandTarget, ICommandBarSource
    {
        private readonly RoutedCommandHelper m_commandHelper = new RoutedCommandHelper();

        protected AnalysisViewModelBase(ICommandBarService commandBarService)
        {
            CommandBarService = commandBarService;
        }

        public ICommandBarService CommandBarService { get; }

        public virtual AnalysisViewModelCapabilities Capabilities => AnalysisViewModelCapabilities.StyleSheet;

        public IEnumerable<object> SelectedValues { get; } = new List<object>();

        public IReadOnlyList<ICommandBar> CommandBars
        {
            get
            {
                var commandBars = new List<ICommandBar>();
                GetCommandBarsOverride(commandBars);
                return commandBars;
            }
        }

        protected virtual void GetCommandBarsOverride(IList<ICommandBar> commandBars)
        {
        }

        /// <summary>
        /// Selects the properties of the selected element; the stand-in has no elements.
        /// </summary>
        public virtual void ShowPropertiesForSelectedElement()
        {
        }

        /// <summary>
        /// Opens the expression editor; the stand-in has no editor.
        /// </summary>
        protected void ExecuteEditDynamicText(object value)
        {
        }

        protected void AddHandler(System.Windows.Input.ICommand command, Action<object> execute, Func<object, bool> canExecute = null)
        {
            m_commandHelper.AddHandler(command, execute, canExecute);
        }

        public void PreviewExecute(System.Windows.Input.ExecutedRoutedEventArgs e) => m_commandHelper.PreviewExecute(e);

        public void Execute(System.Windows.Input.ExecutedRoutedEventArgs e) => m_commandHelper.Execute(e);

        public void CanExecute(System.Windows.Input.CanExecuteRoutedEventArgs e) => m_commandHelper.CanExecute(e);
    }

    public sealed class TableViewProperties : IAnalysisViewModel
    {
        public AnalysisViewModelCapabilities Capabilities => AnalysisViewModelCapabilities.None;
    }

    public sealed class ReportViewProperties : IAnalysisViewModel
    {
        public AnalysisViewModelCapabilities Capabilities => AnalysisViewModelCapabilities.None;
    }

    public sealed class SeriesMatrixViewProperties : IAnalysisViewModel
    {
        public AnalysisViewModelCapabilities Capabilities => AnalysisViewModelCapabilities.None;
    }

    /// <summary>
    /// The dialog that edits the rules of a document.
    /// </summary>
    public sealed class EditRulesDialogViewModel : ViewModelBase
    {
    }
}
