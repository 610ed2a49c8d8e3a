using Castle.MicroKernel;
using Castle.Windsor;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// The one container of the process; Container is null until Initialise is called.
    /// </summary>
    public static class IoC
    {
        private static IWindsorContainer _container;

        public static IWindsorContainer Container
        {
            get { return _container; }
        }

        public static void Initialise(IWindsorContainer container)
        {
            _container = container;
        }

        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Resolves a presenter, handing the view to its constructor parameter named "view".
        /// </summary>
        public static T ResolvePresenter<T>(object view)
        {
            return _container.Resolve<T>(new Arguments().AddNamed("view", view));
        }
    }
}
