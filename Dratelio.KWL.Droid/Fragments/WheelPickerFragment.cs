/*
 * Numeric wheel picker screen. Init builds a fragment holding a range, a step, a unit and a
 * starting value rounded to the step. OnCreateView fills the wheel with every value from the start
 * to the end number, each followed by the unit, and selects the entry nearest the starting value.
 * Subclasses can override InitWheelPickerCallback to react to a selection; by default it only
 * toasts the selected position.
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
using Com.Aigestudio.Wheelpicker;
using Java.Util;

namespace Dratelio.KWL.Droid.Fragments
{
    public class WheelPickerFragment : BaseFragment
    {
        public WheelPicker _wheelPicker;
        public float _step;
        /// <summary>
        /// Defaults used when Init is not called; Init overwrites both.
        /// </summary>
        public float _startNumber = 10;
        public float _endNumber = 30;
        public float _actualNumber;
        public string _unit;
        public int _actualPosition;
        public TextView _tv_description;
        public float _tempVal;
        public string _title;
        public FragmentManager _fragManager;
        public string description;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        /// <summary>
        /// Works on a new fragment and returns it, leaving the instance it was called on unchanged;
        /// _title and description are not set here.
        /// </summary>
        public WheelPickerFragment Init(float min, float max, float actual, float step, string unit)
        {
            var fragment = new WheelPickerFragment { Arguments = new Bundle() };
            var multipliedSteps = 1 / step;

            fragment._startNumber = min;
            fragment._endNumber = max;
            fragment._step = step;
            // Rounds actual to the nearest step: with step 0.5, multipliedSteps is 2, so 21.3
            // becomes 42.6, rounds to 43 and gives 21.5; an exact half such as 21.25 rounds away
            // from zero to 21.5.
            fragment._actualNumber = (float)Math.Round((actual * multipliedSteps), MidpointRounding.AwayFromZero) / multipliedSteps;

            fragment._unit = unit;
            return fragment;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Shows the toolbar with the title and a back arrow, replacing the hidden one the base
            // OnResume set.
            initToolbar(true, _title, true);
            _fragManager = _activity.FragmentManager;

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Lets this fragment take part in the options menu.
            SetHasOptionsMenu(true);


            var view = inflater.Inflate(Resource.Layout.fragment_wheelpicker, null);
            _wheelPicker = view.FindViewById<WheelPicker>(Resource.Id.wv_picker);
            _tv_description = view.FindViewById<TextView>(Resource.Id.tv_content_text);
            _tv_description.Text = description;
            InitWheelPicker();
            return view;
        }
        public void InitWheelPicker()
        {
            // With start 10, end 30 and step 0.5 the list gets 41 entries, and an actual value of
            // 21.5 selects index 23.
            var stringList = new List<String>();
            int index = 0;
            // Each value is computed from its index, so no rounding error builds up and the last
            // value is kept.
            for (float i = _startNumber; i <= _endNumber; i = _startNumber + index * _step)
            {
                // Compared within half a step, as float values are seldom exact; if none matches,
                // position 0 is kept.
                if (Math.Abs(_actualNumber - i) < _step / 2)
                {
                    _actualPosition = index;
                }
                stringList.Add(i.ToString() + _unit);
                index++;


            }
            _wheelPicker.Data = stringList;
            _wheelPicker.SelectedItemPosition = _actualPosition;
            InitWheelPickerCallback();
        }

        /// <summary>
        /// Virtual so subclasses can replace what a selection does; the default shows the selected
        /// index as a long toast.
        /// </summary>
        public virtual void InitWheelPickerCallback()
        {
            _wheelPicker.ItemSelected += (sender, e) =>
            {
                Android.Widget.Toast.MakeText(_activity, _wheelPicker.CurrentItemPosition.ToString(), Android.Widget.ToastLength.Long).Show();
            };
        }

    }
}
