/*
 * Raw SQL command with named string binding, scalar reads and update execution.
 */
namespace Prinemex.PCL.Core.Database
{
    public interface IQuery
    {
        IQuery SetString(string name, string value);

        T UniqueResult<T>();

        int ExecuteUpdate();
    }
}
