using System;

namespace Mivolin.Integ.Domain.Utilities
{
    /// <summary>
    /// Every call gives a new id (32 hex digits).
    /// </summary>
    public class TransactionIdProvider : ITransactionIdProvider
    {
        public string GenerateTransactionId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
