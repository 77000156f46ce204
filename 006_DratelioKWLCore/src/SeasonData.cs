namespace Dratelio.KWL.Core
{
    /// <summary>
    /// The season the unit runs in, with the bypass and antifreeze states that go with it.
    /// </summary>
    public class SeasonData
    {
        public Season Season { get; set; }

        public Bypass Bypass { get; internal set; }

        public Antifreeze Antifreeze { get; internal set; }
    }
}
