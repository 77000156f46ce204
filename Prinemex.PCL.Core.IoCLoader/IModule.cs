/*
 * Declares three container steps each module supplies, which Load runs in phases.
 */
using TinyIoC;

namespace Prinemex.PCL.Core.IoCLoader
{
    public interface IModule
    {
        void Configure(TinyIoCContainer container);

        void CheckState(TinyIoCContainer container);

        void Load(TinyIoCContainer container);
    }
}
