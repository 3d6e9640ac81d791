/*
 * Stores and reads the checked-in guest's phone and name on an order under one fixed key. The
 * value is held as JSON through the generic external-data extensions.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    /// <summary>
    /// Гость, вошедший в заказ.
    /// </summary>
    public class CheckinData
    {
        public string UserPhone { get; set; }
        public string UserName { get; set; }
    }

    public static class OrderCheckinDataExtensions
    {
        private const string CheckinDataKey = "CheckinData";

        public static CheckinData GetCheckinData(this IOrder order)
        {
            // Returns null when no guest was ever written to this order.
            return order.GetExternalData<CheckinData>(CheckinDataKey);
        }

        public static IOrder SetCheckinData(this IOrder order, CheckinData checkinData, IOperationService operationService = null)
        {
            // Write failures are only logged and the order is still returned, as with every setter
            // built on TrySetExternalData.
            return order.TrySetExternalData(CheckinDataKey, checkinData, operationService);
        }
    }
}
