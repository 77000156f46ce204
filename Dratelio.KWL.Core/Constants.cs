using Prinemex.PCL.Core.Network;
using Prinemex.PCL.Core.Utils;
using Dratelio.KWL.Core.Business.Helper;

namespace Dratelio.KWL.Core
{
	/// <summary>
	/// Fixed values shared across the app. The warning refresh interval follows the general refresh
	/// interval, so changing that one changes both. Days per month is a fixed 30 for calculation,
	/// not calendar-accurate.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// E-Mail address for receipting AppStore Reviews
		/// </summary>
		public const string AppleLogin = "applereview@vendor.example";

		/// <summary>
		/// Password for receipting AppStore Reviews
		/// </summary>
		public const string ApplePassword = "<review-password>";

		/// <summary>
		/// Placeholder shown instead of any value, if there is none available
		/// </summary>
		public const string NoValuePlaceholder = "–";

		/// <summary>
		/// Filter E-Mail address
		/// </summary>
		public const string DratelioFilterEmailAddress = "bestellung@vendor.example";

		/// <summary>
		/// Dratelio website URL
		/// </summary>
		public const string DratelioWebsiteURL = "http://www.vendor.example/";

		/// <summary>
		/// Dratelio Facebook page name
		/// </summary>
		public const string DratelioFacebookPageName = "examplevendorpage";

		/// <summary>
		/// Count of hours a clock has in its day
		/// </summary>
		public const int HoursPerDay = 24;

		/// <summary>
		/// Count of days a week has
		/// </summary>
		public const int DaysPerWeek = 7;

		/// <summary>
		/// Count of days a month has (for calculation)
		/// </summary>
		public const int DaysPerMonth = 30;

		/// <summary>
		/// Count of months a year has
		/// </summary>
		public const int MonthsPerYear = 12;

		/// <summary>
		/// Number of possible auto time periods
		/// </summary>
		public const int MaxAutoTimePeriods = 4;

		/// <summary>
		/// Number of possible auto time configurations
		/// </summary>
		public const int MaxAutoTimeConfigurations = 7;

		/// <summary>
		/// Factor for sensor percent values
		/// </summary>
		public const int PercentFactor = 1;

		/// <summary>
		/// Data refresh interval in seconds
		/// </summary>
		public const float RefreshInterval = 60f;

		/// <summary>
		/// Data refresh interval in seconds (for warnings)
		/// </summary>
		public const float WarningRefreshInterval = RefreshInterval;

	}
}
