/*================================================================================================*/

using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;
using System;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы подключения промо-кода.
    /// </summary>
    internal class OrderPromocodeModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        private readonly IOperationService _operationService;
        /// <summary>
        /// Only the id is kept; each use fetches the order again by this id.
        /// </summary>
        private readonly Guid _orderId;

        private readonly IViewManager _viewManager;
        /// <summary>
        /// Not invoked here; it is only passed on to ActionSelectorView.
        /// </summary>
        private readonly Action<Exception> _onError;

        // Промокод.
        private string _promocode = string.Empty;

        private bool _isPromocodeActivated;

        /// <summary>
        /// Set when an input containing a newline started activation; the next Promocode assignment
        /// then takes the reset path instead of being stored.
        /// </summary>
        private bool _clear;

        /// <summary>
        /// Starts as the plain promo code caption and switches to the applied caption after a
        /// successful activation; no method here switches it back.
        /// </summary>
        private string _promocodeTitle;

        private PromocodeHelper.PromocodeStatus _promocodeStatus;
        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderPromocodeModel"/>.
        /// </summary>
        public OrderPromocodeModel() { }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderPromocodeModel"/>.
        /// </summary>
        /// <param name="orderGuid">Уникальный идентификатор заказа.</param>
        /// <param name="viewManager">Внутренний экземпляр класса <see cref="API.UI.IViewManager"/>.</param>
        /// <param name="onError">Действие, вызываемое при необработанном исключении.</param>
        public OrderPromocodeModel(Guid orderGuid, 
                                   IViewManager viewManager,
                                   Action<Exception> onError, 
                                   IOperationService operationService)
        {
            _operationService = operationService;

            // Сохраняем номер заказа.
            _orderId = orderGuid;

            _viewManager = viewManager;
            _onError = onError;

            PromocodeTitle = CultureHelper.GetCultureString("string_promocode");
            
            var order = PluginContext.Operations.GetOrderById(orderGuid);

            // Goes through the Promocode setter, so the saved code is stored as given while _clear
            // is false.
            Promocode = order.GetPromocodeData();

            // A saved non-blank code counts as activated, and its status is checked without a
            // phone. With no code the flag is false, which also clears promo data on the order,
            // and the status is Disabled.
            IsPromocodeActivated = !string.IsNullOrWhiteSpace(Promocode);
            PromocodeStatus = IsPromocodeActivated ? 
                PromocodeHelper.CheckPromocode(Promocode, null) 
                : PromocodeHelper.PromocodeStatus.Disabled;
        }
        #endregion

        /*============================================================================================*/
        #region // Accessors //

        /// <summary>
        /// Получает или задает статус промокода.
        /// </summary>
        public PromocodeHelper.PromocodeStatus PromocodeStatus
        {
            get => _promocodeStatus;
            set
            {
                _promocodeStatus = value;
                // Raises PropertyChanged on every assignment, even with an unchanged value.
                OnPropertyChanged(nameof(PromocodeStatus));
            }
        }

        /// <summary>
        /// Получает или задает название промокода.
        /// </summary>
        public string PromocodeTitle
        {
            get => _promocodeTitle;
            set
            {
                _promocodeTitle = value;
                OnPropertyChanged(nameof(PromocodeTitle));
            }
        }

        /// <summary>
        /// Получает или задает промокод.
        /// </summary>
        public string Promocode
        {
            get => _promocode;
            set
            {
                // Three cases. After an activating newline, the next value resets the flag,
                // clearing the order's code, and keeps the value minus the old code: old "ABC" and
                // new "ABCX" give "X"; with an empty stored code the new value is dropped. A value
                // containing a newline starts PromocodeActivate on the stored code and is not
                // stored. Any other value is stored as is.
                if (_clear)
                {
                    IsPromocodeActivated = false;

                    if ((_promocode?.Length ?? 0) > 0)
                        _promocode = (value ?? "").Replace(_promocode, string.Empty);

                    _clear = false;
                }

                // Если это перенос на новую строку/конец ввода - активируем промокод.
                else if ((value ?? "").Contains("\n"))
                {
                    _clear = true;
                    PromocodeActivate();
                }
                else
                    _promocode = value;

                // Raised in all three cases, so the view re-reads the text even when the stored
                // value did not change.
                OnPropertyChanged(nameof(Promocode));
            }
        }

        /// <summary>
        /// Получает или задает признак, указывающий, что промо-код был активирован.
        /// </summary>
        public bool IsPromocodeActivated
        {
            get => _isPromocodeActivated;

            set
            {
                // PropertyChanged is raised only on a real change, but every false assignment,
                // repeated or not, clears the promo code data on the order.
                if (_isPromocodeActivated != value)
                {
                    _isPromocodeActivated = value;
                    OnPropertyChanged(nameof(IsPromocodeActivated));
                }

                var order = PluginContext.Operations.GetOrderById(_orderId);

                if (!_isPromocodeActivated)
                    OrderPromocodesDataExtensions.ClearPromocodeData(order, _operationService);
            }
        }
        #endregion

        /*============================================================================================*/
        #region // Methods //

        /// <summary>
        /// Отображает окно ввода с клавиатуры для ввода промокода.
        /// </summary>
        public void ShowPromocodeKeyboard()
        {
            try
            {
                // The keyboard opens prefilled with the current text; its result goes through the
                // Promocode setter and its newline rule.
                Promocode = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                                                        CultureHelper.GetCultureString("string_enter_promo_code"),
                                                        Promocode, 12);
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
            }
        }

        public void PromocodeActivate()
        {
            // Starts its own loading operation, including when called from OnBarcodeScanned, which
            // is already inside one.
            RunLoadingOperation(() =>
            {
                var order = PluginContext.Operations.GetOrderById(_orderId);

                // Works as a toggle. When not activated, the code is checked with the checkin
                // phone and applied to the order, and the flag is flipped to true only if the
                // status is Default. A rejected code returns with no message; the new
                // PromocodeStatus is the only feedback. When already activated, the flag flips to
                // false, which clears the code from the order.
                if (!IsPromocodeActivated)
                {
                    var checkinData = OrderCheckinDataExtensions.GetCheckinData(order);

                    var phone = checkinData?.UserPhone;
                    // A blank or whitespace phone becomes null, so CheckPromocode gets no phone
                    // rather than an empty one.
                    phone = string.IsNullOrWhiteSpace(phone) ? null : phone;

                    SetLoadingMessage(CultureHelper.GetCultureString("string_request_for_information_by_promo_code"));

                    PromocodeStatus = PromocodeHelper.CheckPromocode(Promocode, phone);

                    // Если промокод доступен, то ...
                    if (PromocodeStatus == PromocodeHelper.PromocodeStatus.Default)
                    {
                        // Отображаем в Title.
                        SetLoadingMessage(CultureHelper.GetCultureString("string_application_of_promo_code"));
                        // Если промокод действующий, то он устанавливается к заказу.
                        OrderPromocodesDataExtensions.SetPromocodeData(order, Promocode, _operationService);
                        // Set only after SetPromocodeData, so the caption changes only once the
                        // code is on the order.
                        PromocodeTitle = CultureHelper.GetCultureString("string_promocode_applied");
                    }
                    else
                        return;
                }

                // Переключаем признак, указывающий, что промо-код активирован.
                IsPromocodeActivated = !IsPromocodeActivated;
            });
        }

        public void ClearingInput()
        {
            // Only empties the text through the setter; unlike RemovePromocode, it leaves the flag
            // and status alone unless _clear is set.
            Promocode = string.Empty;
        }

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
            // Dispatcher.Invoke closes the window on its UI thread, whatever thread calls this
            // method.
            ViewModel.Window.Dispatcher.Invoke(() => { ViewModel.Window.Close(); });
        }

        public void OnBarcodeScanned(string value)
        {
            RunLoadingOperation(() =>
            {
                try
                {
                    // The scanned value is stored through the setter and then activated; any
                    // exception is logged and not passed to _onError.
                    Promocode = value;
                    PromocodeActivate();
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "An attempt to process the scanned value failed with an error: {ErrorMessage}", exception.Message);
                }
            });
        }

        /// <summary>
        /// Сброс промокода.
        /// </summary>
        public void RemovePromocode()
        {
            // The flag and status are reset only when a code was applied; the text is emptied
            // either way.
            if (IsPromocodeActivated)
            {
                IsPromocodeActivated = false;
                PromocodeStatus = PromocodeHelper.PromocodeStatus.Default;
            }

            Promocode = string.Empty;
        }
        #endregion
    }
}
/*================================================================================================*/
