/*
 * Answers the core's platform questions anew on each read: the productive flag from the
 * application singleton, the personal folder as the data directory, and a language code from a
 * string resource.
 */
using System;
using Android.App;
using Dratelio.KWL.Core;

namespace Dratelio.KWL.Droid
{
    public class MonoTouchPlatformConfiguration : IPlatformConfiguration
    {
        public bool ProductiveMode
        {
            get
            {
                return AndroidApplication.Self.isProductive();
            }
        }

        public string DataDirectory
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
        }

        public string Language
        {
            get
            {
                return Application.Context.GetString(Resource.String.languageCode);
            }
        }

    }
}
