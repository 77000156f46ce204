// Stand-in for the MPAndroidChart binding (MikePhil.Charting): a line chart that holds its data,
// axes, legend, description and value formatters as it is given them; nothing is drawn. The
// stand-in device shows the number of points and the first and last x label.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using MikePhil.Charting.Components;
using MikePhil.Charting.Data;
using MikePhil.Charting.Formatter;
using MikePhil.Charting.Interfaces.Datasets;

namespace MikePhil.Charting.Charts
{
    [Register("com/github/mikephil/charting/charts/LineChart")]
    public class LineChart : View
    {
        readonly YAxis _left = new YAxis();
        readonly YAxis _right = new YAxis();
        string _noDataText = "";

        public LineChart(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public XAxis XAxis { get; } = new XAxis();

        public Legend Legend { get; } = new Legend();

        public Description Description { get; } = new Description();

        public LineData Data { get; set; }

        public void SetNoDataText(string text)
        {
            _noDataText = text;
        }

        /// <summary>
        /// Empty in this stub, so touch handling never changes, unlike the library's chart, which
        /// turns touch gestures on or off.
        /// </summary>
        public void SetTouchEnabled(bool enabled)
        {
        }

        public YAxis GetAxis(YAxis.AxisDependency axis)
        {
            return axis == YAxis.AxisDependency.Left ? _left : _right;
        }

        public void Clear()
        {
            Data = null;
        }

        public void SetBorderColor(int color)
        {
        }

        /// <summary>
        /// Empty in this stub; the library's chart adds this extra space around its content.
        /// </summary>
        public void SetExtraOffsets(float left, float top, float right, float bottom)
        {
        }

        internal override string StateText
        {
            get
            {
                var entries = Data?.DataSets.SelectMany(s => s.Entries).ToList();
                if (entries == null || entries.Count == 0)
                    return _noDataText;
                string Label(float x) => XAxis.ValueFormatter?.GetFormattedValue(x, XAxis) ?? x.ToString();
                return entries.Count + " points, " + Label(entries[0].GetX()) + " … " + Label(entries[entries.Count - 1].GetX());
            }
        }
    }
}

namespace MikePhil.Charting.Components
{
    public abstract class ComponentBase : Java.Lang.Object
    {
        public bool Enabled { get; set; } = true;
        public float XOffset { get; set; }
        public float YOffset { get; set; }
        public float TextSize { get; set; }
        public Android.Graphics.Color TextColor { get; set; }
    }

    public abstract class AxisBase : ComponentBase
    {
        public Android.Graphics.Color GridColor { get; set; }
        public Android.Graphics.Color AxisLineColor { get; set; }
        public float GridLineWidth { get; set; }
        public float AxisMinimum { get; set; }
        public float AxisMaximum { get; set; }
        public IAxisValueFormatter ValueFormatter { get; set; }
        public int LabelCount { get; private set; }
        public bool DrawAxisLine { get; private set; } = true;

        /// <summary>
        /// The force flag is ignored in this stub; in the library it makes the axis draw exactly
        /// that many labels.
        /// </summary>
        public void SetLabelCount(int count, bool force)
        {
            LabelCount = count;
        }

        public void SetDrawAxisLine(bool enabled)
        {
            DrawAxisLine = enabled;
        }
    }

    public class YAxis : AxisBase
    {
        public enum AxisDependency
        {
            Left,
            Right
        }

        public enum YAxisLabelPosition
        {
            OutsideChart,
            InsideChart
        }

        public YAxisLabelPosition Position { get; private set; }

        public void SetPosition(YAxisLabelPosition position)
        {
            Position = position;
        }
    }

    public class XAxis : AxisBase
    {
        public enum XAxisPosition
        {
            Top,
            Bottom,
            BottomInside
        }

        public XAxisPosition Position { get; set; }
    }

    public class Legend : ComponentBase
    {
    }

    public class Description : ComponentBase
    {
    }
}

namespace MikePhil.Charting.Formatter
{
    public interface IAxisValueFormatter
    {
        string GetFormattedValue(float value, AxisBase axis);
    }
}

namespace MikePhil.Charting.Interfaces.Datasets
{
    public interface ILineDataSet
    {
        IList<Entry> Entries { get; }
    }
}

namespace MikePhil.Charting.Data
{
    public class Entry : Java.Lang.Object
    {
        readonly float _x;
        readonly float _y;

        public Entry(float x, float y)
        {
            _x = x;
            _y = y;
        }

        public float GetX()
        {
            return _x;
        }

        public float GetY()
        {
            return _y;
        }
    }

    public class LineDataSet : Java.Lang.Object, ILineDataSet
    {
        /// <summary>
        /// The label is dropped in this stub; the library keeps it as the data set's label, shown
        /// in the legend.
        /// </summary>
        public LineDataSet(IList<Entry> entries, string label)
        {
            Entries = entries;
        }

        public IList<Entry> Entries { get; }

        public float LineWidth { get; set; }

        public int Color { get; private set; }

        /// <summary>The colour is a resource id, looked up in the context.</summary>
        public void SetColors(int colorResId, Context context)
        {
            Color = Android.Support.V4.Content.ContextCompat.GetColor(context, colorResId);
        }
    }

    public class LineData : Java.Lang.Object
    {
        public LineData(ILineDataSet dataSet)
        {
            DataSets = new List<ILineDataSet> { dataSet };
        }

        public IList<ILineDataSet> DataSets { get; }

        /// <summary>
        /// Empty in this stub; the library sets whether every data set in the data draws its
        /// values.
        /// </summary>
        public void SetDrawValues(bool enabled)
        {
        }
    }
}
