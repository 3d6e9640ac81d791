/*
 * Keeps a single promocode string on an order under one fixed key. Clearing does not remove the
 * key; it writes a JSON null instead.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderPromocodesDataExtensions
    {
        private const string PromocodeDataKey = "PromocodeData";

        public static string GetPromocodeData(this IOrder order)
        {
            return order.GetExternalData<string>(PromocodeDataKey);
        }

        public static IOrder SetPromocodeData(this IOrder order, string promocode, IOperationService operationService = null)
        {
            return order.TrySetExternalData(PromocodeDataKey, promocode, operationService);
        }

        public static IOrder ClearPromocodeData(this IOrder order, IOperationService operationService = null)
        {
            // The stored text becomes the JSON literal null. GetPromocodeData then deserializes it
            // back to a null string, the same result as a key that was never set.
            return order.SetPromocodeData(null, operationService);
        }
    }
}
