/*
 * Humidity screen that shows the overall humidity graph plus minimum and maximum rows, and opens a
 * wheel picker to change either limit. OnResume first finds the views and adds click handlers. The
 * base OnResume then calls fillValues, which draws the graph, subscribes to the Overall, Max and
 * Min observables and writes the limit texts. OnPause removes those subscriptions. Each base timer
 * tick calls LoadData, which asks the remote manager to load the humidity scope.
 */
using System;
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

namespace Dratelio.KWL.Droid.Fragments
{
    public class FeuchteFragment : BaseFragment
    {
        LineChart _lineChart;
        Spinner _spinner;

        View _view;
        ListIconView _liv_Min;
        ListIconView _liv_Max;
        TextView _tv_description;
        GraphView _graphView;
        FloatMeasurements _measurements;
        /// <summary>
        /// Humidity service, resolved once in OnCreate and used for the fragment's whole life.
        /// </summary>
        IHumidity _values;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _values = TinyIoCContainer.Current.Resolve<IHumidity>();
        }

        public static FeuchteFragment NewInstance()
        {
            var fragment = new FeuchteFragment { Arguments = new Bundle() };
            return fragment;
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = inflater.Inflate(Resource.Layout.fragment_feuchte, null);
            return _view;
        }
        public override void OnResume()
        {
            // Must run before base.OnResume, because the base calls fillValues, which writes into
            // these views.
            initViews();
            base.OnResume();
        }

        public override void fillValues()
        {
            initGraph();
            initDelegates();
            fillFloatVals();
        }
        void initDelegates()
        {
            // Added once per resume by fillValues; OnPause removes all three.
            _values.Overall.ValueChanged += HandleOverallValueChanged;
            initFloatValOnChange(_values.Max);
            initFloatValOnChange(_values.Min);
        }

        void HandleOverallValueChanged(object sender, Prinemex.PCL.Core.Utils.EventArgs<FloatMeasurements> e)
        {
            // Redraws the graph from the latest Overall value; a null value keeps the current
            // graph.
            initGraph();
        }

        public override void OnPause()
        {
            base.OnPause();
            _values.Overall.ValueChanged -= HandleOverallValueChanged;
            removeFloatValOnChange(_values.Max);
            removeFloatValOnChange(_values.Min);
        }
        public override void fillFloatVals()
        {
            // Each row is filled only when its observable and its value exist; an actual value of
            // 45 shows as "45%".
            if (_values.Min != null && _values.Min.Value != null)
            {
                _liv_Min.Value = _values.Min.Value.Actual.Value.ToString() + "%";
                _liv_Min.UseIcon = true;
                // Service platform users see the limits read-only, with no icon and the row
                // disabled.
                if (AndroidApplication.CurrentUserRole == UserRole.ServicePlatform)
                {
                    _liv_Min.UseIcon = false;
                    _liv_Min.Enabled = false;
                }
            }

            if (_values.Max != null && _values.Max.Value != null)
            {
                _liv_Max.Value = _values.Max.Value.Actual.Value.ToString() + "%";
                _liv_Max.UseIcon = true;
                if (AndroidApplication.CurrentUserRole == UserRole.ServicePlatform)
                {
                    _liv_Max.UseIcon = false;
                    _liv_Max.Enabled = false;
                }
            }

        }
        void initViews()
        {
            _liv_Min = _view.FindViewById<ListIconView>(Resource.Id.liv_min);
            _liv_Max = _view.FindViewById<ListIconView>(Resource.Id.liv_max);
            _tv_description = _view.FindViewById<TextView>(Resource.Id.tv_content_text);
            _tv_description.Text = GetString(Resource.String.LONGTEXT__FEUCHTE);
            _liv_Max.Label = GetString(Resource.String.Humidity_max);
            _liv_Min.Label = GetString(Resource.String.Humidity_min);
            // Added once per view; the picker opens once the value is known.
            _liv_Min.ElementClicked += (sender, e) =>
            {
                // Replaces the main container with a picker bound to this limit's observable and
                // puts the change on the back stack, so back returns here.
                if (_values.Min.Value != null)
                    FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, RestrictedFloatWheelPickerFragment.NewInstance("%", _values.Min, GetString(Resource.String.TOOLBARTITLE__FEUCHTE), GetString(Resource.String.Humidity_min))).AddToBackStack("asd").Commit();
            };
            _liv_Max.ElementClicked += (sender, e) =>
            {
                if (_values.Max.Value != null)
                    FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, RestrictedFloatWheelPickerFragment.NewInstance("%", _values.Max, GetString(Resource.String.TOOLBARTITLE__FEUCHTE), GetString(Resource.String.Humidity_max))).AddToBackStack("asd").Commit();
            };
            _graphView = _view.FindViewById<GraphView>(Resource.Id.gv_graph);
            _graphView.UnitText = "%";
            _graphView.Label = GetString(Resource.String.lbl_overavlLoad);
        }
        void initGraph()
        {
            _measurements = _values.Overall.Value;
            if (_measurements != null)
            {
                _graphView.Measurements = _measurements;
            }
        }

        public override void LoadData()
        {
            IRemoteManager manager = TinyIoCContainer.Current.Resolve<IRemoteManager>();
            // Started without awaiting, so the method returns at once.
            manager.LoadAsync(Scope.Humidity);
        }
    }
}
