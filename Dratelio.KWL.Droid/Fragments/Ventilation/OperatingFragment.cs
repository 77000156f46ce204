/*
 * Lists the ventilation control modes that the device currently offers, in a fixed order, with an
 * info footer beneath. OnResume resolves the shared ventilation values and filters the sorted mode
 * list to the available modes. It hands that list to a ControlModeAdapter, together with the
 * control mode property and the season flag from the arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Dratelio.KWL.Core;
using TinyIoC;

namespace Dratelio.KWL.Droid.Fragments.Ventilation
{
    public class OperatingFragment : BaseFragment
    {
        IObservableProperty<ControlModeData> _controlModeData;
        private View _view;


        bool isWinter;
        public static OperatingFragment NewInstance(bool isWinter)
        {
            // isWinter is kept in the Bundle, so a fragment the system recreates with the default
            // constructor gets it back in OnCreate.
            var frag = new OperatingFragment();
            var arguments = new Bundle();
            arguments.PutBoolean("isWinter", isWinter);
            frag.Arguments = arguments;
            return frag;
        }
        public OperatingFragment()
        {
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            isWinter = Arguments.GetBoolean("isWinter");
        }

        public override void OnResume()
        {
            base.OnResume();

            initToolbar(true, GetString(Resource.String.label_ventilation_mode), true);
            // Resolved on each resume, so the list is built from the current control mode data.
            var values = TinyIoCContainer.Current.Resolve<IVentilationValues>();
            _controlModeData = values.ControlMode;

            var adapter = new ControlModeAdapter(_activity, GetControlModes(), FragmentManager, isWinter);
            adapter.setControlModeData(_controlModeData);
            ListView _list = _view.FindViewById<ListView>(Resource.Id.listView);

            var footer = ((LayoutInflater)this._activity.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.member_list_footer, null, false);
            TextView tvFooter = footer.FindViewById<TextView>(Resource.Id.tv_footer);
            tvFooter.Text = GetString(Resource.String.ventilation_mode_info);
            // OnResume runs again on the same list when the fragment comes back without a new view,
            // so the footer is added only once. It must be added before the adapter is set.
            if (_list.FooterViewsCount == 0)
                _list.AddFooterView(footer);
            _list.Adapter = adapter;
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            _view = inflater.Inflate(Resource.Layout.fragment_ventilation_mode, null);
            return _view;
        }


        private List<ControlMode> GetControlModes()
        {
            // SortedControlModes builds a List, so the cast keeps it; a null result stays null.
            return SortedControlModes() as List<ControlMode>;
        }


        private void OnControlItemClicked(object sender, AdapterView.ItemClickEventArgs e)
        {
        }




        private IList<Core.ControlMode> SortedControlModes()
        {
            // With no control mode data the result is null rather than an empty list.
            if (_controlModeData == null || _controlModeData.Value == null)
                return null;

            var availableModes = new List<Core.ControlMode>();
            // The order comes from the global sorted list and availability only filters it: with
            // sorted modes A, B, C and available modes C and A, the result is A, C.
            var modes = ControlModeExtensions.SortedControlModes();

            foreach (var mode in modes){
                if (_controlModeData.Value.AvailableControlModes.Contains(mode))
                {
                    availableModes.Add(mode);
                }
            }
            return availableModes;
        }
    }
}
