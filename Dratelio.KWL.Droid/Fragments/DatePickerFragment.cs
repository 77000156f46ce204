/*
 * Shows Android's date picker dialog, starting at a given date, and passes the date the user sets
 * to a callback. OnCreateDialog builds the dialog with this fragment as its listener, and
 * OnDateSet turns the picker's values back into a DateTime.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Dratelio.KWL.Core;
using TinyIoC;

namespace Dratelio.KWL.Droid.Fragments{
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener {
        Action<DateTime> _dateSelectedHandler = delegate { };
        DateTime _initialTime = DateTime.Now;

        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

        public DatePickerFragment(DateTime initalTime, Action<DateTime> onDateSelected){
            _dateSelectedHandler = onDateSelected;
            _initialTime = initalTime;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = _initialTime;
            // Android's picker counts months from 0, so the month is lowered by one here; for
            // example, May (5) is passed as 4.
            return new DatePickerDialog(Activity, this, currently.Year, currently.Month - 1, currently.Day);
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // The month is raised by one to undo the 0-based offset, so a picked 4 becomes May.
            DateTime selectedDate = new DateTime(year, monthOfYear+1, dayOfMonth);
            _dateSelectedHandler(selectedDate);
        }
    }
}
