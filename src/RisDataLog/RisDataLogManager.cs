/*
 * Registers the performance data logger in the Unity container and flushes it on demand. Init must
 * run before FlushDataLogs, which resolves the named registration.
 */
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.Metrics;
using Velneto.LandeTor.r2Common.Utils;
using Microsoft.Practices.Unity;
using RisDataLog.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RisDataLog
{
    public static class RisDataLogManager
    {
        public static void Init()
        {
            IUnityContainer container = RisServiceLocator.Container;

            // The factory reads CaptureRISPerformanceTimings each time the container builds the
            // logger.
            container.RegisterType<IDataLogger<RisServices.Models.RisPerformanceLog>>(
                new InjectionFactory(
                    c => new PerformanceDataLogger<RisServices.Models.RisPerformanceLog>(
                        GUIConfiguration.getInstance().CaptureRISPerformanceTimings)));

            // The named registration is a container-wide singleton, so every resolve of
            // "PerformanceDataLogger" returns the same instance.
            container.RegisterType<IRisDataLog<RisServices.Models.RisPerformanceLog>, RisDataLog<RisServices.Models.RisPerformanceLog>>("PerformanceDataLogger",
               new ContainerControlledLifetimeManager(),
               new InjectionConstructor(typeof(IDataLogger<RisServices.Models.RisPerformanceLog>)));
        }
     
        public static async Task<bool> FlushDataLogs()
        {
            var completionTasks = new List<Task<bool>>();
            completionTasks.Add(RisServiceLocator.Resolve<IRisDataLog<RisServices.Models.RisPerformanceLog>>("PerformanceDataLogger").Flush());

            // If a flush throws, the await rethrows the exception instead of returning false.
            var done = await Task.WhenAll(completionTasks);

            // Returns true only if no flush returned false. With the one logger registered, this
            // is that logger's own result.
            return done.Where(x => x == false).Count() == 0;
        }
    }
}
