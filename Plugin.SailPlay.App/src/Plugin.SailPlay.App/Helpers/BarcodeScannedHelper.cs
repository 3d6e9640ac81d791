using Clients.MtsPremium.Enum;
using Plugin.SailPlay.App.Extensions.Order.Mts;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using System;

namespace Plugin.SailPlay.App.Helpers
{
    public static class BarcodeScannedHelper
    {
        /// <summary>
        /// Обработчик штрихкодов открытой страницы (её OnBarcodeScanned), если она их принимает.
        /// </summary>
        public static Action<string> OpenScreen { get; set; }

        /// <summary>
        /// Применяет к заказу бонусную ссылку МТС Премиум: клиент с активной подпиской записывается в заказ.
        /// </summary>
        /// <returns>true, если подписка клиента активна.</returns>
        public static bool OnBonusLinkScanned(string bonusLink, IOrder order, IOperationService operationService, IViewManager viewManager)
        {
            // A missing response or missing data counts as an inactive subscription.
            var client = PluginContext.PremiumClient.GetClientByBonusLink(bonusLink)?.Data;

            // Any status other than Active leaves the order unchanged.
            if (client?.Status != PremiumStatus.Active)
                return false;

            // The client id is written before the status. Each write only logs on failure, so true
            // can be returned even after a failed write.
            order.SetPremiumClientId(client.ClientId, operationService)
                 .SetPremiumStatus(client.Status, operationService);

            return true;
        }
    }
}
