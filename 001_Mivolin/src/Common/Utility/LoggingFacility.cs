/*
 * Plugs into Castle Windsor as a sub-dependency resolver, so any component dependency typed ILog
 * receives the logger from LogProvider.
 */
using Castle.Core;
using Castle.MicroKernel;
using Castle.MicroKernel.Context;
using Castle.MicroKernel.Facilities;
using log4net;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// Hands the log file's logger to every component that takes an ILog.
    /// </summary>
    public class LoggingFacility : AbstractFacility, ISubDependencyResolver
    {
        protected override void Init()
        {
            // Once registered with the kernel's resolver, CanResolve is consulted for each
            // dependency the container resolves.
            Kernel.Resolver.AddSubResolver(this);
        }

        public bool CanResolve(CreationContext context, ISubDependencyResolver contextHandlerResolver, ComponentModel model, DependencyModel dependency)
        {
            return dependency.TargetType == typeof(ILog);
        }

        public object Resolve(CreationContext context, ISubDependencyResolver contextHandlerResolver, ComponentModel model, DependencyModel dependency)
        {
            // Creating a new LogProvider here is cheap: configuration has already run once for the
            // process, and the same named logger comes back each time.
            return new LogProvider().Logger;
        }
    }
}
