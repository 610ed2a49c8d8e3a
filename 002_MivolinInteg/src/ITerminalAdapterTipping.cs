/*
 * COM-visible dual interface for completing a tip; unlike the tab variants, CompleteTipMidTid
 * takes the merchant and terminal IDs last.
 */
using System.Runtime.InteropServices;
using Mivolin.Integ.Domain;

namespace Mivolin.Integ
{
    [ComVisible(true), Guid("DC57987F-FFB7-45B9-8401-0E0F6DCDA4AE"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITerminalAdapterTipping
    {
        ITipCompletionResult CompleteTip(string tipCompletionReference, int tipAmount);
        ITipCompletionResult CompleteTipMidTid(string tipCompletionReference, int tipAmount, string merchantID, string terminalID);
    }
}
