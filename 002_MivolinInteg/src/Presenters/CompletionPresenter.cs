using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;

namespace Mivolin.Integ.Presenters
{
  /// <summary>
  /// Runs tab and tip completions for the COM adapter that is its view; they have no screen.
  /// </summary>
  public class CompletionPresenter : ICompletionPresenter
  {
    private readonly ICompletionRequestManager _completionRequestManager;

    public CompletionPresenter(object view, ICompletionRequestManager completionRequestManager)
    {
      _completionRequestManager = completionRequestManager;
    }

    public CompletionResponse CompleteRequest(CompletionRequest request)
    {
      return (CompletionResponse)_completionRequestManager.ProcessRequest(request);
    }
  }
}
