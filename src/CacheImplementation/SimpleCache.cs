using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using CacheImplementation.Implementations.UtilLogic;
using log4net;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;

namespace CacheImplementation
{
    /// <summary>
    /// The program's local cache of one server's data: values by key, in memory and, when they
    /// can be serialized, in the server's cache folder (encrypted, one file per key), so a later
    /// start finds them. It remembers which keys a session reads; WriteStartupAccessData stores
    /// that list under "typical-STARTUP_OBJECTS" for the next start to load ahead of login.
    /// </summary>
    public class SimpleCache
    {
        public const string StartupObjectsKey = "typical-STARTUP_OBJECTS";

        private static readonly ILog mLog = LogManager.GetCachedLogger("Cache.SimpleCache");
        private static readonly object mInstanceLock = new object();
        private static SimpleCache mInstance;

        private readonly string mFolder;
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();
        private readonly List<object> mAccessed = new List<object>();
        private readonly HashSet<string> mAccessedNames = new HashSet<string>();

        private SimpleCache(string aFolder)
        {
            mFolder = aFolder;
        }

        /// <summary>
        /// Opens the cache of the server at the configuration URL and makes it the instance.
        /// </summary>
        public static SimpleCache Init(string aConfigURL)
        {
            lock (mInstanceLock)
            {
                mInstance = new SimpleCache(OurCacheManager.GetInstance(aConfigURL).CacheFolder);
                return mInstance;
            }
        }

        public static SimpleCache getInstance()
        {
            lock (mInstanceLock)
            {
                if (mInstance == null)
                {
                    mInstance = new SimpleCache(OurCacheManager.GetInstance(null).CacheFolder);
                }
                return mInstance;
            }
        }

        internal static void Reset()
        {
            lock (mInstanceLock)
            {
                mInstance = null;
            }
        }

        /// <summary>
        /// The cached value, or null; a read counts towards the startup objects.
        /// </summary>
        public object this[object aKey]
        {
            get
            {
                object wValue = Get(aKey);
                if (wValue != null)
                {
                    lock (mValues)
                    {
                        if (mAccessedNames.Add(aKey.ToString()) && aKey.ToString() != StartupObjectsKey)
                        {
                            mAccessed.Add(aKey);
                        }
                    }
                }
                return wValue;
            }
            set { Add(aKey, value); }
        }

        /// <summary>
        /// The cached value, or null, without counting the read.
        /// </summary>
        public object GetData(object aKey)
        {
            return Get(aKey);
        }

        /// <summary>
        /// Caches the value under the key, replacing any earlier one; null removes the key.
        /// </summary>
        public void Add(object aKey, object aValue)
        {
            string wName = aKey.ToString();
            lock (mValues)
            {
                if (aValue == null)
                {
                    mValues.Remove(wName);
                }
                else
                {
                    mValues[wName] = aValue;
                }
            }
            byte[] wData = null;
            if (aValue != null)
            {
                try
                {
                    using (MemoryStream wStream = new MemoryStream())
                    {
                        new BinaryFormatter().Serialize(wStream, aValue);
                        wData = wStream.ToArray();
                    }
                }
                catch (SerializationException)
                {
                    // kept for this session only
                    return;
                }
            }
            EncryptedDataStore.WriteAsync(FileOf(wName), wData);
        }

        /// <summary>
        /// Makes sure everything cached so far is written to disk.
        /// </summary>
        public void FlushIsolatedStorageOnly()
        {
            EncryptedDataStore.WaitUntilAllCacheWritingIsFinished();
        }

        /// <summary>
        /// Stores the keys this session read, for the next start to load early, and waits until
        /// the cache is on disk.
        /// </summary>
        public void WriteStartupAccessData()
        {
            List<object> wAccessed;
            lock (mValues)
            {
                wAccessed = new List<object>(mAccessed);
            }
            Add(StartupObjectsKey, wAccessed);
            FlushIsolatedStorageOnly();
        }

        private object Get(object aKey)
        {
            if (aKey == null)
            {
                return null;
            }
            string wName = aKey.ToString();
            lock (mValues)
            {
                object wValue;
                if (mValues.TryGetValue(wName, out wValue))
                {
                    return wValue;
                }
            }
            byte[] wData = EncryptedDataStore.Read(FileOf(wName));
            if (wData == null)
            {
                return null;
            }
            try
            {
                object wValue;
                using (MemoryStream wStream = new MemoryStream(wData))
                {
                    wValue = new BinaryFormatter().Deserialize(wStream);
                }
                lock (mValues)
                {
                    if (!mValues.ContainsKey(wName))
                    {
                        mValues[wName] = wValue;
                    }
                    return mValues[wName];
                }
            }
            catch (Exception ex)
            {
                mLog.Warn("Cache entry " + wName + " could not be read back", ex);
                return null;
            }
        }

        private string FileOf(string aName)
        {
            using (SHA1 wSha = SHA1.Create())
            {
                StringBuilder wFile = new StringBuilder();
                foreach (byte b in wSha.ComputeHash(Encoding.UTF8.GetBytes(aName)))
                {
                    wFile.Append(b.ToString("x2"));
                }
                return Path.Combine(mFolder, wFile.Append(".cache").ToString());
            }
        }
    }
}
