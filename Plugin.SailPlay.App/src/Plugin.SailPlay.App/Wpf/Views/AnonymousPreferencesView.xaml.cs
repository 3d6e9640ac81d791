/*
 * Builds the promocode or MTS Premium screen for an anonymous guest: Generator creates an
 * AnonymousPreferencesModel for the order and returns the Window from BaseViewModel.Join, which
 * here also receives the model's OnBarcodeScanned method, an argument the action-choice screen
 * does not pass.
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
    /// Страница промокода или МТС Премиум для анонимного гостя.
    /// </summary>
    public partial class AnonymousPreferencesView : Window
    {
        public AnonymousPreferencesView()
        {
            InitializeComponent();
        }

        public static Window Generator(Guid orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
        {
            var model = new AnonymousPreferencesModel(orderId, viewManager, onError, operationService);
            return BaseViewModel.Join(new AnonymousPreferencesView(), new AnonymousPreferencesViewModel(), model, model.OnBarcodeScanned);
        }
    }
}
