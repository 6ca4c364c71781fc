/*
 * Holds a manuscript data model that is loaded from storage, a stream or auto-recovery XML, and
 * keeps auto-recovery informed of its state. Open reads the file item and its data, loads the
 * model, selects a presentable analysis and only then calls StartAutoSave.
 * OnDocumentAutoSavePropertiesChanged does nothing until StartAutoSave has set the auto-save flag;
 * after that, each model change rebuilds the snapshot that Generate turns into XML and that
 * LoadAutoSaveXml reads back. Plain saving is not supported; ISaveDocumentCopy.Save writes a copy
 * through a freshly created document. Undo/redo, reload and create-watchlist commands are
 * registered in the constructor.
 */
using Belnetor.Framework.WpfClient.Documents;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using Unity;
using Belnetor.Framework;
using Belnetor.Framework.Analytics.Document;
using Belnetor.Framework.Analytics.Document.ManuscriptDataModel;
using Belnetor.Framework.Analytics.Properties;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Entities;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.ChartRendering;
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules.AutoRecovery;
using Belnetor.Framework.WpfClient.Modules.Sharing;
using Belnetor.Framework.WpfClient.Modules.StyleSheet;
using Belnetor.Framework.WpfClient.Modules.WatchlistActivity;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.Communication;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Framework.Common.Extensions;
using Prism.Commands;
using System.Windows;
using System.Windows.Media.Imaging;
using Belnetor.Framework.Common.Analytics;
using Belnetor.Framework.Analytics;
using Belnetor.Viewer.Modules.LibraryActivity.ViewModels;

namespace Belnetor.Viewer.Modules.LibraryActivity {
  public class LibraryDocument : DataDocumentBase, IUpdatableFileDocument, IFileDocument, IDataFileDocument, IAutoSaver, ISaveDocumentCopy, IDocumentWithFileMeta {
    #region
    /// <summary>
    /// Shared by all instances and incremented atomically in the constructor, so each document gets
    /// a distinct m_index (1 for the first one created, 2 for the next).
    /// </summary>
    private static int CreationCounter;
    public override string DocumentType {
      get { return DocumentTypeName; }
    }
    #endregion

    #region
    private readonly IAutoRecovery m_autoRecovery;
    private readonly IUndoManager m_undoManager;
    private readonly Func<ManuscriptLoadData> m_loadDataFactory;
    private Mri m_path;
    private AutoSaveSnapshot m_autoSaveSnapshot;
    private readonly int m_index;
    private FileMetadata m_fileMeta;
    /// <summary>
    /// Set only by StartAutoSave and never reset; while false, model changes produce no snapshot.
    /// </summary>
    private bool m_isAutoSaving;
    /// <summary>
    /// Parent-directory lookup for the create-watchlist check, started on the first CanExecute
    /// query and reused by later queries.
    /// </summary>
    private Task<IDirectoryItem> m_directoryTask;
    IResolver IDataFileDocument.Resolver { get { return Resolver; } }
    ManuscriptDataModel IDataFileDocument.ManuscriptData { get { return ManuscriptData; } }

    public LibraryDocument(
      IUnityContainer container,
      ManuscriptDataModel manuscriptDataModel,
      IManuscriptViewModel manuscriptViewModel,
      ICommandBarService commandBarService,
      IUsageCounter usageCounter,
      ILogger logger,
      IErrorSink errorSink,
      IStorageRepository storageRepository,
      IProgressTrackerController progressTrackerController,
      IStyleSheetController styleSheetController,
      IAutoRecovery autoRecovery,
      IUndoManager undoManager,
      IForeground foreground,
      ITemporaryFileManager temporaryFileManager,
      IShareData shareData,
      Func<ManuscriptLoadData> loadDataFactory,
      ImageGenerator imageGenerator)

