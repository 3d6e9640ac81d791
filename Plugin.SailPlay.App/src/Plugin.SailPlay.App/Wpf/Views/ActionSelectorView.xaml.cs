/*
 * Builds the order's action-choice screen: Generator creates an ActionSelectorModel from the order
 * id, view manager, error callback and operation service, and returns the Window that
 * BaseViewModel.Join gives back for a new view, a new ActionSelectorViewModel and that model.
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
    /// Страница выбора действия с заказом.
    /// </summary>
    public partial class ActionSelectorView : Window
    {
        public ActionSelectorView()
        {
            InitializeComponent();
        }

        public static Window Generator(Guid orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
        {
            var model = new ActionSelectorModel(orderId, viewManager, onError, operationService);
            return BaseViewModel.Join(new ActionSelectorView(), new ActionSelectorViewModel(), model);
        }
    }
}
