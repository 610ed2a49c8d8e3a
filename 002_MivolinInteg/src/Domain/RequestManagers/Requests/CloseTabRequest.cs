/*
 * Describes closing a tab as a completion request. It passes the reference, amount, merchant and
 * terminal to CompletionRequest and fixes the per-type values: the descriptions, the POST method,
 * the CloseTab type, the "tabs" subfolder and the XPath of the result node.
 */
using Mivolin.Integ.Common.Settings;
using Mivolin.Common.Utility;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public class CloseTabRequest : CompletionRequest
  {
    public CloseTabRequest(string completionReference, int amount, string merchantID, string terminalID)
      : base(completionReference, amount, merchantID, terminalID)
    {
    }

    public override string Description
    {
      get { return "Close Tab"; }
    }

    public override string ShortDescription
    {
      get { return "Tab"; }
    }

    public override string ResultXPath
    {
      get { return "//close-tab/result"; }
    }

    public override string HTTPRequestType
    {
      get { return HTTP.POST; }
    }

    public override MivolinRequestType RequestType
    {
      get { return MivolinRequestType.CloseTab; }
    }

    public override string SubFolder
    {
      get { return "tabs"; }
    }
  }
}
