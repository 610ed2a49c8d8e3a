/*
 * Defines the tip completion request as a CompletionRequest that only overrides fixed values: its
 * labels, the XPath for the result, the HTTP verb, the request type and the subfolder. The
 * reference, amount and IDs pass unchanged to the base constructor.
 */
namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  /// <summary>
  /// Tip completion: POSTs tipAmount to the "tips" subfolder, and the result is read from
  /// //tip-completion/result.
  /// </summary>
  public class TipCompletionRequest : CompletionRequest
  {
    public TipCompletionRequest(string completionReference, int amount, string merchantID, string terminalID)
      : base(completionReference, amount, merchantID, terminalID)
    {
    }

    public override string Description
    {
      get { return "Tip Completion"; }
    }

    public override string ShortDescription
    {
      get { return "Tip"; }
    }

    public override string ResultXPath
    {
      get { return "//tip-completion/result"; }
    }

    public override string HTTPRequestType
    {
      get { return HTTP.POST; }
    }

    public override MivolinRequestType RequestType
    {
      get { return MivolinRequestType.TipCompletion; }
    }

    public override string SubFolder
    {
      get { return "tips"; }
    }
  }
}
