/*
 * Device model codes numbered 0x00 to 0x02, with the zero member as the default.
 */
namespace Dratelio.KWL.Core
{
	public enum DeviceType
	{
		WS = 0x00,
		PHK = 0x01,
		KWLEC270 = 0x02
	}
}
