/*
 * Fan level codes, with None as zero, then Level1 to Level11 as 0x01 to 0x0B.
 */
namespace Dratelio.KWL.Core
{
	public enum VentilationLevel
	{
		None = 0x00,
		Level1 = 0x01,
		Level2 = 0x02,
		Level3 = 0x03,
		Level4 = 0x04,
		Level5 = 0x05,
		Level6 = 0x06,
		Level7 = 0x07,
		Level8 = 0x08,
		Level9 = 0x09,
		Level10 = 0x0A,
		Level11 = 0x0B
	}
}
