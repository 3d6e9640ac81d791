/*
 * Builds the new guest card screen in the same way as registration: the nullable order id goes
 * straight to NewCardModel, and Join gets the new view, a NewCardViewModel and that model, with no
 * barcode handler.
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
    /// Страница новой карты гостя.
    /// </summary>
    public partial class NewCardView : Window
    {
        public NewCardView()
        {
            InitializeComponent();
        }

        public static Window Generator(Guid? orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
        {
            var model = new NewCardModel(orderId, viewManager, onError, operationService);
            return BaseViewModel.Join(new NewCardView(), new NewCardViewModel(), model);
        }
    }
}
