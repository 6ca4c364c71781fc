/*
 * Manages the library activity: the library (.mbnd) and preview binder (.mbndp) documents in the
 * shared document collection, and the routed commands that act on them. Opening goes through Open,
 * which reuses a document already loaded from the same path or creates one through the factory,
 * starts its asynchronous load and hands the task to ReportErrors. ReportErrors reports load
 * failures to the error sink and, for library documents, adds successful loads to the recent files
 * list. Closing goes through CanClose, which may ask the user about dirty documents, and then
 * ForceCloseDocument, which reloads and hides a document that is still referenced, or else removes
 * and disposes it. For auto-save, Generate writes only the active document id, and OpenAutoSave
 * passes saved XML to the nested loader, which recreates library documents and restores that id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Belnetor.Framework;
using Belnetor.Framework.AnalyticsProperties;
using Belnetor.Framework.AnalyticsProperties.Stylesheet;
using Belnetor.Framework.Browse.Actions;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Extensions;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules.AutoRecovery;
using Belnetor.Framework.WpfClient.Modules.ClosingDocumentsDialog;
using Belnetor.Framework.WpfClient.Modules.FileStore;
using Belnetor.Framework.WpfClient.Modules.OpenDocuments.ViewModels;
using Belnetor.Framework.WpfClient.Modules.Watchlist;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Activities;
using CommunityToolkit.Mvvm.Messaging;
using Belnetor.Framework.Analytics.Document;
using Belnetor.Viewer.Modules.CommandBar;
using DocumentHeaderInfo = Belnetor.Framework.WpfClient.ViewModels.DocumentHeaderInfo;
using System.Globalization;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
	/// <summary>
	/// Acts as a document activity, a command bar context and both sides of auto-save: Generate
	/// writes its metadata and OpenAutoSave restores it.
	/// </summary>
	public sealed class LibraryActivity : DocumentActivityBase, ICommandBarContext, IAutoSaveUser, IAutoSaver
	{
		/// <summary>
		/// Compared with ordinal equality everywhere except OpenFileLinks, which ignores case; the
		/// .mbndp presentation extension is compared as a literal in each place it is used.
		/// </summary>
		private const string DocumentExtension = ".mbnd";
		private readonly IErrorSink m_errorSink;
		private readonly IUsageCounter m_usageCounter;
		private readonly IDocumentFactory m_documentFactory;
		private readonly LibraryDocumentAutoSaveLoader m_autoSaveLoader;
		private readonly IAutoRecovery m_autoRecovery;
		private readonly IActivityManager m_activityManager;
		private readonly ISendDocumentAsEmailController m_emailController;
		private readonly IClipboardAccessor m_clipboard;
		private readonly IStorageRepository m_storage;
		private readonly IClosingReadOnlyDocumentsSetting m_closingSettings;
		private readonly ILogger m_logger;
		private readonly IRecentFilesService m_recentFileService;
		private readonly IConverter m_converter;
		/// <summary>
		/// Backing store for IsAnalysisTreeCollapsed; the activity keeps no copy of that flag.
		/// </summary>
		private ILibraryActivityViewState m_state;
		private readonly IDocumentUpgrade m_documentUpgrade;
		private readonly IApplicationInformation m_applicationInformation;
		/// <summary>
		/// Passed on to each AnalysisStyleSheet that ExecuteOpenAsStyleSheet builds from analysis
		/// properties.
		/// </summary>
		private readonly Func<IDocumentStringStore> m_stringStoreFactory;

		public LibraryActivity(
			ILogger logger,
			IResolver resolver,
			IErrorSink errorSink,
			IDocumentCollection documents,
			IUsageCounter usageCounter,
			IDocumentFactory documentFactory,
			ICommandBarService commandBarService,
			IAutoRecovery autoRecovery,
			IActivityManager activityManager,
			ISendDocumentAsEmailController emailController,
			IClipboardAccessor clipboard,
			IRecentFilesService recentFileService,
			IStorageRepository storage,
			IShowHelpTopic showHelpTopic,
			IClosingReadOnlyDocumentsSetting closingSettings,
			IConverter converter,
			ILibraryActivityViewState state,
			IDocumentUpgrade documentUpgrade,
			IApplicationInformation applicationInformation,
			Func<IDocumentStringStore> stringStoreFactory)
			: base(resolver, "Library", null, documents, commandBarService)
		{
			// Assigned only here; the property is get-only.
			ItemDescription = "library";

			m_logger = logger;
			m_recentFileService = recentFileService;
			m_errorSink = errorSink;
			m_usageCounter = usageCounter;
			m_documentFactory = documentFactory;
			m_autoRecovery = autoRecovery;
			m_activityManager = activityManager;
			m_emailController = emailController;
			m_clipboard = clipboard;
			m_storage = storage;
			m_closingSettings = closingSettings;
			m_converter = converter;
			m_state = state;
			m_documentUpgrade = documentUpgrade;
			m_applicationInformation = applicationInformation;
			m_stringStoreFactory = stringStoreFactory;

			IsPrimary = true;

			// The loader shares the base class's Documents collection, so documents restored from
			// auto-save appear directly in this activity.
			m_autoSaveLoader = new LibraryDocumentAutoSaveLoader(m_documentFactory, m_errorSink, Documents);

			AddHandler(ApplicationCommands.Help, x => showHelpTopic.Show("libraryactivity"));
			AddHandler(ApplicationCommands.Open, ExecuteOpen);
			AddHandler(CommonCommands.OpenPreview, ExecuteOpenPreview);
			AddHandler(CommonCommands.CloseDocument, ExecuteClose, CanExecuteClose);
			AddHandler(CommonCommands.CloseAllDocuments, ExecuteCloseAll, CanExecuteCloseAll);
			AddHandler(CommonCommands.OpenAsStyleSheet, ExecuteOpenAsStyleSheet, CanExecuteOpenAsStyleSheet);
			AddHandler(CommonCommands.SendAsEmail, ExecuteSendAsEmail, CanExecuteSendAsEmail);
			AddHandler(CommonCommands.CopyDocumentPath, ExecuteCopyPath, CanExecuteCopyPath);
			// Both handlers fall back to the active document when no parameter is given; the
			// command is enabled only when that document has a path, which is sent through the
			// weak reference messenger in a locate event.
			AddHandler(
				CommonCommands.LocateDocumentInTree,
				x =>
				{
					var fileDocument = (x ?? ActiveDocument) as IFileDocument;
					WeakReferenceMessenger.Default.Send(new DocumentBrowserLocateInTreeEvent(fileDocument?.Path));
				},
				x =>
				{
					var fileDocument = (x ?? ActiveDocument) as IFileDocument;
					return fileDocument != null
						&& fileDocument.Path != null;
				});

			// Both handlers act on the parameter or, if it is null, the active document, and only
			// when it is an IUpdatableFileDocument.
			AddHandler(
				CommonCommands.DoDocumentChangeNotification,
				ExecuteDoDocumentChangeNotification,
				 CanExecuteDoDocumentChangeNotification);

			// Dismissal uses only the parameter, with no active-document fallback and no
			// can-execute check, so a null parameter does nothing.
			AddHandler(CommonCommands.DismissDocumentChangeNotification, ExecuteDismiss);
		}

		private void ExecuteDoDocumentChangeNotification(object o)
		{
			((o ?? ActiveDocument) as IUpdatableFileDocument)?.DocumentChangeState.Execute(); 
		}

		private bool CanExecuteDoDocumentChangeNotification(object o)
		{
			return (o ?? ActiveDocument) is IUpdatableFileDocument; 
		}

		private void ExecuteDismiss(object o)
		{
			(o as IUpdatableFileDocument)?.DocumentChangeState.DismissByUser();
		}

		/// <summary>
		/// Keeps a single preview slot. A listed document already loaded from the path is only
		/// activated; otherwise an existing preview of the matching type is reopened in place;
		/// otherwise the old preview is closed and a new preview document is opened.
		/// </summary>
		private void ExecuteOpenPreview(object parameter)
		{
			var file = parameter as Mri;
			if(file == null)
			{
				return;
			}

			// Only documents shown in the document list count here, so a hidden document that is
			// kept alive for its references is not activated by this step.
			var openExistingDoc = FileDocuments.FirstOrDefault(
				doc => doc.ShowInDocumentList && doc.IsLoadedFromPath(file));
			if(openExistingDoc != null)
			{
				Documents.ActiveDocument = openExistingDoc;
				return;
			}

			// Only the first document flagged IsPreview is reused or replaced.
			var preview = Documents.FirstOrDefault(d => d.IsPreview) as IFileDocument;
			if(preview != null)
			{
				// A preview library document is reloaded in place for another .mbnd file; errors
				// go to ReportErrors, and nothing is added to recent files.
				if(preview is LibraryDocument libraryDocument && file.FileExtension == DocumentExtension)
				{
					ReportErrors(
						libraryDocument.Open(file, CancellationToken.None),
						m_errorSink,
						() => $"Failed to open {file.FileNameWithoutExtension}",
						() => { });
					Documents.ActiveDocument = preview;
					return;
				}

				if(preview is PreviewBinderDocument previewBinder && file.FileExtension == ".mbndp")
				{
					// Don't show changed documents in preview docs. We don't want to show messages such as
					// 'MyPresentation.mbndp has changed ...'
					previewBinder.DocumentChangeState.Dismiss();
					
					ReportErrors(
						previewBinder.Open(file, CancellationToken.None),
						m_errorSink,
						() => $"Failed to open {file.FileNameWithoutExtension}",
						() => { });
					Documents.ActiveDocument = preview;
					return;
				}

				// The existing preview cannot show this file type, so its preview flag is cleared
				// and it is closed; if other documents reference it, ForceCloseDocument hides and
				// reloads it instead.
				preview.IsPreview = false;
				ForceCloseDocument(preview);
			}

			// With asPreview true the new document takes the preview slot; if some document is
			// already loaded from this path, Open returns it with its preview flag cleared.
			Documents.ActiveDocument = Open(file, CancellationToken.None, true);
		}

		/// <summary>
		/// Refresh is first routed through the base class and then broadcast as a tree refresh;
		/// CanExecute forces it to enabled whatever the base class decided.
		/// </summary>
		public override void Execute(ExecutedRoutedEventArgs e)
		{
			base.Execute(e);
			if(CommonCommands.Refresh == e.Command)
			{
				WeakReferenceMessenger.Default.Send(new RefreshEntityTrees());
			}
		}

		public override void CanExecute(CanExecuteRoutedEventArgs e)
		{
			base.CanExecute(e);
			if(CommonCommands.Refresh == e.Command)
			{
				e.CanExecute = true;
			}
		}

		/// <summary>
		/// Checks only the parameter, with no active-document fallback, the same as
		/// ExecuteCopyPath.
		/// </summary>
		private static bool CanExecuteCopyPath(object parameter)
		{
			var fileDocument = parameter as IFileDocument;
			return fileDocument != null
				&& fileDocument.Path != null;
		}

		protected override void OnIsInForegroundChanged()
		{
			base.OnIsInForegroundChanged();
			// The watchlist repository service is resolved on every change and told whether this
			// activity is now in the foreground.
			Resolver.Resolve<IWatchlistRepositoryService>().SetActive(IsInForeground);
		}

		/// <summary>
		/// The path goes onto the file-store clipboard as a copy operation with this one source.
		/// </summary>
		private void ExecuteCopyPath(object parameter)
		{
			var fileDocument = parameter as IFileDocument;
			if(fileDocument != null && fileDocument.Path != null)
			{
				var copyOperation = new CopyOperation();

				copyOperation.SourceUriList.Add(fileDocument.Path);

				FileStoreClipboardManager.SetOperation(m_clipboard, m_storage, copyOperation);
			}
		}

		/// <summary>
		/// Needs a document that can save a copy and is in the Normal state; ExecuteSendAsEmail's
		/// cast to ISaveDocumentCopy depends on this check.
		/// </summary>
		private bool CanExecuteSendAsEmail(object ignored)
		{
			return m_emailController.CanSend
				&& ActiveDocument is ISaveDocumentCopy
				&& ActiveDocument.State == DocumentState.Normal;
		}

		private void ExecuteSendAsEmail(object ignored)
		{
			var storageRepository = Resolver.Resolve<IStorageRepository>();
			// A clean file document with a source whose path resolves locally is sent as the file
			// on disk, named after the document plus .mbnd; a dirty, sourceless or non-local
			// document is sent as a saved copy instead.
			if(ActiveDocument is IFileDocument fileDocument &&
				!fileDocument.IsDocumentDirty &&
				fileDocument.HasSource &&
				storageRepository.TryResolveLocalPath(fileDocument.Path, out var localPath))
			{
				m_emailController.SendDocument(localPath, $"{fileDocument.Name}.mbnd");
				return;
			}

			m_emailController.SendDocument((ISaveDocumentCopy)ActiveDocument, DocumentExtension);
		}

		/// <summary>
		/// Enabled only for a Normal library document whose primary analysis is set, has analysis
		/// information and is one of the five chart analysis names listed below.
		/// </summary>
		private bool CanExecuteOpenAsStyleSheet(object ignored)
		{
			if(!(Documents.ActiveDocument is LibraryDocument doc))
			{
				return false;
			}

			if(doc.State != DocumentState.Normal)
			{
				return false;
			}

			var analysisId = doc.ManuscriptData.PrimaryAnalysisId;
			if(analysisId == Guid.Empty)
			{
				return false;
			}

			var analysisInformation = doc.ManuscriptData.GetAnalysisInformation(analysisId);
			if(analysisInformation == null)
			{
				return false;
			}

			var analysisName = analysisInformation.AnalysisName;
			if(analysisName == "CategoryChart" ||
				analysisName == "OrdinalScatterChart" ||
				analysisName == "TimeChart" ||
				analysisName == "ScatterChart" ||
				analysisName == "OrdinalBarChart")
			{
				return true;
			}

			return false;
		}

		private void ExecuteOpenAsStyleSheet(object ignored)
		{
			if(!(Documents.ActiveDocument is LibraryDocument doc))
			{
				return;
			}

			try
			{
				AnalysisStyleSheet styleSheet;
				string analysisName;
				// If the active presentation can build a style sheet itself, that sheet and the
				// selected analysis's name are used; otherwise the sheet is built from the primary
				// analysis's properties.
				if(doc.ManuscriptView.ActivePresentationViewModel is IStyleSheetFactory styleSheetFactory)
				{
					styleSheet = styleSheetFactory.CreateStyleSheet();
					analysisName = doc.ManuscriptView.GetAnalysisInformation(doc.ManuscriptView.SelectedAnalysisId)
						?.AnalysisName;
				}
				else
				{
					// Wraps the single primary analysis id in an array so GetAnalysisProperties
					// can be projected over it, giving exactly one properties entry.
					var analysisProperties = new[] { doc.ManuscriptData.PrimaryAnalysisId }.Select<Guid, AnalysisProperties>(
						doc.ManuscriptData.GetAnalysisProperties);

					styleSheet = new AnalysisStyleSheet(analysisProperties, m_converter, m_documentUpgrade, m_applicationInformation, m_stringStoreFactory);
					analysisName = doc.ManuscriptView.GetAnalysisInformation(doc.ManuscriptData.PrimaryAnalysisId)
						?.AnalysisName;
				}

				// The sheet is normalized before it is opened as a new activity; any exception
				// from either branch is reported to the error sink, not thrown.
				styleSheet.NormalizeProperties();
				m_activityManager.CreateNew(new AnalysisStyleSheetSource(styleSheet, analysisName));
			}
			catch(Exception exception)
			{
				m_errorSink.ReportError(exception, "Open in style sheet editor failed.");
			}
		}

		private void ExecuteClose(object obj)
		{
			// Falls back to the active document; a non-file document is ignored.
			var fileDocument = (obj ?? Documents.ActiveDocument) as IFileDocument;
			if(fileDocument == null)
			{
				return;
			}

			// The close request result is ignored; the document closes only if CanClose agrees,
			// which asks the user only when it is dirty and warnings are enabled.
			fileDocument.CloseRequestAction?.Invoke(fileDocument, CloseMode.User);

			if(!CanClose(fileDocument))
			{
				return;
			}

			ForceCloseDocument(fileDocument);
		}

		private bool CanExecuteClose(object obj)
		{
			// Enabled whenever a parameter or active document exists, even one that is not a file
			// document, in which case ExecuteClose does nothing.
			return (obj ?? Documents.ActiveDocument) != null;
		}

		private void ExecuteCloseAll(object obj)
		{
			// The parameter names documents to keep open: one document, a sequence of documents,
			// or the open-documents view models. For example, passing the current document closes
			// every other one.
			var exclude = new List<IDocument>();
			if(obj is IDocument document)
			{
				exclude.Add(document);
			}

			if(obj is IEnumerable<IDocument> documents)
			{
				exclude.AddRange(documents);
			}

			if(obj is Collection<OpenDocumentItemViewModel> opened)
			{
				exclude.AddRange(opened.Select(doc => doc.Document));
			}

			// The cast requires every remaining document to be an IFileDocument; hidden documents
			// are included, since there is no ShowInDocumentList filter.
			var toClose = Documents.Where(d => !exclude.Contains(d)).Cast<IFileDocument>().ToList();

			// One combined dialog covers all dirty documents; a cancel or null result aborts
			// before any document is closed.
			var toClosePersistent = toClose.Where(d => d.IsDocumentDirty).ToList();
			if(toClosePersistent.Any() &&
				m_closingSettings.WarnWhenClosingModifiedDocuments &&
				!Resolver.Resolve<IClosingDocumentsDialogController>()
					.ShowReadOnlyDialog(toClosePersistent.Select(GetHeaderInfo))
					.GetValueOrDefault())
			{
				return;
			}

			foreach(var fileDocument in toClose)
			{
				ForceCloseDocument(fileDocument);
			}
		}

		/// <summary>
		/// With a parameter, meaning documents to keep, at least two visible documents are needed
		/// so something is left to close; without one, any visible document is enough.
		/// </summary>
		private bool CanExecuteCloseAll(object obj)
		{
			return obj != null
				? VisibleDocuments.Count() >= 2
				: VisibleDocuments.Any();
		}

		public override IEnumerable<string> CommandBarPriority
		{
			get
			{
				// A new list in this fixed order is built on each read.
				return new List<string>
				{
					"PresentationBar", "ChartBar", "ChartSizeBar"
				};
			}
		}

		private IEnumerable<IDocument> VisibleDocuments => Documents.Where(
			d => d.ShowInDocumentList);

		protected override void OnActiveDocumentChanged()
		{
			base.OnActiveDocumentChanged();
			// Each active-document change is reported to auto-recovery, with this activity passed
			// as both the auto-save user and the saver.
			m_autoRecovery.DocumentChanged(this, this);
		}

		public override CancelResult Closing(CloseMode mode)
		{
			// Iterates over a snapshot because closing removes documents from the collection. The
			// first CloseRequestAction result other than DoNotCancel stops the loop, and documents
			// handled before that point stay closed.
			foreach(var fileDocument in FileDocuments.ToArray())
			{
				FocusHelper.TriggerFocusChange(Application.Current.MainWindow);

				fileDocument.BeforeSave();

				if(fileDocument.CloseRequestAction != null)
				{
					var result = fileDocument.CloseRequestAction(fileDocument, mode);
					if(result != CancelResult.DoNotCancel)
					{
						return result;
					}
				}
				else
				{
					// A dirty document is confirmed only on a user close; other close modes
					// force-close without asking.
					if(mode == CloseMode.User && fileDocument.IsDocumentDirty && !CanClose(fileDocument))
					{
						return CancelResult.Cancel;
					}

					ForceCloseDocument(fileDocument);
				}
			}

			return CancelResult.DoNotCancel;
		}

		/// <summary>
		/// As async void, callers continue before a reload finishes, and reload errors are logged
		/// or reported here rather than thrown to the caller.
		/// </summary>
		private async void ForceCloseDocument(IFileDocument document)
		{
			TaskUtilities.VerifyAccess();
			if(document.ReferenceCount > 0)
			{
				// There are unsaved documents that are linked from current document(s)
				// re-open document from file (will reset state and clear old changes)
				document.ShowInDocumentList = false;

				try
				{
					await document.Open(document.Path, CancellationToken.None).ConfigureAwait(true);
				}
				catch(FileNotFoundException e)
				{
					// A missing file is only logged, with no user-facing error; the document stays
					// hidden either way.
					m_logger.LogError(e, "Failed to reload document.");
				}
				catch(Exception e)
				{
					m_errorSink.ReportError(e, "Failed to reload document.");
				}

				return;
			}

			// Only unreferenced documents get here: they are removed from the collection first and
			// then disposed.
			Documents.Remove(document);
			document.Dispose();
		}

		private static DocumentHeaderInfo GetHeaderInfo(IFileDocument document)
		{
			// Resolves a header info for the document's own type from the document's resolver,
			// filled with its name, path and state for the closing dialog.
			return document.Resolver.Resolve<DocumentHeaderInfo>(document.DocumentType)
				.Initialize(document.Name, document.Path, document.State);
		}

		private bool CanClose(IFileDocument document)
		{
			// Closing is allowed without a dialog when the document is clean or warnings are off;
			// otherwise the dialog decides, and a null result counts as false.
			if(!document.IsDocumentDirty || !m_closingSettings.WarnWhenClosingModifiedDocuments)
			{
				return true;
			}

			return Resolver.Resolve<IClosingDocumentsDialogController>()
				.ShowReadOnlyDialog(GetHeaderInfo(document).Yield())
				.GetValueOrDefault();
		}

		private void ExecuteOpen(object obj)
		{
			var fsController = Resolver.Resolve<IFileStoreController>();

			string presentationExtension = ".mbndp";

			// One dialog offers both extensions; .mbnd files open in this activity, .mbndp files
			// go to the activity manager, and files with any other extension are ignored.
			var extensionList = string.Join(";", DocumentExtension, presentationExtension);

			var openFiles = fsController.ShowReadOnlyOpenDialog(
				DocumentExtension,
				new DialogFilter("Quanovel documents", extensionList));
			if(openFiles is null || !openFiles.Any())
			{
				return;
			}

			OpenFiles(
				openFiles.Where(a => a.FileExtension == DocumentExtension),
				CancellationToken.None);

			var presentationFiles = openFiles.Where(a => a.FileExtension == presentationExtension).ToList();
			if(presentationFiles.Any())
			{
				m_activityManager.Open(presentationFiles, "Presentation document");
			}
		}

		/// <summary>
		/// Claims only the links whose extension matches .mbnd, ignoring case, and returns them as
		/// handled; the task is already complete because loads continue in the background.
		/// </summary>
		public override Task<IReadOnlyCollection<Mri>> OpenFileLinks(
			IReadOnlyCollection<Mri> links,
			CancellationToken cancellationToken)
		{
			TaskUtilities.VerifyAccess();

			var libraryDocuments = links
				.Where(file => string.Equals(DocumentExtension, file.FileExtension, StringComparison.OrdinalIgnoreCase))
				.ToList();

			if(libraryDocuments.Any())
			{
				OpenFiles(libraryDocuments, cancellationToken);
			}

			return Task.FromResult<IReadOnlyCollection<Mri>>(libraryDocuments);
		}

		/// <summary>
		/// Opens each file in turn, reporting a failure and moving on; a cancellation while the
		/// token is cancelled stops at once without activating anything. The last document opened
		/// becomes active and the activity is activated.
		/// </summary>
		private void OpenFiles(IEnumerable<Mri> files, CancellationToken ct)
		{
			IDocument lastOpenedDocument = null;
			foreach(var file in files)
			{
				try
				{
					// Open returns once loading has started, so a load that fails later still
					// counts as opened; only exceptions thrown while starting reach the catch.
					lastOpenedDocument = Open(file, ct);
				}
				catch(Exception e)
				{
					if(e.IsOperationCanceled() && ct.IsCancellationRequested)
					{
						return;
					}

					m_errorSink.ReportError(e, "Failed to open '{0}'.", file);
				}
			}

			if(lastOpenedDocument == null)
			{
				return;
			}

			Documents.ActiveDocument = lastOpenedDocument;
			m_activityManager.Activate(this);
		}

		/// <summary>
		/// Reuses any document loaded from the path, hidden ones included. A hidden one is reopened
		/// and listed again; a listed library document switches to the presentation named in the
		/// link. Otherwise .mbndp files become preview binder documents and all other files become
		/// library documents.
		/// </summary>
		private IDocument Open(
			Mri file, CancellationToken cancellationToken, bool asPreview = false)
		{
			TaskUtilities.VerifyAccess();

			var existing = Documents.OfType<IFileDocument>().FirstOrDefault(
				doc => doc.IsLoadedFromPath(file));

			if(existing != null)
			{
				// Opening a file that is already loaded always takes it out of preview, even when
				// asPreview is true.
				existing.IsPreview = false;
				if(!existing.ShowInDocumentList)
				{
					ReportErrors(
						existing.Open(existing.Path, cancellationToken),
						m_errorSink,
						() => string.Format(CultureInfo.InvariantCulture, "Failed to open {0}.", file),
						() => m_recentFileService.Add(new[] { file }));
					// Listed again right away, before the reload finishes.
					existing.ShowInDocumentList = true;
				}
				else
				{
					// Bring up existing presentation if needed.
					if(existing is LibraryDocument libraryDocument)
					{
						// Only links that carry a presentation id change the selection; if the
						// manuscript has no presentation with that id, the document reports it as
						// missing.
						if(file.PresentationId is Guid presentationId)
						{
							if(libraryDocument.ManuscriptData.Exists(presentationId))
							{
								libraryDocument.ManuscriptView.SelectedAnalysisId = presentationId;
							}
							else
							{
								libraryDocument.ReportMissingPresentation();
							}
						}
					}
				}

				return existing;
			}

			if(file.FileExtension == ".mbndp")
			{
				var document = m_documentFactory.Create<PreviewBinderDocument>();
				document.IsPreview = asPreview;

				// Preview binder loads never add the file to recent files.
				ReportErrors(
					document.Open(file, cancellationToken),
					m_errorSink,
					() => string.Format(CultureInfo.InvariantCulture, "Failed to open {0}.", file),
					() => { });

				// Added to the collection as soon as its load starts, not when the load completes.
				Documents.Add(document);

				return document;
			}

			var newDoc = m_documentFactory.Create<LibraryDocument>();
			newDoc.IsPreview = asPreview;
			// This catch sees only exceptions thrown while Open is starting, since ReportErrors
			// awaits the returned task itself; such a document is disposed and never added.
			try
			{
				ReportErrors(
					newDoc.Open(file, cancellationToken),
					m_errorSink,
					() => string.Format(CultureInfo.InvariantCulture, "Failed to open {0}.", file),
					() => m_recentFileService.Add(new[] { file }));
			}
			catch(Exception)
			{
				// Dispose of document if it fails to load.
				newDoc.Dispose();
				throw;
			}

			Documents.Add(newDoc);

			return newDoc;
		}

		/// <summary>
		/// Awaits on the captured context and runs addMru only on success. A single inner exception
		/// is unwrapped from an AggregateException. LibraryDocumentException is swallowed; access,
		/// data, IO and user errors go to ReportUserError, and anything else goes to ReportError.
		/// The message is built only when a load fails.
		/// </summary>
		private static async void ReportErrors(
			Task task,
			IErrorSink errorSink,
			Func<string> errorMessage,
			Action addMru)
		{
			TaskUtilities.VerifyAccess();
			try
			{
				await task.ConfigureAwait(true);
				addMru();
			}
			catch(Exception e)
			{
				if(e is AggregateException ae)
				{
					e = ae.UnwrapIfSingle();
				}

				if(e is LibraryDocumentException)
				{
					return;
				}

				if(IsUserError(e))
				{
					errorSink.ReportUserError(e, errorMessage());
				}
				else
				{
					errorSink.ReportError(e, errorMessage());
				}
			}
		}

		private static bool IsUserError(Exception e)
		{
			// The IOException check also matches its subclasses, such as FileNotFoundException.
			return e is UnauthorizedAccessException
				|| e is InvalidDataException
				|| e is IOException
				|| e is UserErrorException;
		}

		public void OpenAutoSave(XDocument[] documents)
		{
			TaskUtilities.VerifyAccess();
			// Saved documents are loaded first, so the active id from the metadata is known before
			// it is applied below.
			m_autoSaveLoader.LoadAutoSaveDocuments(documents);
			// Counts an automatic open only when some listed document exists afterwards.
			if(Documents.Any(d => d.ShowInDocumentList))
			{
				m_usageCounter.Increment("Viewer.LibraryActivity.AutoOpen");
			}

			// The saved active document is applied only when nothing is active yet and that
			// document is listed.
			if(Documents.ActiveDocument == null)
			{
				Documents.ActiveDocument = Documents.FirstOrDefault(
					d => d.Id == m_autoSaveLoader.ActiveDocumentId && d.ShowInDocumentList);
			}
		}

		public IEnumerable<IDirtyItem> GetUnsavedItems()
		{
			// The activity itself reports no unsaved items.
			return Array.Empty<IDirtyItem>();
		}

		/// <summary>
		/// Embedded library documents and hidden documents do not count as open items.
		/// </summary>
		public bool HasOpenItems => Documents.Any(
			d => d.ShowInDocumentList && d is LibraryDocument { IsEmbedded: false });

		public IAutoRecovery GetAutoRecovery()
		{
			return m_autoRecovery;
		}

		public string ItemDescription { get; }

		/// <summary>
		/// Writes only a metadata element holding the active document id, which ReadMetaData reads
		/// back; with no active document the id element is written empty.
		/// </summary>
		public XDocument Generate()
		{
			var metadata = new XElement(AutoSaveXmlInfo.XmlNamespace + "metadata");
			metadata.Add(new XElement(AutoSaveXmlInfo.XmlNamespace + "ActiveDocumentId", Documents.ActiveDocument?.Id));
			var document = new XElement(AutoSaveXmlInfo.XmlNamespace + "document");
			document.Add(metadata);
			return new XDocument(document);
		}


		public bool IsAnalysisTreeCollapsed
		{
			get => m_state.IsAnalysisTreeCollapsed;
			set
			{
				// Events fire only when the value changes, and IsMainViewMaximized is notified
				// together with this property.
				if(IsAnalysisTreeCollapsed != value)
				{
					m_state.IsAnalysisTreeCollapsed = value;
					OnPropertyChanged(nameof(IsAnalysisTreeCollapsed));
					OnPropertyChanged("IsMainViewMaximized");
				}
			}
		}

		private IEnumerable<IFileDocument> FileDocuments => Documents.OfType<IFileDocument>();
		/// <summary>
		/// Explicit interface implementation that exposes the base class's ActiveDocument.
		/// </summary>
		IDocument IDocumentActivity.ActiveDocument => ActiveDocument;

		/// <summary>
		/// Rebuilds state from auto-save XML: each library element becomes a new library document
		/// whose load runs alongside the others, and a metadata element supplies the active
		/// document id. Each XML document is handled in its own try, so one bad entry does not stop
		/// the rest.
		/// </summary>
		private sealed class LibraryDocumentAutoSaveLoader
		{
			private readonly IDocumentFactory m_documentFactory;
			private readonly IErrorSink m_errorSink;
			private readonly IDocumentCollection m_documents;

			public LibraryDocumentAutoSaveLoader(
				IDocumentFactory documentFactory,
				IErrorSink errorSink,
				IDocumentCollection documents)
			{
				m_documentFactory = documentFactory;
				m_errorSink = errorSink;
				m_documents = documents;
			}

			public void LoadAutoSaveDocuments(IEnumerable<XDocument> documents)
			{
				TaskUtilities.VerifyAccess();

				var tasks = new List<Task>();
				// Sorted by the root's Index attribute, with a missing one treated as 0; for
				// example, indices 2, none and 1 load in the order none, 1, 2.
				foreach(var xdoc in documents.OrderBy(doc => (int?)doc.Root?.Attribute(AutoSaveXmlInfo.XmlNamespace + "Index") ?? 0))
				{
					try
					{
						var document = xdoc.ElementOrThrow(AutoSaveXmlInfo.XmlNamespace + "document");
						var libraryAutoSaveElement = document.Element(AutoSaveXmlInfo.XmlNamespace + "library");

						if(libraryAutoSaveElement != null)
						{
							// The document is added before its load finishes; the load task is
							// kept for the combined error report.
							m_documents.Add(OpenNormal(tasks, libraryAutoSaveElement));
						}
						else if(document.Element(AutoSaveXmlInfo.XmlNamespace + "metadata") is { } metaData)
						{
							ReadMetaData(metaData);
						}
						else
						{
							// An element that is neither library nor metadata is reported by the
							// catch below, and the loop goes on.
							throw new InvalidOperationException("Invalid Xml tag when loading auto save document.");
						}
					}
					catch(Exception exception)
					{
						m_errorSink.ReportError(exception);
					}
				}

				if(tasks.Count > 0)
				{
					// Runs on the default scheduler once every load has ended. Failures of
					// user-error types are collected into one user error and others are reported
					// one by one; for example, two IO failures and one other failure give one
					// ReportError and one ReportUserError listing both messages.
					Task.WhenAll(tasks).ContinueWith(
						t =>
						{
							if(t.Exception == null)
							{
								return;
							}

							var exceptions = new List<Exception>();
							foreach(var task in tasks)
							{
								if(task.IsFaulted)
								{
									// Task.Exception is an AggregateException, so a single failure
									// is unwrapped to its inner exception before it is classified.
									Exception e = task.Exception;

									if(e is AggregateException ae)
									{
										e = ae.UnwrapIfSingle();
									}

									if(IsUserError(e))
									{
										exceptions.Add(e);
									}
									else
									{
										m_errorSink.ReportError(e, "An auto saved document could not be opened.");
									}
								}
							}

							if(exceptions.Count > 0)
							{
								if(exceptions.Count == 1)
								{
									m_errorSink.ReportUserError(exceptions[0], "An auto saved document could not be opened.");
								}
								else
								{
									m_errorSink.ReportUserError(
										new AggregateException(exceptions),
										"Some auto saved documents could not be opened.\n" +
											string.Join(Environment.NewLine, exceptions.Select(ex => ex.Message)));
								}
							}
						},
						TaskScheduler.Default);
				}
			}

			/// <summary>
			/// Null until a metadata element has been read; a later metadata element overwrites an
			/// earlier one.
			/// </summary>
			public string ActiveDocumentId { get; private set; }

			private IFileDocument OpenNormal(List<Task> tasks, XElement document)
			{
				var newDoc = m_documentFactory.Create<LibraryDocument>();
				// The load is started here but not awaited; LoadAutoSaveDocuments observes it
				// through the task list.
				var task = newDoc.LoadAutoSaveXml(document);
				tasks.Add(task);
				return newDoc;
			}

			private void ReadMetaData(XElement data)
			{
				// The element's text becomes the id that OpenAutoSave compares against document
				// Ids.
				ActiveDocumentId = (string)data.ElementOrThrow(AutoSaveXmlInfo.XmlNamespace + "ActiveDocumentId");
			}
		}
	}
}
