namespace SelviLia.Framework.Extensibility
{
    /// <summary>
    /// 서비스를 해결하는 '단일전략' 클래스
    /// </summary>
    public class SingletoneResolutionStrategy<TService> : IServiceResolutionStrategy<TService>
    {
        /// <summary>
        /// 단일 전략을 초기화한다.
        /// </summary>
        public SingletoneResolutionStrategy(TService service)
        {
            // The given instance, even null, is returned for every key and every call.
            this.Service = service;
        }

        // 서비스
        protected TService Service { get; private set; }

        /// <summary>
        /// 서비스 인스턴스를 구한다.
        /// </summary>
        public virtual TService Resolve(IServiceContainer container, string key = null)
        {
            // 키에 상관없이 대상은 하나
            return this.Service;
        }
    }
}
