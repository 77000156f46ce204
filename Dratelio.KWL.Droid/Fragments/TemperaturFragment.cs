/*
 * Shows temperature readings: a room-temperature graph, rows for DeviceIntakeAir, IncomingAir,
 * OutgoingAir and ExhaustAir, and rows for RoomReference and RoomMax, all taken from the
 * ITemperatures resolved in OnCreate. OnCreateView only inflates the layout. OnResume looks up the
 * views, attaches click handlers and subscribes to value events, and OnStop removes those
 * subscriptions. fillValues fills the rows and the graph. Changes to Room redraw the graph on the
 * UI thread, and changes to AfterBurner re-evaluate the RoomReference and RoomMax rows. Tapping
 * either of those rows opens a wheel picker for that value.
 */
using System;
using System.Linq;
using Prinemex.PCL.Core.Utils;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid.Components;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Data;
using TinyIoC;

namespace Dratelio.KWL.Droid.Fragments
{
    public class TemperaturFragment : BaseFragment
    {
        private LineChart _lineChart;
        private Spinner _spinner;
        private ListIconView _liv_raumsoll, _liv_raummax, _liv_lufteintritt, _liv_zuluft, _liv_abluft, _liv_fortluft;
        private TextView _tv_filterDescription;
        private View _view;
        private GraphView _graphView;
        FloatMeasurements _measurements;
        TemperaturFragment frag2;

        /// <summary>
        /// Resolved in OnCreate. initDelegates and OnStop must name the same properties on it so
        /// that each subscription is removed again.
        /// </summary>
        ITemperatures _values;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _values = TinyIoCContainer.Current.Resolve<ITemperatures>();
        }

        public static TemperaturFragment NewInstance(){
            TemperaturFragment frag1 = new TemperaturFragment { Arguments = new Bundle() };
            return frag1;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Lookups are done later, in initViews during OnResume, not here.
            _view = inflater.Inflate(Resource.Layout.Temperatur, null);
            return _view;
        }

        public override void OnResume()
        {
            // Views are set up and events subscribed before base.OnResume runs, and OnStop removes
            // the subscriptions.
            initViews();
            initDelegates();
            initToolbar(false, "", false);
            base.OnResume();
        }

        public override void OnStop()
        {
            base.OnStop();
            // Mirrors initDelegates. Any property subscribed there must also be listed here, or
            // the handler would outlive the stop.
            _values.Room.ValueChanged -= handleRoomValChanged;
            _values.AfterBurner.ValueChanged -= HandleAfterBunerChanged;
            removeFloatValOnChange(_values.DeviceIntakeAir);
            removeFloatValOnChange(_values.IncomingAir);
            removeFloatValOnChange(_values.OutgoingAir);
            removeFloatValOnChange(_values.ExhaustAir);
            removeFloatValOnChange(_values.RoomReference);
            removeFloatValOnChange(_values.RoomMax);
        }

        public override void fillValues()
        {
            // Rows are filled before the graph. fillFloatVals also ends with initRaumSollMax.
            fillFloatVals();
            initGraph();
        }

