/*
 * Declares a single DeepClone method whose result has type T.
 */
namespace Prinemex.PCL.Core.Utils
{
    public interface IDeepCloneable<T>
    {
        T DeepClone();
    }
}
