using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Belnetor.Framework;
using Belnetor.Framework.Communication;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient;
using Belnetor.Framework.WpfClient.Infrastructure;
using Belnetor.Framework.WpfClient.Modules.FileStore.ViewModels;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Viewer.Modules.LibraryActivity.ViewModels;
using Prism.Commands;
using Prism.Events;

namespace Belnetor.Viewer.Modules.LibraryActivity
{
  public sealed class LibraryFileListViewModel : ViewModelBase
  {
    private static readonly IDirectoryFileInclusionDefinition FileInclusions = new DefaultViewerFileInclusions();

    private readonly IErrorSink m_errorSink;

    private readonly IStorageRepository m_storageRepository;

    private readonly IForeground m_foreground;

    private readonly IProgressTrackerController m_progressTracker;

    private readonly IResolver m_resolver;

    private readonly IFileRepositoryFilter m_fileRepositoryFilter;

    private readonly IMruDocumentManager m_mruDocumentManager;

    private bool m_isLoadingTree;

    private ITreeItem m_selectedTreeItem;

    public ObservableCollection<ITreeItem>             TreeItems  { get; } = new ObservableCollection<ITreeItem>();

    public LibraryFileListViewModel(IErrorSink errorSink, IResetManager resetManager, IResolver resolver, IStorageRepository storageRepository, IForeground foreground,
                                    IProgressTrackerController progressTracker, IFileRepositoryFilter fileRepositoryFilter, IMruDocumentManager mruDocumentManager,
                                    IEventAggregator eventAggregator)
    {
      m_mruDocumentManager     = mruDocumentManager;
      m_fileRepositoryFilter   = fileRepositoryFilter;
      m_foreground             = foreground;
      m_resolver               = resolver;
      m_progressTracker        = progressTracker;
      m_storageRepository      = storageRepository;
      m_errorSink              = errorSink;
      eventAggregator.GetEvent<RefreshEntityTrees>().Subscribe(Refresh);
      resetManager.InitializationCompleted += HandleInitialization;
      OpenFileCommand = new DelegateCommand<object>(HandleOpenFileCommand);
    }

    /// <summary>
    /// Runs on the UI thread in response to RefreshEntityTrees. Only top-level directory roots are
    /// reloaded here, because nested folders reload themselves through their own
    /// DirectoryViewModel.
    /// </summary>
    private void Refresh(object obj)
    {
      TaskUtilities.VerifyAccess();
      // NOTE: Only interested in top-level directory repositories. Deeply nested tree view items e.g folders/sub-folders are managed elsewhere (resides within directory VM)
      //       Maintaining ReloadChildren() paradigm as DirectoryViewModel has complex lazy loading logic requiring file and folder state to be handled gracefully.
      foreach (var directoryVm in TreeItems.OfType<DirectoryViewModel>())
      {
        directoryVm.ReloadChildren();
      }
    }

    /// <summary>
    /// Recognises file items from storage and from the recent list, preferring the storage path.
    /// Any other item, or null, yields false so the routed command stays unhandled.
    /// </summary>
    private static bool HandleFileSelection(ITreeItem value)
    {
      var fileVm = value as FileTreeItemViewModel;
      var mruFileVm = value as MruFileTreeItemViewModel;
      var mri = fileVm?.File.Path
        ?? mruFileVm?.Mri.Mri;

      if (mri == null)
      {
        return false;
      }

      CommonCommands.OpenDocument.Execute(mri, null);
      return true;
    }

    /// <summary>
    /// Gets value indicating which path to use to expand (and select) in the directory list.
    /// </summary>
    public IList<string> ExpandPath { get; private set; }

    public ICommand OpenFileCommand { get; }

    /// <summary>
    /// Only marks the routed event handled when a document was actually opened, so unrelated tree
    /// items let the event keep routing.
    /// </summary>
    private static void HandleOpenFileCommand(object obj)
    {
      if (!(obj is ExecutedRoutedEventArgs args))
      {
        return;
      }

      if (HandleFileSelection(args.Parameter as ITreeItem))
      {
        args.Handled = true;
      }
    }

    /// <summary>
    /// async void because it is an event handler, so a failure is reported here. ConfigureAwait(true)
    /// resumes on the UI thread, which the TreeItems updates in Initialize require.
    /// </summary>
    private async void HandleInitialization(object sender, EventArgs e)
    {
      TaskUtilities.VerifyAccess();
      try
      {
        await Initialize(CachePreference.DownloadIfExpired).ConfigureAwait(true);
      }
      catch (Exception ex)
      {
        m_errorSink.ReportError(ex);
      }
    }

    public bool IsLoadingTree
    {
      get { return m_isLoadingTree; }

      set { UpdateProperty(ref m_isLoadingTree, value); }
    }

    /// <summary>
    /// Sets the tree order: the recent files root first, then each storage directory accepted by
    /// the filter, then the watchlist alerts root. The tree is cleared first, so each call builds
    /// it anew.
    /// </summary>
    private async Task Initialize(CachePreference cachePreference)
    {
      TaskUtilities.VerifyAccess();
      TreeItems.Clear();

      var mruVm = new MruRootTreeItemViewModel(m_mruDocumentManager, m_storageRepository, m_foreground);
      TreeItems.Add(mruVm);

      // Awaiting on the UI context keeps the following TreeItems.Add calls on the thread that owns
      // the collection.
      var directories = await m_storageRepository.ListDirectories(StorageGroup.Local, cachePreference).ConfigureAwait(true);
      foreach (var directory in directories)
      {
        if (!m_fileRepositoryFilter.IsUsed(directory))
        {
          continue;
        }

        // Every root directory shares the one static inclusion filter, so only viewer document
        // types appear in the tree.
        var rootDirectoryVm = new DirectoryViewModel(cachePreference, m_errorSink, true, m_resolver, directory, m_foreground, m_progressTracker)
        {
          DirectoryFileInclusion = FileInclusions
        };
        TreeItems.Add(rootDirectoryVm);
      }

      var watchlistAlertsViewModel= m_resolver.Resolve<WatchlistAlertsRootViewModel>();
      TreeItems.Add(watchlistAlertsViewModel);
    }

    public ITreeItem SelectedTreeItem
    {
      get { return m_selectedTreeItem; }

      set { UpdateProperty(ref m_selectedTreeItem, value); }
    }

    /// <summary>
    /// Restricts the files shown to .mbndp and .mbnd documents.
    /// </summary>
    private sealed class DefaultViewerFileInclusions : IDirectoryFileInclusionDefinition
    {
      /// <summary>
      /// The extension comparison is ordinal and case-sensitive, so ".MBND" is excluded.
      /// </summary>
      public bool IsFileIncluded(IFileItem file)
      {
        var fileExtension = file.Path.FileExtension;
        return fileExtension == ".mbndp" || fileExtension == ".mbnd";
      }
    }
  }
}
