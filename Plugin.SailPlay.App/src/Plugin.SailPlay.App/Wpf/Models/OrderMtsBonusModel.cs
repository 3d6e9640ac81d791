/*
 * Backs a page for attaching bonus deduction to one order through a scanned link. OnBarcodeScanned
 * runs inside the base class loading operation. A value that passes BonusLinkValidator is handed,
 * with the freshly fetched order, to BarcodeScannedHelper.OnBonusLinkScanned, and a true result
 * closes the window. An invalid value or a false result leaves the page open with no message. An
 * exception shows a failure text as the loading message for three seconds and is logged.
 * GoToBackPopUp returns to ActionSelectorView for the same order.
 */
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Validators;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using Serilog;
using System;
using System.Threading;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы подключения списания бонусов от МТС.
    /// </summary>
    public class OrderMtsBonusModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        private readonly IOperationService _operationService;
        /// <summary>
        /// Only the id is stored; the order is fetched again when a scan is processed.
        /// </summary>
        private readonly Guid _orderId;

        private readonly IViewManager _viewManager;
        /// <summary>
        /// Not invoked here; it is only passed on to ActionSelectorView.
        /// </summary>
        private readonly Action<Exception> _onError;

        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderMtsBonusModel"/>.
        /// </summary>
        public OrderMtsBonusModel() { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderMtsBonusModel"/>.
        /// </summary>
        /// <param name="orderGuid">Уникальный идентификатор заказа.</param>
        /// <param name="viewManager">Внутренний экземпляр класса <see cref="API.UI.IViewManager"/>.</param>
        /// <param name="onError">Действие, вызываемое при необработанном исключении.</param>
        public OrderMtsBonusModel(Guid orderGuid,
                                  IViewManager viewManager,
                                  Action<Exception> onError, 
                                  IOperationService operationService)
        {
            _operationService = operationService;

            _orderId = orderGuid;
            _viewManager = viewManager;
            _onError = onError;
        }

        #endregion

        /*============================================================================================*/
        #region // Methods //

        public void GoToBackPopUp()
        {
            try
            {
                // Opens ActionSelectorView for the same order with the same collaborators;
                // failures are only logged.
                PluginContext.ViewSession.ShowView(() => ActionSelectorView.Generator(_orderId, _viewManager, _onError, _operationService));
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
            }
        }

        public void ToOrder()
        {
            // Dispatcher.Invoke closes the window on its UI thread, so this works when called from
            // the scan handler.
            ViewModel.Window.Dispatcher.Invoke(() => { ViewModel.Window.Close(); });
        }

        public void OnBarcodeScanned(string value)
        {
            RunLoadingOperation(() =>
            {
                try
                {
                    var validator = new BonusLinkValidator();

                    // && short-circuits, so the helper runs only for a valid link; null is passed
                    // as the view manager, unlike AnonymousPreferencesModel.
                    if (validator.Validate(value).IsValid && BarcodeScannedHelper.OnBonusLinkScanned(value, PluginContext.Operations.GetOrderById(_orderId), _operationService, null))
                        ToOrder();
                }
                catch (Exception exception)
                {
                    // The failure text replaces the loading message, so it is shown while the
                    // operation is still running.
                    SetLoadingMessage(CultureHelper.GetCultureString("string_application_attempt_failed"));

                    Log.Error(exception, "An attempt to apply the MTS promotion ended with an error: {ErrorMessage}", exception.Message);

                    // Keeps this operation, and with it the failure message, running for three
                    // seconds before it ends.
                    Thread.Sleep(TimeSpan.FromSeconds(3));
                }
            });
        }
        #endregion
    }
}
