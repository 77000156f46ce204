/*
 * Warning severity, and Regular is zero, so it is the default.
 */
namespace Dratelio.KWL.Core
{
	public enum WarningType
	{
		Regular = 0,
		Important = 1
	}
}
