using System;
using System.Collections.Generic;
using System.Globalization;
using Dratelio.KWL.Core;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;

namespace Dratelio.KWL.Droid.Helper
{
    /// <summary>
    /// Labels of the time axis: the x of an entry is its unix time divided by 100, shown as local
    /// time in the given format.
    /// </summary>
    public class HourAxisValueFormatter : Java.Lang.Object, IAxisValueFormatter
    {
        readonly string _format;

        public HourAxisValueFormatter(string format, List<Entry> entries, TimeSpanResolution resolution)
        {
            _format = format;
        }

        public string GetFormattedValue(float value, AxisBase axis)
        {
            return DateTimeOffset.FromUnixTimeSeconds((long)value * 100).LocalDateTime.ToString(_format, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>
    /// Labels of the value axis: one decimal when the values span less than ten, else none.
    /// </summary>
    public class ValueAxisValueFormatter : Java.Lang.Object, IAxisValueFormatter
    {
        readonly int _decimals;

        public ValueAxisValueFormatter(Tuple<float, float> bounds)
        {
            _decimals = Math.Abs(bounds.Item2 - bounds.Item1) < 10 ? 1 : 0;
        }

        public string GetFormattedValue(float value, AxisBase axis)
        {
            return value.LocalizedString(_decimals);
        }
    }
}
