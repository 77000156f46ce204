/*
 * Shows the name and HTML description of one control mode on a separate screen. NewInstance stores
 * both strings in Arguments, OnCreate copies them into fields, and OnCreateView puts them into the
 * layout's two text views.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;

namespace Dratelio.KWL.Droid.Fragments.Ventilation
{
	public class ControlModeDetailFragment : BaseFragment
	{
		string _name;
		string _description;
		TextView _tvName;
		TextView _tvDescription;
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			initToolbar(false, "", false);
			// These keys must match the ones NewInstance writes, or the fields stay null.
			_name = Arguments.GetString("name");
			_description = Arguments.GetString("description");
		}

		/// <summary>
		/// Name and description are kept in Arguments, so a fragment recreated by the system reads
		/// them back in OnCreate.
		/// </summary>
		public static ControlModeDetailFragment NewInstance(string name, string description)
		{
			ControlModeDetailFragment controlModeDetailFragment = new ControlModeDetailFragment { Arguments = new Bundle() };
			controlModeDetailFragment.Arguments.PutString("name", name);
			controlModeDetailFragment.Arguments.PutString("description", description);
			return controlModeDetailFragment;
		}

		public override View OnCreateView(LayoutInflater inflater,
		                                  ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.controlmode_detail_fragment, null);

			_tvName = view.FindViewById<TextView>(Resource.Id.tv_name);
			_tvDescription = view.FindViewById<TextView>(Resource.Id.tv_description);

			_tvName.Text = _name;
			// The description is parsed as HTML, so any tags in it show as formatting rather than
			// as text.
			_tvDescription.TextFormatted = Html.FromHtml(_description);

			// A tap anywhere on the screen closes the detail by popping the back stack.
			view.Click += delegate
			{
				FragmentManager.PopBackStack();
			};
			return view;
		}
	}
}
