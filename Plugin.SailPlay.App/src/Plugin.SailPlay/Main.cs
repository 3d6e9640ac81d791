/*
 * Wires the plug-in into the host: Run subscribes to order changes and scanned barcodes and adds
 * two buttons, pushing each subscription onto the caller's stack for later disposal, while Stop
 * disposes only the controller held by PluginContext. Every service comes from PluginContext, so
 * Initialize must have run before Run, or reading Kernel throws. Order-screen errors and
 * configuration dialog failures both go to the one OnError logger.
 */
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Helpers.Config;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models.Config;
using Plugin.SailPlay.App.Wpf.Views;
using Plugin.SailPlay.App.Wpf.Views.Config;
using Resto.Front.Api.Data.Orders;
using Serilog;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Запуск и остановка плагина.
    /// </summary>
    public static class Main
    {
        /// <summary>
        /// Подписывает плагин на изменения заказов и сканер, добавляет кнопки плагина в iikoFront.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            // Both subscriptions below read this one stream, and their conditions (Closed versus
            // not Closed) exclude each other, so a single order change triggers at most one of the
            // two actions.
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
                    // Clearing the mark after deleting makes the IsSendedToSailPlay check fail for
                    // later edits of the reopened order, so the delete runs once per reopening
                    // rather than on every change.
                    order.AsUnsendedToSailPlay();
                }));

            // Штрихкоды передаются открытой странице плагина.
            subscriptions.Push(PluginContext.Notifications.BarcodeScanned
                .Subscribe(barcode => BarcodeScannedHelper.OpenScreen?.Invoke(barcode)));

            subscriptions.Push(PluginContext.Integration.AddButtonOnOrderEditScreen(
                CultureHelper.GetCultureString("string_sailplay"),
                screen => PluginContext.ViewSession.ShowView(() =>
                    ActionSelectorView.Generator(screen.order.Id, screen.vm, OnError, screen.os))));

            subscriptions.Push(PluginContext.Integration.AddButtonToPluginsMenu(
                CultureHelper.GetCultureString("string_checking_point_sale_data"),
                _ => ShowCheckingPointSaleData()));
        }

        /// <summary>
        /// Освобождает ядро плагина.
        /// </summary>
        public static void Stop()
        {
            PluginContext.Controller?.Dispose();
        }

        private static void OnError(Exception exception)
        {
            Log.Error(exception, exception.Message);
        }

        /// <summary>
        /// Диалог настройки проверки чека: адрес берётся из файла настроек плагина и сохраняется в нём при подтверждении.
        /// </summary>
        private static void ShowCheckingPointSaleData()
        {
            // ShowDialog runs its own message loop, so a new thread can host the dialog apart from
            // any other UI thread; the menu handler returns at once while the dialog stays open.
            var dialog = new Thread(() =>
            {
                try
                {
                    var config = PluginConfigHelper.Load();
                    var window = CheckingPointSaleDataView.Generator(config.CheckingPointSaleAddress);

                    if (window.ShowDialog() == true)
                    {
                        // The casts require DataContext to be a BaseViewModel whose Model is a
                        // CheckingPointSaleDataModel; any other type throws, and the catch logs it
                        // without saving.
                        config.CheckingPointSaleAddress = ((CheckingPointSaleDataModel)((BaseViewModel)window.DataContext).Model).Address;
                        PluginConfigHelper.Save(config);
                    }
                }
                catch (Exception exception)
                {
                    OnError(exception);
                }
            });

            // Must precede Start, since WPF windows can only be created on an STA thread.
            dialog.SetApartmentState(ApartmentState.STA);
            dialog.Start();
        }
    }
}
