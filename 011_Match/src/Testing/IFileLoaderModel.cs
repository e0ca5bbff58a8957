/*
 * Testing model for a file loader. It lists file metadata with a comparer and a current file, and
 * it downloads or applies a record as tasks that share a loader context.
 */
using System.Collections.Generic;
using Lime;

namespace Match.Testing
{
    public interface IFileLoaderModel
    {
        IFileMetadataComparer Comparer { get; }

        IEnumerable<IFileMetadata> FilesMetadata { get; }

        IFileMetadata CurrentFile { get; }

        IEnumerator<object> ApplyFileTask(IFileMetadata record, TaskResult<FileLoaderContext> loaderContext);

        IEnumerator<object> DownloadFileTask(IFileMetadata record, TaskResult<FileLoaderContext> loaderContext);
    }
}
