/*
 * Gives the app's screens a shared lifecycle. On each resume it hides the toolbar, restarts a
 * repeating load timer and then calls the InitViews and fillValues hooks, which subclasses
 * override. The timer fires at once and then every 60 seconds on a pool thread, and Tick hands
 * each firing to the UI thread to run the LoadData hook. Helpers drive the host's support action
 * bar and a small centred loading dialog. They also manage subscriptions to observable float
 * values, whose changes hide that dialog and call fillFloatVals.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;

namespace Dratelio.KWL.Droid.Fragments
{
    public class BaseFragment : Fragment
    {
        /// <summary>
        /// Loading dialog, created on the first showSpinner call and reused by every later show and
        /// hide.
        /// </summary>
        AlertDialog _progress;
        /// <summary>
        /// Host activity kept from OnAttach; Tick, hideSpinner and the float handlers use it to
        /// post work to the UI thread.
        /// </summary>
        public Activity _activity;

        public BaseFragment()
        {

        }
        public override void OnResume()
        {
            base.OnResume();
            // Resets the toolbar to hidden, untitled and without a back arrow; subclasses that
            // want it shown call initToolbar again after this.
            initToolbar(false, "", false);
            // A new timer is made on every resume, replacing and disposing the one before, and
            // disposed in OnStop, so only one runs while the screen is shown.
            StartLoadDataTimer();
            InitViews();
            fillValues();
        }

        System.Threading.Timer _dispatcherTimer;

        public virtual void fillValues()
        {

        }

        public virtual void InitViews()
        {

        }
        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            _activity = activity;
        }
        void setTitle(string title)
        {
            ((global::Android.Support.V7.App.AppCompatActivity)Activity).SupportActionBar.Title = title;
        }

        void showToolbar()
        {
            ((global::Android.Support.V7.App.AppCompatActivity)Activity).SupportActionBar.Show();
        }
        void hideToolbar()
        {
            ((global::Android.Support.V7.App.AppCompatActivity)Activity).SupportActionBar.Hide();
        }

        void addBackButton(bool back)
        {
            ((global::Android.Support.V7.App.AppCompatActivity)Activity).SupportActionBar.SetDisplayHomeAsUpEnabled(back);
        }
        /// <summary>
        /// Applies the title, visibility and back arrow in that order; every helper casts the host
        /// to AppCompatActivity, so hosting the fragment in another activity type throws.
        /// </summary>
        public void initToolbar(bool visibility, string title, bool back)
        {
            setTitle(title);
            if (visibility)
            {
                showToolbar();
            }
            else
            {
                hideToolbar();
            }
            addBackButton(back);
        }

        public void showSpinner()
        {
            if (_progress == null)
            {
                _progress = new AlertDialog.Builder(Activity).Create();
            }
            // The square side is a quarter of the screen width; a 1080 pixel wide screen gives a
            // 270 by 270 dialog.
            int baseLength = Resources.DisplayMetrics.WidthPixels / 4;

            _progress.Show();
            _progress.Window.SetGravity(GravityFlags.Center);
            _progress.SetContentView(Resource.Layout.view_loader);
            _progress.Window.SetLayout(baseLength, baseLength); //Controlling width and height.



        }
        public void hideSpinner()
        {
            // Posted to the UI thread so timer or event threads can call it; does nothing if
            // showSpinner never ran.
            _activity.RunOnUiThread(() =>
            {
                if (_progress != null)
                {
                    _progress.Hide();
                }
            });

        }
        public virtual void fillFloatVals()
        {

        }
        public void initFloatValOnChange(Core.IObservableValue<Core.Reference<float>> obserableValue)
        {
            // The handler is the same method for every value, so removeFloatValOnChange with the
            // same observable undoes one subscription.
            obserableValue.ValueChanged += HandleFloatValChange;
        }

        public void removeFloatValOnChange(Core.IObservableValue<Core.Reference<float>> obserableValue)
        {
            obserableValue.ValueChanged -= HandleFloatValChange;
        }

        /// <summary>
        /// Hides the dialog and redraws the float values on the UI thread when a subscribed value
        /// changes; the RestrictedFloat overload below does the same.
        /// </summary>
        void HandleFloatValChange(object sender, Prinemex.PCL.Core.Utils.EventArgs<Core.Reference<float>> e)
        {
            _activity.RunOnUiThread(() =>
            {
                hideSpinner();
                fillFloatVals();
            });
        }

        void HandleFloatValChange(object sender, Prinemex.PCL.Core.Utils.EventArgs<Core.RestrictedFloat> e)
        {
            _activity.RunOnUiThread(() =>
            {
                hideSpinner();
                fillFloatVals();
            });
        }

        public void initFloatValOnChange(Core.IObservableValue<Core.RestrictedFloat> obserableValue)
        {
            obserableValue.ValueChanged += HandleFloatValChange;
        }

        public void removeFloatValOnChange(Core.IObservableValue<Core.RestrictedFloat> obserableValue)
        {
            obserableValue.ValueChanged -= HandleFloatValChange;
        }

        void StartLoadDataTimer()
        {
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Dispose();
            }
            // Due time 0 runs the first Tick immediately, then every 60000 ms, with callbacks on a
            // thread-pool thread.
            _dispatcherTimer = new System.Threading.Timer(Tick, null, 0, 60000);
        }

        public override void OnStop()
        {
            base.OnStop();
            if (_dispatcherTimer != null)
            {
                _dispatcherTimer.Dispose();
            }
        }

        public void Tick(object state)
        {
            // Skipped until OnAttach has set _activity; otherwise LoadData runs on the UI thread.
            if (_activity != null)
            {
                _activity.RunOnUiThread(() =>
                {
                    LoadData();
                });
            }
        }

        /// <summary>
        /// Empty hook; subclasses override it to fetch their data on each timer tick.
        /// </summary>
        public virtual async void LoadData()
        {

        }
    }
}
