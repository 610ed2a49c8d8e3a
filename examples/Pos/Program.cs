using System;
using System.Linq;
using Mivolin.Common.Utility;
using Mivolin.Integ;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.Utilities;

namespace Pos
{
    /// <summary>
    /// The POS's part: one call per run, picked by the first argument; prints what comes back.
    /// </summary>
    public static class Program
    {
        private const string USAGE = @"usage: Pos.exe settings NAME=VALUE...   (IntegrationServerBaseURL, AfterpayGatewayBaseURL, TerminalKey,
                                           DefaultMerchantID, DefaultTerminalID, PosName, PrinterType, PairingMode, ...)
       Pos.exe pair | info
       Pos.exe closetab REF AMOUNT [MID TID] | voidtab REF [MID TID] | tip REF AMOUNT [MID TID]   (amounts in cents)";

        public static int Main(string[] args)
        {
            // Loads the COM printer stand-in, so the adapter finds it by its ProgID.
            typeof(Mivolin.Stubs.COMPrinterStandIn).ToString();
            try
            {
                var command = args.Length > 0 ? args[0] : "";
                // MID and TID come last, after the reference (and the amount).
                var idsAt = command == "voidtab" ? 2 : 3;
                var ids = args.Length >= idsAt + 2;
                string mid = ids ? args[idsAt] : "", tid = ids ? args[idsAt + 1] : "";
                switch (command)
                {
                    case "settings":
                        new TerminalAdapter();
                        var config = IoC.Resolve<IMivolinConfigurationProvider>();
                        foreach (var setting in args.Skip(1).Select(arg => arg.Split(new[] { '=' }, 2)))
                        {
                            // The names are the settings' property names, as in ConfigItemNames.
                            var property = typeof(IMivolinConfigurationProvider).GetProperty(setting[0]);
                            if (property == null || setting.Length < 2) throw new FormatException();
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

        private static int Print(ITabCompletionResult result)
        {
            return Print(result.GetResult(), result.GetError());
        }

        private static int Print(ITipCompletionResult result)
        {
            return Print(result.GetResult(), result.GetError());
        }

        private static int Print(string result, IError error)
        {
            Console.WriteLine(error == null ? "Result: " + result : "Error: " + error.GetErrorMessage());
            return error == null ? 0 : 1;
        }
    }
}
