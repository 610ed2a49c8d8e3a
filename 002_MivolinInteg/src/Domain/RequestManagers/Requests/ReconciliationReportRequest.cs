/*
 * Describes a reconciliation report download. A builder sets the report type, date text, format
 * and merchant and terminal, Build checks the date and format, and GetRequestPath turns these
 * values into a relative path whose shape depends on the report type.
 */
using System;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Common.Settings;
using Mivolin.Common.Utility;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{
  public class ReconciliationReportRequest : Request
  {
    private string _yyyyMMdd;
    private ReconciliationReportName _reportType;
    private string _format;

    /// <summary>
    /// Private so that instances come only from Builder.
    /// </summary>
    private ReconciliationReportRequest()
    {
    }

    public string GetRequestPath()
    {
      // Claims and Payments use the Healthpoint path and leave out the format; for example, Claims
      // gives "healthpoint/reports/claims/{date}?". Any other type gives
      // "reconciliationReports/{date}.{format}?reportType=" followed by the type in lower case.
      if (ReconciliationReportName.Claims.Equals(ReportType) || ReconciliationReportName.Payments.Equals(ReportType))
      {
        return string.Format("healthpoint/reports/{0}/{1}?", ReportType.ToString().ToLower(), yyyyMMdd);
      }
      else
      {
        return string.Format("reconciliationReports/{0}.{1}?reportType={2}", yyyyMMdd, Format, ReportType.ToString().ToLower());
      }
    }

    public ReconciliationReportName ReportType
    {
      get { return _reportType; }
      set { _reportType = value; }
    }

    public string yyyyMMdd
    {
      get { return _yyyyMMdd; }
      set { _yyyyMMdd = value; }
    }

    /// <summary>
    /// Inside this class, Format names this property rather than a formatting helper.
    /// </summary>
    public string Format
    {
      get { return _format; }
      set { _format = value; }
    }

    public MidTid MidTid
    {
      get { return new MidTid(_merchantID, _terminalID); }
      set { _merchantID = value.Mid; _terminalID = value.Tid; }
    }

    public class Builder
    {
      private readonly ReconciliationReportRequest _reconciliationReportRequest = new ReconciliationReportRequest();

      public Builder SetReportType(ReconciliationReportName reportType)
      {
        _reconciliationReportRequest.ReportType = reportType;
        return this;
      }

      public Builder SetDate(string yyyyMMdd)
      {
        _reconciliationReportRequest.yyyyMMdd = yyyyMMdd;
        return this;
      }

      public Builder SetFormat(string format)
      {
        _reconciliationReportRequest.Format = format;
        return this;
      }

      public Builder SetMidTid(MidTid midTid)
      {
        // A "0" terminal ID is swapped for the configured TerminalID before it is stored.
        if (midTid.Tid == "0")
        {
          IMivolinConfigurationProvider config = IoC.Resolve<IMivolinConfigurationProvider>();
          midTid.Tid = config.TerminalID;
        }
        _reconciliationReportRequest.MidTid = midTid;
        return this;
      }
      
      /// <summary>
      /// Returns the same instance on each call, so later setter calls alter a request that was
      /// already returned.
      /// </summary>
      public ReconciliationReportRequest Build()
      {
        Validate();
        return _reconciliationReportRequest;
      }

      /// <summary>
      /// Only the date and format are checked. The report type keeps its default enum value if
      /// never set, and merchant and terminal may stay null.
      /// </summary>
      protected virtual void Validate()
      {
        if (_reconciliationReportRequest.yyyyMMdd == null
            || _reconciliationReportRequest.Format == null)
          throw new ArgumentException("Object ReconciliationReportRequest was not instantiated correctly.");
      }
    }
  }
}
