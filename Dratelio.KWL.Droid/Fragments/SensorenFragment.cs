/*
 * Sensor screen that draws the sensor graph with a zone spinner and lists each zone as a name
 * header plus one quality row. OnCreate resolves the settings and sensor services. OnResume keeps
 * the activity as context and finds the views before the base OnResume calls fillValues.
 * fillValues fills the graph, subscribes to zone and measurement changes and builds the list. A
 * zone change rebuilds the list on the UI thread and a measurement change refills the graph.
 * OnPause removes both subscriptions, and each base timer tick calls LoadData to load the sensor
 * scope.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Com.OneSignal.Abstractions;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid.Components;
using Dratelio.KWL.Droid.Extensions;
using Xamarin.Essentials;
using static Android.Widget.AdapterView;
using static Android.Widget.Toast;
using TinyIoC;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Data;
using Prinemex.PCL.Core.Utils;
using Android.Content;
using System.Linq;

namespace Dratelio.KWL.Droid.Fragments
{
    public class SensorenFragment : BaseFragment
    {
        LineChart _lineChart;
        Spinner _spinner;

        Spinner _spinnerRoom;

        View _view;
        LinearLayout _llContainer;

        GraphView _graphView;
        FloatMeasurements _measurements;
        ISensors _values;
        /// <summary>
        /// Zones observable, taken from the sensor service once in OnCreate.
        /// </summary>
        IObservableValue<Zones> _zones;
        ISettings _settings;
        Context _context;
        /// <summary>
        /// Names of the zones that got a header, in list order; handed to the graph's zone spinner.
        /// </summary>
        List<ZoneName> _zoneNames;
        public override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _settings = TinyIoCContainer.Current.Resolve<ISettings>();
            _values = TinyIoCContainer.Current.Resolve<ISensors>();
            _zones = _values.Zones;
        }

        public static SensorenFragment NewInstance()
        {
            var fragment = new SensorenFragment { Arguments = new Bundle() };
            return fragment;
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {

            base.OnCreateView(inflater, container, savedInstanceState);
            _view = inflater.Inflate(Resource.Layout.fragment_sensoren, null);
            return _view;
        }
        public override void OnResume()
        {
            // Kept for loadSensors calls from the zone-change handler.
            _context = this.Activity;
            initViews();
            base.OnResume();
        }

        public override void fillValues()
        {
            fillGraphVals();
            initDelegates();
            fillFloatVals();
            loadSensors(_activity);
        }

        void fillGraphVals()
        {
            // Checks the observable only; its Value goes to the graph as is.
            if (_values.SensorMeasurements != null)
            {
                _measurements = _values.SensorMeasurements.Value;
                _graphView.Measurements = _measurements;
            }
        }
        void initViews()
        {
            _llContainer = _view.FindViewById<LinearLayout>(Resource.Id.ll_sensoren_container);
            initGraph();
        }
        void initGraph()
        {
            _graphView = _view.FindViewById<GraphView>(Resource.Id.gv_graph);
            _graphView.UnitText = "%";
            _graphView.Label = GetString(Resource.String.lbl_sensors);
            // Turns on the zone spinner that later receives _zoneNames.
            _graphView.UseZoneSpinner = true;
        }

        void loadSensors(Context context)
        {
            // Clears earlier rows first, so repeated calls from resume and zone changes rebuild
            // the list instead of appending to it.
            _llContainer.RemoveAllViews();

            _zoneNames = new List<ZoneName>();
            if (_zones.Value != null)
            {
                // Zone ids are the positions 0 to one less than the AvailableZones count; three
                // zones ask for arrays 0, 1 and 2.
                for (int i = 0; i < _zones.Value.AvailableZones.Count(); i++)
                {
                    var sensorArrays = _zones.Value.GetSensorArray(i);

                    // A zone without a sensor array gets no header and no name, so positions in
                    // _zoneNames then no longer equal zone ids.
                    if (sensorArrays != null && context != null)
                    {
                        var zoneName = _settings.ZoneNameById(i);
                        var name = zoneName.GetZoneNameByNameValue(_activity);
                        ListLabelView label = new ListLabelView(context);
                        label.Label = name;
                        _zoneNames.Add(zoneName);
                        label.LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                        _llContainer.AddView(label);
                    }

                    // Each zone gets at most one quality row: the first reading present, in the
                    // order air quality, smells, relative humidity, particle load, after which
                    // continue skips the rest. A zone with no air quality but with both smells and
                    // humidity shows only the smells row.
                    if (sensorArrays != null)
                    {
                        if (sensorArrays.AirQuality.HasValue)
                        {
                            // The value text comes from the quality's Name for the activity.
                            addItemToList(_activity.GetString(Resource.String.label_airQuality), sensorArrays.AirQuality.Value.Name(_activity), sensorArrays.AirQuality.Value == Quality.Optimal);
                            continue;
                        }
                    }
                    if (sensorArrays != null)
                    {
                        if (sensorArrays.Smells.HasValue)
                        {
                            addItemToList(_activity.GetString(Resource.String.label_smells), sensorArrays.Smells.Value.Name(_activity), sensorArrays.Smells.Value == Quality.Optimal);
                            continue;
                        }
                    }
                    if (sensorArrays != null)
                    {
                        if (sensorArrays.RelativeHumidity.HasValue)
                        {
                            addItemToList(_activity.GetString(Resource.String.label_rHumidity), sensorArrays.RelativeHumidity.Value.Name(_activity), sensorArrays.RelativeHumidity.Value == Quality.Optimal);
                            continue;
                        }
                    }
                    if (sensorArrays != null)
                    {
                        if (sensorArrays.ParticelMeassurement.HasValue)
                        {
                            addItemToList(_activity.GetString(Resource.String.label_particleLoad), sensorArrays.ParticelMeassurement.Value.Name(_activity), sensorArrays.ParticelMeassurement.Value == Quality.Optimal);
                            continue;
                        }
                    }
                    if (sensorArrays != null)
                    {
                        if (sensorArrays.AirQuality.HasValue)
                        {

                            addItemToList(_activity.GetString(Resource.String.label_airQuality), sensorArrays.AirQuality.Value.Name(_activity), sensorArrays.AirQuality.Value == Quality.Optimal);
                            continue;
                        }
                    }
                }
                // Set only when zones are known; otherwise the spinner keeps its earlier names.
                _graphView.ZoneNames = _zoneNames;
            }
        }

        /// <summary>
        /// The row is styled as optimal when the caller passes true, which every caller does for
        /// Quality.Optimal.
        /// </summary>
        void addItemToList(string label, string val, bool isOptimal)
        {
            ListIconView listView = new ListIconView(_activity);
            listView.Label = label;
            listView.Value = val;

            if (isOptimal)
            {
                listView.TextStyle = Resource.Style.LabelTextStyle_Optimal;
            }
            else
            {
                listView.TextStyle = Resource.Style.LabelTextStyle_Worse;
            }
            listView.LayoutParameters = new global::Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Appended at the bottom of the container, below the header of the zone it belongs to.
            _llContainer.AddView(listView);
        }
        void initDelegates()
        {
            // Added once per resume by fillValues and removed in OnPause.
            _zones.ValueChanged += HandleZonesChanged;
            _values.SensorMeasurements.ValueChanged += HandleGraphValueChanged;
        }

        void HandleZonesChanged(object sender, Prinemex.PCL.Core.Utils.EventArgs<Zones> e)
        {
            // Posted to the UI thread because loadSensors removes and adds views.
            _activity.RunOnUiThread(() =>
            {
                loadSensors(_context);
            });
        }

        void HandleGraphValueChanged(object sender, Prinemex.PCL.Core.Utils.EventArgs<FloatMeasurements> e)
        {
            fillGraphVals();
        }

        public async override void LoadData()
        {
            IRemoteManager manager = TinyIoCContainer.Current.Resolve<IRemoteManager>();
            // Awaited in order; as async void, errors are not seen by the caller.
            await manager.LoadAsync(Scope.Sensors);
            await manager.LoadAsync(Scope.Sensors);
        }
        /// <summary>
        /// Removes both handlers added in fillValues, so the next resume adds them again without
        /// doubling them.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            _zones.ValueChanged -= HandleZonesChanged;
            _values.SensorMeasurements.ValueChanged -= HandleGraphValueChanged;
        }
    }
}
