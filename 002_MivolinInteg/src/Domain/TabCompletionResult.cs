/*
 * Adds no behaviour of its own: it passes the completion response to CompletionResult and gives
 * the result a distinct COM identity through ITabCompletionResult.
 */
namespace Mivolin.Integ.Domain
{
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("2D575681-D934-4D7D-835f-0A21B7421E32")]
    public class TabCompletionResult : CompletionResult, ITabCompletionResult
    {
        public TabCompletionResult(Mivolin.Integ.Domain.RequestManagers.Responses.CompletionResponse response) : base(response)
        {
            
        }
    }
}
