/*
 * Builds the purchase payload sent to SailPlay from an order. It provides a fixed attribute map
 * holding the order's premium status, and one cart item for each product line.
 */
using Clients.SailPlay.Models;
using Plugin.SailPlay.App.Extensions.Order.Mts;
using Resto.Front.Api.Data.Orders;
using System.Collections.Generic;
using System.Linq;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderPurchaseDataExtensions
    {
        /// <summary>
        /// Атрибуты покупки SailPlay: статус МТС Премиум заказа.
        /// </summary>
        public static Dictionary<string, string> GetOrderAttributes(this IOrder order)
        {
            // The status is sent as the enum member's name, produced by ToString.
            return new Dictionary<string, string>
            {
                { "mts_premium_status", order.GetPremiumStatus().ToString() }
            };
        }

        /// <summary>
        /// Корзина покупки SailPlay из позиций заказа.
        /// </summary>
        public static List<CartItem> GetCart(this IEnumerable<IOrderProductItem> items)
        {
            // Each order line becomes one cart item keyed by the product's Guid text. Two lines of
            // the same product therefore give two items with the same Sku.
            return items
                .Select(item => new CartItem { Sku = item.Product.Id.ToString(), Price = item.Price, Quantity = item.Amount })
                .ToList();
        }
    }
}
