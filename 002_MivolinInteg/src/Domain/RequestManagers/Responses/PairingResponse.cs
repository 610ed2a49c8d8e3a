namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    public class PairingResponse : Response
    {
        public PairingResponse(string key)
        {
            Key = key;
        }

        /// <summary>
        /// The terminal key every later request sends.
        /// </summary>
        public string Key { get; private set; }
    }
}
