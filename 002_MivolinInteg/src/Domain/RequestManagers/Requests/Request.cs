/*
 * Base for all requests. It holds the merchant and terminal IDs, POS details, telemetry, the
 * Transaction and the headful and sync flags. It also builds the extra HTTP headers sent with a
 * request from the POS details, screen size, runtime information and telemetry.
 */
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Mivolin.Common.Utility.Telemetry;
using Mivolin.Integ.Domain.Utilities;
using System;
using Mivolin.Common.Utility;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
    public class Request
  {
    protected string _merchantID;
    protected string _terminalID;
    protected POSInformation _posInformation;
    private Telemetry _telemetry = null;

    /// <summary>
    /// The Transaction constructor replaces this; every other constructor leaves each request with
    /// its own new Transaction.
    /// </summary>
    protected Transaction _transaction = new Transaction();

    public Request(Transaction tranasction)
    {
      _transaction = tranasction;
    }

    public Request(string merchantID, string terminalID)
    {
      _merchantID = merchantID;
      _terminalID = terminalID;
      // "0" is replaced by the configured TerminalID, so the IoC container must be initialised
      // first. Other values, including empty ones, are kept as passed.
      if (terminalID == "0")
      {
        IMivolinConfigurationProvider config = IoC.Resolve<IMivolinConfigurationProvider>();
        _terminalID = config.TerminalID;
      }     
    }

    public Request()
    {
    }

    public Transaction Transaction
    {
      get { return _transaction; }
    }
    
    /// <summary>
    /// Null means the value was never set, as distinct from true or false.
    /// </summary>
    private bool? _isHeadful = null;
    public bool? IsHeadful
    {
      get => _isHeadful;
      set => _isHeadful = value;
    }
    
    private bool _isSyncApi;
    
    public bool IsSyncApi
    {
      get => _isSyncApi;
      set => _isSyncApi = value;
    }

    public string MerchantID
    {
      get { return _merchantID; }
    }

    public string TerminalID
    {
      get { return _terminalID; }
    }

    public bool MerchantInformationSupplied
    {
      // True only when both IDs are non-null and non-empty. For example, the CloseTab call that
      // passes empty strings gives false.
      get { return !string.IsNullOrEmpty(_merchantID) && !string.IsNullOrEmpty(_terminalID); }
    }

    public POSInformation POSInformation
    {
      get { return _posInformation; }
      set { _posInformation = value; }
    }

    public Telemetry Telemetry
    {
      get { return _telemetry;}
      set { _telemetry = value;}
    }

    public NameValueCollection ExtraHeaders
    {
      get
      {
        // A new collection is built on every read, so the screen size and telemetry reflect the
        // moment of that read.
        var headers = new NameValueCollection();

        // POS headers are added only when POS details exist.
        if (this.POSInformation != null)
        {
          headers.Add("Pos-Product-Vendor", this.POSInformation.ProductVendor);
          headers.Add("Pos-Product-Name", this.POSInformation.ProductName);
          headers.Add("Pos-Product-Version", this.POSInformation.ProductVersion);
          headers.Add("Pos-Site-Reference", this.POSInformation.SiteReference);
        }

        Rectangle bounds = Screen.PrimaryScreen.Bounds;
        headers.Add("Pos-Screen-Width", bounds.Width.ToString());
        headers.Add("Pos-Screen-Height", bounds.Height.ToString());

        //Runtime Information
        headers.Add("OS-Platform", Environment.OSVersion.Platform.ToString());
        headers.Add("OS-Version", Environment.OSVersion.VersionString);
        headers.Add("OS-ServicePack", Environment.OSVersion.ServicePack);
        headers.Add("CLR-Version", Environment.Version.ToString());

        // The Telemetry header is added only when telemetry is set, using its ToString text.
        if (_telemetry != null)
        {
          headers.Add("Telemetry", _telemetry.ToString());
        }

        return headers;
      }
    }
  }
}
