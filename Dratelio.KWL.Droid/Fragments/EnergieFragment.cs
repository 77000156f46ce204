/*
 * Shows saved ventilation energy as a graph and a list: a summary row with the total for the first
 * measurement zone, then one row per measurement at the chosen time resolution. The
 * IVentilationValues passed to NewInstance is the shared source. InitViews and fillValues hand its
 * SavedEnergy to the graph, and loadEnergy rebuilds the list from it. The list is rebuilt when the
 * graph reports a new resolution. It is also rebuilt whenever SavedEnergy changes, while the
 * handler added in fillValues stays subscribed until OnPause.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Dratelio.KWL.Core;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Interfaces.Datasets;
using Android.Graphics.Drawables;
using System.Text;
using Dratelio.KWL.Droid.Components;
using Android.Text;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Droid.Fragments
{
    public class EnergieFragment : BaseFragment
    {

        private MikePhil.Charting.Charts.LineChart _lineChart;
        private Spinner _spinner;
        private Spinner _spinnerRoom;

        private LinearLayout _llContainer;

        private View _view;
        private GraphView _graphView;
        private FloatMeasurements _measurements;
        private IVentilationValues _values;
        /// <summary>
        /// Last resolution reported by the graph; loadEnergy reads it, and a repeated report of the
        /// same value causes no reload.
        /// </summary>
        private TimeSpanResolution _timespan;
        private ListIconView _liv_summary;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        public static EnergieFragment NewInstance(IVentilationValues values)
        {
            // The values are held in a field, not in Arguments, so every method here relies on the
            // instance created by this method.
            var frag = new EnergieFragment { Arguments = new Bundle() };
            frag._values = values;

            return frag;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = inflater.Inflate(Resource.Layout.fragment_ventilation_energie, null);

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();

            initToolbar(true, GetString(Resource.String.label_menu_energy), true);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Pairs with initDelegates in fillValues; after this, no SavedEnergy change reaches
            // loadEnergy until the handler is added again.
            _values.SavedEnergy.ValueChanged -= HandleSavedEnergyChanged;
        }

        public override void fillValues()
        {
            initGraph();
            initDelegates();
            fillFloatVals();
            loadEnergy();
        }

        public override void InitViews(){
            _liv_summary = _view.FindViewById<ListIconView>(Resource.Id.liv_summary);
            _llContainer = _view.FindViewById<LinearLayout>(Resource.Id.ll_container);
            initGraph();
        }

        private void initGraph()
        {
            // The graph gets the measurement object current at this call; a later SavedEnergy
            // value refreshes the list through loadEnergy but is not handed to the graph here.
            _measurements = _values.SavedEnergy.Value;

            _graphView = _view.FindViewById<GraphView>(Resource.Id.lj_energy);
            _graphView.convertToWatt = true;
            _graphView.UnitText = "kWh";
            _graphView.realtime = _measurements.Realtime;
            _graphView.Label = _activity.GetString(Resource.String.ventilation_today_energie);
            _graphView.Measurements = _measurements;

            _graphView.TimeResolutionChanged += (object sender, EventArgs<TimeSpanResolution> e) =>
            {
                // Reloads only on an actual change, e.g. from Day to Month; reporting Day again
                // while Day is shown does nothing.
                if (e.Data != _timespan)
                {
                    _timespan = e.Data;
                    loadEnergy();
                }
            };
        }

        private void initDelegates()
        {

            _values.SavedEnergy.ValueChanged += HandleSavedEnergyChanged;
        }

        private void HandleSavedEnergyChanged(object sender, EventArgs<FloatMeasurements> e)
        {
            // loadEnergy adds and removes views, so the reload is posted to the activity's UI
            // thread whatever thread raised the event.
            _activity.RunOnUiThread(() =>
            {
                loadEnergy();
            });
        }



        private void loadEnergy()
        {
            if (_values != null)
            {
                // Cleared first, so after an early return below the list stays empty while the
                // summary row keeps its last text.
                _llContainer.RemoveAllViews();
                var zones = _values.SavedEnergy.Value.AvailableMeasurementZones.ToArray();
                if (zones == null || zones.Count() == 0)
                    return;

                var timereso = _values.SavedEnergy.Value.AvailableMeasurementTimeSpanResolutions.ToArray();
                if (timereso == null || timereso.Count() == 0)
                    return;
                var timeres = _timespan;
                // Only the first zone is listed, with its total in the summary line.
                var values = _values.SavedEnergy.Value.GetMeasurements(zones[0], timeres).ToArray();
                var sum = _values.SavedEnergy.Value.GetMeasurementsSum(zones[0], timeres);
                setLabelByTimeResolution(timeres);
                // Rounded to two decimals, e.g. a sum of 3.14159 shows as "3.14 kWh".
                _liv_summary.Value = Math.Round(sum, 2) + " kWh";
                if (values != null && values.Count() > 0)
                {
                    // The header becomes the first child (position 0) and is added only when there
                    // are measurements.
                    var labelView = new ListLabelView(_activity);
                    labelView.Label = GetString(Resource.String.label_menu_energy_details);
                    labelView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    _llContainer.AddView(labelView);
                    // Insert position for rows: 1 puts each new row directly under the header, so
                    // for values a, b, c the list reads header, c, b, a. For Month it becomes -1
                    // and rows are appended in measurement order.
                    var index = 1;
                    for (int i = 0; i < values.Count(); i++)
                    {

                        // Standard .NET patterns: "M" is month and day (used for Quarter and
                        // Year), "y" is year and month (used for Month), and Day uses a custom
                        // day, month and time pattern.
                        string format = "M";
                        if (timeres == TimeSpanResolution.Month)
                        {
                            format = "y";
                            index = -1;
                        }
                        if (timeres == TimeSpanResolution.Day)
                        {
                            format = "d. MMM,  HH:mm";
                        }
                        addItemToList(values[i].Timestamp.ToString(format), Math.Round(values[i].Value, 2) + " kWh",index);
                    }
                }
            }
        }

        private void addItemToList(String label, string val, int index)
        {
            var item = new ListIconView(_activity);
            item.Label = label;
            item.Value = val;
            item.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // Only 1 means insert below the header; any other index appends at the end.
            if (index == 1)
            {
                _llContainer.AddView(item, 1);
            }
            else
                _llContainer.AddView(item);
        }
        private void setLabelByTimeResolution(TimeSpanResolution res)
        {
            // Resolutions without a case leave the summary label as it was.
            switch (res)
            {
                case TimeSpanResolution.Day:
                    _liv_summary.Label = this._activity.GetString(Resource.String.ventilation_selectedday_energie);
                    break;
                case TimeSpanResolution.Quarter:
                    _liv_summary.Label = this._activity.GetString(Resource.String.ventilation_quarter_energie);
                    break;
                case TimeSpanResolution.Month:
                    _liv_summary.Label = this._activity.GetString(Resource.String.ventilation_selectedmonth_energie);
                    break;
                case TimeSpanResolution.Year:
                    _liv_summary.Label = this._activity.GetString(Resource.String.ventilation_selectedyear_energie);
                    break;
            }
        }
    }
}
