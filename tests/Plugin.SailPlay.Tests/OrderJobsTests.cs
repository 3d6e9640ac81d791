/*
 * Drives the started plug-in through an in-memory host: closing, reopening or deleting an order
 * runs the plug-in's order jobs, which write purchases to SailPlayService.Purchases and history
 * items to PremiumService.History. The tests then read those collections and the order's own
 * flags. Each test gets a new host and plug-in from the fields, and Dispose stops the plug-in
 * after it.
 */
using System;
using System.Linq;
using Clients.MtsPremium;
using Clients.SailPlay;
using Plugin.SailPlay.App.Extensions.Order.Mts;
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>The order jobs of the started plug-in.</summary>
    public class OrderJobsTests : IDisposable
    {
        private readonly InMemoryHost _host = new InMemoryHost();
        private readonly EntryPoint _plugin = new EntryPoint();

        public void Dispose() => _plugin.Dispose();

        /// <summary>
        /// Every order starts with two Latte at 150, so a cart built from it has one line of
        /// quantity 2.
        /// </summary>
        private IOrder NewOrder() => _host.AddProductItem(_host.CreateOrder(), _host.CreateProduct("Latte", 150m), 2);

        [Fact]
        public void Closing_an_order_sends_one_purchase_for_the_checked_in_guest()
        {
            // The setters return the order, so guest, promocode and points are chained onto it.
            var order = NewOrder()
                .SetCheckinData(new CheckinData { UserPhone = "79001234567" })
                .SetPromocodeData("SALE10")
                .SetSailPlayPointsCount(30);

            _host.CloseOrder(order);

            // TryRemove both proves the purchase was sent and clears it, so the second close below
            // can show that nothing is sent again.
            Assert.True(SailPlayService.Purchases.TryRemove(order.GetSailPlayOrderNum(), out var purchase));
            Assert.Equal("79001234567", purchase.Phone);
            Assert.Equal(new[] { "SALE10" }, purchase.Promocodes);
            // The paid amount is the 30 points set on the order.
            Assert.Equal(30m, purchase.PaidAmount);
            var cartItem = Assert.Single(purchase.Cart);
            // The cart line's Sku is the product id as a string.
            Assert.Equal((order.Items[0].Product.Id.ToString(), 150m, 2m), (cartItem.Sku, cartItem.Price, cartItem.Quantity));
            Assert.True(order.IsSendedToSailPlay());

            _host.CloseOrder(order);

            // The order is already marked as sent, so closing it again adds no purchase.
            Assert.False(SailPlayService.Purchases.ContainsKey(order.GetSailPlayOrderNum()));
        }

        [Fact]
        public void Closing_an_order_without_a_guest_sends_an_anonymous_purchase()
        {
            var order = NewOrder().SetSailPlayPointsCount(30);

            _host.CloseOrder(order);

            // The indexer throws if no purchase was stored under this number.
            var purchase = SailPlayService.Purchases[order.GetSailPlayOrderNum()];
            Assert.Null(purchase.Phone);
            // With no checked-in guest the 30 points set on the order are not paid: the amount is
            // 0.
            Assert.Equal(0m, purchase.PaidAmount);
            Assert.Empty(purchase.Promocodes);
            Assert.True(order.IsSendedToSailPlay());
        }

        [Fact]
        public void Closing_an_order_with_a_premium_client_adds_one_history_item_in_mts()
        {
            var clientId = Guid.NewGuid();
            var order = NewOrder().SetPremiumClientId(clientId);

            _host.CloseOrder(order);
            // The second close of the same order adds no second history item.
            _host.CloseOrder(order);

            var item = Assert.Single(PremiumService.History[clientId]);
            Assert.Equal(order.Id, item.OrderId);
            Assert.Equal("location-1", item.LocationId);
            Assert.True(order.IsSendedToMts());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Reopening_or_deleting_a_sent_order_deletes_its_purchase(bool reopen)
        {
            // CloseOrder returns the order, which lets it be passed straight on.
            var order = _host.CloseOrder(NewOrder());
            Assert.True(SailPlayService.Purchases.ContainsKey(order.GetSailPlayOrderNum()));

            if (reopen)
                _host.ReopenOrder(order);
            else
                _host.DeleteOrder(order);

            Assert.False(SailPlayService.Purchases.ContainsKey(order.GetSailPlayOrderNum()));
            Assert.False(order.IsSendedToSailPlay());
        }

        [Fact]
        public void A_reopened_order_is_sent_again_when_closed()
        {
            // Closing, reopening and closing again must send the purchase anew once the reopen has
            // cleared the sent flag.
            var order = _host.ReopenOrder(_host.CloseOrder(NewOrder()));

            _host.CloseOrder(order);

            Assert.True(SailPlayService.Purchases.ContainsKey(order.GetSailPlayOrderNum()));
            Assert.True(order.IsSendedToSailPlay());
        }

        [Fact]
        public void SendToSailPlay_with_a_calculation_sends_once_and_DeleteFromSailPlay_answers_the_service()
        {
            var order = NewOrder();

            // The calculation id and phone passed here go into the purchase instead of data read
            // from the order.
            order.SendToSailPlay(42UL, "79007654321");
            SailPlayService.Purchases.TryRemove(order.GetSailPlayOrderNum(), out var purchase);
            // With the order already marked as sent, this call stores nothing, even though the
            // first purchase was removed.
            order.SendToSailPlay(42UL, "79007654321");

            Assert.Equal((42UL, "79007654321"), (purchase.CalculationId.Value, purchase.Phone));
            Assert.True(order.IsSendedToSailPlay());
            Assert.False(SailPlayService.Purchases.ContainsKey(order.GetSailPlayOrderNum()));
            // The service no longer holds the purchase, so deleting it answers with an Error
            // status.
            Assert.Equal(Clients.SailPlay.Enums.ResponceStatus.Error, order.DeleteFromSailPlay().Data.Status);
        }
    }
}
