/*
 * Stores and reads the MTS premium client id in the order's external data under a fixed key.
 * SendToMts reports an order only when this getter returns a value.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using System;

namespace Plugin.SailPlay.App.Extensions.Order.Mts
{
    public static class OrderMtsPremiumClientIdExtensions
    {
        private const string PremiumClientIdKey = "PremiumClientIdData";

        public static IOrder SetPremiumClientId(this IOrder order, Guid? clientId, IOperationService operationService = null)
        {
            return order.TrySetExternalData(PremiumClientIdKey, clientId, operationService);
        }

        public static Guid? GetPremiumClientId(this IOrder order)
        {
            return order.GetExternalData<Guid?>(PremiumClientIdKey);
        }
    }
}
