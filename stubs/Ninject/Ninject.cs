// Stand-in for Ninject (not served by NuGet): binds a type to a factory method, once per request or as a singleton.
using System;
using System.Collections.Concurrent;
using Ninject.Modules;
using Ninject.Syntax;

namespace Ninject
{
    public interface IKernel : IDisposable
    {
        BindingBuilder<T> Bind<T>();
        T Get<T>();
    }

    public class StandardKernel : IKernel
    {
        private readonly ConcurrentDictionary<Type, Func<IKernel, object>> _bindings = new ConcurrentDictionary<Type, Func<IKernel, object>>();

        public StandardKernel(params NinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                module.Kernel = this;
                module.Load();
            }
        }

        public BindingBuilder<T> Bind<T>()
        {
            var binding = new BindingBuilder<T>();
            // Binding a type again replaces its earlier binding in this stub, whereas Ninject
            // keeps both bindings and then fails to resolve the type as ambiguous.
            _bindings[typeof(T)] = binding.Resolve;
            return binding;
        }

        /// <summary>
        /// A type with no binding always throws InvalidOperationException here; Ninject resolves an
        /// unbound concrete class by itself and otherwise throws ActivationException.
        /// </summary>
        public T Get<T>() => _bindings.TryGetValue(typeof(T), out var resolve)
            ? (T)resolve(this)
            : throw new InvalidOperationException($"No binding for {typeof(T).FullName}.");

        /// <summary>
        /// Only the bindings are cleared; singletons are not disposed, unlike Ninject, which
        /// disposes the disposable instances it cached.
        /// </summary>
        public void Dispose() => _bindings.Clear();
    }
}

namespace Ninject.Syntax
{
    public class BindingBuilder<T>
    {
        private readonly object _sync = new object();
        private Func<IKernel, T> _method;
        private bool _isSingleton;
        private bool _isCreated;
        private T _instance;

        public BindingBuilder<T> ToMethod(Func<IKernel, T> method)
        {
            _method = method;
            return this;
        }

        public BindingBuilder<T> InSingletonScope()
        {
            _isSingleton = true;
            return this;
        }

        internal object Resolve(IKernel kernel)
        {
            if (!_isSingleton)
                return _method(kernel);

            lock (_sync)
            {
                if (!_isCreated)
                {
                    _instance = _method(kernel);
                    _isCreated = true;
                }
                return _instance;
            }
        }
    }
}

namespace Ninject.Modules
{
    public abstract class NinjectModule : IDisposable
    {
        public IKernel Kernel { get; internal set; }

        public abstract void Load();

        protected BindingBuilder<T> Bind<T>() => Kernel.Bind<T>();

        public void Dispose() => Kernel = null;
    }
}
