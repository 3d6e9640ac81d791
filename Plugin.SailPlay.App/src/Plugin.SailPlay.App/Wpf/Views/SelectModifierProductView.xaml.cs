/*
 * Opens the window for choosing a product's modifiers: Generator builds a
 * SelectModifierProductModel from the group modifier, the new product item stub, the order, an
 * error callback, the edit session and the operation service, and returns the Window that
 * BaseViewModel.Join produces for a fresh view and view model.
 */
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models;
using Plugin.SailPlay.App.Wpf.ViewModels;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;
using System;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Views
{
    /// <summary>
    /// Окно выбора модификаторов товара.
    /// </summary>
    public partial class SelectModifierProductView : Window
    {
        public SelectModifierProductView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Создаёт окно с моделью и моделью представления для группы модификаторов товара.
        /// </summary>
        public static Window Generator(IGroupModifier groupModifier, INewOrderProductItemStub product, IOrder order,
                                       Action<Exception> onError, IEditSession session, IOperationService operationService)
        {
            // Unlike the order screens, this model gets no order id or view manager but the order
            // object and edit session themselves, and no barcode handler is passed to Join.
            var model = new SelectModifierProductModel(groupModifier, product, order, onError, session, operationService);
            return BaseViewModel.Join(new SelectModifierProductView(), new SelectModifierProductViewModel(), model);
        }
    }
}
