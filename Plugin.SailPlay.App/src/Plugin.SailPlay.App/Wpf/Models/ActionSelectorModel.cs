/*
 * Model of the page where the cashier picks what to do with an order. It keeps the order id, the
 * view manager, the error callback and the operation service. It passes these four values
 * unchanged to the generator of whichever page is chosen. Navigation goes through ShowView, which
 * logs failures instead of throwing. The MTS Premium flag is read from the plugin config once,
 * when the model is built.
 */
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using System;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы выбора действия с заказом.
    /// </summary>
    public class ActionSelectorModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        private readonly IOperationService _operationService;
        /// <summary>
        /// With the parameterless constructor this stays Guid.Empty and the other fields stay null;
        /// navigation then passes those values on.
        /// </summary>
        private readonly Guid _orderId;

        private readonly IViewManager _viewManager;
        private readonly Action<Exception> _onError;

        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ActionSelectorModel"/>.
        /// </summary>
        public ActionSelectorModel() { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ActionSelectorModel"/>.
        /// </summary>
        /// <param name="orderGuid">Уникальный идентификатор заказа.</param>
        /// <param name="viewManager">Внутренний экземпляр класса <see cref="IViewManager"/>.</param>
        /// <param name="onError">Действие, вызываемое при необработанном исключении.</param>
        public ActionSelectorModel(Guid orderGuid,
                                   IViewManager viewManager,
                                   Action<Exception> onError,
                                   IOperationService operationService)
        {
            _operationService = operationService;

            _orderId = orderGuid;
            _viewManager = viewManager;
            _onError = onError;

            // The flag is fixed for the model's lifetime; a config change while the page is open
            // is not reflected.
            IsMtsPremiumEnabled = PluginContext.Config.EnabledMtsPremium;
        }

        #endregion

        /*============================================================================================*/
        #region // Accessors //

        /// <summary>
        /// Получает признак, указывающий, что доступны бонусы МТС Премиум.
        /// </summary>
        public bool IsMtsPremiumEnabled { get; }

        #endregion

        /*============================================================================================*/
        #region // Methods //

        public void ShowGuestCheckin()
        {
            // The generator is a lambda, so the view is created inside the view session, not here.
            ShowView(() => GuestCheckinView.Generator(_orderId, _viewManager, _onError, _operationService));
        }

        public void ShowRegistration()
        {
            ShowView(() => GuestRegistrationView.Generator(_orderId, _viewManager, _onError, _operationService));
        }

        public void ShowNewCard()
        {
            ShowView(() => NewCardView.Generator(_orderId, _viewManager, _onError, _operationService));
        }

        public void ShowPromocode()
        {
            ShowView(() => OrderPromocodeView.Generator(_orderId, _viewManager, _onError, _operationService));
        }

        public void ShowAnonymousPreferences()
        {
            ShowView(() => AnonymousPreferencesView.Generator(_orderId, _viewManager, _onError, _operationService));
        }

        public void ShowMtsBonus()
        {
            // This method does not check IsMtsPremiumEnabled itself; only the page's use of that
            // flag limits access.
            ShowView(() => OrderMtsBonusView.Generator(_orderId, _viewManager, _onError, _operationService));
        }

        public void ToOrder()
        {
            // Closes only this window and returns to the order; no order data is changed.
            CloseView();
        }
        #endregion
    }
}
