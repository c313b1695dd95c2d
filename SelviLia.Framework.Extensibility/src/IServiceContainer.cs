namespace SelviLia.Framework.Extensibility
{
    using System.Collections.Generic;

    /// <summary>
    /// '서비스 컨테이너'를 표현하는 인터페이스
    /// </summary>
    public interface IServiceContainer
    {
        /// <summary>
        /// 서비스(인스턴스를 구하는 전략)를 등록한다.
        /// </summary>
        /// <param name="strategy">등록할 서비스(서비스를 구할 전략)</param>
        /// <param name="keys">서비스를 구할 때 쓰이는 키 또는 키 목록</param>
        /// <returns>서비스가 등록된 컨테이너</returns>
        IServiceContainer Register<TService>(IServiceResolutionStrategy<TService> strategy, IEnumerable<string> keys = null) where TService : class;

        /// <summary>
        /// 서비스(인스턴스)를 구한다.
        /// </summary>
        /// <param name="key">서비스를 구할 때 쓰이는 키</param>
        /// <returns>서비스</returns>
        TService Resolve<TService>(string key = null) where TService : class;

        /// <summary>
        /// 서비스(인스턴스) 목록을 구한다.
        /// </summary>
        /// <returns>서비스 목록</returns>
        IEnumerable<TService> ResolveAll<TService>() where TService : class;
    }
}