      : base(container, manuscriptDataModel, manuscriptViewModel, commandBarService, usageCounter, logger, errorSink, storageRepository, progressTrackerController, styleSheetController, temporaryFileManager, shareData, imageGenerator) {
      // The document's dirty flag mirrors the model's flag, so anything that changes the model's
      // flag also rewrites IsDocumentDirty.
      manuscriptDataModel.IsManuscriptDirtyChanged += (o, e) => IsDocumentDirty = ManuscriptData.IsManuscriptDirty;
      manuscriptDataModel.ManuscriptDataChanged += (o, e) => OnDocumentAutoSavePropertiesChanged();

      m_autoRecovery = autoRecovery;
      m_undoManager = undoManager;
      m_loadDataFactory = loadDataFactory;

      AddHandler(ApplicationCommands.Undo, ExecuteUndo, CanExecuteUndo);
      AddHandler(ApplicationCommands.Redo, ExecuteRedo, CanExecuteRedo);
      AddHandler(CommonCommands.CreateWatchlist, ExecuteCreateWatchlist, CanExecuteCreateWatchlist);
      AddHandler(CommonCommands.ReloadDocument, ExecuteReloadDocument, CanExecuteReloadDocument);

      manuscriptViewModel.ShowPresentationPropertiesCommandBar = true;
      DocumentChangeState = new LibraryDocumentChangeState(foreground, storageRepository, this, usageCounter, errorSink);

      DismissDocumentUpdateWarning = new DelegateCommand(() => { DocumentChangeState.Dismiss(); });

      m_index = Interlocked.Increment(ref CreationCounter);
    }

    #endregion

    #region IDataFileDocument

    public const string DocumentTypeName = "LibraryDocument";

    public WpfDocumentChangeState DocumentChangeState { get; }
    public ICommand DismissDocumentUpdateWarning { get; }

    public bool HasSource {
      get { return Path != null; }
    }

    public FileMetadata FileMeta {
      get { return m_fileMeta; }
      private set { UpdateProperty(ref m_fileMeta, value); }
    }

    protected override void Dispose(bool disposing) {
      m_autoRecovery.DocumentClosed(this);

      base.Dispose(disposing);
    }

    public Mri Path {
      get { return m_path; }
      private set {
        // When UpdateProperty reports no change, Name and the model's DocumentName are left as
        // they are.
        if (!UpdateProperty(ref m_path, value))
          return;

        // A null path makes Name null but leaves ManuscriptData.DocumentName at its previous
        // value.
        Name = m_path?.FileNameWithoutExtension;
        if (Name != null)
          ManuscriptData.DocumentName = Name;
      }
    }

    public void RefreshThumbnail() {
      // Without a presentable analysis, the method returns before touching metadata or notifying
      // auto-save.
      if (!ManuscriptData.TryFindBestPresentationAnalysisId(out var id, out var information))
        return;

      try {
        BitmapSource bitmap = CreateThumbnail(id, information, out var presentationViewModel);

        byte[] thumbnailByteArray = null;
        // A null bitmap leaves the thumbnail bytes null, which clears any earlier thumbnail in the
        // metadata.
        if (bitmap != null) {
          using (var stream = new MemoryStream()) {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            encoder.Save(stream);

            thumbnailByteArray = stream.ToArray();
          }
        }

        // With no metadata yet, a record is built that carries only the thumbnail and the title;
        // otherwise the existing record is copied with those two fields replaced.
        if (FileMeta == null)
          FileMeta = new FileMetadata(
            default,
                default,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
                null,
            null,
            thumbnailByteArray,
            null,
            null,
            null,
            null,
            null,
            default,
            (presentationViewModel as IAnalysisViewMetadata)?.Title,
                default,
                default);
        else
          FileMeta = FileMeta with {
            Thumbnail = thumbnailByteArray,
            Title = (presentationViewModel as IAnalysisViewMetadata)?.Title
          };

      } catch (Exception e) {
        // Failures are logged and swallowed, and auto-save is still notified after them.
        Logger.LogError(e, $"Failed to refresh thumbnail for document: {Path?.ToString() ?? Name}");
      }

      OnDocumentAutoSavePropertiesChanged();
    }

    public bool IsLoadedFromPath(Mri path) {
      ArgumentNullExceptionEx.ThrowIfNull(path, nameof(path));
      if (m_path == null)
        return false;

      // When either path names a presentation and neither names a history entry, the query parts
      // are dropped before comparing, so two paths that differ only in their query count as the
      // same file.
      if ((m_path.PresentationId.HasValue || path.PresentationId.HasValue) && m_path.HistoryId == null && path.HistoryId == null) {
        return path.WithoutQuery().Equals(m_path.WithoutQuery());
      }

      return path.Equals(m_path);
    }

