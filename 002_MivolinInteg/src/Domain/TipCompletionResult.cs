/*
 * Adds no behaviour of its own: it hands the completion response to CompletionResult and gives the
 * result a separate COM identity through ITipCompletionResult.
 */
namespace Mivolin.Integ.Domain
{
    using System.Runtime.InteropServices;
    using Mivolin.Integ.Domain.RequestManagers.Responses;

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("46152EF3-F514-4D2F-96AA-542251224C6C")]
    public class TipCompletionResult : CompletionResult, ITipCompletionResult
    {
        public TipCompletionResult(CompletionResponse response) : base(response)
        {
            
        }
    }
}
