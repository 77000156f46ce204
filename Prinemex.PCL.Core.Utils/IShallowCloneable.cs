/*
 * Declares a single ShallowClone method whose result has type T.
 */
namespace Prinemex.PCL.Core.Utils
{
    public interface IShallowCloneable<T>
    {
        T ShallowClone();
    }
}
