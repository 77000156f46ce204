/*
 * Lists the three filter kinds: device, room and external.
 */
namespace Dratelio.KWL.Droid.Fragments.Ventilation
{

	public enum FilterType
	{
		Device,
		Room,
		External
	}
}
