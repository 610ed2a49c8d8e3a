/*
 * A console POS that drives the adapter with one command per run. It splits off optional merchant
 * and terminal IDs and a --pos block, builds the matching request or adapter call, and prints what
 * comes back. Exit codes are 0 on success and 1 when an error is reported. They are 2 after the
 * usage text, which is printed for an unknown command or bad arguments. Transaction commands go
 * through Run, which hooks the request's report events before starting; tab and tip calls go
 * straight to Print.
 */
using System;
using System.Linq;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.Utilities;

namespace Pos
{
    /// <summary>
    /// The POS's part: one call per run, picked by the first argument; prints what comes back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed for an unknown command and for arguments that are missing or fail to parse.
        /// </summary>
        private const string USAGE = @"usage: Pos.exe settings NAME=VALUE...   (IntegrationServerBaseURL, AfterpayGatewayBaseURL, TerminalKey,
                                           DefaultMerchantID, DefaultTerminalID, PosName, PrinterType, PairingMode, ...)
       Pos.exe pair | info
       Pos.exe closetab REF AMOUNT [MID TID] | voidtab REF [MID TID] | tip REF AMOUNT [MID TID]   (amounts in cents)
       Pos.exe purchase AMOUNT [CASHOUT] | refund AMOUNT | opentab LIMIT | continue
       Pos.exe easyclaim bulkbill|fullypaid|partpaid PAYLOAD true|false
       Pos.exe hpclaim PROVIDER SERVICETYPE ITEMS TOTAL PAYLOAD | hpcancel PROVIDER SERVICETYPE ITEMS TOTAL PAYLOAD REFTAG
       (each transaction may end with: --pos VENDOR NAME VERSION [SITE])
       Pos.exe settle | report summary|detail|claims|payments yyyyMMdd txt|csv";

        /// <summary>
        /// COM interop and Windows Forms both need a single-threaded apartment on the main thread.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Loads the COM printer stand-in, so the adapter finds it by its ProgID.
            typeof(Mivolin.Stubs.COMPrinterStandIn).ToString();
            try
            {
                // With no arguments the command is empty, matches no case and ends at the usage
                // text.
                var command = args.Length > 0 ? args[0] : "";
                // MID and TID come last, after the reference (and the amount).
                var idsAt = command == "voidtab" ? 2 : 3;
                // For "tip R1 500 M1 T1" there are five arguments and idsAt is 3, so 5 >= 5 gives
                // mid M1 and tid T1. "voidtab R1 M1 T1" reaches the same with idsAt 2.
                var ids = args.Length >= idsAt + 2;
                string mid = ids ? args[idsAt] : "", tid = ids ? args[idsAt + 1] : "";
                var posAt = Array.IndexOf(args, "--pos");
                // VENDOR, NAME and VERSION must follow --pos; otherwise indexing throws
                // IndexOutOfRangeException and the usage is printed. SITE is optional.
                var pos = posAt < 0 ? null : new POSInformation(args[posAt + 1], args[posAt + 2], args[posAt + 3], args.Length > posAt + 4 ? args[posAt + 4] : null);
                // Everything from --pos on is dropped so the positional checks below see only the
                // command's own arguments. For example, "purchase 1000 --pos V N 1" becomes
                // ["purchase", "1000"] and the cash out is 0.
                if (posAt >= 0) args = args.Take(posAt).ToArray();
                switch (command)
                {
                    case "purchase":
                    case "refund":
                        var adapter = new TerminalAdapter();
                        var type = command == "purchase" ? StartRequestType.Purchase : StartRequestType.Refund;
                        // Amounts are parsed as whole cents, so "12.50" throws FormatException and
                        // prints the usage.
                        return Run(adapter, new StandardTransactionRequest(type, long.Parse(args[1]), args.Length > 2 ? long.Parse(args[2]) : 0, pos));
                    case "opentab":
                        adapter = new TerminalAdapter();
                        return Run(adapter, new OpenTabTransactionRequest(long.Parse(args[1]), pos));
                    case "easyclaim":
                        adapter = new TerminalAdapter();
                        return Run(adapter, new EasyclaimTransactionRequest(args[1], args[2], bool.Parse(args[3]), pos));
                    case "hpclaim":
                    case "hpcancel":
                        adapter = new TerminalAdapter();
                        // PROVIDER is args[1] and SERVICETYPE is args[2], but the service type is
                        // passed to ServiceProviderInformation first. ITEMS is parsed as an int
                        // and TOTAL as a long, and hpcancel adds REFTAG as args[6].
                        var request = command == "hpclaim"
                            ? new HealthpointTransactionRequest.ClaimBuilder().SetServiceProviderInformation(new ServiceProviderInformation(args[2], args[1])).SetClaimDetails(new ClaimDetails(int.Parse(args[3]), long.Parse(args[4]))).SetPayload(args[5]).Build()
                            : new HealthpointTransactionRequest.CancelBuilder().SetRefTag(args[6]).SetServiceProviderInformation(new ServiceProviderInformation(args[2], args[1])).SetClaimDetails(new ClaimDetails(int.Parse(args[3]), long.Parse(args[4]))).SetPayload(args[5]).Build();
                        // The builders take no POS details, so they are set on the built request;
                        // the other requests take pos in their constructors.
                        request.POSInformation = pos;
                        return Run(adapter, request);
                    case "settle":
                        var settlement = new TerminalAdapter().ManualSettlement();
                        if (settlement.ErrorOccurred()) Console.WriteLine("Status: Error ({0})", settlement.GetError().GetErrorMessage());
                        else Console.WriteLine("Business day: {0}\nResult: {1}\nMessage: {2}", settlement.GetCurrentTerminalBusinessDay(), settlement.GetResult(), settlement.GetMessage());
                        // The settlement is printed either way; the exit code is 1 only when it
                        // reports an error.
                        return settlement.ErrorOccurred() ? 1 : 0;
                    case "report":
                        // The report name is matched ignoring case, so "summary" and "Summary"
                        // both parse; the date and format strings are passed on unchecked.
                        var report = new TerminalAdapter().ReconciliationReport((ReconciliationReportName)Enum.Parse(typeof(ReconciliationReportName), args[1], true), args[2], args[3]);
                        Console.WriteLine("{0} report for {1}/{2} on {3}\nStatus: {4}\n{5}", report.GetName(), report.GetMerchantID(), report.GetTerminalID(), report.GetyyyyMMdd(), report.GetStatus(), report.GetText());
                        return report.ErrorOccurred() ? 1 : 0;
                    case "continue":
                        return Print(new TerminalAdapter().ContinueLastTransaction(pos));
                    case "settings":
                        new TerminalAdapter();
                        var config = IoC.Resolve<IMivolinConfigurationProvider>();
                        // Each argument is split at its first '=' only, so "TerminalKey=a=b" sets
                        // TerminalKey to "a=b".
                        foreach (var setting in args.Skip(1).Select(arg => arg.Split(new[] { '=' }, 2)))
                        {
                            // The names are the settings' property names, as in ConfigItemNames.
                            var property = typeof(IMivolinConfigurationProvider).GetProperty(setting[0]);
                            // A missing '=' or an unknown name throws FormatException and prints
                            // the usage. Settings earlier in the list have already been applied
                            // and echoed.
                            if (property == null || setting.Length < 2) throw new FormatException();
                            // Convert.ChangeType turns the text into the property's type; for
                            // example, "abc" for a numeric property throws FormatException and
                            // ends at the usage.
                            property.SetValue(config, Convert.ChangeType(setting[1], property.PropertyType));
                            Console.WriteLine("{0}={1}", setting[0], property.GetValue(config));
                        }
                        return 0;
                    case "pair":
                        new TerminalAdapter().Pair();
                        Console.WriteLine("Paired; the terminal key is saved.");
                        return 0;
                    case "info":
                        Console.WriteLine("Terminal: {0}", new TerminalAdapter().GetTerminalInformation());
                        return 0;
                    case "closetab":
                        var tabs = new TerminalAdapterTabCompletion();
                        return Print(ids ? tabs.CloseTabMidTid(mid, tid, args[1], int.Parse(args[2])) : tabs.CloseTab(args[1], int.Parse(args[2])));
                    case "voidtab":
                        tabs = new TerminalAdapterTabCompletion();
                        return Print(ids ? tabs.VoidTabMidTid(mid, tid, args[1]) : tabs.VoidTab(args[1]));
                    case "tip":
                        var tipping = new TerminalAdapterTipping();
                        // CompleteTipMidTid takes the IDs after the amount, the reverse of
                        // CloseTabMidTid.
                        return Print(ids ? tipping.CompleteTipMidTid(args[1], int.Parse(args[2]), mid, tid) : tipping.CompleteTip(args[1], int.Parse(args[2])));
                }
            }
            catch (MivolinException e)
            {
                Console.WriteLine("Error: {0}", e.Error.ErrorMessage);
                return 1;
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException)
            {
            }
            Console.WriteLine(USAGE);
            return 2;
        }

        /// <summary>
        /// Prints every report the screen makes, then the completed transaction.
        /// </summary>
        private static int Run(TerminalAdapter adapter, TransactionRequest request)
        {
            // The handlers are attached before StartTransaction so that no report from the start
            // onward is missed.
            var reports = request.BackgroundWorkerToReportEventsTo;
            reports.StartTransactionOccurred += sender => Console.WriteLine("Started: {0}", request.Description);
            reports.ReceiptReady += receipt => Console.WriteLine("Receipt:\n{0}", receipt.GetText());
            reports.ErrorOccurred += error => Console.WriteLine("Error reported: {0}", error.GetErrorMessage());
            reports.TransactionCompleted += transaction => Console.WriteLine("Completed: {0}", transaction.Result);
            return Print(adapter.StartTransaction(request));
        }

        /// <summary>
        /// Shows every transaction field and the receipt count. The exit code follows Error alone,
        /// so a transaction whose Result is not an approval still gives 0 when Error is null.
        /// </summary>
        private static int Print(Transaction transaction)
        {
            Console.WriteLine("Transaction {0}: {1} {2}, auth {3}, reference {4}, card {5}, completion reference {6}, extra data {7}, {8} receipt(s)",
                transaction.ID, transaction.Status, transaction.Result, transaction.AuthorisationCode, transaction.ReferenceNumber,
                transaction.CardType, transaction.TipCompletionReference, transaction.ExtraData, transaction.Receipts.Count);
            if (transaction.Error != null) Console.WriteLine("Error: {0}", transaction.Error.ErrorMessage);
            return transaction.Error == null ? 0 : 1;
        }

        private static int Print(ITabCompletionResult result)
        {
            return Print(result.GetResult(), result.GetError());
        }

        private static int Print(ITipCompletionResult result)
        {
            return Print(result.GetResult(), result.GetError());
        }

        /// <summary>
        /// Shared by tab and tip results; prints the error message instead of the result when an
        /// error is present.
        /// </summary>
        private static int Print(string result, IError error)
        {
            Console.WriteLine(error == null ? "Result: " + result : "Error: " + error.GetErrorMessage());
            return error == null ? 0 : 1;
        }
    }
}
