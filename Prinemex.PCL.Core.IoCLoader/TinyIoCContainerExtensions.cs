/*
 * Builds a TinyIoC container from modules in strict phases: each module's Configure, then the
 * caller's configure delegate, then each CheckState, then each Load. A phase completes for all
 * modules before the next begins, so the checks run after every registration. Any failure is
 * logged as fatal and rethrown, which halts setup.
 */
using System;
using System.Collections.Generic;
using TinyIoC;
using MetroLog;

namespace Prinemex.PCL.Core.IoCLoader
{
    public static class TinyIoCContainerExtensions
    {
        public static void Load(this TinyIoCContainer container,
                                         IEnumerable<IModule> modules,
                                         Action<TinyIoCContainer> configure)
        {
            // modules is enumerated once per phase, so a lazy sequence is evaluated three times.
            foreach (var module in modules)
            {
                try
                {
                    module.Configure(container);
                }
                catch (Exception e)
                {
                    LogException(string.Format("Configure() failed for module: {0}", module.GetType().Name), e);
                    // A bare throw keeps the original stack trace after logging.
                    throw;
                }
            }



            try
            {
                // A null delegate fails here and is logged like any other exception.
                configure(container);
            }
            catch (Exception exception)
            {
                LogException("Failed to configure the IoC container with platform specifics.", exception);
                throw;
            }

            foreach (var module in modules)
            {
                try
                {
                    module.CheckState(container);
                }
                catch (Exception e)
                {
                    LogException(string.Format("CheckState() failed for module: {0}", module.GetType().Name), e);
                    throw;
                }
            }

            foreach (var module in modules)
            {
                try
                {
                    module.Load(container);
                }
                catch (Exception e)
                {
                    LogException(string.Format("Load() failed for module: {0}", module.GetType().Name), e);
                    throw;
                }
            }
        }

        private static void LogException(string message, Exception exception)
        {
            // The logger is fetched on each failure and is named after this class.
            var logger = LogManagerFactory.DefaultLogManager.GetLogger(typeof(TinyIoCContainerExtensions), null);

            logger.Fatal(message, exception);
        }
    }
}
