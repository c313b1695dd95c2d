/*
 * Registers either a fixed instance or a type that is constructed anew on each resolve, under an
 * optional key, and returns the container so calls can be chained.
 */
namespace SelviLia.Framework.Extensibility
{
    public static class ServiceContainerExtensions
    {
        public static IServiceContainer Register<TService>(this IServiceContainer container, TService service, string key = null) where TService : class
        {
            // A null key passes no key list, so the container files the strategy under the single
            // null key.
            return container.Register<TService>(new SingletoneResolutionStrategy<TService>(service), key == null ? null: new[] { key });
        }

        public static IServiceContainer Register<TService, TImplementation>(this IServiceContainer container, string key = null) where TService : class where TImplementation : TService, new()
        {
            return container.Register<TService>(new SingleCallResolutionStrategy<TService, TImplementation>(), key == null ? null : new[] { key });
        }
    }
}
