/*
 * Task-based file storage for the testing tools. It lists file names, reads a file into a memory
 * stream, and writes a stream, with each task given a shared loader context result.
 */
using System.Collections.Generic;
using System.IO;
using Lime;

namespace Match.Testing
{
    public interface IFileStorage
    {
        IEnumerator<object> GetListOfFilesTask(
            TaskResult<IEnumerable<string>> taskResult,
            TaskResult<FileLoaderContext> loaderContext);

        IEnumerator<object> ReadFileTask(
            string fileName,
            TaskResult<MemoryStream> taskResult,
            TaskResult<FileLoaderContext> loaderContext);

        IEnumerator<object> WriteFileTask(
            string fileName,
            Stream data,
            TaskResult<FileLoaderContext> loaderContext);
    }
}
