/*
 * Checks three container rules. An instance registered directly resolves to itself each time,
 * while a type mapping yields a new object per resolve. A parent resolves services registered only
 * in its child. Assigning ServiceContainerManager.Default replaces the shared default with the new
 * container.
 */
using SelviLia.Framework.Extensibility;
using Xunit;

namespace Framework.Tests
{
    public class ExtensibilityTests
    {
        public interface IService { }

        public class Service : IService { }

        [Fact]
        public void SingletonResolvesOneInstanceSingleCallANewOne()
        {
            var container = new ServiceContainer();
            var service = new Service();
            container.Register(service);
            // Maps the interface to the class, so each Resolve<IService> builds a fresh Service,
            // unlike the instance registered above.
            container.Register<IService, Service>();

            Assert.Same(service, container.Resolve<Service>());
            Assert.Same(service, container.Resolve<Service>());
            Assert.NotSame(container.Resolve<IService>(), container.Resolve<IService>());
        }

        [Fact]
        public void ServiceRegisteredOnlyInAChildResolvesFromTheParent()
        {
            var container = new ServiceContainer();
            var child = new ServiceContainer();
            container.AddChild("child", child);
            var service = new Service();
            child.Register(service);

            Assert.Same(service, container.Resolve<Service>());
            Assert.Same(service, child.Resolve<Service>());
        }

        [Fact]
        public void NewDefaultReplacesOld()
        {
            // A registration on the old default must not show through the new one.
            ServiceContainerManager.Default.Register(new Service());
            var fresh = new ServiceContainer();

            ServiceContainerManager.Default = fresh;

            Assert.Same(fresh, ServiceContainerManager.Default);
            Assert.Null(ServiceContainerManager.Default.Resolve<Service>());
        }
    }
}
