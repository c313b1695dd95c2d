namespace SelviLia.Framework.Extensibility
{
	using System;
	using System.Linq;
	using System.Collections.Generic;

	/// <summary>
	/// 표현하는 대상: 컨테이너
	/// 주요 행동 메서드목록:
	/// - Register         : 컨테이너에 인스턴스를 등록한다.
	/// - Resolve          : 컨테이너로부터 인스턴스를 구한다.
	/// - ResolveAll       : 컨테이너로부터 일치하는 타입의 인스턴스들을 모두 구한다.
	/// - AddChild/GetChild: 자식 컨테이너를 계층에 부여/파생하는 계층의 컨테이너를 구한다.
	/// </summary>
	public class ServiceContainer : IServiceContainer
	{
		/// <summary>
		/// Maps a service type to its strategies, each strategy keyed to the list of keys it
		/// answers. A registration without keys stores a list holding one null key.
		/// </summary>
		private readonly IDictionary<Type, IDictionary<object, IEnumerable<string>>> _Strategies = new 
			Dictionary<Type, IDictionary<object, IEnumerable<string>>>();
		private readonly IDictionary<string, IServiceContainer> _Children = new Dictionary<string,IServiceContainer>();

		// 부모를 가져온다.
		public IServiceContainer Parent { get; private set; }

		// 서비스를 해결한다.
		private TService DoResolve<TService>(string key) where TService : class
		{
			// 1. 이 컨테이너에 등록된 전략을 사용한 해결
			//    등록된 전략이 없다면 null
			// 2. 전략이 여러개면 예외
			// 3. 어느 전략과도 일치하지 않으면 자식컨테이너를 통한 해결
			// 4. 이 경우에도 null이면 null, 서비스가 여러개면 예외

			IDictionary<object, IEnumerable<string>> strategies;
			// A type with no local registration has no local strategies, and children are still
			// searched for it.
			_Strategies.TryGetValue(typeof(TService), out strategies);
			// A strategy matches when its key list contains the requested key, so a null key only
			// finds strategies registered without keys.
			var resolutions = strategies == null ? new object[0] : strategies.Where(p => p.Value != null && p.Value.Contains(key)).Select(p => p.Key).ToArray();
			if(resolutions.Length == 1) return ((IServiceResolutionStrategy<TService>)resolutions[0]).Resolve(this, key);

			// Two strategies for the same type and key are ambiguous. Register normally prevents
			// this only for identical key lists.
			if(resolutions.Length > 1) throw new InvalidOperationException();

			// Children are asked directly rather than through Resolve, because a child's Resolve
			// would climb back to this parent and recurse without end.
			var services = _Children.Values.Select(c => c is ServiceContainer ? ((ServiceContainer)c).ResolveDirectly<TService>(key) : c.Resolve<TService>(key)).Where(s => s != null).ToArray();
			if(services.Length == 1) return services[0];

			// A service found in more than one child is ambiguous, just as it is among local
			// strategies.
			if(services.Length > 1) throw new InvalidOperationException();

			return null;
		}

		// 모든 서비스를 해결한다.
		private IEnumerable<TService> DoResolveAll<TService>() where TService : class
		{
			// 1. 모든 키로 모든 전략을 통해 모든 서비스를 해결한다.
			// 2. 모든 자식 컨테이너를 통해 모든 서비스를 해결한다.
			// 3. 모든 서비스를 하나의 시퀀스로 결합한다.

			var services = new List<TService>();

			IDictionary<object, IEnumerable<string>> strategies;
			if(_Strategies.TryGetValue(typeof(TService), out strategies))
			{
				foreach(var pair in strategies)
				{
					// Every key of every strategy is resolved, so a strategy registered under
					// three keys adds its service three times.
					var items = pair.Value
						.Select(key => ((IServiceResolutionStrategy<TService>)pair.Key).Resolve(this, key))
						.Where(service => service != null);
					services.AddRange(items);
				}
			}
			foreach(var child in _Children.Values)
			{
				var childContainer = child as ServiceContainer;
				// DoResolveAll is called on child containers for the same reason as in DoResolve:
				// ResolveAll would go up to the parent again.
				var items = childContainer != null ? childContainer.DoResolveAll<TService>() : child.ResolveAll<TService>();
				if(items != null) services.AddRange(items);
			}
			return services;
		}

		// 컨테이너의 명세
		public void AddChild(string name, IServiceContainer child)
		{
			if(child == null) throw new ArgumentNullException("child");
			// Reusing a name replaces the earlier child without detaching its Parent.
			_Children[name] = child;

			var container = child as ServiceContainer;
			if(container != null) container.Parent = this;
		}

		public IServiceContainer GetChild(string name)
		{
			IServiceContainer container;
			if(_Children.TryGetValue(name, out container)) return container;

			return null;
		}

		public void RemoveChild(string name)
		{
			if(_Children.ContainsKey(name)) _Children.Remove(name);
		}

		public IServiceContainer Register<TService>(IServiceResolutionStrategy<TService> strategy, IEnumerable<string> keys = null) where TService : class
		{
			if(keys == null) keys = new[] { (string)null };

			IDictionary<object, IEnumerable<string>> strategies;
			if(_Strategies.TryGetValue(typeof(TService), out strategies) == false)
			{
				strategies = new Dictionary<object, IEnumerable<string>>();
				_Strategies[typeof(TService)] = strategies;
			}
			else foreach(var pair in strategies) if(pair.Value.SequenceEqual(keys)) { strategies.Remove(pair.Key); break; }

			// Add throws if this same strategy instance is already registered for the type under
			// other keys.
			strategies.Add(strategy, keys);

			return this;
		}

		public TService Resolve<TService>(string key = null) where TService : class
		{
			// 부모가 있다면 부모를 통해, 그렇지 않다면 이 컨테이너를 통해 해결
			return Parent != null ? Parent.Resolve<TService>(key) : DoResolve<TService>(key);
		}

		public TService ResolveDirectly<TService>(string key = null) where TService : class
		{
			// 이 컨테이너를 통해 해결
			return DoResolve<TService>(key);
		}

		public IEnumerable<TService> ResolveAll<TService>() where TService : class
		{
			// 부모가 있다면 부모를 통해, 그렇지 않다면 이 컨테이너를 통해 해결
			return Parent != null ? Parent.ResolveAll<TService>() : DoResolveAll<TService>();
		}
	}

}