    public bool IsLoadedFromDirectoryOrSubDirectory(Mri directoryPath) {
      return Path != null && directoryPath.IsParentOfOrSame(Path);
    }

    protected override void OnDocumentAutoSavePropertiesChanged() {
      // Before StartAutoSave has run, changes are ignored.
      if (!m_isAutoSaving)
        return;

      // A document that has become excluded is withdrawn from recovery rather than snapshotted.
      if (ExcludeFromAutoRecovery)
        m_autoRecovery.DocumentClosed(this);
      else {
        GenerateSnapshot();
        m_autoRecovery.DocumentChanged(this, this);
      }
    }

    private bool ExcludeFromAutoRecovery {
      get {
        // && binds tighter than ||: the document is excluded when it is embedded, or when it has a
        // path, is clean and is hidden from the document list. A clean file that is shown in the
        // list is still recovered.
        return IsEmbedded || HasSource && !IsDocumentDirty && !ShowInDocumentList;
      }
    }

    public async Task Open(Mri path, CancellationToken cancellationToken) {
      // Path is stored without its query before loading, so it stays set even if the load fails;
      // the full path, query included, is passed to the loader and supplies the presentation id.
      TaskUtilities.VerifyAccess();
      Path = path.WithoutQuery() ?? throw new ArgumentNullException(nameof(path));
      State = DocumentState.Loading;
      try {
        var (data, fileItem) = await LoadDocumentAndMetadata(path, cancellationToken).ConfigureAwait(true);
        FileMeta = fileItem.Metadata;
        // If the document was disposed during the await, it returns without loading and without
        // starting auto-save. FileMeta has already been assigned by then.
        if (Disposed) {
          return;
        }

        Load(data, path.PresentationId);
        // For items flagged to always open as new, the item's title replaces the name derived from
        // the path.
        if (fileItem.AlwaysOpenAsNew) {
          Name = fileItem.Title;
          ManuscriptData.DocumentName = Name;
        }

        State = DocumentState.Loaded;
        NotifyCalculationDirtyChanged();

        DocumentChangeState.Dismiss();
      } catch (Exception e) {
        State = DocumentState.LoadingError;
        ErrorMessage = e.Message;
        // A LibraryDocumentException is swallowed after LoadingError is recorded, so auto-save
        // still starts. Any other exception propagates and skips StartAutoSave.
        if (!(e is LibraryDocumentException)) {
          throw;
        }
      }

      StartAutoSave();
    }

    private async Task<(ManuscriptLoadData ManuscriptLoadData, IFileItem FileItem)> LoadDocumentAndMetadata(Mri path, CancellationToken cancellationToken) {
      // ConfigureAwait(false) is used because this helper touches no UI state; Open resumes on the
      // UI thread through its own ConfigureAwait(true).
      var fileItem = await StorageRepository.ReadFileItem(path, cancellationToken).ConfigureAwait(false);
      var download = await fileItem.Read<ManuscriptLoadData>(CachePreference.DownloadIfExpired, cancellationToken).ConfigureAwait(false);
      return (download.Data, fileItem);
    }

