/*
 * Registers the plugin's services in Ninject. Front API objects are bound by factory and re-read
 * from Resto.Front.Api.PluginContext each time they are resolved. Credentials come from a PIN
 * authentication using Consts.IikoUserPin. Config objects are transient bindings. The plugin and
 * MTS configs go through a one-minute app cache. The cache, the view session and the SailPlay, MTS
 * and Cofix delivery clients are singletons, and their factories pull their config through
 * PluginContext at first resolution. Load ends with three helpers, one per external service.
 */
using Awesome.Iiko.ViewSession;
using Clients.CofixDelivery.Clients;
using Clients.CofixDelivery.Interfaces;
using Clients.CofixDelivery.Models;
using Clients.MtsPremium.Clients;
using Clients.MtsPremium.Interfaces;
using Clients.MtsPremium.Models;
using Clients.SailPlay.Clients;
using Clients.SailPlay.Interfaces;
using LazyCache;
using Ninject.Modules;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Helpers.Config;
using Plugin.SailPlay.App.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using System;

namespace Plugin.SailPlay.App.DependencyInjection.Modules
{
    public class PluginContextModule : NinjectModule
    {
        public override void Load()
        {
            // One shared cache per kernel, so a new kernel from NinjectController starts with an
            // empty one.
            Bind<LazyCache.IAppCache>().ToMethod(_ => new LazyCache.CachingService()).InSingletonScope();

            Bind<ILog>().ToMethod(_ => Resto.Front.Api.PluginContext.Log);
            // There is no singleton scope here, so each resolution of ICredentials runs a fresh
            // PIN authentication.
            Bind<ICredentials>().ToMethod(_ => Resto.Front.Api.PluginContext.Operations.AuthenticateByPin(Consts.IikoUserPin));
            Bind<IServiceProvider>().ToMethod(_ => Resto.Front.Api.PluginContext.Services);
            Bind<IOperationService>().ToMethod(_ => Resto.Front.Api.PluginContext.Operations);
            Bind<INotificationService>().ToMethod(_ => Resto.Front.Api.PluginContext.Notifications);
            Bind<IPluginIntegrationService>().ToMethod(_ => Resto.Front.Api.PluginContext.Integration);

            Kernel.Bind<IViewSession>().ToMethod(_ => new ViewSession()).InSingletonScope();

            SailPlayClientsLoad();
            MtsClientsLoad();
            CofixDeliveryConfigAndClientsLoad();
        }

        private void SailPlayClientsLoad()
        {
            Kernel.Bind<IPluginConfig>().ToMethod(_ =>
            {
                // Cached under "PluginConfig" with an absolute expiry one minute after insertion.
                // PluginConfigHelper.Load runs again only after the entry expires, however often
                // IPluginConfig is resolved.
                var pluginConfig =
                PluginContext.AppCache.GetOrAdd("PluginConfig",
                    PluginConfigHelper.Load,
                    DateTimeOffset.Now.AddMinutes(1));

                // The override changes the cached instance itself. So every resolution within that
                // minute sees EnabledMtsPremium false for any UI culture other than ru-RU, e.g.
                // en-US.
                if (CultureHelper.GetUICultureKey() != "ru-RU")
                    pluginConfig.EnabledMtsPremium = false;

                return pluginConfig;
            });

            // Each client is built once per kernel from the config current at its first
            // resolution. A later config reload reaches it only through a new kernel.
            Kernel.Bind<IUserClient>().ToMethod(_ => new UserClient(PluginContext.Config.ToSailPlayConfig())).InSingletonScope();
            Kernel.Bind<ISenderClient>().ToMethod(_ => new SenderClient(PluginContext.Config.ToSailPlayConfig())).InSingletonScope();
            Kernel.Bind<IPurchaseClient>().ToMethod(_ => new PurchaseClient(PluginContext.Config.ToSailPlayConfig())).InSingletonScope();
            Kernel.Bind<IPromocodeClient>().ToMethod(_ => new PromocodeClient(PluginContext.Config.ToSailPlayConfig())).InSingletonScope();
        }

        private void MtsClientsLoad()
        {
            Kernel.Bind<IMtsConfig>().ToMethod(_ =>
            {
                return PluginContext.AppCache.GetOrAdd("MtsConfig",
                    MtsConfigHelper.Load,
                    DateTimeOffset.Now.AddMinutes(1));
            });

            // The premium client also gets the shared app cache besides its config.
            Kernel.Bind<IPremiumClient>().ToMethod(_ => new PremiumClient(PluginContext.MtsConfig, PluginContext.AppCache)).InSingletonScope();
        }

        private void CofixDeliveryConfigAndClientsLoad()
        {
            Kernel.Bind<ICofixClientConfig>().ToMethod(_ =>
            {
                // This one is not cached, so every resolution of ICofixClientConfig calls the
                // loader again.
                return CofixClientConfigLoader.Load();
            });

            // The delivery client takes PluginContext.CofixClientConfig once, at first resolution.
            Bind<IDeliveryClient>().ToMethod(_ => { return new DeliveryClient(PluginContext.CofixClientConfig); }).InSingletonScope();
        }
    }
}
