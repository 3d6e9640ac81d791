/*
 * Owns a Ninject kernel built from a module. The constructor stores the module and builds the
 * first kernel. ResetModule rebuilds the kernel from that stored module. SetModule swaps in a
 * kernel built from another module, and the stored module stays as it was.
 */
using Ninject;
using Ninject.Modules;
using System;

namespace Plugin.SailPlay.App.DependencyInjection.Controllers
{
    public class NinjectController : IDisposable
    {
        public IKernel Kernel { get; private set; }

        readonly NinjectModule Module;

        public NinjectController(NinjectModule module)
        {
            Module = module;
            ResetModule();
        }

        public void ResetModule()
        {
            Kernel = new StandardKernel(Module);
        }

        public void SetModule(NinjectModule ninjectModule)
        {
            Kernel = new StandardKernel(ninjectModule);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only a Dispose() call releases the stored module. A finalizer run passes false and
        /// releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Module?.Dispose();
            }
        }
        ~NinjectController()
        {
            Dispose(false);
        }
    }
}
