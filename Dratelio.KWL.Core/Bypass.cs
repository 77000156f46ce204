/*
 * Bypass flap state, and Open is zero, so it is the default.
 */
namespace Dratelio.KWL.Core
{
	public enum Bypass
	{
		Open = 0,
		Closed = 1
	}
}
