/*
 * COM-visible entry point for tip completions. Each call builds a TipCompletionRequest, logs it,
 * has the presenter complete it, wraps the response in a TipCompletionResult, logs that result
 * with the request and returns it.
 */
using System;
using System.Runtime.InteropServices;
using Mivolin.Common.Utility;
using Mivolin.Common.Utility.Telemetry;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Presenters;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ
{
  [Guid("D7B576ED-9C12-4623-AE66-43F5922E5D9E")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class TerminalAdapterTipping : ITerminalAdapterTipping
  {
    private ICompletionPresenter _presenter;
    private IAPILog _logger = null;

    private IAPILog Logger
    {
      get
      {
        if (_logger == null)
          _logger = new APILogger();

        return _logger;
      }
    }

    public TerminalAdapterTipping()
    {
      InitialisePresenter();
    }

    public ITipCompletionResult CompleteTip(string tipCompletionReference, int tipAmount)
    {
      // Passes empty strings for merchant and terminal.
      return CompleteTipMidTid(tipCompletionReference, tipAmount, string.Empty, string.Empty);
    }

    /// <summary>
    /// Unlike the tab MidTid methods, this one takes merchant and terminal after the reference and
    /// amount.
    /// </summary>
    public ITipCompletionResult CompleteTipMidTid(string tipCompletionReference, int tipAmount, string merchantID, string terminalID)
    {
      var request = new TipCompletionRequest(tipCompletionReference, tipAmount, merchantID, terminalID);

      Logger.LogCompletionRequest(request);

      var response = _presenter.CompleteRequest(request);

      var result = new TipCompletionResult(response);

      Logger.LogCompletionResponse(result, request);

      return result;
    }

    private void InitialisePresenter()
    {
      // Initialises the IoC container anew for each instance before resolving the presenter.
      IoC.Initialise(new ContainerBuilder().Build());
      _presenter = IoC.ResolvePresenter<CompletionPresenter>(this);
    }
  }
}
