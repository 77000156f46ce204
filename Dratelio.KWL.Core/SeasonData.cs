namespace Dratelio.KWL.Core
{
    /// <summary>
    /// The season the unit runs in, with the bypass and antifreeze states that go with it.
    /// </summary>
    public class SeasonData : Prinemex.PCL.Core.Utils.IDeepCloneable<SeasonData>
    {
        public Season Season { get; set; }

        public Bypass Bypass { get; internal set; }

        public Antifreeze Antifreeze { get; internal set; }

        public SeasonData DeepClone()
        {
            return new SeasonData { Season = Season, Bypass = Bypass, Antifreeze = Antifreeze };
        }
    }
}
