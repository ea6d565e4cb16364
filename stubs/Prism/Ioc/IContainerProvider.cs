// Stand-in for Prism (not served by the package registry here): resolves objects from the container.
using System;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        T Resolve<T>();

        object Resolve(Type type);
    }
}
