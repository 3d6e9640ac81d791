/*
 * Keeps a per-order flag in external data telling whether SailPlay accepted the order's purchase.
 * Both SendToSailPlay overloads skip flagged orders and set the flag on an Ok status.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderSendedToSailPlayDataExtensions
    {
        private const string SendedToSailPlayKey = "SendedToSailPlayData";

        public static bool IsSendedToSailPlay(this IOrder order)
        {
            // A null read counts as not sent.
            return order.GetExternalData<bool?>(SendedToSailPlayKey) ?? default;
        }

        public static IOrder AsSendedToSailPlay(this IOrder order, IOperationService operationService = null)
        {
            return order.TrySetExternalData(SendedToSailPlayKey, true, operationService);
        }

        /// <summary>
        /// Clearing the flag lets SendToSailPlay submit the order again.
        /// </summary>
        public static IOrder AsUnsendedToSailPlay(this IOrder order, IOperationService operationService = null)
        {
            return order.TrySetExternalData(SendedToSailPlayKey, false, operationService);
        }
    }
}
