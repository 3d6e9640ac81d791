/*
 * Builds the screen with guest information for an order: Generator creates an OrderGuestInfoModel
 * from the order id, view manager, error callback and operation service, and returns the Window
 * from BaseViewModel.Join, with no barcode handler passed.
 */
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models;
using Plugin.SailPlay.App.Wpf.ViewModels;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using System;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Views
{
    /// <summary>
    /// Страница информации о госте заказа.
    /// </summary>
    public partial class OrderGuestInfoView : Window
    {
        public OrderGuestInfoView()
        {
            InitializeComponent();
        }

        public static Window Generator(Guid orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
        {
            var model = new OrderGuestInfoModel(orderId, viewManager, onError, operationService);
            return BaseViewModel.Join(new OrderGuestInfoView(), new OrderGuestInfoViewModel(), model);
        }
    }
}
