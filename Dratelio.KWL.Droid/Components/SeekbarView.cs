using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using Dratelio.KWL.Core;

namespace Dratelio.KWL.Droid.Components
{
    /// <summary>
    /// The ventilation level slider, from off to level 4 (the levels VentilationLevelExtensions
    /// numbers). VentilationChanged is raised when the user moves it, not when CurrentLevel is set.
    /// </summary>
    public class SeekbarView : SeekBar
    {
        public event EventHandler<Reference<VentilationLevel>> VentilationChanged;

        public SeekbarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Max = VentilationLevel.Level4.Lvl();
            ProgressChanged += (sender, e) =>
            {
                if (e.FromUser)
                    VentilationChanged?.Invoke(this, new Reference<VentilationLevel>((VentilationLevel)e.Progress));
            };
        }

        public VentilationLevel CurrentLevel
        {
            set { Progress = value.Lvl(); }
        }

        /// <summary>False locks the slider.</summary>
        public bool ControlEnabled
        {
            set { Enabled = value; }
        }
    }
}
