namespace SelviLia.Framework.Extensibility
{
    /// <summary>
    /// 서비스를 해결하는 '전략' 인터페이스
    /// </summary>
    public interface IServiceResolutionStrategy<out TService>
    {
        /// <summary>
        /// The container and key are passed so a strategy can vary its result; returning null means
        /// no service.
        /// </summary>
        TService Resolve(IServiceContainer container, string key = null);
    }
}
