/*
 * Represents a Healthpoint claim or cancel. Instances come only from the nested builders:
 * ClaimBuilder or CancelBuilder fixes the StartRequestType, and setters fill in merchant and
 * terminal, provider, claim details, payload and, for cancels, the reference tag. Build validates
 * before returning the request. RequestParameters then flattens those values into a query string.
 */
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Utilities;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public class HealthpointTransactionRequest : TransactionRequest
  {
    private StartRequestType _startRequestType;
    private ServiceProviderInformation _serviceProviderInformation;
    private ClaimDetails _claimDetails;
    private string _payload;
    private string _refTag;

    /// <summary>
    /// Private so that only the builders can create instances. The base constructor still generates
    /// the transaction ID and background worker.
    /// </summary>
    private HealthpointTransactionRequest()
    {
    }
    
    public override StartRequestType TransactionType
    {
      get { return this.StartRequestType; }
    }

    public override string RequestParameters
    {
      get
      {
        // For example, provider "P1", service type "S", 2 items, total 500 and payload "<x/>" give
        // "providerId=P1&serviceType=S&claimItemsCount=2&totalClaimAmount=500&xmlClaimItems=%3Cx%2F%3E".
        // Only the payload is escaped, and a null ServiceProviderInformation or ClaimDetails would
        // throw here.
        string parameters = string.Format("providerId={0}&serviceType={1}&claimItemsCount={2}&totalClaimAmount={3}", this.ServiceProviderInformation.ProviderId, this.ServiceProviderInformation.ServiceType, this.ClaimDetails.ClaimItemsCount, this.ClaimDetails.TotalClaimAmount);
        parameters += string.Format("&xmlClaimItems={0}", System.Uri.EscapeDataString(Payload));
        // The reference tag is appended, unescaped, only for cancels.
        if (TransactionType == StartRequestType.HealthpointCancel)
        {
          parameters += string.Format("&refTag={0}", RefTag);
        }

        return parameters;
      }
    }

    public override string Description
    {
      get { return "Healthpoint"; }
    }

    public override string CustomMessage
    {
      get { return ("Healthpoint request started"); }
    }

    public override string LogMessagePiece()
    {
      return string.Format("Claim items count: {0}, Total claim amount: {1}", this.ClaimDetails.ClaimItemsCount, this.ClaimDetails.TotalClaimAmount);
    }

    public StartRequestType StartRequestType
    {
      get { return _startRequestType; }
      set { _startRequestType = value; }
    }

    public MidTid MidTid
    {
      // Builds a new MidTid from the two base fields on every read; the setter copies Mid and Tid
      // back into them.
      get { return new MidTid(_merchantID, _terminalID); }
      set { _merchantID = value.Mid; _terminalID = value.Tid; }
    }

    public ServiceProviderInformation ServiceProviderInformation
    {
      get { return _serviceProviderInformation; }
      set { _serviceProviderInformation = value; }
    }

    public ClaimDetails ClaimDetails
    {
      get { return _claimDetails; }
      set { _claimDetails = value; }
    }

    public string Payload
    {
      get { return _payload; }
      set { _payload = value; }
    }

    public string RefTag
    {
      get { return _refTag; }
      set { _refTag = value; }
    }

    /// <summary>
    /// A self-typed builder: T is the concrete builder, so each setter returns that type and a
    /// chain keeps access to subclass methods such as SetRefTag.
    /// </summary>
    public abstract class Builder<T> where T : Builder<T>
    {
      /// <summary>
      /// Created together with the builder, so the transaction ID is generated at that point. Build
      /// returns this same instance each time, so later setter calls change a request that was
      /// already returned.
      /// </summary>
      protected readonly HealthpointTransactionRequest HealthpointTransactionRequest = new HealthpointTransactionRequest();

      protected T Me
      {
        get { return (T) this; }
      }

      public T SetMidTid(MidTid midTid)
      {
        // A "0" terminal ID is swapped for the configured TerminalID from the IoC container before
        // it is stored.
        if (midTid.Tid == "0")
        {
          IMivolinConfigurationProvider config = IoC.Resolve<IMivolinConfigurationProvider>();
          midTid.Tid = config.TerminalID;
        }

        this.HealthpointTransactionRequest.MidTid = midTid;
        return Me;
      }

      public T SetPayload(string payload)
      {
        this.HealthpointTransactionRequest.Payload = payload;
        return Me;
      }

      public T SetServiceProviderInformation(ServiceProviderInformation serviceProviderInformation)
      {
        this.HealthpointTransactionRequest.ServiceProviderInformation = serviceProviderInformation;
        return Me;
      }

      public T SetClaimDetails(ClaimDetails claimDetails)
      {
        this.HealthpointTransactionRequest.ClaimDetails = claimDetails;
        return Me;
      }

      public HealthpointTransactionRequest Build()
      {
        Validate();
        return this.HealthpointTransactionRequest;
      }

      /// <summary>
      /// Service provider information, claim details and payload must all be set. Merchant and
      /// terminal are not checked.
      /// </summary>
      protected virtual void Validate()
      {
        if (this.HealthpointTransactionRequest.ServiceProviderInformation == null
            || this.HealthpointTransactionRequest.ClaimDetails == null
            || this.HealthpointTransactionRequest.Payload == null)
          throw new System.ArgumentException("Object HealthpointTransactionRequest was not instantiated correctly.");
      }
    }

    public abstract class Builder : Builder<Builder>
    {
    }

    public class ClaimBuilder<T> : Builder<T> where T : ClaimBuilder<T>
    {
      public ClaimBuilder()
      {
        // Runs after the field initializer, so the request already exists when its type is set to
        // claim.
        this.HealthpointTransactionRequest.StartRequestType = StartRequestType.HealthpointClaim;
      }
    }

    public class ClaimBuilder : ClaimBuilder<ClaimBuilder>
    {
    }

    public class CancelBuilder<T> : Builder<T> where T : CancelBuilder<T>
    {
      public CancelBuilder()
      {
        this.HealthpointTransactionRequest.StartRequestType = StartRequestType.HealthpointCancel;
      }

      public T SetRefTag(string refTag)
      {
        this.HealthpointTransactionRequest.RefTag = refTag;
        return Me;
      }

      /// <summary>
      /// Checks the reference tag first, then applies the shared base rules.
      /// </summary>
      protected override void Validate()
      {
        if (this.HealthpointTransactionRequest.RefTag == null)
          throw new System.ArgumentException("Object HealthpointTransactionRequest (Cancel) was not instantiated correctly.");

        base.Validate();
      }
    }

    public class CancelBuilder : CancelBuilder<CancelBuilder>
    {
    }
  }
}
