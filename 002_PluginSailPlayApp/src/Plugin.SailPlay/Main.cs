using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Resto.Front.Api.Data.Orders;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Запуск и остановка плагина.
    /// </summary>
    public static class Main
    {
        /// <summary>
        /// Подписывает плагин на изменения заказов.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            var orderChanged = PluginContext.Notifications.OrderChanged;

            // Закрытый заказ отправляется в SailPlay (и в МТС).
            subscriptions.Push(orderChanged
                .Where(order => order.Status == OrderStatus.Closed)
                .Subscribe(order => order.SendToSailPlay()));

            // Отправленный заказ, который открыли снова или удалили, удаляется из SailPlay.
            subscriptions.Push(orderChanged
                .Where(order => order.Status != OrderStatus.Closed && order.IsSendedToSailPlay())
                .Subscribe(order =>
                {
                    order.DeleteFromSailPlay();
                    order.AsUnsendedToSailPlay();
                }));
        }

        /// <summary>
        /// Освобождает ядро плагина.
        /// </summary>
        public static void Stop()
        {
            PluginContext.Controller?.Dispose();
        }
    }
}
