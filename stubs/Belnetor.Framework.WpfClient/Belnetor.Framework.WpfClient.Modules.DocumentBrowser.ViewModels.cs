// Stand-in for the framework's Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels namespace; not the real code.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Belnetor.Framework.Common;
using Belnetor.Framework.Common.Logging;
using Belnetor.Framework.Communication;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.Settings2;
using Belnetor.Framework.WpfClient.Activities;
using Belnetor.Framework.WpfClient.Modules.FileStore.ViewModels;
using Belnetor.Framework.WpfClient.ViewModels;
using CommunityToolkit.Mvvm.Messaging;

namespace Belnetor.Framework.WpfClient.Modules.DocumentBrowser.ViewModels
{
    public interface IDocumentBrowserDefaultFolders
    {
        Mri GetDefaultForIndex(int index);
    }

    /// <summary>
    /// The document browser's folder of recently used files.
    /// </summary>
    public static class MruRootViewModel
    {
        public static readonly Mri StaticPath = new Mri("quanovel://mru/");
    }

    /// <summary>
    /// The document browser's folder of notifications.
    /// </summary>
    public static class NotificationsViewModel
    {
        public static readonly Mri StaticPath = new Mri("quanovel://notifications/");
    }

    public sealed class DocumentBrowserSettingsViewModel : AutoSaveSettingsViewModel
    {
        public DocumentBrowserSettingsViewModel(ILogger logger, IErrorSink errorSink, ISettingsMetadata metadata, ISettingsSource settingsSource)
            : base(logger, errorSink, metadata, settingsSource, true)
        {
        }
    }

    /// <summary>
    /// A folder or a file that the document browser lists.
    /// </summary>
    public sealed class DocumentBrowserItemViewModel
    {
        public DocumentBrowserItemViewModel(Mri path, bool isFolder)
        {
            Path = path;
            IsFolder = isFolder;
        }

        public Mri Path { get; }

        public bool IsFolder { get; }

        public string Name => Path.FileName;
    }

