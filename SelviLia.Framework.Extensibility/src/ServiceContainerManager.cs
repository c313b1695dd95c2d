/*
 * Keeps a process-wide table of named containers, and every read and write goes through one lock.
 * Default creates a ServiceContainer under a reserved name on its first read and stores it. Its
 * setter replaces that entry through SetContainer.
 */
namespace SelviLia.Framework.Extensibility
{
    using System.Collections.Generic;

    public static class ServiceContainerManager
    {
        #region SyncRoot
        private static readonly object _SyncRoot = new object();
        #endregion


        #region 컨테이너 보관
        private static readonly IDictionary<string, IServiceContainer> _Containers = new Dictionary<string, IServiceContainer>();
        #endregion


        #region Default
        private const string _DefaultContainerName = "_DefaultContainer_";
        #endregion

        private static IServiceContainer DoGetContainer(string name)
        {
            IServiceContainer container;
            // An unknown name yields null rather than throwing.
            if (!_Containers.TryGetValue(name, out container)) return null;

            return container;
        }

        private static IServiceContainer DoSetContainer(string name, IServiceContainer container)
        {
            // Overwrites any container already stored under the name, and a null container is
            // stored as is.
            _Containers[name] = container;
            return container;
        }

        public static IServiceContainer GetContainer(string name)
        {
            lock (_SyncRoot)
            {
                return DoGetContainer(name);
            }
        }

        public static IServiceContainer SetContainer(string name, IServiceContainer container)
        {
            lock (_SyncRoot)
            {
                return DoSetContainer(name, container);
            }
        }

        public static IServiceContainer Default
        {
            get
            {
                lock (_SyncRoot)
                {
                    // Checking and creating inside one lock keeps two first reads from each
                    // creating their own default.
                    IServiceContainer container = DoGetContainer(_DefaultContainerName);
                    if (container != null) return container;

                    container = new ServiceContainer();

                    return DoSetContainer(_DefaultContainerName, container);
                }
            }

            set
            {
                // Setting null stores null, so the next read of Default creates and stores a fresh
                // container.
                SetContainer(_DefaultContainerName, value);
            }
        }
    }
}
