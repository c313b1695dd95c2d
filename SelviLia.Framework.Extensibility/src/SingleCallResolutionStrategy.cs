/*
 * Resolves a service by constructing a new TImplementation on every call, and ignores both the
 * container and the key.
 */
namespace SelviLia.Framework.Extensibility
{
    using System;

    public class SingleCallResolutionStrategy<TService, TImplementation> : IServiceResolutionStrategy<TService> where TService : class where TImplementation : TService, new()
    {
        /// <summary>
        /// 서비스 인스턴스를 구한다.
        /// </summary>
        public virtual TService Resolve(IServiceContainer container, string key = null)
        {
            try
            {
                return new TImplementation();
            }

            catch(Exception) 
            {
                // Whatever the construction raised is rethrown, so it reaches the caller of
                // Resolve.
                throw;
            }
        }
    }
}
