namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  /// <summary>
  /// Void-tab completion: DELETEs the tab in the "tabs" subfolder, and the result is read from
  /// //void-tab/result.
  /// </summary>
  public class VoidTabRequest : CompletionRequest
  {
    public VoidTabRequest(string completionReference, string merchantID, string terminalID)
      : base(completionReference, merchantID, terminalID)
    {
    }

    public override string Description
    {
      get { return "Void Tab"; }
    }

    public override string ShortDescription
    {
      get { return "Tab"; }
    }

    public override string ResultXPath
    {
      get { return "//void-tab/result"; }
    }

    public override string HTTPRequestType
    {
      get { return HTTP.DELETE; }
    }

    public override MivolinRequestType RequestType
    {
      get { return MivolinRequestType.VoidTab; }
    }

    public override string SubFolder
    {
      get { return "tabs"; }
    }
  }
}
