/*
 * Edits a single AutoTimeConfigurationPeriodUnit in place: its ventilation level and its start and
 * end times. The unit passed to the constructor is changed directly by the seekbar, the GSX
 * spinner and the two time pickers, and this class has no accept step. For GSX a spinner replaces
 * the seekbar for the level. The time pickers' minute wheels offer only quarter hours, so a wheel
 * index times 15 gives the minutes. The from and to list items show each time in short format and
 * toggle their picker's visibility.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;

using Dratelio.KWL.Core;
using Dratelio.KWL.Droid;
using Prinemex.PCL.Core.Utils;
using Dratelio.KWL.Droid.Components;

namespace Dratelio.KWL.Droid.Fragments{
    public class TimeSlotManipulationFragment : BaseFragment
    {
        View _view;
        AutoTimeConfigurationPeriodUnit _unit;
        SeekbarView _seekbarView;
        LinearLayout _gsxSeekbar;
         Spinner _gsxSpinner;
        ListIconView _fromListItem;
        ListIconView _toListItem;

        TimePicker _wpFrom;
        TimePicker _wpTo;
        bool _isGsx;

        /// <summary>
        /// The unit and the GSX flag live only in fields; the Arguments bundle set in NewInstance
        /// is left empty.
        /// </summary>
        public TimeSlotManipulationFragment(AutoTimeConfigurationPeriodUnit unit, bool isGsx){
            _unit = unit;
            _isGsx = isGsx;
        }

        public static TimeSlotManipulationFragment NewInstance(AutoTimeConfigurationPeriodUnit unit, bool isGsx){
            var frag1 = new TimeSlotManipulationFragment(unit, isGsx);
            Bundle bundle = new Bundle(); // Fragment erwartet dieses bundle im Konstruktor
            frag1.Arguments = bundle;
            return frag1;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// This looks up the platform's "minute" NumberPicker inside the TimePicker through the
        /// android resource id. It limits the wheel to 0..(60/interval)-1, so interval 15 gives
        /// 0–3. The displayed labels are fixed to the four quarter hours, so they only match an
        /// interval of 15.
        /// </summary>
        private void SetTimePickerValues(TimePicker tp, int interval)
        {

            var numPicker = tp.FindViewById<NumberPicker>(Resources.GetIdentifier("minute", "id", "android"));
            numPicker.MinValue = 0;
            numPicker.MaxValue = (60 / interval) - 1;
            numPicker.SetDisplayedValues(new String[] { "00", "15", "30", "45" });
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = inflater.Inflate(Resource.Layout.fragment_timeslotsettings, null);

            _seekbarView = _view.FindViewById<SeekbarView>(Resource.Id.seekbarUnit);
            _gsxSeekbar = _view.FindViewById<LinearLayout>(Resource.Id.gsxSeekbar);
            _gsxSpinner = _view.FindViewById<Spinner>(Resource.Id.spinner);
            _gsxSpinner.ItemSelected += spinner_ItemSelected;

            if (_isGsx)
            {
                _seekbarView.Visibility = ViewStates.Gone;
                _gsxSeekbar.Visibility = ViewStates.Visible;
            }
            else {
                _seekbarView.Visibility = ViewStates.Visible;
                _gsxSeekbar.Visibility = ViewStates.Gone;
            }

            var adapter = ArrayAdapter.CreateFromResource(Activity, Resource.Array.ventilation_stages, Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            _gsxSpinner.Adapter = adapter;

            _seekbarView.VentilationChanged += (object sender, Reference<VentilationLevel> e) => {
                _unit.VentilationLevel = e.Value;
            };
            // Spinner positions are mapped one-to-one onto the numeric values of VentilationLevel,
            // here and in spinner_ItemSelected.
            _gsxSpinner.SetSelection((int)_unit.VentilationLevel);
            _seekbarView.CurrentLevel = _unit.VentilationLevel;
            _seekbarView.ControlEnabled = true;


            _wpFrom = _view.FindViewById<TimePicker>(Resource.Id.wp_temp_low);
            _wpTo = _view.FindViewById<TimePicker>(Resource.Id.wp_temp_high);

            _wpFrom.SetIs24HourView(Java.Lang.Boolean.True);
            _wpTo.SetIs24HourView(Java.Lang.Boolean.True);

            int interval = 15;
            SetTimePickerValues(_wpFrom, interval);
            SetTimePickerValues(_wpTo, interval);

            // The minute wheel holds an index, not minutes. For example, 10:45 is set as index 3,
            // and integer division turns 10:50 into index 3 as well, so it shows as 45.
            _wpFrom.CurrentHour = (Java.Lang.Integer)_unit.Start.Hour;
            _wpFrom.CurrentMinute = (Java.Lang.Integer)(_unit.Start.Minute / interval);
            _wpTo.CurrentHour = (Java.Lang.Integer)_unit.End.Hour;
            _wpTo.CurrentMinute = (Java.Lang.Integer)(_unit.End.Minute / interval);

            _wpFrom.TimeChanged += (object sender, TimePicker.TimeChangedEventArgs e) =>
            {
                // e.Minute is the wheel index, so index 2 becomes 30 minutes; Get24HourTime then
                // stamps the time onto today's date.
                int minute = e.Minute * interval;
                _unit.Start = Get24HourTime(e.HourOfDay, minute);
                updateTextViews(_fromListItem, _unit.Start);
            };

            _wpTo.TimeChanged += (object sender, TimePicker.TimeChangedEventArgs e) =>
            {
                int minute = e.Minute * interval;
                _unit.End = Get24HourTime(e.HourOfDay, minute);
                updateTextViews(_toListItem, _unit.End);
            };

            _fromListItem = _view.FindViewById<ListIconView>(Resource.Id.fromListItem);
            updateTextViews(_fromListItem, _unit.Start);

            // Tapping the list item shows the picker if it is not currently shown, and hides it
            // otherwise.
            _fromListItem.ElementClicked += (object sender, EventArgs e) =>
            {
                if(_wpFrom.IsShown){
                    _wpFrom.Visibility = ViewStates.Gone;
                }else{
                    _wpFrom.Visibility = ViewStates.Visible;
                }
            };

            _fromListItem.Label = GetString(Resource.String.IDS_SETTINGS_PROGRAM_AUTOMODE_FROM);

            _toListItem = _view.FindViewById<ListIconView>(Resource.Id.toListItem);
            updateTextViews(_toListItem, _unit.End);

            _toListItem.ElementClicked += (object sender, EventArgs e) =>
            {
                if(_wpTo.IsShown){
                    _wpTo.Visibility = ViewStates.Gone;
                }else{
                    _wpTo.Visibility = ViewStates.Visible;
                }
            };
            _toListItem.Label = GetString(Resource.String.IDS_SETTINGS_PROGRAM_AUTOMODE_TO);

            // When HideEnd is set, only the "to" list item is hidden; _wpTo keeps whatever
            // visibility the layout gives it.
            if (_unit.HideEnd)
            {
                _toListItem.Visibility = ViewStates.Gone;
            }

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
            initToolbar(true, GetString(Resource.String.IDS_SETTINGS_TIMEPROGRM), true);
        }

        public override void OnDetach()
        {
            base.OnDetach();
        }

        void spinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            _unit.VentilationLevel = (VentilationLevel)e.Position;
        }

        // Time Changed
        public void OnTimeChanged(TimePicker view, int hourOfDay, int minute)
        {
            if(view.Id == Resource.Id.wp_temp_low){
                TimeSpan timeSpan = new TimeSpan(hourOfDay, minute, 0);
                _unit.Start = _unit.Start + timeSpan;
                updateTextViews(_fromListItem, _unit.Start);
            }else{
                TimeSpan timeSpan = new TimeSpan(hourOfDay, minute, 0);
                _unit.End = _unit.End + timeSpan;
                updateTextViews(_toListItem, _unit.End);
            }
        }

        /// <summary>
        /// The null check covers picker events that arrive before the list items have been looked
        /// up in OnCreateView.
        /// </summary>
        private void updateTextViews(ListIconView view, DateTime date)
        {
            if (view != null)
            {
                view.Value = date.ToString("t").Trim();
            }
        }

        /// <summary>
        /// The date parts come from DateTime.Now, so the result is today at the given hour and
        /// minute; for example, hour 8 and minute 45 give today 08:45.
        /// </summary>
        public DateTime Get24HourTime(int hour, int minute)
        {
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;

            // A minute of 60 becomes 59, because the DateTime constructor only accepts minutes
            // 0–59 and would throw otherwise.
            minute = minute == 60 ? minute - 1 : minute;
            return new DateTime(year, month, day, hour, minute, 0);
        }
    }
}
