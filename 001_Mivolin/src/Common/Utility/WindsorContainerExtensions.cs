/*
 * Offers keyed AddComponent calls on top of Windsor's fluent Register API. The first overload
 * binds a service type to a class under a name; the second registers a class as its own service.
 */
using System;
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// Keeps the keyed AddComponent registrations working on Castle Windsor 6.
    /// </summary>
    public static class WindsorContainerExtensions
    {
        public static IWindsorContainer AddComponent(this IWindsorContainer container, string key, Type serviceType, Type classType)
        {
            // The name becomes the component's key, so registering the same name twice in one
            // container fails.
            return container.Register(Component.For(serviceType).ImplementedBy(classType).Named(key));
        }

        public static IWindsorContainer AddComponent(this IWindsorContainer container, string key, Type classType)
        {
            return container.AddComponent(key, classType, classType);
        }
    }
}