    /// <summary>
    /// Browses the folders of the storage server, starting at the default folders. It shows one
    /// folder at a time: the recent files, a local folder's subfolders and documents, or what the
    /// storage server gives for its folders.
    /// </summary>
    public sealed class DocumentBrowserViewModel : ViewModel<IView<DocumentBrowserViewModel>>,
        IRecipient<DocumentBrowserNavigateToDirectoryEvent>, IRecipient<DocumentBrowserLocateInTreeEvent>, IRecipient<RefreshEntityTrees>
    {
        private readonly IDocumentBrowserDefaultFolders m_defaultFolders;
        private readonly IFileRepositoryFilter m_filter;
        private readonly IStorageRepository m_storage;
        private readonly IRecentFilesService m_recentFiles;
        private readonly IActivityRegister m_activityRegister;
        private IReadOnlyList<DocumentBrowserItemViewModel> m_roots = Array.Empty<DocumentBrowserItemViewModel>();
        private DocumentBrowserItemViewModel m_selectedRoot;
        private Mri m_folder;
        private IReadOnlyList<DocumentBrowserItemViewModel> m_items = Array.Empty<DocumentBrowserItemViewModel>();
        private DocumentBrowserItemViewModel m_selectedItem;

        public DocumentBrowserViewModel(IView<DocumentBrowserViewModel> view, IDocumentBrowserDefaultFolders defaultFolders, DocumentBrowserSettingsViewModel settings,
                                        IFileRepositoryFilter filter, IStorageRepository storage, IRecentFilesService recentFiles, IActivityRegister activityRegister)
            : base(view)
        {
            m_defaultFolders = defaultFolders;
            m_filter = filter;
            m_storage = storage;
            m_recentFiles = recentFiles;
            m_activityRegister = activityRegister;
            view.Model = this;

            ReadFolders();
            WeakReferenceMessenger.Default.RegisterAll(this);
            ((INotifyCollectionChanged)recentFiles.RecentFiles).CollectionChanged += (_, _) =>
            {
                if (MruRootViewModel.StaticPath.Equals(Folder))
                {
                    ShowFolder(Folder);
                }
            };
        }

        public IReadOnlyList<DocumentBrowserItemViewModel> Roots
        {
            get => m_roots;
            private set => UpdateProperty(ref m_roots, value);
        }

        /// <summary>
        /// The root that is shown, if the shown folder is a root; setting it shows that root.
        /// </summary>
        public DocumentBrowserItemViewModel SelectedRoot
        {
            get => m_selectedRoot;
            set
            {
                if (value != null)
                {
                    ShowFolder(value.Path);
                }
            }
        }

        /// <summary>
        /// The shown folder.
        /// </summary>
        public Mri Folder
        {
            get => m_folder;
            private set => UpdateProperty(ref m_folder, value);
        }

        /// <summary>
        /// The shown folder's subfolders and documents.
        /// </summary>
        public IReadOnlyList<DocumentBrowserItemViewModel> Items
        {
            get => m_items;
            private set => UpdateProperty(ref m_items, value);
        }

        public DocumentBrowserItemViewModel SelectedItem
        {
            get => m_selectedItem;
            private set => UpdateProperty(ref m_selectedItem, value);
        }

        /// <summary>
        /// Shows the folder's items, with the item of the given path selected.
        /// </summary>
        public void ShowFolder(Mri folder, Mri selected = null)
        {
            Folder = folder;
            Items = ReadItems(folder);
            SelectedItem = Items.FirstOrDefault(item => item.Path.Equals(selected));
            UpdateProperty(ref m_selectedRoot, Roots.FirstOrDefault(root => root.Path.Equals(folder)), nameof(SelectedRoot));
        }

        /// <summary>
        /// Hands the file to the activities, which open it.
        /// </summary>
        public void Open(Mri file)
        {
            m_activityRegister.Open(new[] { file }, "document");
        }

        public void Receive(DocumentBrowserNavigateToDirectoryEvent message)
        {
            ShowFolder(message.Path);
        }

        public void Receive(DocumentBrowserLocateInTreeEvent message)
        {
            ShowFolder(message.Path.ParentPath(), message.Path);
        }

        public void Receive(RefreshEntityTrees message)
        {
            ReadFolders();
        }

        /// <summary>
        /// Reads the roots, the default folders up to the first missing one (a storage folder stays
        /// only where the filter uses it), then the shown folder.
        /// </summary>
        private async void ReadFolders()
        {
            var roots = new List<DocumentBrowserItemViewModel>();
            for (var index = 0; m_defaultFolders.GetDefaultForIndex(index) is Mri root; index++)
            {
                if (root.Equals(MruRootViewModel.StaticPath) || root.Equals(NotificationsViewModel.StaticPath)
                    || m_filter.IsUsed(await m_storage.GetDirectoryItem(root, CachePreference.DownloadIfExpired)))
                {
                    roots.Add(new DocumentBrowserItemViewModel(root, true));
                }
            }
            Roots = roots;

            if (Folder != null)
            {
                ShowFolder(Folder);
            }
        }

        /// <summary>
        /// The recent files, or a local folder's subfolders and documents; a server folder or the
        /// notifications folder lists nothing, as the storage stand-in gives no folder contents.
        /// </summary>
        private IReadOnlyList<DocumentBrowserItemViewModel> ReadItems(Mri folder)
        {
            if (folder.Equals(MruRootViewModel.StaticPath))
            {
                return m_recentFiles.RecentFiles.Select(file => new DocumentBrowserItemViewModel(file.Value.Mri, false)).ToList();
            }

            if (folder.IsLocal)
            {
                var path = folder.ToString();
                return Directory.GetDirectories(path).Select(directory => new DocumentBrowserItemViewModel(new Mri(directory), true))
                                .Concat(Directory.GetFiles(path)
                                                 .Where(file => Path.GetExtension(file).Equals(".mbnd", StringComparison.OrdinalIgnoreCase)
                                                                || Path.GetExtension(file).Equals(".mbndp", StringComparison.OrdinalIgnoreCase))
                                                 .Select(file => new DocumentBrowserItemViewModel(new Mri(file), false)))
                                .ToList();
            }

            return Array.Empty<DocumentBrowserItemViewModel>();
        }
    }
}
