/*
 * Lets the user choose a RestrictedFloat's value on a wheel picker whose range and step come from
 * the property, then submits the choice with TrySet. NewInstance copies the min, max and step, and
 * the current value rounded to the step grid, into the base picker's fields. Selecting a wheel
 * item parses the number into _tempVal and shows the accept item. Accepting builds a new
 * RestrictedFloat with the old bounds. While the fragment is resumed, the property's events
 * rebuild the wheel and hide the spinner, and a successful change also leaves the screen.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Com.Aigestudio.Wheelpicker;

using Dratelio.KWL.Core;
using Android.Content;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Droid.Fragments {
    public class RestrictedFloatWheelPickerFragment : WheelPickerFragment {
        IObservableProperty<RestrictedFloat> val;
        Android.Views.IMenuItem m_mi;

        public RestrictedFloatWheelPickerFragment() : base() { }

        public static RestrictedFloatWheelPickerFragment NewInstance(string unit, IObservableProperty<RestrictedFloat> property, string title, string description) {
            var frag1 = new RestrictedFloatWheelPickerFragment();
            frag1.Arguments = new Bundle();
            frag1._title = title;
            frag1.description = description;

            // Multiplying by 1/step, rounding and dividing back snaps the value to the step grid.
            // For example, with step 0.5 the factor is 2, and 21.3 becomes 42.6, rounds to 43 and
            // ends as 21.5.
            var  multiplikator = (1/property.Value.Step.Value);
            frag1._startNumber = property.Value.Min.Value;
            frag1._endNumber = property.Value.Max.Value;
            frag1._step = property.Value.Step.Value;
            frag1.val = property;
            frag1._actualNumber = (float)System.Math.Round(property.Value.Actual.Value * multiplikator, MidpointRounding.AwayFromZero) / multiplikator;
            frag1._unit = unit;
            return frag1;
        }

        public override void OnResume() {
            base.OnResume();

            // Subscribed in OnResume and removed in OnPause.
            val.TrySetFailed += HandleTrySetFailed;
            val.ValueChanged += HandleValueChanged;
        }

        public override void OnPause() {
            base.OnPause();

            val.TrySetFailed -= HandleTrySetFailed;
            val.ValueChanged -= HandleValueChanged;
        }

        public override void InitWheelPickerCallback() {
            _wheelPicker.ItemSelected += (object sender, WheelPicker.ItemSelectedEventArgs e) =>
            {
                // The accept item starts hidden in OnCreateOptionsMenu and is made visible only
                // here, so accepting is only possible after a wheel item has been selected and
                // _tempVal has been set.
                m_mi.SetVisible(true);
                // The item text is the number followed by the unit, so splitting on the unit
                // leaves the number; it is parsed in the culture it was written in.
                var arr = e.P1.ToString().Split(new string[] { _unit }, StringSplitOptions.None);
                _tempVal = float.Parse(arr[0], System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
            };
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            if (item.ItemId == Resource.Id.menu_mi_accept) {
                showSpinner();
                if (!AndroidApplication.ProductiveMode) {
                    Dratelio.KWL.Droid.CoreHelper.Backend.Accept();
                }

                // Only the actual value changes; Max, Min and Step are carried over from the
                // current property value.
                var newVal = new RestrictedFloat();
                newVal.Max = val.Value.Max;
                newVal.Min = val.Value.Min;
                newVal.Step = val.Value.Step;
                newVal.Actual = this._tempVal;

                // The spinner stays up until the property reports either ValueChanged or
                // TrySetFailed, and both handlers hide it.
                val.TrySet(newVal);
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) {
            inflater.Inflate(Resource.Menu.menu_accept, menu);
            m_mi = menu.FindItem(Resource.Id.menu_mi_accept);
            m_mi.SetVisible(false);

            base.OnCreateOptionsMenu(menu, inflater);
        }

        private void HandleValueChanged(object sender, Prinemex.PCL.Core.Utils.EventArgs<RestrictedFloat> e) {
            // The handlers do their view work through RunOnUiThread, so the views are only touched
            // on the UI thread.
            _activity.RunOnUiThread(() => {
                InitWheelPicker();
                hideSpinner();
                // On success the wheel is rebuilt from the new value and the fragment is popped
                // off the back stack.
                _fragManager.PopBackStack();
            });
        }

        private void HandleTrySetFailed(object sender, TrySetFailedEventArgs<RestrictedFloat> e) {
            // On failure the fragment stays open, and the wheel is rebuilt from the property's
            // unchanged value so the user can try again.
            _activity.RunOnUiThread(() => {
                InitWheelPicker();
                hideSpinner();
            });
        }
    }
}
