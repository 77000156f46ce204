/*
 * Base contract that exposes a read-only current Value of type T.
 */
namespace Dratelio.KWL.Core
{
	public interface IReadableValue <T>
	{
		T Value { get; }
	}
}
