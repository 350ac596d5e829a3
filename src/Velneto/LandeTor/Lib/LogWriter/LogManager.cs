/*
 * Caches one log4net logger per name and configures log4net the first time any logger is
 * requested. Configuration uses a double-checked flag, so it runs at most once per process, even
 * when it fails. Debug and Info check the level before writing, while Error always passes the
 * message on.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using log4net;
using log4net.Config;

namespace Velneto.LandeTor.Lib.LogWriter
{
    /// <summary>
    /// Hands out named log4net loggers, one per name, and configures log4net once: from
    /// log4net.config beside the executable when there is one, otherwise from the application's
    /// config file.
    /// </summary>
    public static class LogManager
    {
        private static readonly ConcurrentDictionary<string, ILog> mLoggers = new ConcurrentDictionary<string, ILog>();
        private static readonly object mConfigureLock = new object();
        private static bool mConfigured = false;

        public static ILog GetCachedLogger(string aName)
        {
            EnsureConfigured();
            // A null name becomes the empty name, since the concurrent dictionary cannot take a
            // null key.
            return mLoggers.GetOrAdd(aName ?? string.Empty, n => log4net.LogManager.GetLogger(n));
        }

        public static ILog GetLogger(Type aType)
        {
            // A logger asked for by type is the same cached logger as one asked for by the type's
            // full name.
            return GetCachedLogger(aType.FullName);
        }

        public static void Debug(string aLoggerName, string aMessage)
        {
            ILog wLog = GetCachedLogger(aLoggerName);
            if (wLog.IsDebugEnabled)
            {
                wLog.Debug(aMessage);
            }
        }

        public static void Info(string aLoggerName, string aMessage)
        {
            ILog wLog = GetCachedLogger(aLoggerName);
            if (wLog.IsInfoEnabled)
            {
                wLog.Info(aMessage);
            }
        }

        public static void Error(string aLoggerName, string aMessage)
        {
            GetCachedLogger(aLoggerName).Error(aMessage);
        }

        private static void EnsureConfigured()
        {
            if (mConfigured)
            {
                return;
            }
            lock (mConfigureLock)
            {
                if (mConfigured)
                {
                    return;
                }
                // The flag is set before configuring, so a configuration that throws is never
                // retried.
                mConfigured = true;
                try
                {
                    FileInfo wConfigFile = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config"));
                    if (wConfigFile.Exists)
                    {
                        // ConfigureAndWatch rereads the file when it changes, so log levels can be
                        // adjusted while the program runs.
                        XmlConfigurator.ConfigureAndWatch(wConfigFile);
                    }
                    else
                    {
                        // Without the file, log4net reads its section from the application's
                        // config file.
                        XmlConfigurator.Configure();
                    }
                }
                catch
                {
                    // logging stays off when the configuration cannot be read
                }
            }
        }
    }
}
