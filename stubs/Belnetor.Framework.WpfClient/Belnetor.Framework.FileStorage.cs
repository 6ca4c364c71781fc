// Stand-in for the framework's Belnetor.Framework.FileStorage namespace; not the real code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Belnetor.Framework.Analytics.Document.ManuscriptDataModel;
using Belnetor.Framework.Common;
using Belnetor.Framework.Communication;

namespace Belnetor.Framework.FileStorage
{
    public sealed record FileMetadata(
        Guid Id,
        long Size,
        string Author,
        string LastModifiedBy,
        DateTimeOffset? Created,
        DateTimeOffset? LastModified,
        string Description,
        IReadOnlyList<string> Keywords,
        string Category,
        string Comments,
        string Version,
        string ContentType,
        byte[] Thumbnail,
        string Subject,
        string Company,
        string Manager,
        string Language,
        string Status,
        int Revision,
        string Title,
        bool IsTemplate,
        bool IsReadOnly);

    [Flags]
    public enum DirectoryItemCapabilities
    {
        None = 0,
        Watch = 1,
    }

    public interface IDirectoryItem
    {
        string RootDirectory { get; }

        DirectoryItemCapabilities Capabilities { get; }
    }

    public sealed class Download<T>
    {
        public Download(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }

    public interface IFileItem
    {
        string Title { get; }

        FileMetadata Metadata { get; }

        bool AlwaysOpenAsNew { get; }

        Task<Download<T>> Read<T>(CachePreference cachePreference, CancellationToken cancellationToken);
    }

    public interface IStorageRepository
    {
        Task<IFileItem> ReadFileItem(Mri path, CancellationToken cancellationToken);

        Task<IDirectoryItem> GetDirectoryItem(Mri path, CachePreference cachePreference);

        bool TryResolveLocalPath(Mri path, out string localPath);

        Task<string> FormatPath(Mri path);
    }

    /// <summary>
    /// A local file is read from disk: its size and last write time, and its content as the load
    /// data of a manuscript. The storage server is a host service: the stand-in reaches none, so a
    /// server file has no metadata and no content, and a folder offers nothing.
    /// </summary>
    internal sealed class StorageRepository : IStorageRepository
    {
        public Task<IFileItem> ReadFileItem(Mri path, CancellationToken cancellationToken)
        {
            if (!TryResolveLocalPath(path, out var localPath))
            {
                return Task.FromResult<IFileItem>(new FileItem(path.FileNameWithoutExtension, null, null));
            }

            var file = new FileInfo(localPath);
            var metadata = new FileMetadata(default, file.Length, null, null, null, file.LastWriteTime, null, null, null, null, null, null, null, null, null, null, null, null, default, null, default, default);
            return Task.FromResult<IFileItem>(new FileItem(path.FileNameWithoutExtension, metadata, localPath));
        }

        public Task<IDirectoryItem> GetDirectoryItem(Mri path, CachePreference cachePreference)
        {
            var segments = path.ToString().Split("://").Last().Split('/', '\\');
            return Task.FromResult<IDirectoryItem>(new DirectoryItem(segments.Skip(path.IsLocal ? 0 : 1).FirstOrDefault()));
        }

        public bool TryResolveLocalPath(Mri path, out string localPath)
        {
            localPath = path.IsLocal ? path.WithoutQuery().ToString() : null;
            return path.IsLocal;
        }

        public Task<string> FormatPath(Mri path)
        {
            return Task.FromResult(path.ToString());
        }

        private sealed record FileItem(string Title, FileMetadata Metadata, string LocalPath) : IFileItem
        {
            public bool AlwaysOpenAsNew => false;

            /// <summary>
            /// Reads a local file's XML into a ManuscriptLoadData, the only content asked for.
            /// </summary>
            public Task<Download<T>> Read<T>(CachePreference cachePreference, CancellationToken cancellationToken)
            {
                if (LocalPath == null)
                {
                    return Task.FromResult(new Download<T>(default));
                }

                return Task.Run(() =>
                {
                    var data = new ManuscriptLoadData();
                    data.LoadFromXml(XDocument.Load(LocalPath).Root);
                    return new Download<T>((T)(object)data);
                }, cancellationToken);
            }
        }

        private sealed record DirectoryItem(string RootDirectory) : IDirectoryItem
        {
            public DirectoryItemCapabilities Capabilities => DirectoryItemCapabilities.None;
        }
    }
}
