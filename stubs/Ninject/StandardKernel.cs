// Stand-in for the Ninject package, which no registry here serves: a small kernel whose
// Bind<T>().To<U>() and ToMethod(ctx => ...) bindings resolve services, and which builds
// unbound classes (such as the controllers) through their constructors.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ninject
{
    public interface IContext
    {
        IKernel Kernel { get; }
    }

    public interface IBindingToSyntax<T>
    {
        void To<TImplementation>() where TImplementation : T;
        void ToMethod(Func<IContext, T> method);
    }

    public interface IKernel : IDisposable
    {
        IBindingToSyntax<T> Bind<T>();
        object TryGet(Type service);
        IEnumerable<object> GetAll(Type service);
    }

    public class StandardKernel : IKernel, IContext
    {
        private readonly Dictionary<Type, Func<object>> bindings = new Dictionary<Type, Func<object>>();

        public IKernel Kernel
        {
            get { return this; }
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            return new Binding<T>(this);
        }

        public object TryGet(Type service)
        {
            Func<object> create;
            if (bindings.TryGetValue(service, out create))
            {
                return create();
            }
            if (!service.IsClass || service.IsAbstract)
            {
                return null;
            }
            var constructor = service.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (constructor == null)
            {
                return null;
            }
            var arguments = constructor.GetParameters().Select(p => TryGet(p.ParameterType)).ToArray();
            return arguments.Contains(null) ? null : constructor.Invoke(arguments);
        }

        public IEnumerable<object> GetAll(Type service)
        {
            Func<object> create;
            // GetAll yields at most one instance here, while Ninject returns one for each binding
            // of the service.
            return bindings.TryGetValue(service, out create) ? new[] { create() } : new object[0];
        }

        public void Dispose()
        {
            bindings.Clear();
        }

        private class Binding<T> : IBindingToSyntax<T>
        {
            private readonly StandardKernel kernel;

            public Binding(StandardKernel kernel)
            {
                this.kernel = kernel;
            }

            public void To<TImplementation>() where TImplementation : T
            {
                // Binding a service again replaces its earlier binding here, whereas Ninject keeps
                // every binding made.
                kernel.bindings[typeof(T)] = () => kernel.TryGet(typeof(TImplementation));
            }

            public void ToMethod(Func<IContext, T> method)
            {
                kernel.bindings[typeof(T)] = () => method(kernel);
            }
        }
    }
}
