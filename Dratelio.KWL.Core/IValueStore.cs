/*
 * Saves and loads a single value of type T.
 */
namespace Dratelio.KWL.Core
{
	public interface IValueStore<T>
	{
		void Save (T value);
		T Load ();
	}
}
