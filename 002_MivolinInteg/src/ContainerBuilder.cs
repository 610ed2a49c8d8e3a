/*
 * Builds the Castle Windsor container for the integration library, or returns the process-wide one
 * held by IoC when it already has the completion request manager. Every service is registered
 * under a fixed string key with the default lifestyle; only the presenters are transient.
 * LoggingFacility is added first and supplies any ILog dependency these components have.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Mivolin.Common.Utility;
using Mivolin.Integ.Domain.Printing;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.Utilities.TelemetryFactory;
using Mivolin.Integ.Presenters;

namespace Mivolin.Integ
{
  /// <summary>
  /// The integration library's container: settings, web helper, telemetry, request managers,
  /// printers and presenters.
  /// </summary>
  public class ContainerBuilder
  {
    public IWindsorContainer Build()
    {
      // Reuses the process's container once it holds these components, so every new adapter
      // shares it; a container built for something else is replaced.
      if (IoC.Container != null && IoC.Container.Kernel.HasComponent(typeof(ICompletionRequestManager))) return IoC.Container;

      var container = new WindsorContainer();
      // The facility adds LoggingFacility's resolver to the kernel, so any component below that
      // asks for an ILog receives the shared file logger without a registration of its own.
      container.AddFacility<LoggingFacility>();

      // Each key must be unique within the container. Windsor's default lifestyle is singleton, so
      // each of these services resolves to one shared instance per container.
      container.AddComponent("config.provider", typeof(IMivolinConfigurationProvider), typeof(ConfigProviderImpl));
      container.AddComponent("web.request.helper", typeof(IWebRequestHelper), typeof(WebRequestHelper));
      container.AddComponent("telemetry.utils", typeof(ITelemetryUtils), typeof(TelemetryUtils));
      container.AddComponent("telemetry.factory", typeof(ITelemetryFactory), typeof(TelemetryFactory));
      container.AddComponent("transaction.id.provider", typeof(ITransactionIdProvider), typeof(TransactionIdProvider));

      // Constructor dependencies such as the settings store and the web request helper are found
      // at resolve time, so the order of these registration lines does not matter.
      container.AddComponent("start.transaction.request.manager", typeof(IStartTransactionRequestManager), typeof(StartTransactionRequestManager));
      container.AddComponent("cancel.request.manager", typeof(ICancelRequestManager), typeof(CancelRequestManager));
      container.AddComponent("send.input.request.manager", typeof(ISendInputRequestManager), typeof(SendInputRequestManager));
      container.AddComponent("pairing.request.manager", typeof(IPairingRequestManager), typeof(PairingRequestManager));
      container.AddComponent("terminal.information.request.manager", typeof(ITerminalInfomationRequestManager), typeof(TerminalInformationRequestManager));
      container.AddComponent("completion.request.manager", typeof(ICompletionRequestManager), typeof(CompletionRequestManager));
      container.AddComponent("manual.settlement.request.manager", typeof(IManualSettlementRequestManager), typeof(ManualSettlementRequestManager));
      container.AddComponent("reconciliation.report.request.manager", typeof(IReconciliationReportingRequestManager), typeof(ReconciliationReportRequestManager));
      container.AddComponent("transaction.status.request.manager", typeof(ITransactionStatusRequestManager), typeof(TransactionStatusRequestManager));
      container.AddComponent("afterpay.purchase.request.manager", typeof(IAfterpayPurchaseRequestManager), typeof(AfterpayPurchaseRequestManager));
      container.AddComponent("afterpay.refund.request.manager", typeof(IAfterpayRefundRequestManager), typeof(AfterpayRefundRequestManager));

      container.AddComponent("com.caller", typeof(ICOMCaller), typeof(COMCaller));
      container.AddComponent("com.printer", typeof(ICOMPrinter), typeof(COMPrinter));
      container.AddComponent("transaction.printer", typeof(ITransactionPrinter), typeof(TransactionPrinter));

      // Presenters take their view when resolved, so each resolve makes a new one.
      container.Register(Component.For<CompletionPresenter>().LifestyleTransient());
      // Registered by interface, so resolving ITerminalAdapterPresenter yields a
      // TerminalAdapterPresenter; CompletionPresenter above is resolved by its own class.
      container.Register(Component.For<ITerminalAdapterPresenter>().ImplementedBy<TerminalAdapterPresenter>().LifestyleTransient());
      // Build returns the new container without assigning it to IoC.Container, so the reuse check
      // above only sees it once something else stores it there.
      return container;
    }
  }
}
