// Stand-in for the GuestShowed.model types: the scale reading and the pole display settings.
namespace GuestShowed.model
{
    public class WeightInformation
    {
        public string WData { get; set; }
    }

    public class GSParma
    {
        public string GSType { get; set; }
        public string GSLpt { get; set; }
        public string GSMsg { get; set; }
        public string GSLedType { get; set; }
        public int GSRate { get; set; }
        public bool GSVoice { get; set; }
    }
}
