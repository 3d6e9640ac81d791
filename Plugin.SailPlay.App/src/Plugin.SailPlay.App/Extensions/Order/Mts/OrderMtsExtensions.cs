/*
 * Reports a closed order to the MTS premium service as a history item, keyed by the premium client
 * id stored on the order. A successful report is recorded on the order so the call is not
 * repeated. Exceptions are logged, not thrown, and the same order is returned for chaining.
 */
using Clients.MtsPremium.Models;
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Resto.Front.Api.Data.Orders;
using RestSharp;
using Serilog;
using System;
using System.Net;

namespace Plugin.SailPlay.App.Extensions.Order.Mts
{
    public static class OrderMtsExtensions
    {
        /// <summary>
        /// Отправить заказ в mts
        /// </summary>
        /// <param name="order"></param>
        public static IOrder SendToMts(this IOrder order)
        {
            if (order is null)
                return order;

            // Open orders are skipped, because the close time is sent as the history timestamp.
            if (order.CloseTime.HasValue is false)
                return order;

            try
            {
                var premiumClientId = order.GetPremiumClientId();

                if (premiumClientId.HasValue)
                {
                    // The sent flag prevents a duplicate history entry when this runs again for
                    // the same order.
                    if (order.IsSendedToMts())
                        return order;

                    var addHistoryResult = PluginContext.PremiumClient.SetHistoryItem(
                        premiumClientId.Value,
                        PluginContext.MtsConfig.LocationId,
                        order.Id,
                        order.CloseTime.Value,
                        Array.Empty<Preference>());

                    // Only HTTP 200 marks the order as sent. Any other status leaves it unmarked,
                    // so a later call tries again.
                    if (addHistoryResult.StatusCode == HttpStatusCode.OK)
                        order.AsSendedToMts();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An error occurred while creating order {OrderNum}:{OrderId} in MTS: {ErrorMessage}",
                    order.Number,
                    order.Id,
                    ex.Message);
            }

            return order;
        }
    }
}
