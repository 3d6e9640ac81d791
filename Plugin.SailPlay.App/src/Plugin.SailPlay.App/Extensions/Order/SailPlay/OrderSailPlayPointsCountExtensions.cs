/*
 * Records on an order how many SailPlay points paid for it, and reads that number back as a plain
 * int.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderSailPlayPointsCountExtensions
    {
        private const string SailPlayPointsCountKey = "SailPlayPointsCountData";

        /// <summary>
        /// Баллы SailPlay, которыми оплачен заказ.
        /// </summary>
        public static int GetSailPlayPointsCount(this IOrder order)
        {
            // The value is read as a nullable int, so a missing key gives 0 rather than an
            // exception.
            return order.GetExternalData<int?>(SailPlayPointsCountKey) ?? default;
        }

        public static IOrder SetSailPlayPointsCount(this IOrder order, int pointsCount, IOperationService operationService = null)
        {
            return order.TrySetExternalData(SailPlayPointsCountKey, pointsCount, operationService);
        }
    }
}
