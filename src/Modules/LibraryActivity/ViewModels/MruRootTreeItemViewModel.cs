/*
 * Builds the recently used root of the library tree by wrapping the MRU manager's RecentFiles
 * collection. Each entry becomes a file tree item through Convert. Each item starts a metadata
 * load for its own path when it is created, so the entry can appear in the tree before that load
 * finishes. The root itself only holds expansion state and exposes the wrapped collection as its
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belnetor.Framework;
using Belnetor.Framework.Communication;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient.Collections;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;


namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
  public sealed class MruRootTreeItemViewModel : PropertyChangedBase, ITreeItem
  {
    private readonly WrappingObservableCollection<PinnableMri, MruFileTreeItemViewModel> m_collectionSynchronizer;
    private readonly IStorageRepository                                                  m_storageRepository;
    private readonly IForeground                                                         m_foreground;

    private bool m_isExpanded;

    public MruRootTreeItemViewModel(IMruDocumentManager mruDocumentManager, IStorageRepository storageRepository, IForeground foreground)
    {
      m_storageRepository = storageRepository;
      m_foreground        = foreground;
      m_collectionSynchronizer = new WrappingObservableCollection<PinnableMri, MruFileTreeItemViewModel>(
                                   mruDocumentManager.RecentFiles,
                                   Convert);
    }

    #region Methods

    /// <summary>
    /// Asks for metadata for exactly one path, so the first task of the result belongs to this
    /// entry. That task goes through IgnoreExceptions before the item receives it.
    /// DownloadIfExpired is passed here whatever cache preference the tree was built with.
    /// </summary>
    private MruFileTreeItemViewModel Convert(PinnableMri mri)
    {
      return new MruFileTreeItemViewModel(mri, m_storageRepository
                                          .LoadMetadata(new[] { mri.Mri }, CachePreference.DownloadIfExpired)
                                          .First().IgnoreExceptions(), m_foreground);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Static, so every instance shows the same label.
    /// </summary>
    public static string                                Name     => "Recently used";
    public IReadOnlyCollection<object>                  Children => m_collectionSynchronizer;

    public bool IsExpanded
    {
      get => m_isExpanded;

      set => UpdateProperty(ref m_isExpanded, value);
    }

    #endregion
  }
}
