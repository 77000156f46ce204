/*
 * Tells load event handlers whether SessionImpl.Get or SessionImpl.Load raised them.
 */
namespace Prinemex.PCL.Core.Database
{
    public enum LoadType
    {
        Load,

        Get
    }
}
