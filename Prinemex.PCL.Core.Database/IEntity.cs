/*
 * Exposes a typed Id, which lets IEntityDAO get and delete entities by key.
 */
namespace Prinemex.PCL.Core.Database
{
    public interface IEntity<T>
	{
		T Id { get; set; }
	}
}
