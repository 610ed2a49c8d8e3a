/*
 * Represents opening a tab with a limit. The constructors can also set merchant and terminal or a
 * caller-chosen transaction ID, and RequestParameters states the fixed openTab type together with
 * the limit and the receipt flag.
 */
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
   public class OpenTabTransactionRequest : TransactionRequest
   {
     private long _tabLimit;

     public OpenTabTransactionRequest(string mid, string tid, long tabLimit, POSInformation posInformation)
     {
       _tabLimit = tabLimit;
       _merchantID = mid;
       _terminalID = tid;
       _posInformation = posInformation;
       // A terminal ID of "0" is replaced by the configured TerminalID from the IoC container.
       if (tid == "0")
       {
         IMivolinConfigurationProvider config = IoC.Resolve<IMivolinConfigurationProvider>();
         _terminalID = config.TerminalID;
       }
     }

     public OpenTabTransactionRequest(long tabLimit, POSInformation posInformation)
     {
       _tabLimit = tabLimit;
       _posInformation = posInformation;
     }

public OpenTabTransactionRequest(long tabLimit, POSInformation posInformation, string transactionId) : this(tabLimit, posInformation)
{
    // Overwrites the ID that the base constructor generated.
    _transaction.ID = transactionId;
}

     public override StartRequestType TransactionType
     {
       get { return StartRequestType.OpenTab; }
     }

     public override string RequestParameters
     {
       // For example, limit 5000 with IntegratedReceipt true gives
       // "type=openTab&tabLimit=5000&integratedReceipt=true&returnExtraDataOnCompletion=true". The
       // boolean is lowered from "True".
       get { return string.Format("type=openTab&tabLimit={0}&integratedReceipt={1}&returnExtraDataOnCompletion=true", _tabLimit, IntegratedReceipt.ToString().ToLower()); }
     }

     public override string Description
     {
       get { return "Open Tab"; }
     }

     public override string CustomMessage
     {
       get { return string.Format("Open tab started - Tab limit: {0}", Format.ToDollars(_tabLimit)); }
     }

     public long TabLimit
     {
       get { return _tabLimit; }
       set { _tabLimit = value; }
     }

     public override string LogMessagePiece()
     {
       // Logs the raw number, unlike CustomMessage, which formats it as dollars.
       return string.Format("Tab Limit: {0}", _tabLimit);
     }
   }
}
