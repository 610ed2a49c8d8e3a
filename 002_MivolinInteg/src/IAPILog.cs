using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ
{
  /// <summary>
  /// Logs the calls the POS makes on the COM adapters and what they return.
  /// </summary>
  public interface IAPILog
  {
    void LogCompletionRequest(CompletionRequest request);
    void LogCompletionResponse(CompletionResult result, CompletionRequest request);
  }
}
