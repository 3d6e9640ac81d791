/*
 * Stores and reads a nullable timeout flag in the order's external data under a fixed key. Unlike
 * the sent flags, the getter keeps null rather than turning it into false.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderTimeoutDataExtensions
    {
        private const string TimeoutDataKey = "TimeoutData";

        public static IOrder SetTimeoutData(this IOrder order, bool? value, IOperationService operationService = null)
        {
            return order.TrySetExternalData(TimeoutDataKey, value, operationService);
        }

        public static bool? GetTimeoutData(this IOrder order)
        {
            return order.GetExternalData<bool?>(TimeoutDataKey);
        }
    }
}
