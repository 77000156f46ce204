/*
 * Wires up network access in the container: a communication manager, one prebuilt HTTP client, a
 * memory client and a facade client that is handed out wherever an ICommunicationClient is
 * resolved. CheckState only requires that the platform has registered an INetworkConnection.
 */
using Prinemex.PCL.Core.IoCLoader;
using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;
using System;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    public class CommunicationModule : IModule
    {
        public void Configure(TinyIoCContainer container)
        {
            // Manager
            container.Register<ICommunicationManager, CommunicationManager>();

            // One shared client instance for the whole app, using the default timeout. The setting
            // KWL_SERVICE_URL points it at another service.
            var productiveClient = new CommunicationClient( Environment.GetEnvironmentVariable("KWL_SERVICE_URL") ?? "https://www.service.example/", default(TimeSpan?) ); // From PCLSDK

            // Registering the ready-made instance makes every resolve of CommunicationClient
            // return this one object instead of building a new client.
            container.Register<CommunicationClient>(productiveClient);
            container.Register<MemoryCommunicationClient>().AsSingleton();

            container.Register<ProductiveFacadeCommunicationClient>().AsSingleton();
            container.Register<ICommunicationClient, ProductiveFacadeCommunicationClient>();
        }


        public void CheckState(TinyIoCContainer container)
        {
            // INetworkConnection is not registered by this module, so platform code must supply it
            // before the container is checked.
            Preconditions.CheckState(container.CanResolve<INetworkConnection>(), "You have to register an implementation of INetworkConnection.");
        }

        /// <summary>
        /// Nothing runs at load time, because all of this module's work happens in Configure.
        /// </summary>
        public void Load(TinyIoCContainer container) { }
    }
    
}
