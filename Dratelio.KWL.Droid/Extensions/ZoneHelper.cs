/*
 * Turns a ZoneName into the text to display, using the given Context to read string resources. A
 * null zone yields the product name. A NameValue of "0" through "11" yields the matching localized
 * mode string. Any other value yields the zone's own Name.
 */
using Android.Content;
using Dratelio.KWL.Core;
using System;
using System.Text;

namespace Dratelio.KWL.Droid.Extensions
{
    /// <summary>
    /// The class holds one static method; the constructor does nothing.
    /// </summary>
    public class ZoneHelper
    {
        public ZoneHelper()
        {
        }

        /// <summary>
        /// Gets the name of the zone by name value.
        /// </summary>
        /// <returns>The zone name by name value.</returns>
        /// <param name="zone">Zone.</param>
        /// <param name="_activity">Activity.</param>
        public static String GetZoneNameByNameValue(ZoneName zone , Context _activity)
        {
            String zonename = "";
            if(zone == null)
            {
                // A null zone returns the product name instead of throwing.
                return _activity.GetString(Resource.String.ProductName);
            }

            // Comparison is by exact string, so "01" or " 1" matches no case and falls to default.
            // For example, "10" gives mode_10, while "12" gives zone.Name.
            switch (zone.NameValue)
            {
                case "0":
                    zonename = _activity.GetString(Resource.String.mode_0);
                    break;

                case "1":
                    zonename = _activity.GetString(Resource.String.mode_1);
                    break;

                case "2":
                    zonename = _activity.GetString(Resource.String.mode_2);
                    break;
                case "3":
                    zonename = _activity.GetString(Resource.String.mode_3);
                    break;

                case "4":
                    zonename = _activity.GetString(Resource.String.mode_4);
                    break;
                case "5":
                    zonename = _activity.GetString(Resource.String.mode_5);
                    break;
                case "6":
                    zonename = _activity.GetString(Resource.String.mode_6);
                    break;
                case "7":
                    zonename = _activity.GetString(Resource.String.mode_7);
                    break;
                case "8":
                    zonename = _activity.GetString(Resource.String.mode_8);
                    break;
                case "9":
                    zonename = _activity.GetString(Resource.String.mode_9);
                    break;

                case "10":
                    zonename = _activity.GetString(Resource.String.mode_10);
                    break;

                case "11":
                    zonename = _activity.GetString(Resource.String.mode_11);
                    break;
                // Values outside the mapped range show whatever text is stored in the zone's Name.
                default:
                    zonename = zone.Name;
                    break;

            }

            return zonename;
        }
    }
}
