/*
 * Builds the screen where a guest checks in by phone or card: Generator creates a
 * GuestCheckinModel for the order and returns the Window from BaseViewModel.Join, passing the
 * model's OnBarcodeScanned method as a fourth argument beside the new view and view model.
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
    /// Страница входа гостя по телефону или карте.
    /// </summary>
    public partial class GuestCheckinView : Window
    {
        public GuestCheckinView()
        {
            InitializeComponent();
        }

        public static Window Generator(Guid orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
        {
            var model = new GuestCheckinModel(orderId, viewManager, onError, operationService);
            return BaseViewModel.Join(new GuestCheckinView(), new GuestCheckinViewModel(), model, model.OnBarcodeScanned);
        }
    }
}
