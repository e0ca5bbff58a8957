/*
 * Persists cloneable objects as files under a root folder, doing the writes on a shared background
 * pool. Save snapshots the data under saveLock and queues a write for its path; the queue keeps
 * one pending write per path. A worker is started only when none is running, and it drains the
 * queue, clearing isSaveActive under the same lock. Each write goes to path.tmp, may be read back
 * by the storage implementation to validate it, and then replaces the main file while the old one
 * is kept as path.bak. Load reads the main file and falls back to the backup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lime;

namespace Match.Storage
{
    /// <summary>
    /// Reported by storage implementations when a freshly written file fails to read back; wraps
    /// the read error.
    /// </summary>
    public class FailedToValidateSaveFileException : Exception
    {
        public FailedToValidateSaveFileException(Exception e) : base("Failed to validate save file", e)
        {
        }
    }

    public class AsyncStorage
    {
        /// <summary>
        /// One pending write: the relative path it targets and the latest write action for that
        /// path.
        /// </summary>
        private class QueueItem
        {
            public string Key;
            public Action SaveAction;
        }
        
        /// <summary>
        /// After this many failed Clone attempts, Save drops the current call.
        /// </summary>
        private const int MaxCloneAttemptsCount = 3;

        public string RootPath { get; }
        /// <summary>
        /// Static, so every AsyncStorage instance shares one worker pool.
        /// </summary>
        private static readonly AssetLoaderThreadPool threadPool = new AssetLoaderThreadPool("AsyncStoragePool");
        
        private readonly object saveLock = new object();
        private readonly Queue<QueueItem> pendedSavesQueue = new Queue<QueueItem>();
        private readonly IStorageImplmentation implmentation;
        /// <summary>
        /// True from the moment a Save schedules a worker until that worker finds the queue empty.
        /// It is read and written only under saveLock.
        /// </summary>
        private bool isSaveActive;
        /// <summary>
        /// When false, SaveToFile promotes the .tmp file without reading it back.
        /// </summary>
        public bool ValidateOnSave { get; set;  } = true;

        public AsyncStorage(string rootPath, IStorageImplmentation implmentation)
        {
            RootPath = rootPath;
            this.implmentation = implmentation;
        }

        /// <summary>
        /// Returns once the write is queued; the file is written later on the pool. T must be a
        /// class so that a failed clone can be detected as null.
        /// </summary>
        public void Save<T>(string localPath, T data) where T : class, ICloneable
        {
            lock (saveLock)
            {
                T clone = null;
                var clonningAttemptsCount = 0;
                do
                {
                    clonningAttemptsCount++;
                    try
                    {
                        // The clone is what gets written, so the caller can keep changing data
                        // while the background write runs.
                        clone = (T)data.Clone();
                    }
                    catch (Exception e)
                    {
                        clone = null;
                        Logger.Error($"[{nameof(AsyncStorage)}]: Data clone failed: {e.Message}", e);
                        Crashlytics.RecordException(new FailedToCloneDataException(e));
                    }
                } while (clone == null && clonningAttemptsCount < MaxCloneAttemptsCount);

                if (clone == null)
                {
                    // Failed to clone after max attempts count.
                    // Just ignore this amnd wait for the next campaign save cycle as usual.
                    return;
                }
                // If a write for the same path is still waiting, its action is replaced, so only
                // the newest snapshot is written. Example: three Saves of one path before the
                // worker dequeues it produce a single write.
                EnqueueSaveAction(localPath, () => SaveToFile(localPath, clone, implmentation.Validate<T>));
                // A running worker picks up the new item before it stops, because it checks the
                // queue and clears the flag under this same lock.
                if (isSaveActive)
                {
                    return;
                }

                isSaveActive = true;
            }

            // The worker is started outside the lock, and each action also runs outside the lock,
            // so new Saves can queue while a file is being written.
            threadPool.EnqueueWork(() =>
            {
                while (true)
                {
                    Action saveAction = null;
                    lock (saveLock)
                    {
                        if (pendedSavesQueue.Count > 0)
                        {
                            saveAction = pendedSavesQueue.Dequeue().SaveAction;
                        }
                        else
                        {
                            isSaveActive = false;
                            break;
                        }
                    }

                    // The item was removed from the queue before this runs. A Save for the same
                    // path during this write therefore queues a fresh item instead of replacing
                    // this one.
                    saveAction?.Invoke();
                }
            });
        }

        /// <summary>
        /// Returns default(T) when neither file exists or both reads throw. loadFailedHandler is
        /// called once for each failed read, with the path that failed.
        /// </summary>
        public T Load<T>(string localPath, Action<string, Exception> loadFailedHandler = null)
        {
            T retval = default;
            var path = Path.Combine(RootPath, localPath);
            var isLoaded = false;
            Logger.Write($"[{nameof(AsyncStorage)}]: Loading {nameof(T)}");
            if (File.Exists(path))
            {
                try
                {
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        retval = implmentation.ReadObject<T>(path, stream);
                    }

                    isLoaded = true;
                }
                catch (Exception e)
                {
                    Logger.Write($"[{nameof(AsyncStorage)}]: Failed to load {nameof(T)}: {e}");
                    loadFailedHandler?.Invoke(path, e);
                }
            }

            // The backup is tried when the main file is missing or throws while reading; the .bak
            // left by the last File.Replace is then used.
            if (!isLoaded)
            {
                Logger.Write($"[{nameof(AsyncStorage)}]: Loading {nameof(T)} from backup");
                var backupPath = path + ".bak";
                if (File.Exists(backupPath))
                {
                    try
                    {
                        using var stream = new FileStream(backupPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        retval = implmentation.ReadObject<T>(backupPath, stream);
                    }
                    catch (Exception e)
                    {
                        Logger.Write($"[{nameof(AsyncStorage)}]: Failed to load {nameof(T)} from backup: {e}");
                        loadFailedHandler?.Invoke(backupPath, e);
                    }
                }
            }
            return retval;
        }

        public void Delete(string localPath)
        {
            var filePath = Path.Combine(RootPath, localPath);
            // Removes all three files a save can leave behind: main, backup and temporary.
            string[] deletetionTargets = { filePath, filePath + ".bak", filePath + ".tmp" };
            foreach (var target in deletetionTargets)
            {
                if (File.Exists(target))
                {
                    File.Delete(target);
                }
            }
        }
        
        private class FailedToSaveProgressException : Exception
        {
            public FailedToSaveProgressException(Exception e) : base("Failed to save progress", e)
            {
            }
        }

        private class FailedToCloneDataException : Exception
        {
            public FailedToCloneDataException(Exception e) : base("Failed to clone data", e)
            {
            }
        }

        /// <summary>
        /// Steps must stay in this order: write .tmp, validate it, then swap it in, so a crash or
        /// bad write does not truncate the existing main file. Failures are logged and reported,
        /// not thrown.
        /// </summary>
        void SaveToFile<T>(string localPath, T data, Func<string, bool> validator = null)
        {
            var fullPath = Path.Combine(RootPath, localPath);
            try
            {
                using (var stream = new FileStream(fullPath + ".tmp", FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // The implementation receives the final path while the bytes go to the .tmp
                    // stream.
                    implmentation.WriteObject(fullPath, stream, data);
                }
            }
            catch (Exception e)
            {
                if (e is IOException)
                {
                    // Any IOException sets the flag that asks the application to show its low-disk
                    // message.
                    The.Application.NotEnoughDiskSpaceMsgPending = true;
                }
                Logger.Error($"[{nameof(AsyncStorage)}]: {localPath} saving failed: {e.Message}", e);
                Crashlytics.RecordException(new FailedToSaveProgressException(e));
                
                return;
            }
            
            if (ValidateOnSave && validator != null)
            {
               // A file that fails read-back is deleted, and the main and backup files stay as
               // they were.
               if (!validator(fullPath + ".tmp"))
               {
                   File.Delete(fullPath + ".tmp");   
                   return;
               }
            }

            try
            {
                if (File.Exists(fullPath))
                {
                    // File.Replace puts .tmp in place of the main file and moves the previous main
                    // file to .bak in a single call.
                    File.Replace(fullPath + ".tmp", fullPath, fullPath + ".bak");
                }
                else
                {
                    // First save of this path: there is nothing to back up, so the temp file is
                    // just renamed.
                    File.Move(fullPath + ".tmp", fullPath);
                }
            }
            catch (Exception e)
            {
                if (e is IOException)
                {
                    The.Application.NotEnoughDiskSpaceMsgPending = true;
                }
               Logger.Error($"[{nameof(AsyncStorage)}]: {localPath} saving failed: {e.Message}", e);
               Crashlytics.RecordException(new FailedToSaveProgressException(e));
            }
        }
        
        private void EnqueueSaveAction(string key, Action action)
        {
            // Linear scan. The queue holds at most one item per key, so its length is bounded by
            // the number of distinct paths waiting.
            foreach (var queuedAction in pendedSavesQueue)
            {
                if (queuedAction.Key == key)
                {
                    queuedAction.SaveAction = action;
                    return;
                }
            }
            
            pendedSavesQueue.Enqueue(new QueueItem{Key = key, SaveAction = action});
        }
    }
}
