/*
 * Holds the Ninject controller that Initialize builds from PluginContextModule and exposes each
 * service as a static property that asks the kernel on every read. Nothing is cached here, so
 * whether two reads return the same instance depends on the module's bindings. Initialize must run
 * before any property is read, because Kernel dereferences Controller.
 */
using Awesome.Iiko.ViewSession;
using Clients.CofixDelivery.Interfaces;
using Clients.MtsPremium.Interfaces;
using Clients.SailPlay.Interfaces;
using LazyCache;
using Ninject;
using Plugin.SailPlay.App.DependencyInjection.Controllers;
using Plugin.SailPlay.App.DependencyInjection.Modules;
using Plugin.SailPlay.App.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Контекст плагина: сервисы, разрешаемые из ядра Ninject.
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// Set only by Initialize; Main.Stop disposes it, checking for null first.
        /// </summary>
        internal static NinjectController Controller { get; private set; }

        private static IKernel Kernel => Controller.Kernel;

        /// <summary>
        /// Создаёт ядро по модулю <see cref="PluginContextModule"/>.
        /// </summary>
        public static void Initialize()
        {
            Controller = new NinjectController(new PluginContextModule());
        }

        /// <summary>
        /// Each read calls Kernel.Get again, so a caller that keeps the result keeps that instance,
        /// while repeated reads go back to the kernel.
        /// </summary>
        public static IAppCache AppCache => Kernel.Get<IAppCache>();
        public static IPluginConfig Config => Kernel.Get<IPluginConfig>();
        public static IMtsConfig MtsConfig => Kernel.Get<IMtsConfig>();
        public static ICofixClientConfig CofixClientConfig => Kernel.Get<ICofixClientConfig>();
        public static ICredentials Credentials => Kernel.Get<ICredentials>();
        public static IOperationService Operations => Kernel.Get<IOperationService>();
        public static INotificationService Notifications => Kernel.Get<INotificationService>();
        public static IPluginIntegrationService Integration => Kernel.Get<IPluginIntegrationService>();
        public static IViewSession ViewSession => Kernel.Get<IViewSession>();
        public static IPromocodeClient PromocodeClient => Kernel.Get<IPromocodeClient>();
        public static IUserClient UserClient => Kernel.Get<IUserClient>();
        public static ISenderClient SenderClient => Kernel.Get<ISenderClient>();
        public static IPremiumClient PremiumClient => Kernel.Get<IPremiumClient>();
        public static IPurchaseClient PurchaseClient => Kernel.Get<IPurchaseClient>();
    }
}
