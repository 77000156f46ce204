/*
 * Shows the ventilation screen: a flow-rate graph, a level slider, and rows for control mode,
 * season, saved energy and three filter due dates. All of these are read from the
 * IVentilationValues that OnCreate resolves from the TinyIoC container. OnCreateView inflates the
 * layout, looks up the views, attaches the click handlers and subscribes to value events, and
 * fillValues copies the current values into the views. Event handlers switch to the UI thread
 * before refreshing, and OnDestroyView removes the same subscriptions. Moving the slider shows a
 * spinner and requests the new level; the spinner is hidden again when the level changes or the
 * request fails.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dratelio.KWL.Core;
using TinyIoC;
using Prinemex.PCL.Core.Utils;
using Dratelio.KWL.Droid.Fragments.Ventilation;
using Dratelio.KWL.Droid.Components;
using Dratelio.KWL.Droid.Helper;

namespace Dratelio.KWL.Droid.Fragments
{
    public class LueftungFragment : BaseFragment
    {
        private SeekbarView _seekBar;
        private TextView _textView;
        private View _view;
        private ListIconView _rl_controlMode;
        private ListIconView _rl_season;
        private ListIconView _rl_energy;
        private ListIconView _rl_deviceFilter;
        private ListIconView _rl_roomFilter;
        private ListIconView _rl_outsideFilter;
        private GraphView _graphView;
        /// <summary>
        /// Resolved once in OnCreate and used by every method here. initDelegats and OnDestroyView
        /// must reach the same properties on this instance so that each subscription is removed
        /// again.
        /// </summary>
        IVentilationValues _values;
        FloatMeasurements _measurements;
        /// <summary>
        /// True when the device designation contains "Geniovent.X". It switches the graph unit to
        /// percent and hides the season and energy rows in initViews.
        /// </summary>
        private bool isGvx;

        
        private static LueftungFragment frag1;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _values = TinyIoCContainer.Current.Resolve<IVentilationValues>();
            // Seeds the measurements; updateGraphVal reads FlowRate.Value again on every refresh.
            _measurements = _values.FlowRate != null ? _values.FlowRate.Value : null;
            isGvx = TinyIoCContainer.Current.Resolve<ISettings>().DeviceDesignation.Value.Contains("Geniovent.X");
        }


        /// <summary>
        /// The arguments bundle stays empty; the fragment takes its data from the container, not
        /// from arguments.
        /// </summary>
        public static LueftungFragment NewInstance()
        {
            
            var fragment = new LueftungFragment { Arguments = new Bundle() };
           
            return fragment;
        }

        /// <summary>
        /// Every step writes to views found in initViews, so this only works once OnCreateView has
        /// run.
        /// </summary>
        public override void fillValues()
        {
            updateGraphVal();
            initFilterVals();
            initVentilationSeekbar();
            initVentilatorSettingsViews();
        }

        

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated without a parent and kept in _view for the FindViewById lookups in
            // initViews.
            _view = inflater.Inflate(Resource.Layout.Lueftung, null);
            // initViews must run first, because initDelegats attaches its slider handler to the
            // _seekBar that initViews finds.
            initViews();
            initDelegats();
            return _view;

        }

        public override void OnResume()
        {
            base.OnResume();
            initToolbar(false, "", false);
        }

        /// <summary>
        /// The label is set on each call, but measurements are assigned only when they are
        /// non-null, so a null value leaves the previous curve on the graph.
        /// </summary>
        void updateGraphVal()
        {
            _measurements = _values.FlowRate.Value;
            _graphView.Label = _activity.GetString(Resource.String.flow_rate);

            if (_measurements != null)
            {
                _graphView.Measurements = _measurements;
            }
        }

        void initVentilationSeekbar()
        {
            // If any link in the chain is null, the level falls back to None.
            _seekBar.CurrentLevel = _values?.VentilationLevel?.Value?.Value ?? VentilationLevel.None;
            // The slider is locked only in AutoSensor mode. A missing control mode counts as not
            // AutoSensor, so the slider stays enabled.
            _seekBar.ControlEnabled = _values?.ControlMode?.Value?.ControlMode != ControlMode.AutoSensor;
        }
        
        /// <summary>
        /// Each row is written only when both its reference and its value exist; otherwise the row
        /// keeps its earlier text.
        /// </summary>
        void initVentilatorSettingsViews()
        {
            if (_values.ControlMode != null && _values.ControlMode.Value != null)
            {
                // For a designation containing "75", modes at or above Nightly are shown with the
                // name of the next enum member. For example, Nightly itself is shown under the
                // name of the member that follows Nightly.
                var isGenioX = TinyIoCContainer.Current.Resolve<ISettings>().DeviceDesignation.Value.Contains("75");
				if(isGenioX && _values.ControlMode.Value.ControlMode >= ControlMode.Nightly) {
					var controlMode = _values.ControlMode.Value.ControlMode;
                    _rl_controlMode.Value = _values.ControlMode != null ? (controlMode + 1).Name(_activity) : "–";
				
                }
				else {
                    _rl_controlMode.Value = _values.ControlMode != null ? _values.ControlMode.Value.ControlMode.Name(_activity) : "–";
                
				}
                _rl_controlMode.UseIcon = true;
            }

            if (_values.Season != null && _values.Season.Value != null)
            {
                _rl_season.Value = _values.Season != null ? _values.Season.Value.Season.Name(_activity) : "–";
                _rl_season.UseIcon = true;
            }

            if (_values.SavedEnergy != null && _values.SavedEnergy.Value != null)
            {
                // When Current is null, the ?. gives null, and concatenation turns that into the
                // text " kWh".
                _rl_energy.Value = _values.SavedEnergy != null ? _values.SavedEnergy.Value.Current?.LocalizedString(1) + " kWh" : "–";
                _rl_energy.UseIcon = true;
            }
        }

        /// <summary>
        /// True only when a season value exists and equals Winter; the result is passed to
        /// OperatingFragment.NewInstance.
        /// </summary>
        private bool isWinter() {
            if (_values.Season == null || _values.Season.Value == null) {
                return false;
            }
            if(_values.Season.Value.Season != Season.Winter) {
                return false;
            }
            return true;
        }

        void initViews()
        {
            _graphView = _view.FindViewById<GraphView>(Resource.Id.graphValue);
            _graphView.UnitText = isGvx ? "%" : "m³/h";
            _seekBar= _view.FindViewById<SeekbarView>(Resource.Id.seekbar);
            _rl_controlMode = _view.FindViewById<ListIconView>(Resource.Id.rl_controlMode);
            _rl_season = _view.FindViewById<ListIconView>(Resource.Id.rl_season);
            // The season row is hidden for a designation containing "75" and for Geniovent.X
            // devices. The energy row is hidden for the User role and for Geniovent.X devices.
            if (TinyIoCContainer.Current.Resolve<ISettings>().DeviceDesignation.Value.Contains("75") || isGvx)
            {
                _rl_season.Visibility = ViewStates.Gone;
            }
            _rl_energy = _view.FindViewById<ListIconView>(Resource.Id.rl_energy);
            if (AndroidApplication.CurrentUserRole == UserRole.User ||  isGvx)
            {
                _rl_energy.Visibility = ViewStates.Gone;
            }
            _rl_deviceFilter = _view.FindViewById<ListIconView>(Resource.Id.rl_deviceFilter);
            _rl_roomFilter = _view.FindViewById<ListIconView>(Resource.Id.rl_roomFilter);
            _rl_outsideFilter = _view.FindViewById<ListIconView>(Resource.Id.rl_outsideFilter);

            _rl_deviceFilter.Label = GetString(Resource.String.device_filter);
            _rl_roomFilter.Label = GetString(Resource.String.room_filter);
            _rl_outsideFilter.Label = GetString(Resource.String.external_filter);

            _rl_controlMode.Label = GetString(Resource.String.placeholder_controlMode);
            _rl_season.Label = GetString(Resource.String.placeholder_season);
            _rl_energy.Label = GetString(Resource.String.text_energy);

            _rl_deviceFilter.Value = "–";
            _rl_roomFilter.Value = "–";
            _rl_outsideFilter.Value = "–";

            // All detail pages use the same back stack name and replace the same container, so
            // Back returns to this screen.
            _rl_controlMode.ElementClicked += (sender, e) => {
				FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, OperatingFragment.NewInstance(isWinter())).AddToBackStack("asd").Commit();
            };

            _rl_season.ElementClicked += (sender, e) => {
                FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, SeasonFragment.NewInstance(_values.Season)).AddToBackStack("asd").Commit();
            };

            _rl_energy.ElementClicked += (sender, e) => {
                FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, EnergieFragment.NewInstance(_values)).AddToBackStack("asd").Commit();
            };

            // Added once per view; a filter page opens once its due date is known. The date is
            // formatted when clicked, so it reflects the value at that moment.
            _rl_deviceFilter.ElementClicked += (sender, e) => { if (_values.DeviceFilterDueDate.Value != null) FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, FilterFragment.NewInstance(FilterType.Device, _values.DeviceFilterDueDate.Value.Value.ToMonthYearString(_activity))).AddToBackStack("asd").Commit(); };
            _rl_roomFilter.ElementClicked += (sender, e) => { if (_values.RoomFilterDueDate.Value != null) FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, FilterFragment.NewInstance(FilterType.Room, _values.RoomFilterDueDate.Value.Value.ToMonthYearString(_activity))).AddToBackStack("asd").Commit(); };
            _rl_outsideFilter.ElementClicked += (sender, e) => { if (_values.ExternalFilterDueDate.Value != null) FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, FilterFragment.NewInstance(FilterType.External, _values.ExternalFilterDueDate.Value.Value.ToMonthYearString(_activity))).AddToBackStack("asd").Commit(); };

        }

        /// <summary>
        /// Each filter row shows its due date as month and year, or "–" when _values, the reference
        /// or its value is null.
        /// </summary>
        void initFilterVals() {
            //device
            if (_values != null && _values.DeviceFilterDueDate != null && _values.DeviceFilterDueDate.Value != null)
            {
                _rl_deviceFilter.Value = _values.DeviceFilterDueDate.Value.Value.ToMonthYearString(_activity);
            } else {
                _rl_deviceFilter.Value = "–";
            }

            //room
            if (_values != null && _values.RoomFilterDueDate != null && _values.RoomFilterDueDate.Value != null)
            {
                _rl_roomFilter.Value = _values.RoomFilterDueDate.Value.Value.ToMonthYearString(_activity);
            } else {
                _rl_roomFilter.Value = "–";
            }

            //outdoor
            if (_values != null && _values.ExternalFilterDueDate != null && _values.ExternalFilterDueDate.Value != null)
            {
                _rl_outsideFilter.Value = _values.ExternalFilterDueDate.Value.Value.ToMonthYearString(_activity);
            } else {
                _rl_outsideFilter.Value = "–";
            }
            // Residents keep the handlers, but the row is disabled and shows no icon.
            makePrivateIfNeeded(_rl_deviceFilter);
            makePrivateIfNeeded(_rl_roomFilter);
            makePrivateIfNeeded(_rl_outsideFilter);
        }

        /// <summary>
        /// For the User role, the row is disabled and its icon removed. For other roles, only the
        /// icon is turned on; Enabled is not set here.
        /// </summary>
        void makePrivateIfNeeded(ListIconView view) {
            if (AndroidApplication.CurrentUserRole == UserRole.User) {
                view.Enabled = false;
                view.UseIcon = false;
                return;
            }
            view.UseIcon = true;
        }

        /// <summary>
        /// Every subscription here has a matching removal in OnDestroyView. Adding one here without
        /// removing it there would keep this fragment receiving events after its view is gone.
        /// </summary>
        void initDelegats()
        {
            _values.FlowRate.ValueChanged += HandleFlowRateChanged;
            _values.VentilationLevel.ValueChanged += HandleVentilatorLevelChanged;
            _values.VentilationLevel.TrySetFailed += HandleVentilatorLevelTrySetFailed;

            _seekBar.VentilationChanged+= (object sender, Reference<VentilationLevel> e) => {
                if (!AndroidApplication.ProductiveMode) {
                    CoreHelper.Backend.Accept();
                }

                if(_values != null && _values.VentilationLevel != null) {
                    // The spinner is hidden again in HandleVentilatorLevelChanged or
                    // HandleVentilatorLevelTrySetFailed.
                    showSpinner();
                    _values.VentilationLevel.TrySet(e);
                }

            };

            _values.DeviceFilterDueDate.ValueChanged += FilterChanged;
            _values.RoomFilterDueDate.ValueChanged += FilterChanged;
            _values.ExternalFilterDueDate.ValueChanged += FilterChanged;
        }

        /// <summary>
        /// Views are changed only inside RunOnUiThread, because these events are not tied to the UI
        /// thread.
        /// </summary>
        void HandleFlowRateChanged(object sender, EventArgs<FloatMeasurements> e)
        {
            _activity.RunOnUiThread(() => {
                updateGraphVal();
            });
        }

        void HandleVentilatorLevelChanged(object sender, EventArgs<Dratelio.KWL.Core.Reference<Dratelio.KWL.Core.VentilationLevel>> e)
        {
            // A level change refreshes more than the slider: the settings rows and filter rows are
            // redrawn from the current values too.
            _activity.RunOnUiThread(() => {
                hideSpinner();
                initVentilatorSettingsViews();
                initVentilationSeekbar();
                initFilterVals();
            });
        }

        void HandleVentilatorLevelTrySetFailed(object sender, TrySetFailedEventArgs<Dratelio.KWL.Core.Reference<Dratelio.KWL.Core.VentilationLevel>> e)
        {
            _activity.RunOnUiThread(() =>
            {
                // initVentilationSeekbar sets the slider back to the stored level, so after a
                // failed set the slider shows that value instead of the one the user chose.
                hideSpinner();
                initVentilationSeekbar();
            });
        }

        void FilterChanged(object sender, EventArgs<Dratelio.KWL.Core.Reference<DateTime>> e)
        {
            _activity.RunOnUiThread(() =>
            {
                initFilterVals();
            });
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // OnCreateView subscribes again for each new view; the slider's handler goes with
            // its view.
            _values.FlowRate.ValueChanged -= HandleFlowRateChanged;
            _values.VentilationLevel.ValueChanged -= HandleVentilatorLevelChanged;
            _values.VentilationLevel.TrySetFailed -= HandleVentilatorLevelTrySetFailed;
            _values.DeviceFilterDueDate.ValueChanged -= FilterChanged;
            _values.RoomFilterDueDate.ValueChanged -= FilterChanged;
            _values.ExternalFilterDueDate.ValueChanged -= FilterChanged;
        }

        /// <summary>
        /// The returned task is not awaited, so LoadData returns before loading finishes.
        /// </summary>
        public override void LoadData()
        {
            var manager = TinyIoCContainer.Current.Resolve<IRemoteManager>();
            manager.LoadAsync(Scope.All);
        }
    }
}
