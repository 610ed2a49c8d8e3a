/*
 * Declares the contract every request manager keeps, plus one sub-interface per kind of request.
 * Only the start-transaction one adds a member, IsPrintingOnTerminalSetInConfig, so the rest only
 * tell managers apart by type. A manager turns a Request into a Response through ProcessRequest.
 */
using System.ComponentModel;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;

namespace Mivolin.Integ.Domain.RequestManagers
{
    public interface IRequestManager
    {
        MivolinRequestType RequestType { get; }
        Response ProcessRequest(Request request);
        /// <summary>
        /// Has the DoWorkEventHandler signature, so it can be attached to a BackgroundWorker's
        /// DoWork event.
        /// </summary>
        void InitiateRequest(object sender, DoWorkEventArgs e);
    }

    public interface IStartTransactionRequestManager : IRequestManager
    {
        bool IsPrintingOnTerminalSetInConfig();
    }

    public interface ICancelRequestManager : IRequestManager
    {
    }

    public interface ISendInputRequestManager : IRequestManager
    {
    }

    public interface IPairingRequestManager : IRequestManager
    {
    }

    public interface ITerminalInfomationRequestManager : IRequestManager
    {
    }

    public interface ICompletionRequestManager : IRequestManager
    {
    }

    public interface IManualSettlementRequestManager : IRequestManager
    {
    }

    public interface IReconciliationReportingRequestManager : IRequestManager
    {
    }

    public interface IAfterpayPurchaseRequestManager : IRequestManager
    {
    }

    public interface IAfterpayRefundRequestManager : IRequestManager
    {
    }
}
