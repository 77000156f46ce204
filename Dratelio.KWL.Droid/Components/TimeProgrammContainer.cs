using Android.App;
using Android.Content;
using Android.Widget;
using Dratelio.KWL.Core;
using Dratelio.KWL.Droid.Fragments;

namespace Dratelio.KWL.Droid.Components
{
    /// <summary>
    /// One day of the time program: a header with the weekday and one row per period ("HH:mm –
    /// HH:mm" and the level). A tap on a row opens the period for editing; the edits go straight into
    /// the period object.
    /// </summary>
    public class TimeProgrammContainer : LinearLayout
    {
        static readonly int[] _days = {
            Resource.String.IDS_SETTINGS_DAY_MONDAY, Resource.String.IDS_SETTINGS_DAY_TUESDAY,
            Resource.String.IDS_SETTINGS_DAY_WEDNESDAY, Resource.String.IDS_SETTINGS_DAY_THURSDAY,
            Resource.String.IDS_SETTINGS_DAY_FRIDAY, Resource.String.IDS_SETTINGS_DAY_SATURDAY,
            Resource.String.IDS_SETTINGS_DAY_SUNDAY
        };

        public AutoTimeConfigurationTimeUnit timeunit;
        /// <summary>
        /// 0 = Monday … 6 = Sunday; left at -1 the container stands for every day and its header
        /// names no day.
        /// </summary>
        public int weekDay = -1;
        public bool isGSX;

        public TimeProgrammContainer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Builds the rows again from timeunit; call it after setting the fields.
        /// </summary>
        public void invalidateView()
        {
            var activity = (Activity)Context;
            RemoveAllViews();

            var header = new ListLabelView(activity);
            header.Label = weekDay >= 0 ? activity.GetString(_days[weekDay]) : "";
            AddView(header);

            foreach (var period in timeunit.PeriodConfigurations)
            {
                var row = new ListIconView(activity);
                row.Id = Resource.Id.timeSlotItem;
                row.Label = period.Start.ToString("HH:mm") + (period.HideEnd ? "" : " – " + period.End.ToString("HH:mm"));
                row.Value = period.VentilationLevel.Name(activity);
                row.UseIcon = true;
                row.ElementClicked += (sender, e) => activity.FragmentManager.BeginTransaction()
                    .Replace(Resource.Id.fragment_container, TimeSlotManipulationFragment.NewInstance(period, isGSX))
                    .AddToBackStack("asd")
                    .Commit();
                AddView(row);
            }
        }
    }
}
