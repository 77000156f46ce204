/*
 * Defines phone and tablet device types and a platform data-directory and simulator contract.
 */
namespace Prinemex.PCL.Core.Utils
{
    public enum DeviceType
    {
        PHONE,
        TABLET
    }

    public interface IPlatformConfiguration
    {
        string DataDirectory { get; }
        bool IsSimulator();
    }
}
