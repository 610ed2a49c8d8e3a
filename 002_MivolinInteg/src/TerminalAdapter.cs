using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.UI;

namespace Mivolin.Integ
{
  /// <summary>
  /// COM-visible start of the integration library; only ITerminalAdapter members are reachable
  /// from COM. A failed request throws MivolinException carrying its Error.
  /// </summary>
  [Guid("3B0E5A7C-91D4-4F2B-A6E8-5C7D2F1B9E04")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class TerminalAdapter : ITerminalAdapter
  {
    public TerminalAdapter()
    {
      IoC.Initialise(new ContainerBuilder().Build());
    }

    /// <summary>
    /// Pairs with the configured merchant and terminal and saves the key for every later request.
    /// </summary>
    public void Pair()
    {
      var response = (PairingResponse)Run(IoC.Resolve<IPairingRequestManager>(), new Request());
      IoC.Resolve<IMivolinConfigurationProvider>().TerminalKey = response.Key;
    }

    public string GetTerminalInformation()
    {
      return ((TerminalInformationResponse)Run(IoC.Resolve<ITerminalInfomationRequestManager>(), new Request())).TerminalName;
    }

    /// <summary>
    /// Shows the transaction screen for the request and returns its transaction once the screen
    /// closes; the request's BackgroundWorkerToReportEventsTo hands on the screen's reports.
    /// </summary>
    public Transaction StartTransaction(TransactionRequest request)
    {
      using (var form = new TerminalAdapterMainForm())
      {
        form.TransactionRequest = request;
        form.ShowDialog();
        return form.Transaction;
      }
    }

    /// <summary>
    /// Continues the last transaction from its saved details; a saved error is reported instead.
    /// </summary>
    public Transaction ContinueLastTransaction(POSInformation posInformation)
    {
      var config = IoC.Resolve<IMivolinConfigurationProvider>();
      var request = new ContinueLastTransactionRequest(posInformation);
      request.Transaction.ID = config.LastTransactionID;
      StartRequestType type;
      if (Enum.TryParse(config.LastTransactionType, out type)) request.StartTransactionType = type;
      long amount;
      if (long.TryParse(config.LastTransactionAmount, out amount)) request.LastTransactionAmount = amount;
      if (long.TryParse(config.LastTransactionCashoutAmount, out amount)) request.LastTransactionCashOutAmount = amount;
      if (!string.IsNullOrEmpty(config.LastTransactionError)) request.LastTransactionError = new Error(config.LastTransactionError);
      return StartTransaction(request);
    }

    /// <summary>
    /// Settles the terminal's business day; a failure comes back as the result's error.
    /// </summary>
    public ISettlementResult ManualSettlement()
    {
      var config = IoC.Resolve<IMivolinConfigurationProvider>();
      var response = (SettlementResponse)Run(IoC.Resolve<IManualSettlementRequestManager>(), new Request());
      if (response.ErrorOccurred) return new SettlementResult(response.Error, config.MerchantID, config.TerminalID);
      return new SettlementResult(response.CurrentTerminalBusinessDay, response.Result, response.Message, config.MerchantID, config.TerminalID);
    }

    public IReport ReconciliationReport(ReconciliationReportName reportType, string yyyyMMdd, string format)
    {
      var config = IoC.Resolve<IMivolinConfigurationProvider>();
      var request = new ReconciliationReportRequest.Builder().SetReportType(reportType).SetDate(yyyyMMdd).SetFormat(format).Build();
      var response = (ReconciliationReportResponse)Run(IoC.Resolve<IReconciliationReportingRequestManager>(), request);
      if (response.ErrorOccurred) return new Report(response.Error, yyyyMMdd, reportType.ToString(), config.MerchantID, config.TerminalID);
      return new Report(response.Text, yyyyMMdd, reportType.ToString(), config.MerchantID, config.TerminalID);
    }

    /// <summary>
    /// Runs the request on this thread through InitiateRequest, so it is logged like a screen's.
    /// </summary>
    private Response Run(IRequestManager requestManager, Request request)
    {
      var e = new DoWorkEventArgs(request);
      requestManager.InitiateRequest(this, e);
      return (Response)e.Result;
    }
  }
}
