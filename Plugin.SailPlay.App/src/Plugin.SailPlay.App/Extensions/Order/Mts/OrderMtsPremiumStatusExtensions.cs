/*
 * Stores and reads the order's MTS premium status as external data under a fixed key. The getter
 * reads it as nullable and falls back to the enum's default (zero) value when null comes back.
 */
using Clients.MtsPremium.Enum;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.Mts
{
    public static class OrderMtsPremiumStatusExtensions
    {
        private const string PremiumStatusKey = "PremiumStatusData";

        public static IOrder SetPremiumStatus(this IOrder order, PremiumStatus status, IOperationService operationService = null)
        {
            return order.TrySetExternalData(PremiumStatusKey, status, operationService);
        }

        public static PremiumStatus GetPremiumStatus(this IOrder order)
        {
            return order.GetExternalData<PremiumStatus?>(PremiumStatusKey) ?? default;
        }
    }
}
