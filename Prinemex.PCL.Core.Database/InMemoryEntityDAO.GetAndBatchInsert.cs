using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Prinemex.PCL.Core.Database
{
	public partial class InMemoryEntityDAO
	{
		/// <see cref="IEntityDAO.Get{K,T}"/>
		public T Get<K, T> (K id) where T : class, IEntity<K>, new()
		{
			IList<object> table = GetTable<T> ();
			return table.Cast<T> ().FirstOrDefault (entity => Equals (entity.Id, id));
		}

		/// <see cref="IEntityDAO.BatchInsert{T}"/>
		public void BatchInsert<T> (IEnumerable entities)
		{
			// Each element replaces itself like a single Save.
			foreach (object entity in entities)
			{
				Save ((T) entity);
			}
		}
	}
}