    public void ReportMissingPresentation() {
      Resolver.Resolve<IMessageBoxFacade>()
              .ShowDialog("The presentation you are trying to open does no longer exist in the document.", "Presentation does not exist in document", MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    private void Load(ManuscriptLoadData data, Guid? id = null) {
      // Must run on the UI thread.
      TaskUtilities.VerifyAccess();
      
      ManuscriptData.LoadFromData(data);
      // Clearing the model's flag also clears IsDocumentDirty through the constructor's handler,
      // so freshly loaded data counts as unchanged.
      ManuscriptData.IsManuscriptDirty = false;

      // Picks the first node, in the order SelectRecursive yields them, whose output capabilities
      // include Presentation.
      var firstNode = ManuscriptData.AnalysisTreeRoot.Yield()
                                    .SelectRecursive(n => n.Children)
                                    .FirstOrDefault(n => (n.AnalysisInformation.OutputCapabilities & AnalysisOutputCapabilities.Presentation) != 0);

      if (firstNode == null) {
        // Only the error message is set here; Open still moves the state to Loaded afterwards.
        ErrorMessage = "Document contains no presentable analysis.";
        return;
      }

      // The first presentable analysis is selected before InitializePresentation, which is asked
      // to keep that selection. A requested presentation id then overrides it if the model
      // contains it; otherwise the user is warned.
      ManuscriptView.SelectedAnalysisId = firstNode.AnalysisId;
      ManuscriptView.InitializePresentation(keepNonMissingSelectedAnalysisId: true);

      if (id is { } guid) {
        if (ManuscriptData.Exists(guid))
          ManuscriptView.SelectedAnalysisId = guid;
        else
          ReportMissingPresentation();
      }
    }

    public async Task Load(Stream stream, CancellationToken cancellationToken) {
      TaskUtilities.VerifyAccess();
      ArgumentNullExceptionEx.ThrowIfNull(stream, nameof(stream));

      // The XML is parsed off the UI thread, and the await resumes on the UI thread for the model
      // update.
      var data = await LoadData(stream).ConfigureAwait(true);

      Load(data);
      // Clearing Path leaves the document without a source: HasSource becomes false, reload is
      // disabled, and Name becomes null if a path was set before.
      Path = null;
    }

    private async Task<ManuscriptLoadData> LoadData(Stream stream) {
      // Continues on the default scheduler so that XML parsing does not block the caller's thread.
      await TaskScheduler.Default;

      XDocument xml;
      using (var reader = XmlReader.Create(stream)) {
        xml = XDocument.Load(reader);
      }

      var data = m_loadDataFactory();
      data.LoadFromXml(xml.Root);
      return data;
    }

    public Task Store(Stream stream, bool resetDirty, bool catchAndReportCalculationErrors, bool? embedInHouseSeries, CancellationToken cancellationToken) {
      return Save(stream, resetDirty, catchAndReportCalculationErrors, embedInHouseSeries, cancellationToken);
    }

    public bool IsEmbedded { get; set; }

    public void BeforeSave() { }

    /// <summary>
    /// Runs calculations until they settle before copying, so the copy contains computed results.
    /// It then copies into a new LibraryDocument and saves that document. This document's path and
    /// dirty state are not changed, and the new document is disposed when the using block ends.
    /// </summary>
    async Task ISaveDocumentCopy.Save(Mri path, CancellationToken cancellationToken) {
      TaskUtilities.VerifyAccess();
      var documentFactory = Resolver.Resolve<IDocumentFactory>();

      using (var newDocument = documentFactory.Create<LibraryDocument>()) {
        var newManuscriptDataModel = newDocument.Resolver.Resolve<ManuscriptDataModel>();

        await ManuscriptData.CalculateUntilSettledAsync(null, cancellationToken).ConfigureAwait(true);
        await ManuscriptData.CopyToWithoutTemplate(newManuscriptDataModel, resetDirtyFlagForDestination: true, copyUserModifiedSeries: true, cancellationToken: cancellationToken).ConfigureAwait(true);

        await newDocument.Save(path, resetDocumentDirty: false, cancellationToken: cancellationToken).ConfigureAwait(true);
      }
    }

    public Func<IFileDocument, CancelResult> SaveRequestAction { get; set; }
    public Func<IFileDocument, CloseMode, CancelResult> CloseRequestAction { get; set; }
    public Action<IDocument> ClosedRequestAction { get; set; }

    public CancelResult Reload(bool createUndoAction, Mri newPath) {
      // Path is set first so that the reload reads from the new location.
      Path = newPath;
      return Reload(createUndoAction);
    }

    public CancelResult Reload(bool createUndoAction) {

      CancelResult ReloadNormal() {
        var cts = new CancellationTokenSource();
        Task task = Open(Path, cts.Token);
        return HandleTask(task, cts);
      }

      // Task status is read right after ShowProgressTracker returns. Cancellation and faults both
      // yield Cancel, but only faults that are not user-requested cancellations go to ErrorSink.
      // Because Open swallows LibraryDocumentException, such a failure yields Ok with the state
      // left at LoadingError.
      CancelResult HandleTask(Task task, CancellationTokenSource cts) {
        ProgressTracker.ShowProgressTracker(task, cts, "Loading document");
        if (task.IsCanceled) {
          return CancelResult.Cancel;
        }

        if (task.IsFaulted) {
          if (task.Exception.IsOperationCanceled() && cts.IsCancellationRequested) {
            return CancelResult.Cancel;
          }

          ErrorSink.ReportFileError(task.Exception);
          return CancelResult.Cancel;
        }

        UsageCounter.Increment("Viewer.LibraryDocument.Reload");
        return CancelResult.Ok;
      }

      // A document without a path has nothing to reload and reports Ok.
      if (!HasSource) {
        return CancelResult.Ok;
      }
      // With undo requested, the current analysis properties are recorded under a "Discard" group
      // before reloading. The finally block closes the group even on exceptions, passing whether
      // the reload succeeded.
      IUndoGroupUnit undoGroup = createUndoAction ? m_undoManager.CreateNewGroup("Discard") : null;
      bool isOk = false;
      try {
        if (createUndoAction) {
          var analysisPropertiesUndoUnit = new AnalysisPropertiesUndoUnit(ManuscriptData, "Discard");
          m_undoManager.Add(analysisPropertiesUndoUnit);
        }
        var result = ReloadNormal();
        isOk = result == CancelResult.Ok;
        return result;
      } finally {
        if (undoGroup != null) {
          m_undoManager.Close(undoGroup, isOk);
        }
      }
    }

    public CancelResult Save() {
      throw new NotSupportedException();
    }

    public CancelResult SaveAs() {
      throw new NotSupportedException();
    }

    public Task SaveAs(Mri path, CancellationToken cancellationToken) {
      throw new NotSupportedException();
    }

    #endregion

    /// <summary>
    /// Each command bar is wrapped in a view model bound to the manuscript view.
    /// </summary>
    protected override IReadOnlyList<ICommandBar> WrapCommandBars(IReadOnlyList<ICommandBar> commandBars) {
      return commandBars.Select(bar => new CommandBarViewModel(bar, ManuscriptView)).ToList();
    }

    public async Task LoadAutoSaveXml(XElement document) {
      TaskUtilities.VerifyAccess();

      // These four elements are required and throw if absent; Path is optional.
      Name = (string)document.ElementOrThrow(AutoSaveXmlInfo.XmlNamespace + "Name");
      IsDocumentDirty = (bool)document.ElementOrThrow(AutoSaveXmlInfo.XmlNamespace + "IsDocumentDirty");
      ShowInDocumentList = (bool)document.ElementOrThrow(AutoSaveXmlInfo.XmlNamespace + "ShowInDocumentList");
      Id = (string)document.ElementOrThrow(AutoSaveXmlInfo.XmlNamespace + "Id");

      // Captured now because loading the model changes its dirty flag, which overwrites
      // IsDocumentDirty through the constructor's handler; the captured value is written back
      // after loading.
      var isDirty = IsDocumentDirty;

      var path = (string)document.Element(AutoSaveXmlInfo.XmlNamespace + "Path");
      if (path == null || IsDocumentDirty) {
        // The document was modified after it had been last saved so we need to restore it from the snapshot
        State = DocumentState.Loading;
        try {
          var data = await LoadSnapshotData(document).ConfigureAwait(true);

          ManuscriptData.LoadFromData(data);
          ManuscriptView.InitializePresentation(keepNonMissingSelectedAnalysisId: true);

          ManuscriptData.IsManuscriptDirty = isDirty;

          if (path != null) {
            // Only a document that had a file path gets its path restored and a
            // RevertDocumentUndoUnit registered.
            Path = new Mri(path);

            m_undoManager.Add(new RevertDocumentUndoUnit(ManuscriptData, this));
          }

          State = DocumentState.Loaded;

          // Auto-save restarts only after a successful restore.
          StartAutoSave();
        } catch (Exception e) {
          State = DocumentState.LoadingError;
          ErrorMessage = e.Message;
          throw;
        }
      } else {
        // The document was not modified after it last had been saved so we can just reload it
        try {
          // Clean documents are reloaded from storage rather than from the snapshot, which matches
          // GenerateSnapshot leaving out the data for them.
          await Open(new Mri(path), CancellationToken.None).ConfigureAwait(true);
        } catch {
          // On failure the full recorded path is still assigned, so the document keeps its source.
          Path = new Mri(path);
          throw;
        }
      }
    }

    private async Task<ManuscriptLoadData> LoadSnapshotData(XElement document) {
      await TaskScheduler.Default;

      var data = m_loadDataFactory();
      // Parses the whole document element, because the manuscript snapshot was written straight
      // into that element by WriteAutoSaveXml.
      data.LoadFromXml(document);
      return data;
    }

    public override void StartAutoSave() {
      // An excluded document never sets m_isAutoSaving, so later changes are ignored even if it
      // becomes dirty.
      if (ExcludeFromAutoRecovery)
        return;

      m_isAutoSaving = true;
      GenerateSnapshot();
      m_autoRecovery.DocumentOpened(this, this);
    }

    private void GenerateSnapshot() {
      // For a temporary file, the path is left out and the data is included, since the recovered
      // document cannot be reopened from that name.
      var isNameGenerated = PathUtilities.IsTempFile(Path);
      // Data is captured when there is no path, the document is dirty or the path is temporary.
      // For example, a clean file opened from storage records only its path, and LoadAutoSaveXml
      // then takes the reopen branch.
      var isGenerated = Path == null || IsDocumentDirty || isNameGenerated;

      m_autoSaveSnapshot = new AutoSaveSnapshot {
        Name = Name,
        Id = Id,
        IsDocumentDirty = IsDocumentDirty,
        ShowInDocumentList = ShowInDocumentList,
        Tag = "library",
        Path = isNameGenerated ? null : Path?.WithoutQuery().ToString(),
        Index = m_index,
        ManuscriptDataSnapshot = isGenerated ? ManuscriptData.GenerateSnapshot() : null
      };
    }

    public XDocument Generate() {
      // Reads the snapshot from the last GenerateSnapshot call, so StartAutoSave must have run.
      // The output has the form document(Index) > library > Name, IsDocumentDirty,
      // ShowInDocumentList, Id, optional Path and manuscript data.
      var snapshot = m_autoSaveSnapshot;

      var documentElement = new XElement(AutoSaveXmlInfo.XmlNamespace + snapshot.Tag);
      documentElement.Add(new XElement(AutoSaveXmlInfo.XmlNamespace + "Name", snapshot.Name));
      documentElement.Add(new XElement(AutoSaveXmlInfo.XmlNamespace + "IsDocumentDirty", snapshot.IsDocumentDirty));
      documentElement.Add(new XElement(AutoSaveXmlInfo.XmlNamespace + "ShowInDocumentList", snapshot.ShowInDocumentList));
      documentElement.Add(new XElement(AutoSaveXmlInfo.XmlNamespace + "Id", snapshot.Id));

      if (snapshot.Path != null) {
        documentElement.Add(new XElement(AutoSaveXmlInfo.XmlNamespace + "Path", snapshot.Path));
      }

      snapshot.ManuscriptDataSnapshot?.WriteAutoSaveXml(documentElement);

      return new XDocument(
          new XElement(AutoSaveXmlInfo.XmlNamespace + "document",
              new XAttribute(AutoSaveXmlInfo.XmlNamespace + "Index", snapshot.Index),
              documentElement));
    }

    /// <summary>
    /// Holds values captured at the last change, so that Generate works from them rather than from
    /// the live document.
    /// </summary>
    private sealed class AutoSaveSnapshot {
      public string Name {
        get;
        set;
      }

      public string Id {
        get;
        set;
      }

      public bool IsDocumentDirty {
        get;
        set;
      }

      public bool ShowInDocumentList {
        get;
        set;
      }

      public string Tag {
        get;
        set;
      }

      public string Path {
        get;
        set;
      }

      public int Index {
        get;
        set;
      }

      public IAutoSaveSnapshot ManuscriptDataSnapshot {
        get;
        set;
      }
    }

    #region Redo

    private bool CanExecuteRedo(object arg) {
      return m_undoManager.HasRedoUnits;
    }

    private void ExecuteRedo(object obj) {
      // Redoes up to the first unit listed in Redoable; when the list is empty, nothing happens
      // and no usage is counted.
      var unit = m_undoManager.Redoable.FirstOrDefault();
      if (unit != null) {
        UsageCounter.Increment("Viewer.LibraryDocument.Redo");

        m_undoManager.RedoTo(unit);
      }
    }

    #endregion Redo

    #region Undo

    private bool CanExecuteUndo(object arg) {
      return m_undoManager.HasUndoUnits;
    }

    private void ExecuteUndo(object obj) {
      // Undoes up to the first unit listed in Undoable; when the list is empty, nothing happens.
      var unit = m_undoManager.Undoable.FirstOrDefault();
      if (unit != null) {
        UsageCounter.Increment("Viewer.LibraryDocument.Undo");

        m_undoManager.UndoTo(unit);
      }
    }

    #endregion Undo

    #region Reload

    private void ExecuteReloadDocument(object o) {
      // The user is asked only when there are local changes; any dialog result other than "reload"
      // aborts.
      if (IsDocumentDirty) {
        var cancel = string.Empty;
        if (Resolver.Resolve<IMessageBoxFacade>().ShowDialog(
           "Reloading the document will discard your local changes. You can get them back using the Edit|Undo command.",
           "Quanovel",
           new (string, string)[] { ("Reload", "reload"), ("Cancel", cancel), },
            "reload",
            cancel,
            TaskDialogIcon.ExclamationMark) != "reload") {
          return;
        }
      }

      // Passing true wraps the reload in an undo group, which the dialog text points the user to.
      Reload(true);
      UsageCounter.Increment("Viewer.LibraryActivity.ReloadDocument");
    }

    private bool CanExecuteReloadDocument(object o) {
      return HasSource;
    }


    #endregion Reload

    #region Create Watchlist

    /// <summary>
    /// async void because it is a command handler; a null result means no watchlist was created.
    /// </summary>
    private async void ExecuteCreateWatchlist(object o) {
      TaskUtilities.VerifyAccess();

      var watchlistFile = await Resolver.Resolve<ICreateWatchlistItemController>().ShowDialog(this).ConfigureAwait(true);
      if (watchlistFile == null) {
        return;
      }

      Resolver.Resolve<OpenWatchlistAction>().Open(watchlistFile);
    }

    private bool CanExecuteCreateWatchlist(object o) {
      // Requires a non-local path.
      if (Path == null || Path.IsLocal) {
        return false;
      }

      if (m_directoryTask == null) {
        // The parent directory is fetched once, preferring cached data even if it is expired.
        m_directoryTask = StorageRepository.GetDirectoryItem(Path.ParentPath(), CachePreference.PreferCacheEvenIfExpired);
        // The command stays disabled until the fetch finishes, so requery is forced on completion,
        // back on the UI thread, to let the UI re-evaluate CanExecute.
        m_directoryTask.ContinueWith(t => {
          CommandManager.InvalidateRequerySuggested();
        }, TaskScheduler.FromCurrentSynchronizationContext()).IgnoreExceptions(Logger);
        // Passes the fetch's faults to IgnoreExceptions with the logger; a failed fetch only keeps
        // the command disabled.
        m_directoryTask.IgnoreExceptions(Logger);
      }

      if (!m_directoryTask.IsCompleted) {
        return false;
      }

      // Enables the command only when the fetch succeeded and returned a directory with the Watch
      // capability.
      if (m_directoryTask.Status != TaskStatus.RanToCompletion || m_directoryTask.Result == null || !m_directoryTask.Result.Capabilities.HasFlag(DirectoryItemCapabilities.Watch)) {
        return false;
      }

      var series = ManuscriptData.UsedSeriesNames;
      if (series == null)
        return false;
      // At least one used series must not be in-house.
      return series.Any(s => !s.IsInHouse());
    }

    #endregion Create Watchlist
  }
}
