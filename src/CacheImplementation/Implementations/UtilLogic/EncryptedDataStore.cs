/*
 * Stores byte arrays as files holding a random IV followed by the AES ciphertext, using the key
 * from CacheKeyFileImporter.CacheKey. WriteAsync appends to a shared queue and schedules one
 * thread-pool worker only when none is running. That worker, WritePending, drains the queue in
 * order, so writes to the same path reach disk in call order. Read decrypts on the caller's thread
 * and returns null when there is no key, no file or any failure.
 * WaitUntilAllCacheWritingIsFinished sleeps on the queue's monitor until the worker clears
 * mWriterRunning and pulses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using CentralManagement.CommonLogic;
using log4net;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

namespace CacheImplementation.Implementations.UtilLogic
{
    /// <summary>
    /// The cache's files on disk, AES encrypted with the key that CacheKeyFileImporter secured.
    /// Writes go through one background queue, in order; a file that cannot be decrypted (another
    /// key, damage) reads as missing. Without a key nothing is stored.
    /// </summary>
    public static class EncryptedDataStore
    {
        private static readonly ILog mLog = LogManager.GetCachedLogger("Cache.EncryptedDataStore");
        /// <summary>
        /// The queue is also the lock and monitor for mWriterRunning, so every access to either
        /// happens inside lock (mPending).
        /// </summary>
        private static readonly Queue<KeyValuePair<string, byte[]>> mPending = new Queue<KeyValuePair<string, byte[]>>();
        /// <summary>
        /// True from the moment a worker is scheduled until that worker finds the queue empty. It
        /// keeps a second worker from starting, which could reorder writes.
        /// </summary>
        private static bool mWriterRunning = false;

        /// <summary>
        /// When set, reads are not traced in the log.
        /// </summary>
        public static bool SuppressReadLog { get; set; }

        /// <summary>
        /// Queues the data to be written, encrypted, to the file; null data deletes the file.
        /// </summary>
        public static void WriteAsync(string aPath, byte[] aData)
        {
            lock (mPending)
            {
                mPending.Enqueue(new KeyValuePair<string, byte[]>(aPath, aData));
                // Only the first enqueue after the worker has stopped schedules a new one; later
                // items are picked up by the worker already running.
                if (!mWriterRunning)
                {
                    mWriterRunning = true;
                    ThreadPool.QueueUserWorkItem(WritePending);
                }
            }
        }

        public static byte[] Read(string aPath)
        {
            byte[] wKey = CacheKeyFileImporter.CacheKey;
            if (wKey == null || !File.Exists(aPath))
            {
                return null;
            }
            if (!SuppressReadLog && mLog.IsDebugEnabled)
            {
                mLog.Debug("Reading " + aPath);
            }
            try
            {
                byte[] wAll = File.ReadAllBytes(aPath);
                using (Aes wAes = Aes.Create())
                {
                    wAes.Key = wKey;
                    // BlockSize is given in bits, so the 128-bit AES block gives a 16-byte IV, the
                    // same length Write puts at the front of the file.
                    byte[] wIV = new byte[wAes.BlockSize / 8];
                    // A file shorter than the IV makes Array.Copy throw, and the catch turns that
                    // into null.
                    Array.Copy(wAll, wIV, wIV.Length);
                    wAes.IV = wIV;
                    using (ICryptoTransform wDecryptor = wAes.CreateDecryptor())
                    {
                        // Decrypts everything after the IV. A padding failure from another key or
                        // damaged bytes throws into the catch.
                        return wDecryptor.TransformFinalBlock(wAll, wIV.Length, wAll.Length - wIV.Length);
                    }
                }
            }
            catch (Exception ex)
            {
                mLog.Warn("Unreadable cache file " + aPath, ex);
                return null;
            }
        }

        /// <summary>
        /// Blocks until every queued write is on disk.
        /// </summary>
        public static void WaitUntilAllCacheWritingIsFinished()
        {
            lock (mPending)
            {
                while (mWriterRunning)
                {
                    // Monitor.Wait releases the lock while waiting, so the worker can take it to
                    // dequeue and later pulse.
                    Monitor.Wait(mPending);
                }
            }
        }

        private static void WritePending(object aState)
        {
            while (true)
            {
                KeyValuePair<string, byte[]> wItem;
                lock (mPending)
                {
                    // The empty check and the flag reset happen under the same lock as WriteAsync.
                    // An item enqueued at the same time is therefore either dequeued here or makes
                    // WriteAsync start a new worker.
                    if (mPending.Count == 0)
                    {
                        mWriterRunning = false;
                        Monitor.PulseAll(mPending);
                        return;
                    }
                    wItem = mPending.Dequeue();
                }
                // Write runs outside the lock, so WriteAsync callers are not held during disk I/O.
                // A failing item is only logged and the loop moves on.
                try
                {
                    Write(wItem.Key, wItem.Value);
                }
                catch (Exception ex)
                {
                    mLog.Error("Could not write cache file " + wItem.Key, ex);
                }
            }
        }

        private static void Write(string aPath, byte[] aData)
        {
            // Null data means delete, and this happens even when no key is set.
            if (aData == null)
            {
                if (File.Exists(aPath))
                {
                    File.Delete(aPath);
                }
                return;
            }
            byte[] wKey = CacheKeyFileImporter.CacheKey;
            // Without a key the data is dropped and any older file stays as it is.
            if (wKey == null)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(aPath));
            using (Aes wAes = Aes.Create())
            {
                wAes.Key = wKey;
                // A fresh IV on every write makes equal data produce different files.
                wAes.GenerateIV();
                using (ICryptoTransform wEncryptor = wAes.CreateEncryptor())
                {
                    byte[] wCipher = wEncryptor.TransformFinalBlock(aData, 0, aData.Length);
                    // The full content goes to a temporary file first, so the target path never
                    // holds a partly written file. Between the Delete and the Move the path does
                    // not exist, and a Read at that moment returns null.
                    string wTemp = aPath + ".tmp";
                    using (FileStream wFile = File.Create(wTemp))
                    {
                        wFile.Write(wAes.IV, 0, wAes.IV.Length);
                        wFile.Write(wCipher, 0, wCipher.Length);
                    }
                    if (File.Exists(aPath))
                    {
                        File.Delete(aPath);
                    }
                    File.Move(wTemp, aPath);
                }
            }
        }
    }
}
