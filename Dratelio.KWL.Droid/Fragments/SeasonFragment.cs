/*
 * Shows the season setting (summer or winter) with the bypass and antifreeze state, and lets the
 * user switch season by tapping a season row. The shared SeasonData property comes from
 * NewInstance. OnResume looks up the views, subscribes the handlers and fills the UI; OnPause
 * removes the info and property handlers. A season tap checks the radio buttons at once and sends
 * a changed copy through updateVal. The ValueChanged and TrySetFailed handlers both redraw from
 * the property's current value, so a refused change puts the radio buttons back.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Support.Percent;
using Android.Widget;
using Dratelio.KWL.Core;
using Prinemex.PCL.Core.Utils;
using Android.Content.Res;
using Java.Util;
using TinyIoC;

namespace Dratelio.KWL.Droid.Fragments
{
    public class SeasonFragment : BaseFragment
    {

        /// <summary>
        /// Observable season setting shared with the caller of NewInstance; it is the only source
        /// fillVals reads and the target of TrySet.
        /// </summary>
        IObservableProperty<SeasonData> _season;
        private View _view;

        private Components.ListIconView _rl_bypass;
        private Components.ListIconView _rl_antifreeze;
        private RadioButton _rb_summer;
        private RadioButton _rb_winter;

        private ImageView _iv_summer;
        private ImageView _iv_winter;
        private PercentRelativeLayout _rl_summer;
        private PercentRelativeLayout _rl_winter;

        static Season[] _seasons = SeasonExtensions.AllSeasons();




        public static SeasonFragment NewInstance(IObservableProperty<SeasonData> season)
        {
            var frag = new SeasonFragment();
            var arguments = new Bundle();
            frag.Arguments = arguments;
            // Kept in a field, not in the Bundle, so the fragment depends on being created through
            // this method.
            frag._season = season;
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            _view = inflater.Inflate(Resource.Layout.fragment_season, null);
            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Views and handlers are wired on every resume, not once in OnCreateView; OnPause takes
            // the info and ValueChanged handlers off again, and a season row's extra click handler
            // finds its row already checked and sends nothing.
            initToolbar(true, GetString(Resource.String.label_state), true);
            initViews();
            initDelegates();

            fillVals();
        }

        public override void OnPause()
        {
            base.OnPause();
            _rl_bypass.IconClicked -= HandleBypassInfoClicked;
            _rl_antifreeze.IconClicked -= HandleAntifreezeInfoClicked;
            _iv_winter.Click -= HandleWinterInfoClicked;
            _iv_summer.Click -= HandleSummerInfoClicked;
            _season.ValueChanged -= HandleSeasonChanged;
            _season.TrySetFailed -= HandleSeasonTrySetFailed;
        }

        private void fillVals()
        {
            // Posted to the UI thread because it sets view state; when _season is null the rows
            // show "–" and neither radio button is checked.
            _activity.RunOnUiThread(() =>
            {
                _rl_bypass.Value = _season != null ? _season.Value.Bypass.Name(_activity) : "–";
                _rl_antifreeze.Value = _season != null ? _season.Value.Antifreeze.Name(_activity) : "–";

                _rb_summer.Checked = _season != null ? _season.Value.Season.Equals(Season.Summer) : false;
                _rb_winter.Checked = _season != null ? _season.Value.Season.Equals(Season.Winter) : false;
            });
        }

        private void initViews()
        {
            TextView labelsommer = _view.FindViewById<TextView>(Resource.Id.tv_label);
            TextView labelwinter = _view.FindViewById<TextView>(Resource.Id.tv_label2);
            labelsommer.Text = GetString(Resource.String.label_summer);
            labelwinter.Text = GetString(Resource.String.label_winter);
            _rl_summer = _view.FindViewById<PercentRelativeLayout>(Resource.Id.rl_sommer);
            _rl_winter = _view.FindViewById<PercentRelativeLayout>(Resource.Id.rl_winter);
            _iv_winter = _view.FindViewById<ImageView>(Resource.Id.iv_winterinfo);
            _iv_summer = _view.FindViewById<ImageView>(Resource.Id.iv_sommerinfo);
            _rl_bypass = _view.FindViewById<Components.ListIconView>(Resource.Id.rl_bypass);
            _rl_bypass = _view.FindViewById<Components.ListIconView>(Resource.Id.rl_bypass);
            _rl_antifreeze = _view.FindViewById<Components.ListIconView>(Resource.Id.rl_antifreeze);

            // When the device designation text contains "75", the bypass and antifreeze rows are
            // hidden and get no label, icon or click handler.
            if (TinyIoCContainer.Current.Resolve<ISettings>().DeviceDesignation.Value.Contains("75"))
            {
                _rl_bypass.Visibility = global::Android.Views.ViewStates.Gone;
                _rl_antifreeze.Visibility = global::Android.Views.ViewStates.Gone;
            }
            else
            {

            _rl_bypass.Label = GetString(Resource.String.label_bypass);
            _rl_bypass.Icon = Resource.Drawable.ic_more_horiz_24px;
            _rl_bypass.IconClicked += HandleBypassInfoClicked;
            _rl_antifreeze.Label = GetString(Resource.String.label_antifreeze);
            _rl_antifreeze.Icon = Resource.Drawable.ic_more_horiz_24px;
            _rl_antifreeze.IconClicked += HandleAntifreezeInfoClicked;
            }
            _rb_winter = _view.FindViewById<RadioButton>(Resource.Id.rb_winter);
            _rb_summer = _view.FindViewById<RadioButton>(Resource.Id.rb_sommer);
            // The radio buttons only display state; taps are handled by the surrounding row
            // layouts below.
            _rb_winter.Clickable = false;
            _rb_summer.Clickable = false;
            _iv_winter.Click += HandleWinterInfoClicked;
            _iv_summer.Click += HandleSummerInfoClicked;
            _rl_summer.Click += (sender, e) =>
            {
                // Tapping the season that is already selected sends nothing.
                if (_rb_summer.Checked)
                {
                    _rb_summer.Checked = true;
                }
                else
                {
                    // The radio buttons change before the device answers; if the change is
                    // refused, HandleSeasonTrySetFailed redraws from the unchanged value and
                    // undoes this.
                    _rb_summer.Checked = true;
                    _rb_winter.Checked = false;
                    // A copy is changed, so a refused change leaves the current value as it was.
                    var currentSeason = _season.Value.DeepClone();
                    currentSeason.Season = Season.Summer;
                    updateVal(currentSeason);
                }
            };
            _rl_winter.Click += (sender, e) =>
            {
                if (_rb_winter.Checked)
                {
                    _rb_winter.Checked = true;
                }
                else
                {
                    _rb_winter.Checked = true;
                    _rb_summer.Checked = false;
                    var currentSeason = _season.Value.DeepClone();
                    currentSeason.Season = Season.Winter;
                    updateVal(currentSeason);
                }
            };
        }

        /// <summary>
        /// Each info handler replaces the main container with a detail page and adds it to the back
        /// stack, so Back returns to this screen.
        /// </summary>
        private void HandleBypassInfoClicked(object sender, EventArgs e) => _activity.FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, Ventilation.ControlModeDetailFragment.NewInstance(_activity.GetString(Resource.String.mode_bypass_title), _activity.GetString(Resource.String.mode_bypass_info))).AddToBackStack("asd").Commit();

        private void HandleAntifreezeInfoClicked(object sender, EventArgs e) => _activity.FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, Ventilation.ControlModeDetailFragment.NewInstance(_activity.GetString(Resource.String.mode_antifreeze_title), _activity.GetString(Resource.String.mode_antifreeze_info))).AddToBackStack("asd").Commit();

        private void HandleWinterInfoClicked(object sender, EventArgs e) => FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, Ventilation.ControlModeDetailFragment.NewInstance(GetString(Resource.String.mode_winter_title), GetString(Resource.String.mode_winter_info))).AddToBackStack("asd").Commit();

        private void HandleSummerInfoClicked(object sender, EventArgs e) => FragmentManager.BeginTransaction().Replace(Resource.Id.fragment_container, Ventilation.ControlModeDetailFragment.NewInstance(GetString(Resource.String.mode_summer_title), GetString(Resource.String.mode_summer_info))).AddToBackStack("asd").Commit();

        private void updateVal(SeasonData data)
        {
            showSpinner();
            // Outside productive mode the backend is told to accept before the write.
            if (!AndroidApplication.ProductiveMode)
            {
                CoreHelper.Backend.Accept();
            }
            // No result is read here; the outcome arrives through ValueChanged or TrySetFailed,
            // and each of them hides the spinner shown above.
            _season.TrySet(data);
        }

        private void initDelegates()
        {
            _season.ValueChanged += HandleSeasonChanged;

            _season.TrySetFailed += HandleSeasonTrySetFailed;
        }

        private void HandleSeasonChanged(object sender, EventArgs<SeasonData> e)
        {
            // Skipped when the fragment has no activity, since the UI-thread call, the spinner and
            // the views all go through it.
            if (_activity != null)
                _activity.RunOnUiThread(() =>
                {
                    hideSpinner();
                    fillVals();
                });
        }

        /// <summary>
        /// A refused change redraws from _season.Value, so the radio buttons return to the season
        /// that is still in effect.
        /// </summary>
        private void HandleSeasonTrySetFailed(object sender, TrySetFailedEventArgs<SeasonData> e)
        {
            if (_activity != null)
                _activity.RunOnUiThread(() =>
                {
                    hideSpinner();
                    fillVals();
                });
        }
    }
}
