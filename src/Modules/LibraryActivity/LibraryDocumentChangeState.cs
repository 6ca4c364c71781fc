/*
 * Turns storage events about a library document's file into a change notice, then acts on that
 * notice when the user responds. HandleDocumentChanged maps each update type to one of the private
 * builders. Each builder reads metadata, writes the message and two TextState values, and records
 * them through the base SetState. Execute later reads the recorded State and NewPath and either
 * reloads the document or dismisses the notice. A dirty document is reloaded only after the user
 * confirms. The document's IsPreview flag is mirrored into the base class through a
 * PropertyChanged subscription made in the constructor.
 */
#pragma warning disable CA1303 // Literals should be used

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Belnetor.Framework;
using Belnetor.Framework.Common;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.UsageStatistics;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Controls;
using Belnetor.Framework.WpfClient.Documents;
using Belnetor.Framework.WpfClient.Modules.EventSubscriptions;
using Belnetor.Framework.WpfClient.Utilities;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
	public sealed class LibraryDocumentChangeState : WpfDocumentChangeState
	{
		private readonly IUsageCounter m_usageCounter;
		private readonly IErrorSink m_errorSink;
		private readonly LibraryDocument m_document;

		/// <summary>
		/// The base class gets the document's preview flag as it is at construction. The
		/// subscription made here keeps that flag current afterwards.
		/// </summary>
		public LibraryDocumentChangeState(IForeground foreground, IStorageRepository storageRepository, LibraryDocument document, IUsageCounter usageCounter, IErrorSink errorSink)
			: base(foreground, storageRepository, document.IsPreview)
		{
			m_document = document;
			m_document.PropertyChanged += Document_PropertyChanged;
			m_usageCounter = usageCounter;
			m_errorSink = errorSink;
		}

		/// <summary>
		/// This is null when the document has no FileMeta, as well as when the metadata carries no
		/// LastModified value.
		/// </summary>
		protected override DateTimeOffset? LastModified => m_document.FileMeta?.LastModified;

		private void Document_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only IsPreview is forwarded, and every other property change is ignored.
			if (e.PropertyName == nameof(DocumentBase.IsPreview))
			{
				IsPreview = m_document.IsPreview;
			}
		}

		public override void DismissByUser()
		{
			// The key joins the name segments with dots and ends with the current state. For
			// example, dismissing an Updated notice counts
			// "Viewer.Document.LibraryDocumentChangeState.WpfDocumentChangeState.DismissByUser.Updated".
			m_usageCounter.Increment(nameof(Viewer) + '.' + nameof(Document) + '.' + nameof(LibraryDocumentChangeState) + '.' + nameof(WpfDocumentChangeState) + '.' + nameof(DismissByUser) + '.' + State);
			Dismiss();
		}

		public override void Execute()
		{
			// Same key shape as DismissByUser, with Execute as the method segment.
			m_usageCounter.Increment(nameof(Viewer) + '.' + nameof(Document) + '.' + nameof(LibraryDocumentChangeState) + '.' + nameof(WpfDocumentChangeState) + '.' + nameof(Execute) + '.' + State);

			switch (State)
			{
				case DocumentChangeStatus.Replaced:
				case DocumentChangeStatus.Renamed:
					// Replaced and Renamed reload from a new location. If no path was recorded, a
					// warning is reported and the document is left as it is.
					if (NewPath == null)
					{
						m_errorSink.ReportWarning("NewPath is null.");
						break;
					}

					// Dirty documents need confirmation. If the user cancels, the method breaks
					// out without reloading, and the local edits are kept.
					if (m_document.IsDocumentDirty && !ShowDialogForReload())
					{
						break;
					}

					// The dirty flag is read again here and passed to Reload together with the
					// recorded path.
					m_document.Reload(m_document.IsDocumentDirty, NewPath);
					break;
				// Moved() records Renamed, so Moved is only reached through a Recovered update.
				// Both Moved and Deleted simply dismiss the notice.
				case DocumentChangeStatus.Moved:
				case DocumentChangeStatus.Deleted:
					Dismiss();
					break;
				case DocumentChangeStatus.Updated:
					if (m_document.IsDocumentDirty && !ShowDialogForReload())
					{
						break;
					}

					m_document.Reload(m_document.IsDocumentDirty);
					break;
				case DocumentChangeStatus.None:
				default:
					break;
			}

			// Returns true only when the dialog returns "reload". The Cancel button maps to an
			// empty string, so choosing it yields false.
			bool ShowDialogForReload()
			{
				return m_document.Resolver.Resolve<IMessageBoxFacade>()
						.ShowDialog(
							"Reloading the document will discard your local changes. You can get them back using the Edit|Undo command.",
							"Quanovel", new[] {("Reload", "reload"), ("Cancel", string.Empty)}, "reload",
							string.Empty,
							TaskDialogIcon.Warning
						) == "reload";
			}
		}

		/// <summary>
		/// The counter key ends with the payload's update type rather than the current State.
		/// </summary>
		protected override async Task HandleDocumentChanged(ItemUpdatedPayload payload)
		{
			m_usageCounter.Increment(nameof(Viewer) + '.' + nameof(Document) + '.' + nameof(LibraryDocumentChangeState) + '.' + nameof(WpfDocumentChangeState) + '.' + nameof(HandleDocumentChanged) + '.' + payload.Update);

			switch (payload.Update)
			{
				// A Created event gets the same "updated" notice as an Updated event.
				case EventSubscription.UpdateType.Created:
				case EventSubscription.UpdateType.Updated:
					await Updated().ConfigureAwait(false);
					break;
				case EventSubscription.UpdateType.Renamed:
					await Renamed(payload.NewPath).ConfigureAwait(false);
					break;
				case EventSubscription.UpdateType.Moved:
					await Moved(payload.NewPath).ConfigureAwait(false);
					break;
				case EventSubscription.UpdateType.Recycled:
					// Recycled passes a null path, so the metadata lookup is made without a
					// location.
					await Deleted(null, DocumentChangeStatus.Deleted).ConfigureAwait(false);
					break;
				case EventSubscription.UpdateType.Recovered:
					// Recovered reuses the deleted-notice text but records Moved. Since Deleted
					// passes no new path to SetState, Execute will only dismiss.
					await Deleted(payload.NewPath, DocumentChangeStatus.Moved).ConfigureAwait(false);
					break;
				case EventSubscription.UpdateType.None:
					break;
			}
		}

		private async Task Updated()
		{
			Mri? path = m_document.Path;
			// A document without a path gets no notice at all.
			if (path == null)
			{
				return;
			}

			(string lastSavedBy, FileMetadata? meta) = await GetMetaDataAndLastSavedBy(path).ConfigureAwait(false);

			// lastSavedBy is placed directly after "Last saved" with no separator, so any spacing
			// has to come from the value itself.
			string message = meta == null
				? "The document has been updated since you opened it. Click to reload."
				: $"The document has been updated since you opened it. Last saved{lastSavedBy} at {meta.LastModified?.LocalDateTime}. Click to reload.";

			TextState textState = new TextState("Ignore this warning.", "Reload the document to fetch the updated version.", message, "Document updated. Click to reload.");
			// The two TextState values are passed to SetState separately; in this builder their
			// text is identical.
			TextState textStateModified = new TextState("Ignore this warning.", "Reload the document to fetch the updated version.", message, "Document updated. Click to reload.");

			await SetState(DocumentChangeStatus.Updated, null, textState, textStateModified).ConfigureAwait(false);
		}

		/// <summary>
		/// Metadata is read from the new path, and that path is recorded with the notice so Execute
		/// can reload from it.
		/// </summary>
		private async Task Renamed(Mri newPath)
		{
			(string lastSavedBy, FileMetadata? meta) = await GetMetaDataAndLastSavedBy(newPath).ConfigureAwait(false);

			string message = meta == null
				? $"The document has been renamed to '{newPath.FileName}'. Click to open using the new name."
				: $"The document has been renamed to '{newPath.FileName}'. Last saved{lastSavedBy} at {meta.LastModified?.LocalDateTime}. Click to open using the new name.";

			TextState textState = new TextState("Ignore this warning.", "Open the document to load using the new name.", message, "Document renamed. Click to open.");
			TextState textStateModified = new TextState("Ignore this warning.", "Open the document to load from the new location.", message, "Document renamed. Click to open.");

			await SetState(DocumentChangeStatus.Renamed, newPath, textState, textStateModified).ConfigureAwait(false);
		}

		private async Task Moved(Mri newPath)
		{
			(string lastSavedBy, FileMetadata? meta) = await GetMetaDataAndLastSavedBy(newPath).ConfigureAwait(false);
			// The path is formatted through the base repository for display only. The Mri itself
			// is what gets recorded.
			string path = await m_storageRepository.FormatPath(newPath).ConfigureAwait(false);

			string message = meta == null
				? $"The document has been moved to '{path}'. Click to open from the new location."
				: $"The document has been moved to '{path}'. Last saved{lastSavedBy} at {meta.LastModified?.LocalDateTime}. Click to open from the new location.";

			TextState textState = new TextState("Ignore this warning.", "Open the document to load from the new location.", message, "Document renamed. Click to open.");
			TextState textStateModified = new TextState("Ignore this warning.", "Open the document to load from the new location.", message, "Document renamed. Click to open.");

			// The state recorded is Renamed, not Moved, so Execute reloads from newPath instead of
			// dismissing.
			await SetState(DocumentChangeStatus.Renamed, newPath, textState, textStateModified).ConfigureAwait(false);
		}

		/// <summary>
		/// path is null for Recycled events. The caller chooses the recorded state, and no new path
		/// is ever recorded.
		/// </summary>
		private async Task Deleted(Mri? path, DocumentChangeStatus state)
		{
			(string lastSavedBy, FileMetadata? meta) = await GetMetaDataAndLastSavedBy(path).ConfigureAwait(false);

			string message =
				meta == null
					? "The document has been deleted. Click to dismiss."
					: $"The document has been deleted. Deleted{lastSavedBy} at {meta.LastModified?.LocalDateTime}. Click to dismiss.";

			TextState textState = new TextState("Ignore this warning.", "Save the document.", message, "Document deleted. Click to dismiss.");
			TextState textStateModified = new TextState("Ignore this warning.", "Save the document.", message, "Document deleted. Click to dismiss.");

			await SetState(state, null, textState, textStateModified).ConfigureAwait(false);
		}
	}
}
