/*
 * Sensor kind codes numbered 0x00 to 0x03, and CO2 is the default.
 */
namespace Dratelio.KWL.Core
{
	public enum SensorType
	{
		CO2 = 0x00,
		VOC = 0x01,
		RF = 0x02,
		PM = 0x03
	}
}
