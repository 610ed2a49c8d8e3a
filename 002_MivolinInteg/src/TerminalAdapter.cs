using System.ComponentModel;
using System.Runtime.InteropServices;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain.Utilities;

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
