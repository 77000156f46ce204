/*
 * Edits the automatic time program of the ventilation control mode. The constructor takes
 * IVentilationValues from TinyIoC and deep-clones the current control mode data. The switches,
 * date pickers and per-day containers all write into that clone's AutoTimeConfiguration, and the
 * accept item submits the clone with TrySet. OnCreateView wires the view handlers once. Each
 * OnResume fills the views from Configuration and subscribes to the property's ValueChanged and
 * TrySetFailed events, which OnPause removes again. A success refreshes the views, and a failure
 * re-clones the current value, dropping unsaved edits.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;

using Dratelio.KWL.Core;
using Dratelio.KWL.Droid;
using TinyIoC;
using Dratelio.KWL.Droid.Components;

namespace Dratelio.KWL.Droid.Fragments {
    public class TimeProgramFragment : BaseFragment
    {
        View _view;
        Switch _multipleSwitch;
        Switch _individualFerienSwitch;
        LinearLayout _timeContainer;
        LinearLayout _ferienContainer;

        LinearLayout _ferienROOTContainer;
        ListIconView _fromListItem;
        ListIconView _toListItem;

        DatePicker _wpFrom;
        DatePicker _wpTo;

        /// <summary>
        /// This is the working copy that all edits go to and that the accept item submits.
        /// </summary>
        ControlModeData _controlModeDataValue;
        IVentilationValues _values;
        IObservableProperty<ControlModeData> _controlModeData;

        /// <summary>
        /// Configuration points into _controlModeDataValue, so changes made through it are part of
        /// what TrySet sends.
        /// </summary>
        AutoTimeConfiguration Configuration;
        static string[] _days;
        Android.Views.IMenuItem m_mi;

        public TimeProgramFragment()
        {


            // The dependencies are resolved in the constructor, so the clone is taken when the
            // fragment is created, not when it is shown.
            _values = TinyIoCContainer.Current.Resolve<IVentilationValues>();
            _controlModeData = _values.ControlMode;

            if (_controlModeData != null)
            {
                _controlModeDataValue = _controlModeData.Value.DeepClone();
                Configuration = _controlModeDataValue.AutoTimeConfiguration;
            }
        }

        public static TimeProgramFragment NewInstance()
        {
            var frag1 = new TimeProgramFragment { Arguments = new Bundle() };
            return frag1;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // SetHasOptionsMenu(true) makes Android call OnCreateOptionsMenu, which is what adds
            // the accept item.
            SetHasOptionsMenu(true);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

             // The layout is inflated without a parent; the returned view is attached by the
             // fragment machinery.
             _view = inflater.Inflate(Resource.Layout.fragment_programmsettings, null);
            _timeContainer = _view.FindViewById<LinearLayout>(Resource.Id.container);
            _ferienROOTContainer = _view.FindViewById<LinearLayout>(Resource.Id.ferienROOTContainer);
            _ferienContainer = _view.FindViewById<LinearLayout>(Resource.Id.ferienContainer);

            // The handlers are added once per view; initViews runs again on every resume and value
            // change.
            _fromListItem = _view.FindViewById<ListIconView>(Resource.Id.fromListItem);
            _toListItem = _view.FindViewById<ListIconView>(Resource.Id.toListItem);
            _multipleSwitch = _view.FindViewById<Switch>(Resource.Id.switch1);
            _individualFerienSwitch = _view.FindViewById<Switch>(Resource.Id.individualFerienSwitch);
            _fromListItem.ElementClicked += (object sender, EventArgs e) =>
            {
                // The dialog starts at the stored FerienStart. Its callback writes the picked date
                // back into Configuration and shows it in the month/day ("m") format.
                var frag1 = new DatePickerFragment(Configuration.FerienStart,
                            delegate (DateTime time)
                            {
                                Configuration.FerienStart = time;
                                _fromListItem.Value = time.ToString("m").Trim();
                            });
                frag1.Show(FragmentManager, DatePickerFragment.TAG);
            };

            _toListItem.ElementClicked += (object sender, EventArgs e) =>
            {
                var frag1 = new DatePickerFragment(Configuration.FerienEnd,
                            delegate (DateTime time)
                            {
                                Configuration.FerienEnd = time;
                                _toListItem.Value = time.ToString("m").Trim();
                            });
                frag1.Show(FragmentManager, DatePickerFragment.TAG);
            };

            // Toggling the switch stores the flag first, because initWeekTable checks
            // Configuration.Individual and not only the switch. Setting Checked in initViews also
            // raises this handler whenever the value actually changes.
            _multipleSwitch.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                Configuration.Individual = _multipleSwitch.Checked;
                initDayConfiguration();
            };
            // This works like the weekly switch, but for the entries from index 7 on;
            // initFerienWeekTable checks Configuration.IndividualFerien.
            _individualFerienSwitch.CheckedChange += (object sender, CompoundButton.CheckedChangeEventArgs e) =>
            {
                Configuration.IndividualFerien = _individualFerienSwitch.Checked;
                initDayConfiguration();
            };

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Runs on every resume, so the views are filled again each time the fragment comes back
            // to the foreground.
            initData();
            initViews();
            initDelegats();
            // initDelegats subscribes here on each resume; OnPause removes the same handlers, so
            // they never stack up across resumes.
            initToolbar(true, GetString(Resource.String.IDS_SETTINGS_TIMEPROGRM_TITLE), true);
        }

        public override void OnPause()
        {
            base.OnPause();
            // These removals pair with initDelegats in OnResume. Without them, each resume would
            // add another copy of both handlers.
            _controlModeData.ValueChanged -= HandleControlModeChanged;
            _controlModeData.TrySetFailed -= HandleControlModeTrySetFailed;
        }

        private void initData()
        {
            
            _days = new string[]{
                _activity.GetString(Resource.String.IDS_SETTINGS_DAY_MONDAY),
                _activity.GetString(Resource.String.IDS_SETTINGS_DAY_TUESDAY),
                _activity.GetString(Resource.String.IDS_SETTINGS_DAY_WEDNESDAY),
                _activity.GetString(Resource.String.IDS_SETTINGS_DAY_THURSDAY),
                _activity.GetString(Resource.String.IDS_SETTINGS_DAY_FRIDAY),
                _activity.GetString(Resource.String.IDS_SETTINGS_DAY_SATURDAY),
                _activity.GetString(Resource.String.IDS_SETTINGS_DAY_SUNDAY)
            };
        }

        private void initViews()
        {
            _wpFrom = _view.FindViewById<DatePicker>(Resource.Id.wp_temperature);
            _wpTo = _view.FindViewById<DatePicker>(Resource.Id.wp_humidity);

            _fromListItem = _view.FindViewById<ListIconView>(Resource.Id.fromListItem);
            _toListItem = _view.FindViewById<ListIconView>(Resource.Id.toListItem);

            // The labels are set inside a try block that swallows any exception, so a failure here
            // leaves the labels as they were.
            if (_toListItem != null)
            {
                try
                {
                    _toListItem.Label = GetString(Resource.String.IDS_SETTINGS_PROGRAM_AUTOMODE_TO);
                    _fromListItem.Label = GetString(Resource.String.IDS_SETTINGS_PROGRAM_AUTOMODE_FROM);
                }
                catch (Exception)
                {
                    //ignore null pointer exceptions
                }
            }

            // The dates appear in the same month/day format that the date picker callbacks use.
            _fromListItem.Value = Configuration.FerienStart.ToString("m").Trim();
            _toListItem.Value = Configuration.FerienEnd.ToString("m").Trim();

            _multipleSwitch = _view.FindViewById<Switch>(Resource.Id.switch1);
            _multipleSwitch.Checked = Configuration.Individual;

            _individualFerienSwitch = _view.FindViewById<Switch>(Resource.Id.individualFerienSwitch);
            _individualFerienSwitch.Checked = Configuration.IndividualFerien;

            initDayConfiguration();

            initDayConfiguration();

            // Only shown for GSX
            if (Configuration.TimeConfigurations.Length > 7)
            {
                _ferienROOTContainer.Visibility = ViewStates.Visible;
            }
            else
            {
                _ferienROOTContainer.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Both containers are emptied first so that each rebuild replaces the rows instead of
        /// adding to them. The weekly switch chooses between seven containers for indices 0–6 and
        /// one container for index 0. The second switch chooses between one container per entry
        /// from index 7 and one container for index 7 alone.
        /// </summary>
        private void initDayConfiguration()
        {
            _timeContainer.RemoveAllViews();
            _ferienContainer.RemoveAllViews();

            if (_multipleSwitch.Checked)
            {
                initWeekTable();
            }
            else
            {
                initDayTable();
            }

            // Only shown for GSX
            if (_individualFerienSwitch.Checked)
            {
                initFerienWeekTable();
            }
            else
            {
                initFerienDayTable();
            }
        }

        private void initDayTable()
        {

            var timeCon = new TimeProgrammContainer(_activity);
            // In the non-individual layout, entry 0 alone represents the whole week.
            timeCon.timeunit = Configuration.TimeConfigurations[0];

            _timeContainer.AddView(timeCon);
            timeCon.isGSX = ( Configuration.TimeConfigurations.Length > 7 );
            timeCon.invalidateView(); // Refresh the container to display desired settings
        }

        private void initFerienDayTable()
        {
           
            // Only shown for GSX
            if (Configuration.TimeConfigurations.Length > 7)
            {
                var timeCon = new TimeProgrammContainer(_activity);
                timeCon.timeunit = Configuration.TimeConfigurations[7]; // In case of non-individual setup, ferienDay is stored always in 7
                _ferienContainer.AddView(timeCon);
                timeCon.isGSX = (Configuration.TimeConfigurations.Length > 7);
                timeCon.invalidateView(); // Refresh the container to display desired settings
            }
        }
        private void initFerienWeekTable()
        {
            // HINT: We have to iterate only on FerienTime uns sum ups otherwise the EventHandler changes the Week!
            if (Configuration.IndividualFerien && Configuration.TimeConfigurations.Count() > 1)
            {
                for (int day = 7; day < Configuration.TimeConfigurations.Count(); day++) // To iterate Only on FerienTime uns sum ups otherwise the EventHandler changes the Week!
                {
                    var timeCon = new TimeProgrammContainer(_activity);
                    timeCon.timeunit = Configuration.TimeConfigurations[day];
                    timeCon.weekDay = day - 7; // Ferienwoche so WeekMOnday = 0
                    _ferienContainer.AddView(timeCon);
                    timeCon.isGSX = (Configuration.TimeConfigurations.Length > 7);
                    timeCon.invalidateView(); // Refresh the container to display desired settings
                }
            }
        }
        private void initWeekTable()
        {
            
            // The table is built only when Individual is set. It then creates seven containers for
            // indices 0–6, each with weekDay equal to its index.
            if (Configuration.Individual && Configuration.TimeConfigurations.Count() > 1)
            {
                 // To iterate Only on Els the EventHandler changes the Week!
                for (int day = 0; day < 7; day++) // To iterate Only on Els the EventHandler changes the Week!
                {
                    var timeCon = new TimeProgrammContainer(_activity);
                    timeCon.timeunit = Configuration.TimeConfigurations[day];
                    timeCon.weekDay = day;
                    timeCon.isGSX = (Configuration.TimeConfigurations.Length > 7);

                    // Hint: Picked day will be saved in time
                    _timeContainer.AddView(timeCon);
                    timeCon.invalidateView(); // Refresh the container to display desired settings
                }
            }
        }

        private void updateTextViews(ListIconView view, DateTime date)
        {
            if (view != null)
            {
                view.Value = date.ToString("t").Trim();
            }
            
        }

        private void initDelegats()
        {
           // These subscriptions are added on every OnResume and removed in OnPause.
           _controlModeData.ValueChanged += HandleControlModeChanged;

         _controlModeData.TrySetFailed += HandleControlModeTrySetFailed;
        }

        private void HandleControlModeChanged(object sender, Prinemex.PCL.Core.Utils.EventArgs<ControlModeData> e)
        {
                // The views are refilled from Configuration, which still points into the submitted
                // clone. What is shown therefore matches what was sent.
                _activity.RunOnUiThread(() => {
                    hideSpinner();
                    initViews();
                });
        }

        private void HandleControlModeTrySetFailed(object sender, TrySetFailedEventArgs<ControlModeData> e)
        {
	            // The value is read again from _values.ControlMode and deep-cloned anew. This
	            // throws away the rejected edits and shows the stored program again.
	            _activity.RunOnUiThread (() => {
                    hideSpinner();
	                _controlModeData = _values.ControlMode;
	                if (_controlModeData != null)
	                {
	                    _controlModeDataValue = _controlModeData.Value.DeepClone();
	                    Configuration = _controlModeDataValue.AutoTimeConfiguration;
	                }
	                initViews();
	            });
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            if (item.ItemId == Resource.Id.menu_mi_accept)
            {
                showSpinner();
                if (!AndroidApplication.ProductiveMode)
                {
                    Dratelio.KWL.Droid.CoreHelper.Backend.Accept();
                }

                // The mode is forced to AutoTime before submitting, so accepting this screen also
                // switches the control mode to the time program.
                _controlModeDataValue.ControlMode = ControlMode.AutoTime;
                _controlModeData.TrySet(_controlModeDataValue);
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.menu_accept, menu);
            m_mi = menu.FindItem(Resource.Id.menu_mi_accept);
            // Unlike the wheel picker, the accept item is visible from the start, because the
            // configuration can be submitted unchanged.
            m_mi.SetVisible(true);

            base.OnCreateOptionsMenu(menu, inflater);
        }
    }
}
