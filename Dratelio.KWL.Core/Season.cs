/*
 * Season setting, and Winter is zero, so it is the default.
 */
namespace Dratelio.KWL.Core
{
	public enum Season
	{
		Winter = 0,
		Summer = 1
	}
}
