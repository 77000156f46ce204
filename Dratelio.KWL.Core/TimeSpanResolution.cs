/*
 * Time resolution codes, where Hour, Minute and Quarter come after Year in value.
 */
namespace Dratelio.KWL.Core
{
	public enum TimeSpanResolution
	{
		Day = 0x00,
		Week = 0x01,
		Month = 0x02,
		Year = 0x03,
		Hour = 0x04,
		Minute = 0x05,
		Quarter = 0x06
	}
}
