/*
 * COM-visible dual interface for closing or voiding a tab by its completion reference. The MidTid
 * variants take the merchant and terminal IDs first, ahead of the reference.
 */
using System.Runtime.InteropServices;
using Mivolin.Integ.Domain;

namespace Mivolin.Integ
{
    [ComVisible(true), Guid("6689A9AA-5D8C-45DD-AD09-9670DAEAE614"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITerminalAdapterTabCompletion
    {
        ITabCompletionResult CloseTab(string tabCompletionReference, int tabAmount);
        ITabCompletionResult CloseTabMidTid(string merchantID, string terminalID, string tabCompletionReference, int tabAmount);
        ITabCompletionResult VoidTab(string tabCompletionReference);
        ITabCompletionResult VoidTabMidTid(string merchantID, string terminalID, string tabCompletionReference);
    }
}
