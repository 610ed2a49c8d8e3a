/*
 * Base for completion requests that carry a completion reference and an amount. Subclasses supply
 * the descriptions, HTTP method, request type, subfolder and the XPath used to read the result.
 */
using Mivolin.Integ.Common.Settings;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Common.Utility;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public abstract class CompletionRequest : Request
  {
    private readonly int _amount;
    /// <summary>
    /// The string.Empty initializer is always overwritten, because both constructors assign the
    /// passed reference, even a null one.
    /// </summary>
    private readonly string _completionReference = string.Empty;

    public CompletionRequest(string completionReference, int amount, string merchantID, string terminalID) : base(merchantID, terminalID)
    {
      _amount = amount;
      _completionReference = completionReference;
    }

    /// <summary>
    /// For completions that take no amount; Amount then stays 0.
    /// </summary>
    protected CompletionRequest(string completionReference, string merchantID, string terminalID): base(merchantID, terminalID)
    {
      _completionReference = completionReference;
    }

    public abstract string Description { get; }
    public abstract string ShortDescription { get; }
    public abstract string ResultXPath { get; }
    public abstract string HTTPRequestType { get; }
    public abstract MivolinRequestType RequestType { get; }
    public abstract string SubFolder { get; }

    public string CompletionReference
    {
      get { return _completionReference; }
    }

    public int Amount
    {
      get { return _amount; }
    }
  }
}
