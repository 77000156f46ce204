namespace Dratelio.KWL.Core
{
	public enum ControlMode
	{
		/// <summary>
		/// Values are explicit. The special modes start at 0x65, leaving a gap after the automatic
		/// modes.
		/// </summary>
		Off 			= 0x00,		// Ausgeschaltet
		Manual 			= 0x01,		// Manuell
		AutoTime 		= 0x02,		// Automatik mit Zeit
		AutoSensor 		= 0x03, 	// Automatik mit Sensor
		EcoAirIntake 	= 0x04,		// Automatik mit EcoAirIntake
		EcoAirExhaust 	= 0x05,		// Automatik mit EcoAirExhaust
		// A unit whose designation holds "75" has no time program: its mode values from here on
		// name the next mode, and the screens shift them by one from this value.
		Nightly 		= AutoTime,

		WarmWater 		= 0x65,		// Frostschutz
		Holiday 		= 0x66,		// Urlaub
		Accident 		= 0x67		// UnfallModus (3 Tage lüften)
	}
}
