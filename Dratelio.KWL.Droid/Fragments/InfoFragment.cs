/*
 * Displays a name and an HTML-formatted description taken from the fragment arguments, and closes
 * itself when tapped.
 */
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

namespace Dratelio.KWL.Droid.Fragments
{
    public class InfoFragment : Fragment
    {
        private string _name;
        private string _description;
        private TextView _tvName;
        private TextView _tvDescription;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _name = Arguments.GetString("name");
            _description = Arguments.GetString("description");
        }

        /// <summary>
        /// Name and description are kept in the Arguments, so a fragment the system recreates
        /// reads them back in OnCreate.
        /// </summary>
        public static InfoFragment NewInstance(string name, string description)
        {
            var frag = new InfoFragment { Arguments = new Bundle() };
            frag.Arguments.PutString("name", name);
            frag.Arguments.PutString("description", description);

            return frag;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_info, null);
            _tvName = view.FindViewById<TextView>(Resource.Id.tv_name);
            _tvDescription = view.FindViewById<TextView>(Resource.Id.tv_description);

            _tvName.Text = _name;
            // The description is parsed as HTML, so its markup is rendered as styled text rather
            // than shown literally.
            _tvDescription.TextFormatted = Android.Text.Html.FromHtml(_description);

            // A tap anywhere on the view pops the back stack, returning to the screen that added
            // this fragment.
            view.Click += (sender, e) => FragmentManager.PopBackStack();
            return view;
        }
    }
}
