namespace Mivolin.Integ.Domain
{
    /// <summary>
    /// A merchant id and terminal id pair; either may be null or empty.
    /// </summary>
    public class MidTid
    {
        public MidTid(string mid, string tid)
        {
            Mid = mid;
            Tid = tid;
        }

        public string Mid { get; set; }

        public string Tid { get; set; }
    }
}
