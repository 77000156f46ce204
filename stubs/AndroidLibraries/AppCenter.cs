// Stand-in for the App Center SDK (Microsoft.AppCenter): no analytics service here; the install id
// is made once per process.
using System;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly Guid InstallId = Guid.NewGuid();

        public static Task<Guid?> GetInstallIdAsync()
        {
            return Task.FromResult<Guid?>(InstallId);
        }
    }
}
