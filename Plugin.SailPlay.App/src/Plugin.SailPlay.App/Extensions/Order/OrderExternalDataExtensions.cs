/*
 * Extension methods that store typed values on an order as JSON text under a string key, and read
 * them back. Writes go through the given operation service, or the plugin's default one when none
 * is given, and use the plugin credentials. Reads always use the default service. The key-specific
 * extension classes build on these two methods, so a value written under a key is read back with
 * the same key and type.
 */
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Serilog;
using System;

namespace Plugin.SailPlay.App.Extensions.Order
{
    public static class OrderExternalDataExtensions
    {
        /// <summary>
        /// Записать данные в заказ (JSON); ошибка пишется в лог.
        /// </summary>
        public static IOrder TrySetExternalData<T>(this IOrder order, string key, T value, IOperationService operationService = null)
        {
            // Any failure, whether in serialization or in the API call, is only logged. The caller
            // gets no signal that the value was not stored.
            try
            {
                (operationService ?? PluginContext.Operations)
                    .AddOrderExternalData(key, JsonConvert.SerializeObject(value), order, PluginContext.Credentials);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An error occurred while setting {Key} of order {OrderNum}:{OrderId}: {ErrorMessage}",
                    key,
                    order?.Number,
                    order?.Id,
                    ex.Message);
            }

            // The order is returned even when the write failed, so calls can be chained; a later
            // write in the chain still runs.
            return order;
        }

        /// <summary>
        /// Прочитать данные заказа (JSON).
        /// </summary>
        public static T GetExternalData<T>(this IOrder order, string key)
        {
            var value = PluginContext.Operations.TryGetOrderExternalDataByKey(order, key);

            // A missing key gives the type's default value. A stored JSON "null" deserializes to
            // null for reference and nullable types.
            return value is null ? default : JsonConvert.DeserializeObject<T>(value);
        }
    }
}
