// Host example: starts the app on the stand-in Android device, then reads one command a line from
// standard input and prints the screen after each (see README: "Start the app").
using System;
using System.Globalization;
using System.Threading;
using Android.Host;

namespace DroidHost
{
    public static class Program
    {
        const string Usage = "screen | tap ID | type ID TEXT | check ID | select ID N | date ID YYYY-MM-DD | time ID HH:MM"
            + " | menu ID|home | dialog positive|negative | back | wait SECONDS | quit";

        /// <summary>
        /// Starts the device with the app's assembly and prints the first screen, then handles one
        /// command per line until input ends or "quit" is read, and stops the device after the
        /// loop.
        /// </summary>
        public static void Main()
        {
            Device.Start(typeof(Dratelio.KWL.Droid.AndroidApplication).Assembly);
            Device.WaitIdle();
            Console.Write(Screen.Text());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // At most three words are kept, so the third keeps its inner spaces: "type name Jo
                // Ann" gives "type", "name" and "Jo Ann".
                var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "quit")
                    break;
                // The command is echoed only when input comes from a file or pipe, so a transcript
                // shows each command before the screen it produced.
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line.Trim());
                try
                {
                    Do(words);
                    // The screen is printed after every accepted command, so "screen", which does
                    // nothing in Do, just prints it again.
                    Device.WaitIdle();
                    Console.Write(Screen.Text());
                }
                catch (Exception e) when (e is ScreenException || e is FormatException || e is IndexOutOfRangeException)
                {
                    // A missing word (w[1] out of range), a bad number, date or time, or an
                    // unknown command prints the usage; a ScreenException prints its own message;
                    // any other exception leaves Main.
                    Console.WriteLine("! " + (e is ScreenException ? e.Message : "usage: " + Usage));
                }
            }
            Device.Stop();
        }

        static void Do(string[] w)
        {
            switch (w[0])
            {
                case "screen":
                    break;
                case "tap":
                    Screen.Tap(w[1]);
                    break;
                case "type":
                    // "type ID" with no text types an empty string.
                    Screen.Type(w[1], w.Length > 2 ? w[2] : "");
                    break;
                case "check":
                    Screen.Check(w[1]);
                    break;
                case "select":
                    // int.Parse uses the current culture, unlike the date, time and wait parsing,
                    // which use the invariant culture.
                    Screen.Select(w[1], int.Parse(w[2]));
                    break;
                case "date":
                    Screen.Date(w[1], DateTime.ParseExact(w[2], "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    break;
                case "time":
                    // Needs two-digit hours and minutes, so "09:30" gives 9 h 30 min while "9:30"
                    // throws FormatException.
                    Screen.Time(w[1], TimeSpan.ParseExact(w[2], "hh\\:mm", CultureInfo.InvariantCulture));
                    break;
                case "menu":
                    Screen.Menu(w[1]);
                    break;
                case "dialog":
                    Screen.Dialog(w[1]);
                    break;
                case "back":
                    Screen.Back();
                    break;
                case "wait":
                    // Fractional seconds use '.' as the decimal point, so "wait 0.5" sleeps 500
                    // ms.
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(w[1], CultureInfo.InvariantCulture)));
                    break;
                default:
                    // Unknown commands throw FormatException, so Main prints the usage.
                    throw new FormatException();
            }
        }
    }
}
