/*
 * Keeps a per-order flag in external data telling whether the order reached MTS. SendToMts checks
 * it before calling and sets it on HTTP 200.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.Mts
{
    public static class OrderSendedToMtsDataExtensions
    {
        private const string SendedToMtsKey = "SendedToMtsData";

        public static bool IsSendedToMts(this IOrder order)
        {
            // A null read counts as not sent.
            return order.GetExternalData<bool?>(SendedToMtsKey) ?? default;
        }

        public static IOrder AsSendedToMts(this IOrder order, IOperationService operationService = null)
        {
            return order.TrySetExternalData(SendedToMtsKey, true, operationService);
        }

        public static IOrder AsUnsendedToMts(this IOrder order, IOperationService operationService = null)
        {
            return order.TrySetExternalData(SendedToMtsKey, false, operationService);
        }
    }
}
