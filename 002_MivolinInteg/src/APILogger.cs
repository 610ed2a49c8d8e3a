/*
 * Writes completion requests and their results to the shared log at info level, including
 * reference, amount, merchant ID and terminal ID.
 */
using log4net;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain;
using Mivolin.Integ.Domain.RequestManagers.Requests;

namespace Mivolin.Integ
{
  public class APILogger : IAPILog
  {
    private readonly ILog _logger = new LogProvider().Logger;

    public void LogCompletionRequest(CompletionRequest request)
    {
      _logger.InfoFormat("API call: {0} - Reference: {1}, Amount: {2}, MID: {3}, TID: {4}", request.Description, request.CompletionReference, request.Amount, request.MerchantID, request.TerminalID);
    }

    public void LogCompletionResponse(CompletionResult result, CompletionRequest request)
    {
      // The error text is appended only when the result reports an error, so a successful line
      // ends right after the result value.
      _logger.InfoFormat("API result: {0} - Reference: {1}, Result: {2}{3}", request.Description, request.CompletionReference, result.Result, result.ErrorOccurred() ? ", Error: " + result.Error.ErrorMessage : string.Empty);
    }
  }
}
