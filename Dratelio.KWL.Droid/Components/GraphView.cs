/*
 * Renders a line chart of float measurements for one zone over a chosen time span, with a
 * current-value readout, a time-span spinner, an optional zone spinner and a no-connection button.
 * Assigning Measurements fills the available resolutions and zones. That builds the time spinner
 * once and redraws through setNewValues. Picking a spinner item clears the chart and recomputes
 * entries, axis bounds and formatters through updateGraphVals. Three shared flags decide when the
 * no-connection button is shown: _hasError for stale device data, internetConnectionError and
 * unreachable. Settings changes, connectivity events and an HTTP check update them. Tapping the
 * button opens a dialog whose message depends on which flag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid.Adapter;
using Dratelio.KWL.Droid.Extensions;
using Dratelio.KWL.Droid.Helper;
using MikePhil.Charting.Charts;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;

namespace Dratelio.KWL.Droid.Components
{
  /// <summary>
  /// Inflates its children into itself, so this layout is the parent of everything graph_layout
  /// defines.
  /// </summary>
  public class GraphView : LinearLayout
  {
    SeekBar _seekBar;
    TextView _textView;
    TextView _tvVolumeValue;

    RelativeLayout _rl_deviceFilter;
    RelativeLayout _rl_roomFilter;
    RelativeLayout _rl_outsideFilter;
    RelativeLayout _rl_controlMode;

    Spinner _spinner;
    Spinner _spinnerZone;
    LineChart _lineChart;
    Context _context;
    ImageButton _btNoConnection;
    private TextView _tvVolumeLabel;

    /// <summary>
    /// Indexed by spinner position, so its order must match the order of the time spinner's items.
    /// </summary>
    TimeSpanResolution[] _timeSpanResolutions;
    int[] _zoneResolutions;

    string _unitText;
    List<Entry> _entries;
    bool _useZoneSpinner;
    int _currentZone;
    /// <summary>
    /// Position of the selected time spinner item; used as an index into TimeSpanResolutions.
    /// </summary>
    int _currentTimeSpinnerValue;
    /// <summary>
    /// Passed to the x axis SetLabelCount together with _forceCount, and also used as the step
    /// count in RoundBoundaries.
    /// </summary>
    int _labelCount;
    bool _forceCount;
    bool _convertToWatt;
    bool _timeSpinnerIsInitialized;
    /// <summary>
    /// Set when the last device change in settings is older than two minutes; together with
    /// internetConnectionError and unreachable it decides whether the no-connection button shows.
    /// </summary>
    bool _hasError = false;
    bool internetConnectionError;
    bool unreachable;

    List<ZoneName> _zoneNames;
    IEnumerable<ZoneName> zoneConfig;
    string _returnFormat;

    /// <summary>
    /// Scales raw measurement values for the readout, the plotted y values and the axis bounds;
    /// bounds are divided back by it wherever raw units are needed.
    /// </summary>
    int _valueMultiplier = 1;

    TimeSpanResolution _currentRes;
    /// <summary>
    /// Add attaches a handler only while none is attached, so at most one subscriber is kept;
    /// remove detaches normally.
    /// </summary>
    public event EventHandler<Prinemex.PCL.Core.Utils.EventArgs<TimeSpanResolution>> TimeResolutionChanged {
      add 
	    {
				if( this._TimeResolutionChanged == null ) 
				{
					this._TimeResolutionChanged += value;
				}
			}
	    remove 
	    {
				this._TimeResolutionChanged -= value;
			}
    }

    ISettings _settings;
    /// <summary>
    /// Backing delegate that the time spinner's selection handler invokes after each redraw.
    /// </summary>
    public EventHandler<Prinemex.PCL.Core.Utils.EventArgs<TimeSpanResolution>> _TimeResolutionChanged;
    FloatMeasurements _measurements;

    public bool convertToWatt { get => _convertToWatt; set => _convertToWatt = value; }
    /// <summary>
    /// Read only by updateOverallVal in watt mode, where it replaces the measured value; a null
    /// value shows as 0 Watt.
    /// </summary>
    public float? realtime { get => _realtime; set => _realtime = value; }

    float? _realtime = 0;

    /// <summary>
    /// All three constructors funnel into init, which builds and wires the whole view.
    /// </summary>
    public GraphView(Context context) :
        base(context)
    {

      init(context);
    }

    public GraphView(Context context, IAttributeSet attrs) :
            base(context, attrs)
    {
      init(context);
    }

    public GraphView(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs)
    {
      init(context);
    }

    /// <summary>
    /// Order matters here. initializeTimeSpinner runs before any resolutions exist, so it returns
    /// early; the spinner is built later by the TimeSpanResolutions setter. setChartData sees an
    /// empty entry list and sets nothing, so the chart shows the no-data text until measurements
    /// arrive.
    /// </summary>
    private void init(Android.Content.Context context)
    {

      // Read once; UpdateGraphLabels looks zones up in this snapshot.
      zoneConfig = TinyIoC.TinyIoCContainer.Current.Resolve<ISettings>().ZoneNames?.Value;

      LayoutInflater inflater = LayoutInflater.FromContext(context);
      View view = inflater.Inflate(Resource.Layout.graph_layout, this);
      _context = context;

      
      _settings = TinyIoC.TinyIoCContainer.Current.Resolve<ISettings>(); 
      _spinner = view.FindViewById<Spinner>(Resource.Id.spinner);
      _spinnerZone = view.FindViewById<Spinner>(Resource.Id.spinnerZone);
      _lineChart = view.FindViewById<LineChart>(Resource.Id.lineChart);
      _tvVolumeValue = view.FindViewById<TextView>(Resource.Id.tv_volume_value);
      _tvVolumeLabel = view.FindViewById<TextView>(Resource.Id.tv_volume_label);
      _btNoConnection = view.FindViewById<ImageButton>(Resource.Id.btnNoConnection);
      _lineChart.SetNoDataText (base.Context.GetString(Resource.String.home_no_data_long));
      // With touch disabled the chart is display-only, with no zoom, drag or highlight.
      _lineChart.SetTouchEnabled(false);
      YAxis yAxis = _lineChart.GetAxis(YAxis.AxisDependency.Left);
      YAxis rightAxis = _lineChart.GetAxis(YAxis.AxisDependency.Right);
      yAxis.TextColor = new Color(Android.Support.V4.Content.ContextCompat.GetColor(_context, Resource.Color.textColor));
      yAxis.TextSize = 12f;
      yAxis.GridColor = new Color(Android.Support.V4.Content.ContextCompat.GetColor(_context, Resource.Color.gridColor));
      yAxis.AxisLineColor = new Color(Android.Support.V4.Content.ContextCompat.GetColor(_context, Resource.Color.gridColor));
      
      // Left-axis labels sit inside the plot area; UpdateVerticalAxis later shifts them with a
      // negative XOffset.
      yAxis.SetPosition(YAxis.YAxisLabelPosition.InsideChart);
      yAxis.SetDrawAxisLine(false);
      yAxis.GridLineWidth = 2f;


      // Only the left axis carries values; the right one is hidden.
      rightAxis.Enabled = false;
      _lineChart.XAxis.Position = XAxis.XAxisPosition.BottomInside;
      _lineChart.XAxis.TextColor= new Color(Android.Support.V4.Content.ContextCompat.GetColor(_context, Resource.Color.textColor));
      _lineChart.XAxis.TextSize = 12f;
      _lineChart.XAxis.SetDrawAxisLine(true);
      _lineChart.XAxis.AxisLineColor = new Color(Android.Support.V4.Content.ContextCompat.GetColor(_context, Resource.Color.gridColor));
      _lineChart.XAxis.GridColor = new Color(Android.Support.V4.Content.ContextCompat.GetColor(_context, Resource.Color.gridColor));
      _lineChart.XAxis.GridLineWidth = 2f;
      _lineChart.XAxis.YOffset = -20f;

      _lineChart.Legend.Enabled = false;
      _lineChart.Description.Enabled = false;  
     

      initializeTimeSpinner();
      initializeZoneSpinner();
      _entries = new List<Entry>();

      setChartData();

    
      
      _settings = TinyIoC.TinyIoCContainer.Current.Resolve<ISettings>();
      _settings.KwlLastChange.ValueChanged += KwlLastChange_ValueChanged;
      Xamarin.Essentials.Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

      // Initial staleness check: a last change at 10:00 read at 10:03 exceeds two minutes and
      // shows the button. DateTime.Parse throws FormatException on text it cannot parse.
      var lastTime = _settings.KwlLastChange.Value;
      if (lastTime != null)
      {
        DateTime lastChange = DateTime.Parse(lastTime);
        DateTime now = DateTime.Now;
        if (now > lastChange.AddMinutes(2d))
        {
          _hasError = true;
          _btNoConnection.Visibility = ViewStates.Visible;
        }
        else
        {
          _hasError = false;
          _btNoConnection.Visibility = ViewStates.Gone;
        }
      }

      var internetAccess = Xamarin.Essentials.Connectivity.NetworkAccess;
      // Any access level other than full Internet counts as an error. This path only shows the
      // button; clearing it is left to the connectivity handler.
      if (internetAccess != Xamarin.Essentials.NetworkAccess.Internet)
      {
        internetConnectionError = true;
        _btNoConnection.Visibility = ViewStates.Visible;
      }


      // _unitText is normally still null here, so this shows just a space.
      _tvVolumeValue.Text = " " + _unitText;

      this._btNoConnection.Click += _btNoConnection_Click;
      // async void call: init does not wait for it, and the check finishes later on its own.
      this.checkReachability();

    }

    /// <summary>
    /// Updates the internet flag on each connectivity change. The button is hidden only when the
    /// device-staleness and reachability flags are also clear. View changes go through
    /// RunOnUiThread because the view must be touched on the UI thread.
    /// </summary>
    private void Connectivity_ConnectivityChanged(object sender, Xamarin.Essentials.ConnectivityChangedEventArgs e)
    {
      var internetAccess = e.NetworkAccess;
      if (internetAccess != Xamarin.Essentials.NetworkAccess.Internet)
      {
        internetConnectionError = true;
        ((Android.App.Activity)_context).RunOnUiThread(() =>
        {
          _btNoConnection.Visibility = ViewStates.Visible;
        });
      }
      else
      {
        internetConnectionError = false;

        if (!this._hasError && !this.unreachable)
        {
          internetConnectionError = false;
          ((Android.App.Activity)_context).RunOnUiThread(() =>
          {
            // Invisible keeps the button's layout space, unlike Gone, which init uses.
            _btNoConnection.Visibility = ViewStates.Invisible;
          });
        }

      }

    }

    /// <summary>
    /// Acts only on transitions. It shows the button when the data first turns stale. It hides it
    /// only when _hasError was set and neither of the other two flags is set, so a fresh change
    /// during an internet outage leaves _hasError true.
    /// </summary>
    private void KwlLastChange_ValueChanged(object sender, Prinemex.PCL.Core.Utils.EventArgs<string> e)
    {
      var lastTime = _settings.KwlLastChange.Value;
      if (lastTime != null)
      {
        DateTime lastChange = DateTime.Parse(lastTime);
        DateTime now = DateTime.Now;
        if (now > lastChange.AddMinutes(2d))
        {
          if (!_hasError)
          {
            _hasError = true;
            ((Android.App.Activity)_context).RunOnUiThread(() =>
            {
              _btNoConnection.Visibility = ViewStates.Visible;
            });
          }
        }
        else
        {
          if (_hasError)
          {
            if (!this.unreachable && !this.internetConnectionError)
            {
              _hasError = false;
              ((Android.App.Activity)_context).RunOnUiThread(() =>
              {
                _btNoConnection.Visibility = ViewStates.Invisible;
              });
            }
          }

        }

      }
    }

    /// <summary>
    /// The later checks win: unreachable overrides the internet message, and that overrides the
    /// default core message.
    /// </summary>
    private void _btNoConnection_Click(object sender, EventArgs e)
    {
      int errorMessage = Resource.String.home_core_does_not_communicate_message;
      
      if (this.internetConnectionError)
        errorMessage = Resource.String.home_internet_does_not_communicate_message;
      
      if (this.unreachable)
        errorMessage = Resource.String.wlan_communication_lost;

      var builder = new Android.App.AlertDialog.Builder(_context);
      builder.SetTitle(_context.GetString(Resource.String.home_core_does_not_communicate_title));
      builder.SetMessage(errorMessage);
      // The empty handler just lets the OK button close the dialog.
      builder.SetPositiveButton("OK", (senderAlert, args) =>
      {

      });

      //run the alert
      Android.App.Dialog dialog = builder.Create();
      dialog.Show();
      

    }

    /// <summary>
    /// Server check. A 1.5 s timer marks the server unreachable if no response has come back by
    /// then, while the HttpClient gives up after 3 s. A timeout or other exception stops the timer
    /// and marks the server unreachable.
    /// </summary>
    public async void checkReachability()
    {
      // Declared outside the try so the catch block can stop and dispose it as well.
      System.Timers.Timer timeoutTimer = new System.Timers.Timer();

      try
      {
        // Disposed when the method returns, after the response has been read.
        using var wrapper = new System.Net.Http.HttpClient();
        // KWL_SERVICE_URL points the check at the same service as the core's client.
        var url = new Uri(string.Format("{0}/api/mobile/warnings", (Environment.GetEnvironmentVariable("KWL_SERVICE_URL") ?? "https://service.example").TrimEnd('/')));

        wrapper.Timeout = TimeSpan.FromSeconds(3);

        timeoutTimer.Start();
        timeoutTimer.Interval = 1500;
        timeoutTimer.Enabled = true;
        // Elapsed runs on a thread-pool thread. If the answer takes 2 s, this handler sets
        // unreachable at 1.5 s and shows the button. A later success with no other flags set then
        // clears unreachable and hides it again.
        timeoutTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
        {
          timeoutTimer.Stop();
          unreachable = true;
          ((Android.App.Activity)_context).RunOnUiThread(() =>
          {
            _btNoConnection.Visibility = ViewStates.Visible;
          });

          timeoutTimer.Dispose();
        };

        timeoutTimer.Start();
        var response = await wrapper.GetAsync(url);

        // Stopping here keeps Elapsed from firing after a response arrived in time.
        timeoutTimer.Stop();
        timeoutTimer.Dispose();

        // A success or 401 answer shows the server reachable: a set unreachable is cleared, but
        // only when no device or internet error is present. Any other status sets unreachable if
        // it was clear.
        if (!response.IsSuccessStatusCode && response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
        {
          if (!unreachable)
          {
            unreachable = true;
            ((Android.App.Activity)_context).RunOnUiThread(() =>
            {
              _btNoConnection.Visibility = ViewStates.Visible;
            });
          }
        }
        else
        {
          if (unreachable)
          {
            if (!_hasError && !internetConnectionError)
            {
              unreachable = false;
              ((Android.App.Activity)_context).RunOnUiThread(() =>
              {
                _btNoConnection.Visibility = ViewStates.Invisible;
              });

            }
          }
        }
      }
      catch (Exception ex)
      {
        // Reached on a 3 s HttpClient timeout (TaskCanceledException) or any network failure.
        timeoutTimer.Stop();
        timeoutTimer.Dispose();
        unreachable = true;
        ((Android.App.Activity)_context).RunOnUiThread(() =>
        {
          _btNoConnection.Visibility = ViewStates.Visible;
        });
      }


    }
    /// <summary>
    /// Picks the value label and unit from the sensor type of the current zone in zoneConfig. An
    /// unknown zone falls back to the CO2 texts. A type outside the switch keeps the previous label
    /// and unit. Setting UnitText resets the readout to "- unit", so updateOverallVal must run
    /// afterwards to show a number again.
    /// </summary>
    private void UpdateGraphLabels() {
      var cz = _currentZone;

      var zn = zoneConfig?.Where(z => z.Id == cz)?.FirstOrDefault();

      if (zn == null) {
        Label =   _context.GetString(Resource.String.hint_volume);
        UnitText = "ppm";
        return;
      }

      switch (zn.Type) {
        //AIR_QUALITY
        case SensorType.CO2: 
          Label =   _context.GetString(Resource.String.hint_volume);
          UnitText = "ppm";
          break;

        //ADDITIONAL
        case SensorType.VOC:
          Label =   _context.GetString(Resource.String.override_reading);
          UnitText = "ppm";
          break;

        //HUMIDITY
        case SensorType.RF:
          Label = _context.GetString(Resource.String.humidity_reading);
          UnitText = "%";
          break;

        //PARTICULATE MATTER
        case SensorType.PM:
          Label = _context.GetString(Resource.String.label_particleLoad);
          UnitText = "µg/m³";
          break;
      }
    }

    /// <summary>
    /// Adds items in TimeSpanResolutions order, so a selected position maps back to a resolution by
    /// index. With null resolutions it builds nothing.
    /// </summary>
    private void initializeTimeSpinner() {
      List<string> subjectArray = new List<string>();

      if (this.TimeSpanResolutions == null) {
        return;
      }
      for (int i = 0; i < this.TimeSpanResolutions.Count(); i++) {
        switch (this.TimeSpanResolutions[i]) {
          case TimeSpanResolution.Year:
            subjectArray.Add(_context.GetString(Resource.String.year));
            break;

          case TimeSpanResolution.Week:
            subjectArray.Add(_context.GetString(Resource.String.week));
            break;

          case TimeSpanResolution.Month:
            subjectArray.Add(_context.GetString(Resource.String.month));
            break;

          case TimeSpanResolution.Day:
            subjectArray.Add(_context.GetString(Resource.String.day));
            break;
        }
      }

      StringSpinnerAdapter adapter = new StringSpinnerAdapter(_context, subjectArray);

      _spinner.Adapter = adapter;
      _spinner.ItemSelected += (sender, e) => {
        var spinner = (Spinner)sender;
        adapter.setSelectedItem(spinner.SelectedItemPosition);
        _currentTimeSpinnerValue = spinner.SelectedItemPosition;
        // Position-to-resolution lookup; it relies on the spinner items matching the array one to
        // one.
        _currentRes = this.TimeSpanResolutions[this._currentTimeSpinnerValue];
        // Clearing first drops the old data set before the new range is drawn.
        this._lineChart.Clear();

        // Defaults for any resolution not handled in the switch. For Day, from 15:00 onwards five
        // x labels are used instead of three, because more of the day has data.
        this._returnFormat = "d MMM";
        this._labelCount = 4;
        this._forceCount = false;
        switch (this._currentRes) {
          case TimeSpanResolution.Day:
            this._returnFormat = "h:mm";
            this._labelCount = 3;
            if (DateTime.Now.Hour >= 15) {
              this._labelCount = 5;
            }
            break;
          case TimeSpanResolution.Week:
            this._returnFormat = "ddd";
            this._labelCount = 7;
            this._forceCount = true;
            break;
          case TimeSpanResolution.Month:
            this._returnFormat = "d MMM";
            this._labelCount = 4;
            break;
          case TimeSpanResolution.Year:
            this._returnFormat = "MMM";
            this._labelCount = 6;
            break;
        }
        // Runs after _returnFormat, _labelCount and _forceCount are set, because setNewValues
        // reads all three.
        setNewValues();

        adapter.NotifyDataSetChanged();

        // Subscribers learn the new resolution only after the chart has been redrawn for it.
        if (this._TimeResolutionChanged != null) {
          this._TimeResolutionChanged(sender, new Prinemex.PCL.Core.Utils.EventArgs<TimeSpanResolution>(this._currentRes));
        }

      };
    }

    /// <summary>
    /// The label count is set before updateGraphVals, so the Year case can override it there. The x
    /// formatter is built afterwards because updateGraphVals replaces _entries with a new list, and
    /// the formatter must hold the current one.
    /// </summary>
    private void setNewValues() {
      if (this._measurements != null) {
        this._lineChart.XAxis.SetLabelCount(this._labelCount, this._forceCount);
        this.updateGraphVals();
        this._lineChart.XAxis.ValueFormatter = new HourAxisValueFormatter(this._returnFormat, this._entries, this._currentRes);
        // The y formatter gets raw, unmultiplied boundaries for the current zone and resolution.
        this._lineChart.GetAxis(YAxis.AxisDependency.Left).ValueFormatter = new ValueAxisValueFormatter(Boundaries(this._measurements.GetMeasurements(this._currentZone, this._currentRes)));
      } else {
        // Without measurements the readout shows a dash placeholder.
        this._tvVolumeValue.Text = "- " + _unitText;
      }
    }

    /// <summary>
    /// Builds nothing unless UseZoneSpinner is already true. init calls it before the flag can be
    /// set, so the ZoneNames setter is the call that matters, and UseZoneSpinner must be set first.
    /// Each call attaches another selection handler.
    /// </summary>
    private void initializeZoneSpinner() {


      if (this._useZoneSpinner) {
        List<string> subjectArray = new List<string>();

        var adapterZone = new SpinnerAdapter(_context, this._zoneNames);

        _spinnerZone.Adapter = adapterZone;
        _spinnerZone.ItemSelected += (sender, e) => {
          var spinner = (Spinner)sender;
          adapterZone.setSelectedItem(spinner.SelectedItemPosition);
          // The spinner position indexes _zoneNames, and the zone Id found there becomes the
          // current zone.
          this._currentZone = this._zoneNames[spinner.SelectedItemPosition].Id;
          this._lineChart.Clear();
          this.updateGraphVals();

          adapterZone.NotifyDataSetChanged();
        };
      }
    }

    /// <summary>
    /// Sorts entries by x before building the data set, since the line chart expects ascending x.
    /// An empty list leaves the chart's data untouched.
    /// </summary>
    private void setChartData() {

      if (_entries.Count() > 0) {
        this._entries.Sort((Entry x, Entry y) => {
          return x.GetX().CompareTo(y.GetX());
        });

        var dataSet = new LineDataSet(this._entries, "");
        dataSet.SetColors(Resource.Color.chartLine, _context);
        dataSet.LineWidth = 5f;

        var d = new LineData(dataSet);
        _lineChart.SetBorderColor(Resource.Color.gridColor);
        d.SetDrawValues(false);
        // Extra offsets leave room around the plot for the inside-drawn labels.
        _lineChart.SetExtraOffsets(40f, 20f, 30f, 30f);
        _lineChart.Data = d;
      }

    }

    /// <summary>
    /// Precision depends on magnitude: 123.4 has magnitude 3 and shows "123"; 45.6 has magnitude 2
    /// and shows "45.6". In watt mode the realtime value is shown truncated to an int; without one
    /// it is 0.
    /// </summary>
    private void updateOverallVal()
    {
      float? currentvalue = null;

      Measurement<float> measurement = null;

      if (this._measurements != null)
        measurement = this._measurements.GetLatestMeasurement(_currentZone);



      // The multiplier applies before formatting; for example 0.5 with a multiplier of 1000 shows
      // 500.
      if (measurement != null)
        currentvalue = measurement.Value * this._valueMultiplier;

      if (currentvalue.HasValue)
      {
        if (this.convertToWatt)
        {
          // Watt mode ignores the measured value and only needs one to exist; the text then comes
          // from realtime.
          var watt = this.realtime ?? 0;
          this._tvVolumeValue.Text = ((int)watt).ToString() + " Watt";
        }
        else
        {
          var mag = Dratelio.KWL.Core.Business.Helper.MathHelper.Magnitude((float)currentvalue);

          var prec = mag >= 3 ? 0 : 1;
          this._tvVolumeValue.Text = currentvalue.Value.LocalizedString(prec) + " " + _unitText;
        }
      }
      else
      {
        // Without a latest measurement only the unit is shown.
        this._tvVolumeValue.Text = " " + _unitText;
      }
    }

    /// <summary>
    /// Refreshes labels (zone mode), the readout, and then the chart. It computes the time window,
    /// keeps measurements inside it, rounds the value range into axis bounds, and sets the chart
    /// data and axis limits.
    /// </summary>
    private void updateGraphVals() {

      if (this.UseZoneSpinner) { 
        this.UpdateGraphLabels();
      }

      if (this._measurements != null)
      {
        float? currentvalue = null;
        Measurement<float> measurement = null;

        this.updateOverallVal();
        
        DateTime start;
        DateTime end;
        DateTime NOW = DateTime.Now;
        // Moves Week's anchor to 23:59:59 today, so EndDate(Week), which returns the anchor, ends
        // the week at the end of today.
        if (this._currentRes == TimeSpanResolution.Week)
          NOW = NOW.Date.AddHours(23).AddMinutes(59).AddSeconds(59);

        // For Day the window runs from today 23:59:59 back by Constants.HoursPerDay hours; the
        // other resolutions follow EndDate and StartDate.
        end = this.EndDate(this._currentRes, NOW);
        start = this.StartDate(this._currentRes, NOW);



        this._entries.Clear();
        if (this._measurements != null)
        {

          var allmeasurements = this._measurements.GetMeasurements(this._currentZone, this._currentRes);
          if (allmeasurements.Count() > 0) {
 
            var all = allmeasurements.ToArray();
            for (int i = 0; i < all.Count(); i++)
            {

              var ts = all[i].Timestamp;
              this._entries.Add(new Entry(all[i].Timestamp.Day, all[i].Value));
            }




            // Bounds are found on raw values and multiplied here, so rounding works in displayed
            // units.
            var bounds = this.Boundaries(allmeasurements);
            var steps = this._labelCount;

            // Example with steps 4: raw 400 to 1000 rounds to 0 and 1200; see RoundBoundaries.
            Tuple<float, float> tp = this.RoundBoundaries(bounds.Item1 * this._valueMultiplier, bounds.Item2 * this._valueMultiplier, steps);
            var smaller = tp.Item1;
            var bigger = tp.Item2;

            // The bounds go back to raw units. RelativePoints uses them only to return no points
            // when they are equal.
            this._entries = this.RelativePoints(allmeasurements, smaller / this._valueMultiplier, bigger / this._valueMultiplier, start, end);
            setChartData();

            // The y axis then spans exactly the rounded bounds in displayed units.
            this.UpdateVerticalAxis(smaller, bigger, 5);

            switch (this._currentRes) {
              case TimeSpanResolution.Day:
                break;
              case TimeSpanResolution.Week:
                var daysspan = start - end;
                var days = daysspan.TotalDays;
                break;
              case TimeSpanResolution.Month:
                break;
              case TimeSpanResolution.Year:
                // For Year the label count is forced to one less than the plotted point count.
                this._lineChart.XAxis.SetLabelCount(this._entries.Count() - 1, true);
                break;
            }
          }

        }
      }
      else
      {
        this._tvVolumeValue.Text = "- " + _unitText;
      }




    }

    /// <summary>
    /// Single pass for min and max. With no measurements it returns (float.MaxValue,
    /// float.MinValue), an inverted pair.
    /// </summary>
    protected Tuple<float, float> Boundaries(IEnumerable<Measurement<float>> measurements)
    {
        float largest = float.MinValue;
        float smallest = float.MaxValue;
        foreach (var measurement in measurements)
        {
          if (measurement.Value > largest)
          {
            largest = measurement.Value;
          }
          if (measurement.Value < smallest)
          {
            smallest = measurement.Value;
          }
        }

        return new Tuple<float, float>(smallest, largest);
    }

    /// <summary>
    /// Example with 400, 1000 and steps 4: the range 600 has magnitude 3, so multiplier is 2 and
    /// decada is 4*100 = 400. 400*0.85 = 340 floors to 0, and the top is 1000*1.2 = 1200. When both
    /// ends nearly match, e.g. 450 and 450, the result is 450-100 = 350 and 540.
    /// </summary>
    protected Tuple<float, float> RoundBoundaries(float smallest, float biggest, int steps)
    {
      // Subtract 1;
      var multiplier = (this.Magnitude(biggest - smallest) - 1);

      if (Math.Abs(smallest - biggest) < 0.1)
      {
        var decadauto = (int)Math.Max((Math.Pow(10, this.Magnitude(smallest) - 1)), 1);
        return new Tuple<float, float>(smallest - decadauto, biggest * 1.2f);
      }

      var decada = steps * (float)Math.Pow(10, multiplier);

      var smaller = FloorToDividable(smallest * 0.85f, decada);
      var bigger = biggest * 1.2f;
      return new Tuple<float, float>(smaller, bigger);
    }
    /// <summary>
    /// Keeps measurements whose timestamp lies in [start, end], inclusive, in input order. x is
    /// UnixTime divided by 100 and y is the value times the multiplier. Equal min and max yield an
    /// empty list.
    /// </summary>
    protected List<Entry> RelativePoints(IEnumerable<Measurement<float>> measurements, float min, float max, DateTime start, DateTime end)
    {
      var points = new List<Entry>();
      if (min == max)
      {
        return points;
      }
      // last intervall does not count
      var i = 0.0f;
      foreach (var measurement in measurements)
      {
        i = i + 1;
        var x = this.RelativeTimestamp(measurement, start, end);

        if (DateExtensions.UnixTime(measurement.Timestamp) >= DateExtensions.UnixTime(start))
        {
          if (DateExtensions.UnixTime(measurement.Timestamp) <= DateExtensions.UnixTime(end))
          {
            points.Add(new Entry((DateExtensions.UnixTime(measurement.Timestamp) / 100), measurement.Value * this._valueMultiplier));
          }
        }
      }

      return points;
    }

    /// <summary>
    /// Forces four left-axis labels and pins the axis minimum and maximum to the given bounds.
    /// </summary>
    protected void UpdateVerticalAxis(float smallest, float biggest, int rows)
    {
      var range = biggest - smallest;
      var labels = new List<string>();
      for (var i = 1; i <= rows; i++)
      {
        var val = smallest + i * (range / rows);
        labels.Add(val.LocalizedString(1));
      }

      this._lineChart.GetAxis(YAxis.AxisDependency.Left).SetLabelCount(4, true);
      this._lineChart.GetAxis(YAxis.AxisDependency.Left).AxisMinimum = smallest;
      this._lineChart.GetAxis(YAxis.AxisDependency.Left).AxisMaximum = biggest;
      this._lineChart.GetAxis(YAxis.AxisDependency.Left).XOffset = -30f;
    }

    /// <summary>
    /// Setting the multiplier redraws right away with the current zone and resolution.
    /// </summary>
    public int ValueMultiplier
    {
      get => _valueMultiplier;
      set { _valueMultiplier = value; this.updateGraphVals(); }
    }

    /// <summary>
    /// Non-null input refreshes resolutions and zones and redraws. The first assignment also builds
    /// the time spinner. Null sets empty arrays and leaves the chart as it was.
    /// </summary>
    public FloatMeasurements Measurements
    {
      get => this._measurements;
      set
      {
        var initialzed = true;

        if (this._measurements != null)
          initialzed = false;

        this._measurements = value;

        if (this._measurements != null)
        {
          this.TimeSpanResolutions = this._measurements.AvailableMeasurementTimeSpanResolutions.ToArray();
          this.ZoneResolutions = this._measurements.AvailableMeasurementZones.ToArray();
        }
        else
        {
          TimeSpanResolutions = new TimeSpanResolution[0];
          ZoneResolutions = new int[0];
        }

        if (this._measurements != null)
          setNewValues();
      }
    }

    /// <summary>
    /// Setting a unit resets the readout to a dash placeholder until the next value update.
    /// </summary>
    public string UnitText
    {
      get => _unitText;
      set { _unitText = value; this._tvVolumeValue.Text = "- " + _unitText; }
    }

    /// <summary>
    /// The spinner is built only on the first assignment. Later assignments replace the array used
    /// for index lookup, but not the spinner's items.
    /// </summary>
    public TimeSpanResolution[] TimeSpanResolutions
    {
      get => this._timeSpanResolutions;
      protected set
      {
        this._timeSpanResolutions = value;
        if (!this._timeSpinnerIsInitialized)
        {
          this.initializeTimeSpinner();
          this._timeSpinnerIsInitialized = true;
        }
      }
    }

    public int[] ZoneResolutions
    {
      get => this._zoneResolutions;
      protected set
      {
        this._zoneResolutions = value;

      }
    }

    public bool UseZoneSpinner
    {
      get => this._useZoneSpinner;
      set
      {
        this._useZoneSpinner = value;

      }
    }

    /// <summary>
    /// Rebuilds the zone spinner, so UseZoneSpinner must already be true for this to have an
    /// effect.
    /// </summary>
    public List<ZoneName> ZoneNames
    {
      get => this._zoneNames;
      set
      {
        this._zoneNames = value;
        this.initializeZoneSpinner();
      }
    }

    /// <summary>
    /// Write-only, and ignored before the label view has been found.
    /// </summary>
    public string Label
    {
      set
      {
        if (this._tvVolumeLabel != null)
          this._tvVolumeLabel.Text = value;
      }
    }

    /// <summary>
    /// Fraction of the start-to-end window at the timestamp, e.g. 06:00 in a 00:00 to 24:00 window
    /// gives 0.25; equal start and end divide by zero.
    /// </summary>
    float RelativeTimestamp<T>(Measurement<T> m, DateTime start, DateTime end)
    {
      var rst = m.Timestamp.Subtract(start).Ticks;
      var rt = end.Subtract(start).Ticks;
      return (float)rst / (float)rt;
    }

    /// <summary>
    /// Counts digits before the point for values of 1 or more (450 gives 3). Below 1 it goes
    /// negative (0.05 gives -2), and 0 gives 0. The sign of the input is ignored.
    /// </summary>
    protected int Magnitude(float value)
    {
      var magnitude = 0;
      var tmp = Math.Abs(value);

      if (tmp != 0)
      {
        if (tmp >= 1)
        {
          while (tmp >= 1)
          {
            tmp /= 10;
            magnitude++;
          }
        }
        else
        {
          while (tmp < 1)
          {
            tmp *= 10;
            magnitude--;
          }
        }
      }
      return magnitude;
    }

    /// <summary>
    /// Rounds down to a multiple of dividable, e.g. 340 with 400 gives 0 and 900 with 400 gives
    /// 800; a zero divisor returns the value unchanged.
    /// </summary>
    float FloorToDividable(float value, float dividable)
    {
      if (dividable == 0)
      {
        return value;
      }
      return (float)(Math.Floor(value / dividable) * dividable);
    }

    /// <summary>
    /// Rounds up to a multiple, e.g. 1130 with 400 gives 1200; a zero divisor returns the value
    /// times 1.2.
    /// </summary>
    float CeilToDividable(float value, float dividable)
    {
      if (dividable == 0)
      {
        return value * 1.2f;
      }

      return (float)(Math.Ceiling(value / dividable) * dividable);
    }

    /// <summary>
    /// Day ends at 23:59:59 today, Week at the anchor as given, Month at the start of today and
    /// Year at the start of the current month.
    /// </summary>
    protected DateTime EndDate(TimeSpanResolution resolution, DateTime anchor)
    {
      var date = anchor;
      switch (resolution)
      {
        case TimeSpanResolution.Day:
          date = anchor.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
          break;
        case TimeSpanResolution.Week:
          date = anchor;
          break;
        case TimeSpanResolution.Month:
          date = anchor.StartOfDay().AddDays(0);
          break;
        case TimeSpanResolution.Year:
          date = anchor.StartOfMonth().AddMonths(0);
          break;

      }
      return date;
    }

    /// <summary>
    /// Each start is EndDate minus one span (Constants.HoursPerDay hours, DaysPerWeek days,
    /// DaysPerMonth days or MonthsPerYear months). The Week start is then moved to the end of that
    /// day, matching the week's 23:59:59 end.
    /// </summary>
    protected DateTime StartDate(TimeSpanResolution resolution, DateTime anchor)
    {

      var date = anchor;
      switch (resolution)
      {
        case TimeSpanResolution.Day:
          date = this.EndDate(resolution, anchor).AddHours(-Constants.HoursPerDay);
          break;
        case TimeSpanResolution.Week:
          date = this.EndDate(resolution, anchor).AddDays(-Constants.DaysPerWeek).EndOfDay();
          break;
        case TimeSpanResolution.Month:
          date = this.EndDate(resolution, anchor).AddDays(-Constants.DaysPerMonth);
          break;
        case TimeSpanResolution.Year:
          date = this.EndDate(resolution, anchor).AddMonths(-Constants.MonthsPerYear);
          break;
      }
      return date;
    }




  }



}