        void initViews()
        {
            _tv_filterDescription = _view.FindViewById<TextView>(Resource.Id.tv_filterTipp);
            _liv_raumsoll = _view.FindViewById<ListIconView>(Resource.Id.liv_raumsoll);
            _liv_raummax = _view.FindViewById<ListIconView>(Resource.Id.liv_raummax);
            _liv_lufteintritt = _view.FindViewById<ListIconView>(Resource.Id.liv_lufteintritt);
            _liv_zuluft = _view.FindViewById<ListIconView>(Resource.Id.liv_zuluft);
            _liv_abluft = _view.FindViewById<ListIconView>(Resource.Id.liv_abuft);
            _liv_fortluft = _view.FindViewById<ListIconView>(Resource.Id.liv_fortuft);

            _tv_filterDescription.Text = GetString(Resource.String.temperature_filter);
            _liv_lufteintritt.Label = GetString(Resource.String.temperatur_lufteintritt);
            _liv_zuluft.Label = GetString(Resource.String.zuluft);
            _liv_abluft.Label = GetString(Resource.String.abluft);
            _liv_fortluft.Label = GetString(Resource.String.fortuft);
            _liv_raummax.Label = GetString(Resource.String.raummax);
            _liv_raumsoll.Label = GetString(Resource.String.raumsoll);

            _graphView = _view.FindViewById<GraphView>(Resource.Id.graphValue);
            _graphView.UnitText = "°C";
            _graphView.Label = _activity.GetString(Resource.String.room_temperature);

            showHideRaumSoll();
            showHideRoomMaxTemperature();

            // Added once per view; the picker opens once the value is known.
            _liv_raumsoll.ElementClicked += (object sender, EventArgs e) => { if (_values.RoomReference.Value != null) FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, RestrictedFloatWheelPickerFragment.NewInstance("°C", _values.RoomReference, GetString(Resource.String.room_reference), GetString(Resource.String.room_reference_desc_detail))).AddToBackStack("asd").Commit(); };
            _liv_raummax.ElementClicked += (object sender, EventArgs e) => { if (_values.RoomMax.Value != null) FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, RestrictedFloatWheelPickerFragment.NewInstance("°C", _values.RoomMax, GetString(Resource.String.raummax), GetString(Resource.String.room_max_temp_desc_detail))).AddToBackStack("asd").Commit(); };
        }

        void initDelegates()
        {
            initFloatValOnChange(_values.DeviceIntakeAir);
            initFloatValOnChange(_values.IncomingAir);
            initFloatValOnChange(_values.OutgoingAir);
            initFloatValOnChange(_values.ExhaustAir);
            initFloatValOnChange(_values.RoomReference);
            initFloatValOnChange(_values.RoomMax);
            _values.AfterBurner.ValueChanged += HandleAfterBunerChanged;
            _values.Room.ValueChanged += handleRoomValChanged;

        }

        /// <summary>
        /// Setting Visible explicitly in the other case restores the row if it was hidden earlier
        /// in the same view.
        /// </summary>
        void showHideRoomMaxTemperature() {
            if(TinyIoCContainer.Current.Resolve<ISettings>().DeviceDesignation.Value.Contains("75")) {
                _liv_raummax.Visibility = ViewStates.Gone;
            } else {
                _liv_raummax.Visibility = ViewStates.Visible;
            }
        }

        void showHideRaumSoll() {
            // The branch below is overwritten by the assignment after it, so the target row always ends up
            // visible here. initRaumSollMax may hide it later.
            if (_values != null && _values.AfterBurner != null && _values.AfterBurner.Value != null && !_values.AfterBurner.Value.Value) {
                _liv_raumsoll.Visibility = ViewStates.Gone;
            } else {
                _liv_raumsoll.Visibility = ViewStates.Visible;
            }

            _liv_raumsoll.Visibility = ViewStates.Visible;
        }

        void HandleAfterBunerChanged(object sender, EventArgs<Reference<bool>> e)
        {
            // Calls initRaumSollMax directly on the thread that raised the event, unlike
            // handleRoomValChanged, which switches to the UI thread.
            initRaumSollMax();
        }

        void handleRoomValChanged(object sender, EventArgs<FloatMeasurements> e)
        {
            _activity.RunOnUiThread(() =>
            {
                initGraph();
            });
        }

        /// <summary>
        /// Each row is written only when both the reference and its value exist. The number goes
        /// through default string conversion before "°C" is appended, so 21.5 becomes "21.5°C",
        /// with the decimal separator of the current culture.
        /// </summary>
        public override void fillFloatVals()
        {
            if (_values.DeviceIntakeAir != null && _values.DeviceIntakeAir.Value != null)
                _liv_lufteintritt.Value = _values.DeviceIntakeAir.Value.Value + "°C";

            if (_values.IncomingAir != null && _values.IncomingAir.Value != null)
                _liv_zuluft.Value = _values.IncomingAir.Value.Value + "°C";

            if (_values.OutgoingAir != null && _values.OutgoingAir.Value != null)
                _liv_abluft.Value = _values.OutgoingAir.Value.Value + "°C";

            if (_values.ExhaustAir != null && _values.ExhaustAir.Value != null)
                _liv_fortluft.Value = _values.ExhaustAir.Value.Value + "°C";

            initRaumSollMax();
        
        }

        /// <summary>
        /// When ShowRoomReferenceTemperature returns true, the RoomReference row is disabled, loses
        /// its icon and is hidden. Nothing in this method shows it again; only showHideRaumSoll
        /// does that, on the next resume. The RoomMax row is disabled for the User role.
        /// </summary>
        void initRaumSollMax()
        {
            if (_values.RoomReference != null && _values.RoomReference.Value != null)
            {
                _liv_raumsoll.Value = _values.RoomReference.Value.Actual.Value + "°C";
                _liv_raumsoll.UseIcon = true;
                if (ShowRoomReferenceTemperature()) {
                    _liv_raumsoll.UseIcon = false;
                    _liv_raumsoll.Enabled = false;
                    _liv_raumsoll.Visibility = ViewStates.Gone;
                }
            }

            if (_values.RoomMax != null && _values.RoomMax.Value != null)
            {
                _liv_raummax.Value = _values.RoomMax.Value.Actual.Value + "°C";
                _liv_raummax.UseIcon = true;

                //makePrivate if needed
                if (AndroidApplication.CurrentUserRole == UserRole.User)
                {
                    _liv_raummax.UseIcon = false;
                    _liv_raummax.Enabled = false;
                }
            }
        }

        /// <summary>
        /// As on the ventilation screen, a null Room value leaves the previous graph data in place.
        /// </summary>
        void initGraph()
        {
            _measurements = _values.Room.Value;
            if (_measurements != null){
                _graphView.Measurements = _measurements;
            }
        }

        /// <summary>
        /// The two loads run in sequence: the Ventilation load starts only after the Temperature
        /// load completes. Because the method is async void, callers cannot await it.
        /// </summary>
        public override async void LoadData()
        {
            var manager = TinyIoCContainer.Current.Resolve<IRemoteManager>();
            await manager.LoadAsync(Scope.Temperature);
            await manager.LoadAsync(Scope.Ventilation);
        }

        /// <summary>
        /// True only when AfterBurner has a value and that value is false. A missing value counts
        /// as false, so the RoomReference row stays visible.
        /// </summary>
        private bool ShowRoomReferenceTemperature()
        {
            if (_values?.AfterBurner?.Value != null)
            {
                return !_values.AfterBurner.Value.Value;
            } else
           {
                return false;
           }

        }


    }
}
