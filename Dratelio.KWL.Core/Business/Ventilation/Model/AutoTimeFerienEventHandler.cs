using System;

namespace Dratelio.KWL.Core.Business.Ventilation.Model
{
	/// <summary>
	/// An Event argument class without event, held simple its only held the Data.
	/// </summary>
	public class AutoTimeFerienEventHandler
	{
		#region Properties

		/// <summary>
		/// Replaced through Date, because it use more.
		/// </summary>
		private DateTime date;

		/// <summary>
		/// Represent the date for this Element/EventHandler.
		/// </summary>
		public DateTime Date { get; set; }

		/// <summary>
		/// Replaced through Section, because it use more.
		/// </summary>
		private int selectedSection;

		/// <summary>
		/// Represent the Section in Datepicker.
		/// </summary>
		public int Section { get; set; }

		/// <summary>
		/// Replaced through Row, because it use more.
		/// </summary>
		private int selectedRow;

		/// <summary>
		/// Represent the Row in Datepicker.
		/// </summary>
		public int Row { get; set; }

		#endregion

		/// <summary>
		/// Standard constructor
		/// </summary>
		public AutoTimeFerienEventHandler() { }

		/// <summary>
		/// Constructor to make his instance to his over hand over parameter
		/// </summary>
		/// <param name="date"></param>
		/// <param name="selectedRow"></param>
		/// <param name="selectedSection"></param>
		public AutoTimeFerienEventHandler(DateTime date, int selectedRow, int selectedSection)
		{
			// The row comes before the section in the parameter list, so swapped arguments compile
			// without error; only the stored date, row and section are kept.
			Date = date;
			Row = selectedRow;
			Section = selectedSection;
		}
	}
}
