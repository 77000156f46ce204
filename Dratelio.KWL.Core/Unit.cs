/*
 * Display unit strings as constants; the same set as Units, plus Feinstaub holding micrograms per
 * cubic metre.
 */
namespace Dratelio.KWL.Core
{
	public static class Unit
	{
		public const string kW = "kW";
		public const string kWh = "kWh";
		public const string m3h = "m³/h";
		public const string Percent = "%";
		public const string Celsius = "°C";
		public const string Fahrenheit = "°F";
		public const string ppm = "ppm";
		public const string Feinstaub = "µg/m³";
	}
}
