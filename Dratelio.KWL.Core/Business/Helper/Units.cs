/*
 * Display unit strings held as compile-time constants for power, energy, air flow, temperature,
 * ppm and percent.
 */
namespace Dratelio.KWL.Core.Business.Helper
{
	public static class Units
	{
		public const string kW = "kW";
		public const string kWh = "kWh";
		public const string m3h = "m³/h";
		public const string Celsius = "°C";
		public const string Fahrenheit = "°F";
		public const string ppm = "ppm";
		public const string Percent = "%";
	}
}
