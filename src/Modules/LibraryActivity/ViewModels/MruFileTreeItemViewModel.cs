/*
 * Shows one recently used document as a tree item. Its name comes from the document's path. Its
 * file view model shows the extension right away and gets its metadata later, when the given
 * metadata task completes.
 */
using System.Threading;
using System.Threading.Tasks;
using Belnetor.Framework;
using Belnetor.Framework.Communication;
using Belnetor.Framework.FileStorage;
using Belnetor.Framework.WpfClient.Modules.FileStore.ViewModels;
using Belnetor.Framework.WpfClient.Utilities;
using Belnetor.Framework.WpfClient.ViewModels;
using Belnetor.Framework.Utilities;
using Belnetor.Framework.Utilities.Async;
using Belnetor.Framework.WpfClient.Collections;

namespace Belnetor.Viewer.Modules.LibraryActivity.ViewModels
{
  public class MruFileTreeItemViewModel : TreeItemViewModel
  {
    #region Construction

    public MruFileTreeItemViewModel(PinnableMri mri, Task<IFileMetadata> metadata, IForeground foreground)
    {
      Mri           = mri;
      FileViewModel = new FileViewModelWrapper(mri.Mri.FileExtension, metadata, foreground);
    }

    #endregion

    #region Properties

    public FileViewModelBase FileViewModel { get; }

    public PinnableMri Mri { get; }

    public override string Name => Mri.Mri.FileNameWithoutExtension;

    #endregion

    #region Nested Types

    private sealed class FileViewModelWrapper : FileViewModelBase
    {
      public FileViewModelWrapper(string extension, Task<IFileMetadata> metadata, IForeground foreground)
      {
        FileExtension = extension;

        // Metadata is set only when the task runs to completion, so a faulted or cancelled load
        // leaves it unset. The continuation runs on the foreground scheduler, so the property
        // changes on that scheduler's thread rather than on whichever thread finished the load.
        metadata.ContinueWith(r => Metadata = r.Result, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, foreground.TaskScheduler);
      }

      public override string FileExtension { get; }
    }

    #endregion
  }
}
