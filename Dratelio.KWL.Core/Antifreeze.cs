/*
 * Two-state antifreeze switch, and Inactive is zero, so it is the default.
 */
namespace Dratelio.KWL.Core
{
	public enum Antifreeze
	{
		Inactive = 0,
		Active = 1
	}
}
