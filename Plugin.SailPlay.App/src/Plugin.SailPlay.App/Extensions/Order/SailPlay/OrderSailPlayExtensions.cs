/*
 * Sends a closed order to SailPlay as a purchase identified by a "number / id" string, and deletes
 * it by the same string. A sent flag in the order's external data makes submission one-time: it is
 * checked first and set only when SailPlay answers Ok. One overload sends a purchase tied to a
 * calculation id and a given phone. The other builds cart, promocode and paid amount from data on
 * the order, then passes the order on to SendToMts. Exceptions from the service calls are logged
 * rather than thrown.
 */
using Clients.SailPlay.Interfaces;
using Clients.SailPlay.Models;
using Clients.SailPlay.Params;
using Clients.SailPlay.ResponceContent;
using Plugin.SailPlay.App.Extensions.Order.Mts;
using Resto.Front.Api.Data.Orders;
using RestSharp;
using Serilog;
using System;
using System.Collections.Generic;

namespace Plugin.SailPlay.App.Extensions.Order.SailPlay
{
    public static class OrderSailPlayExtensions
    {
        /// <summary>
        /// Получить num+id заказа
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public static string GetSailPlayOrderNum(this IOrder order)
        {
            if (order is null)
                throw new ArgumentNullException(nameof(order));

            // Serves as the purchase id for both creation and deletion, so it must stay stable for
            // an order. E.g. order number 42 gives "42 / " followed by the order's Id.
            return $"{order.Number} / {order.Id}";
        }

        /// <summary>
        /// Отправить заказ в SailPlay
        /// </summary>
        /// <param name="order"></param>
        public static IOrder SendToSailPlay(this IOrder order, ulong calcId, string phone)
        {
            if (order is null)
                throw new ArgumentNullException(nameof(order));

            // An already accepted order returns at once, before any attributes are read or any
            // request is made.
            if (order.IsSendedToSailPlay())
                return order;

            try
            {
                var orderAttributes = order.GetOrderAttributes();

                // This overload sends no cart or promocodes. The purchase carries calcId instead,
                // and the user is identified by the phone passed in.
                var purchaseParams = new Dictionary<CreatePurchaseParam, object>
                {
                    { CreatePurchaseParam.PurchaseId, order.GetSailPlayOrderNum() },
                    { CreatePurchaseParam.IsCheckPaymentOff, 1 },
                    { CreatePurchaseParam.CalculationId, calcId },
                    { CreatePurchaseParam.PurchaseAttributes, orderAttributes }
                };

                RestResponse<PurchaseResponceContent> creatingResult
                    = PluginContext.PurchaseClient
                        .CreatePurchase(
                            purchaseParams,
                            new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, phone));

                // The null-conditional chain treats a missing response or body as failure and
                // leaves the order unmarked.
                if (creatingResult?.Data?.Status == Clients.SailPlay.Enums.ResponceStatus.Ok)
                    order.AsSendedToSailPlay();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An error occurred while creating order {OrderNum}:{OrderId} in SailPlay: {ErrorMessage}",
                    order.Number,
                    order.Id,
                    ex.Message);
            }

            return order;
        }

        /// <summary>
        /// Отправить заказ в SailPlay
        /// </summary>
        /// <param name="order"></param>
        public static IOrder SendToSailPlay(this IOrder order)
        {
            if (order is null)
                return order;

            // Unlike the calcId overload, this one skips open orders and returns a null order
            // instead of throwing.
            if (order.CloseTime.HasValue is false)
                return order;

            if (order.IsSendedToSailPlay())
                return order;

            try
            {
                var orderAttributes = order.GetOrderAttributes();
                var checkinData = order.GetCheckinData();

                RestResponse<PurchaseResponceContent> creatingResult;

                // Check-in data decides how the purchase is bound. With it, the check-in phone
                // identifies the user and the order's SailPlay points count is sent as paid
                // amount. Without it, no user is given and paid amount is 0. In both cases a
                // missing promocode becomes a one-element array holding an empty string.
                if (checkinData != null)
                {
                    creatingResult = PluginContext.PurchaseClient
                        .CreatePurchase(
                            new Dictionary<CreatePurchaseParam, object>
                            {
                                { CreatePurchaseParam.PurchaseId, order.GetSailPlayOrderNum() },
                                { CreatePurchaseParam.Promocodes, new[] { order.GetPromocodeData() ?? string.Empty } },//apply promocodes
                                { CreatePurchaseParam.PaidAmount, order.GetSailPlayPointsCount() },
                                { CreatePurchaseParam.Cart, order.Items.GetCart() },
                                { CreatePurchaseParam.IsCheckPaymentOff, 1 },
                                { CreatePurchaseParam.PurchaseAttributes, orderAttributes }
                            },
                            new KeyValuePair<UserIdParam, object>(
                                UserIdParam.Phone, checkinData.UserPhone));
                }
                else
                {
                    creatingResult = PluginContext.PurchaseClient
                        .CreatePurchase(
                            new Dictionary<CreatePurchaseParam, object>
                            {
                                { CreatePurchaseParam.PurchaseId, order.GetSailPlayOrderNum() },
                                { CreatePurchaseParam.Promocodes, new[] { order.GetPromocodeData() ?? string.Empty } },//apply promocodes
                                { CreatePurchaseParam.PaidAmount, 0 },
                                { CreatePurchaseParam.Cart, order.Items.GetCart() },
                                { CreatePurchaseParam.IsCheckPaymentOff, 1 },
                                { CreatePurchaseParam.PurchaseAttributes, orderAttributes }
                            });
                }

                // An Ok status is the only condition for setting the sent flag.
                if (creatingResult?.Data?.Status == Clients.SailPlay.Enums.ResponceStatus.Ok)
                    order.AsSendedToSailPlay();

                // MTS is tried whatever SailPlay answered, but an exception earlier in this block
                // skips it. SendToMts catches its own errors, so they never reach the catch below.
                order.SendToMts();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An error occurred while creating order {OrderNum}:{OrderId} in SailPlay: {ErrorMessage}",
                    order.Number,
                    order.Id,
                    ex.Message);
            }

            return order;
        }

        /// <summary>
        /// Удалить заказ из SailPlay
        /// </summary>
        /// <param name="order"></param>
        public static RestResponse<DeletedPurchaseResponceContent> DeleteFromSailPlay(this IOrder order)
        {
            if (order is null)
                throw new ArgumentNullException(nameof(order));

            try
            {
                // Deletion uses the same "number / id" string as creation and leaves the sent flag
                // alone. A resend also needs AsUnsendedToSailPlay.
                return PluginContext.PurchaseClient.DeletePurchase(order.GetSailPlayOrderNum());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An error occurred while deleting order {OrderNum}:{OrderId} from SailPlay: {ErrorMessage}",
                    order.Number,
                    order.Id,
                    ex.Message);
            }

            // Null means the call threw. A non-null response may still carry an error status.
            return null;
        }
    }
}
