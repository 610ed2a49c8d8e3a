/*
 * COM-visible entry point for closing and voiding tabs. Each public method wraps its arguments in
 * a CloseTabRequest or VoidTabRequest and passes it to one private path. That path logs the
 * request, has the presenter complete it, wraps the response in a TabCompletionResult and logs the
 * result with the request.
 */
using System;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Presenters;
using System.Runtime.InteropServices;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ
{
  [Guid("F9CC7A20-1CB9-44BF-BDA5-F2633403478C")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class TerminalAdapterTabCompletion : ITerminalAdapterTabCompletion
  {
    private ICompletionPresenter _presenter;
    private IAPILog _logger = null;

    /// <summary>
    /// Each new instance re-initialises the IoC container before resolving the presenter.
    /// </summary>
    public TerminalAdapterTabCompletion()
    {
      InitialisePresenter();
    }

    public ITabCompletionResult CloseTab(string tabCompletionReference, int tabAmount)
    {
      // Empty merchant and terminal strings, unlike "0", skip the configured-terminal lookup and
      // leave MerchantInformationSupplied false.
      return RequestCompletionFromPresenter(new CloseTabRequest(tabCompletionReference, tabAmount, string.Empty, string.Empty));
    }

    public ITabCompletionResult CloseTabMidTid(string merchantID, string terminalID, string tabCompletionReference, int tabAmount)
    {
      return RequestCompletionFromPresenter(new CloseTabRequest(tabCompletionReference, tabAmount, merchantID, terminalID));
    }

    public ITabCompletionResult VoidTab(string tabCompletionReference)
    {
      return RequestCompletionFromPresenter(new VoidTabRequest(tabCompletionReference, string.Empty, string.Empty));
    }

    public ITabCompletionResult VoidTabMidTid(string merchantID, string terminalID, string tabCompletionReference)
    {
      return RequestCompletionFromPresenter(new VoidTabRequest(tabCompletionReference, merchantID, terminalID));
    }

    private ITabCompletionResult RequestCompletionFromPresenter(CompletionRequest request)
    {
      Logger.LogCompletionRequest(request);

      var response = _presenter.CompleteRequest(request);

      var result = new TabCompletionResult(response);

      Logger.LogCompletionResponse(result, request);

      return result;
    }

    /// <summary>
    /// Created on first use and then reused for the life of this instance.
    /// </summary>
    private IAPILog Logger
    {
      get
      {
        if (_logger == null)
          _logger = new APILogger();

        return _logger;
      }
    }

    private void InitialisePresenter()
    {
      // The container must be initialised before ResolvePresenter runs and before any request
      // constructor resolves configuration.
      IoC.Initialise(new ContainerBuilder().Build());
      _presenter = IoC.ResolvePresenter<CompletionPresenter>(this);
    }
  }
}
