/*
 * Quality grade codes, with Optimal zero and Average numbered after Critical.
 */
namespace Dratelio.KWL.Core
{
	public enum Quality
	{
		Optimal = 0,
		Critical = 1,
		Average = 2
	}
}
