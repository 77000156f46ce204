using Prinemex.PCL.Core.IoCLoader;
using System;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    public class CoreLoader  
    {
        /// <summary>
        /// Loads the core modules with the specified configuration by using the default <see cref="TinyIoCContainer"/> and the default <see cref="IModuleLoader"/>.
        /// </summary>
        public static void Load(Action<TinyIoCContainer> configure)
        {
            // Modules are passed in this order; the persistence module comes first.
            TinyIoCContainer.Current.Load(new IModule[] 
            {
                new PersistanceModule(), 
                new BusinessModule(),
                new CommunicationModule(),
                new VentilationModule()
            }, configure);
        }
    }
}
