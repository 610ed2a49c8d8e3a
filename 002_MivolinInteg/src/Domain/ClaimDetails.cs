namespace Mivolin.Integ.Domain
{
    /// <summary>
    /// Item count and total amount (in cents) of a Healthpoint claim.
    /// </summary>
    public class ClaimDetails
    {
        public ClaimDetails(int claimItemsCount, long totalClaimAmount)
        {
            ClaimItemsCount = claimItemsCount;
            TotalClaimAmount = totalClaimAmount;
        }

        public int ClaimItemsCount { get; set; }

        public long TotalClaimAmount { get; set; }
    }
}
