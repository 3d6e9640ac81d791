/*
 * Backs a WPF page for applying a promo code or a premium subscription to one order. The
 * constructor resets the notification bar and then checks the order's premium client id and its
 * saved promo code, in that order. When premium is present, the page starts with the promo code
 * disabled. Typed codes pass through the Promocode setter, which starts activation when the text
 * contains a newline. Scanned values go through OnBarcodeScanned, which treats a valid bonus link
 * as a premium subscription and anything else as a promo code. The order holds the applied code
 * and is fetched again by _orderId on each use; this model mirrors it in Promocode,
 * IsPromocodeActivated and PromocodeStatus and reports results through the three Notification
 * properties.
 */
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Plugin.SailPlay.App.Extensions.Order.Mts;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Validators;
using Plugin.SailPlay.App.Wpf;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using Serilog;
using System;
using System.Linq;
using Plugin.SailPlay.App.Wpf.Controls.NotificationBar;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы применения промокода или премиум-подписки к заказу.
    /// </summary>
    internal class AnonymousPreferencesModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        private readonly IOperationService _operationService;
        /// <summary>
        /// Only the id is kept, and every method re-reads the order through
        /// PluginContext.Operations.GetOrderById, so each call sees the order's current state.
        /// </summary>
        private readonly Guid _orderId;

        private readonly IViewManager _viewManager;
        /// <summary>
        /// Not invoked in this class; it is only passed on to ActionSelectorView when going back.
        /// </summary>
        private readonly Action<Exception> _onError;

        // Промокод.
        private string _promocode = string.Empty;

        /// <summary>
        /// Mirrors whether the current code is applied to the order; see the IsPromocodeActivated
        /// setter for what setting it to false does to the order.
        /// </summary>
        private bool _isPromocodeActivated;

        /// <summary>
        /// Set when an input containing a newline started activation; the next Promocode assignment
        /// then takes the reset path instead of being stored as given.
        /// </summary>
        private bool _clear;

        /// <summary>
        /// Default means a code may be applied and is also the reset value; Disabled blocks
        /// activation through CanPromocodeActivate, as after premium is applied.
        /// </summary>
        private PromocodeHelper.PromocodeStatus _promocodeStatus;

        /// <summary>
        /// In this class these three are written together, only through AddErrorNotification,
        /// AddInformationNotification and AddNoneNotification.
        /// </summary>
        private NotificationType _notificationType;
        private string _notificationTitle;
        private string _notificationText;
        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnonymousPreferencesModel"/>.
        /// </summary>
        public AnonymousPreferencesModel() { }


        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="AnonymousPreferencesModel"/>.
        /// </summary>
        /// <param name="orderGuid">Уникальный идентификатор заказа.</param>
        /// <param name="viewManager">Внутренний экземпляр класса <see cref="API.UI.IViewManager"/>.</param>
        /// <param name="onError">Действие, вызываемое при необработанном исключении.</param>
        public AnonymousPreferencesModel(Guid orderGuid,
                                         IViewManager viewManager,
                                         Action<Exception> onError, 
                                         IOperationService operationService)
        {
            _operationService = operationService;

            // Сохраняем номер заказа.
            _orderId = orderGuid;

            _viewManager = viewManager;
            _onError = onError;

            var order = PluginContext.Operations.GetOrderById(orderGuid);

            // Order matters: the bar and status are reset first, the premium check may then set
            // Disabled, and the saved promo code is checked last.
            AddNoneNotification();

            PromocodeStatus = PromocodeHelper.PromocodeStatus.Default;

            CheckOrderMtsPremium(order);

            CheckOrderPromocode(order);
        }
        #endregion

        /*============================================================================================*/
        #region // Accessors //

        public PromocodeHelper.PromocodeStatus PromocodeStatus
        {
            get => _promocodeStatus;
            set
            {
                _promocodeStatus = value;
                // Raises PropertyChanged on every assignment, even when the value is the same.
                OnPropertyChanged(nameof(PromocodeStatus));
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
                // Three cases. After an activating newline (_clear set), the next value resets the
                // flag, which clears the order's code, and keeps the value minus the old code: old
                // "ABC" and new "ABCX" give "X"; if the stored code is empty, the new value is
                // dropped. A value containing a newline starts Activate on the already stored code
                // without storing that value. Any other value is stored unchanged.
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
                    Activate();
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
                // Every assignment raises PropertyChanged, and every assignment of false, repeated
                // or not, removes the promo code data from the order through ClearPromocodeData.
                _isPromocodeActivated = value;

                var order = PluginContext.Operations.GetOrderById(_orderId);

                if (!_isPromocodeActivated)
                    OrderPromocodesDataExtensions.ClearPromocodeData(order, _operationService);

                OnPropertyChanged(nameof(IsPromocodeActivated));
            }
        }

        public NotificationType NotificationType
        {
            get => _notificationType;
            set
            {
                _notificationType = value;
                OnPropertyChanged(nameof(NotificationType));
            }
        }

        public string NotificationTitle
        {
            get { return _notificationTitle; }
            set
            {
                if (_notificationTitle != value)
                {
                    _notificationTitle = value;
                    OnPropertyChanged(nameof(NotificationTitle));
                }
            }
        }

        public string NotificationText
        {
            get { return _notificationText; }
            set
            {
                if (_notificationText != value)
                {
                    _notificationText = value;
                    OnPropertyChanged(nameof(NotificationText));
                }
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
                // The current text is kept to prefill the keyboard, because RemovePromocode below
                // empties it and detaches any applied code from the order.
                var input = Promocode;
                RemovePromocode();

                AddNoneNotification();

                // The keyboard result goes through the Promocode setter, so the newline and reset
                // rules there apply to it.
                Promocode = KeyboardHelper.ShowKeyboard(_viewManager, ViewModel.Window,
                                                        CultureHelper.GetCultureString("string_enter_promo_code"),
                                                        input, 12);
            }
            catch (Exception exception)
            {
                // Failures are only logged; _onError is not called.
                Log.Error(exception, exception.Message);
            }
        }

        /// <summary>
        /// Активация промокода.
        /// </summary>
        private void PromocodeActivate()
        {
            // Works as a toggle. When not activated, it checks the code against the phone from the
            // order's checkin data, applies it to the order and flips the flag to true only if the
            // status comes back Default; otherwise it shows an error. When already activated, it
            // skips the check and flips the flag to false, which clears the code from the order.
            var order = PluginContext.Operations.GetOrderById(_orderId);

            if (!IsPromocodeActivated)
            {
                var checkinData = OrderCheckinDataExtensions.GetCheckinData(order);

                var phone = checkinData?.UserPhone;
                // A blank or whitespace phone becomes null, so CheckPromocode gets no phone rather
                // than an empty one.
                phone = string.IsNullOrWhiteSpace(phone) ? null : phone;

                SetLoadingMessage(CultureHelper.GetCultureString("string_request_for_information_by_promo_code"));

                // The status is stored before branching, so the view shows the check result even
                // when nothing is applied.
                PromocodeStatus = PromocodeHelper.CheckPromocode(Promocode, phone);

                // Если промокод доступен, то ...
                if (PromocodeStatus == PromocodeHelper.PromocodeStatus.Default)
                {
                    // Отображаем в Title.
                    SetLoadingMessage(CultureHelper.GetCultureString("string_application_of_promo_code"));

                    // Если промокод действующий, то он устанавливается к заказу.
                    OrderPromocodesDataExtensions.SetPromocodeData(order, Promocode, _operationService);

                    AddInformationNotification(CultureHelper.GetCultureString("string_promo_code_has_been_applied"));
                }
                else
                {
                    AddErrorNotification(CultureHelper.GetCultureString("string_promo_code_not_available_for_use"));

                    // Returning here skips the toggle, so IsPromocodeActivated stays false after a
                    // rejected code.
                    return;
                }
            }

            // Переключаем признак, указывающий, что промо-код активирован.
            IsPromocodeActivated = !IsPromocodeActivated;
        }

        public void Activate()
        {
            // Runs PromocodeActivate inside the base class loading operation; the newline path of
            // the Promocode setter calls this.
            RunLoadingOperation(PromocodeActivate);
        }

        public void ClearingInput()
        {
            // Does the same full reset as RemovePromocode, including detaching the code from the
            // order.
            RemovePromocode();
        }

        public void GoToBackPopUp()
        {
            try
            {
                // Replaces this view with ActionSelectorView for the same order, passing on the
                // view manager, error callback and operation service.
                PluginContext.ViewSession.ShowView(() => ActionSelectorView.Generator(_orderId, _viewManager, _onError, _operationService));
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
            }

        }

        public void ToOrder()
        {
            // Dispatcher.Invoke runs Close on the window's UI thread, which WPF requires,
            // whichever thread calls this method.
            ViewModel.Window.Dispatcher.Invoke(() => { ViewModel.Window.Close(); });
        }

        public void OnBarcodeScanned(string value)
        {
            RunLoadingOperation(() =>
            {
                try
                {
                    var order = PluginContext.Operations.GetOrderById(_orderId);
                    var validator = new BonusLinkValidator();

                    // A value that passes BonusLinkValidator is handled as a premium subscription
                    // link; any other value is tried as a promo code.
                    if (validator.Validate(value).IsValid)
                    {
                        // On success, premium replaces any promo code. The code is reset first and
                        // the status then set to Disabled, in that order because RemovePromocode
                        // sets the status back to Default.
                        if (BarcodeScannedHelper.OnBonusLinkScanned(value, order, _operationService, _viewManager))
                        {
                            AddInformationNotification(CultureHelper.GetCultureString("string_premium_applied_successfully"));

                            RemovePromocode();

                            PromocodeStatus = PromocodeHelper.PromocodeStatus.Disabled;
                        }
                        else
                            AddErrorNotification(CultureHelper.GetCultureString("string_premium_subscription_not_active"));
                    }
                    else
                    {
                        // Clears the old code and message, stores the scanned value, then calls
                        // PromocodeActivate directly within this loading operation rather than
                        // through Activate.
                        RemovePromocode();
                        AddNoneNotification();

                        Promocode = value;

                        PromocodeActivate();
                    }

                    // Whichever branch ran, the Continue button's RelayCommand re-queries
                    // CanExecute on the UI thread, because the status and the order's premium
                    // state may have changed.
                    ViewModel.Window.Dispatcher.Invoke(() =>
                    {
                        ((RelayCommand)((AnonymousPreferencesView)ViewModel.Window).ContinueButton.Command).RaiseCanExecuteChanged();
                    });
                }
                catch (Exception exception)
                {
                    // The exception is logged and not passed to _onError, so the page stays open.
                    Log.Error(exception, "An attempt to process the scanned value failed with an error: {ErrorMessage}", exception.Message);
                }
            });
        }

        /// <summary>
        /// Сброс промокода.
        /// </summary>
        public void RemovePromocode()
        {
            // This goes through the setter, so after an activating newline it takes the reset path
            // instead of simply storing an empty string.
            Promocode = string.Empty;

            IsPromocodeActivated = false;

            PromocodeStatus = PromocodeHelper.PromocodeStatus.Default;

            // Writes a null code to the order, in addition to the ClearPromocodeData call made by
            // the IsPromocodeActivated setter above.
            OrderPromocodesDataExtensions.SetPromocodeData(PluginContext.Operations.GetOrderById(_orderId), null, _operationService);
        }

        /// <summary>
        /// Проверка на возможность перехода дальше.
        /// </summary>
        public bool CanContinue()
        {
            try
            {
                var order = PluginContext.Operations.GetOrderById(_orderId);

                // Continuing is allowed when the promo state is Default or the order has a premium
                // client; the second check covers the Disabled status set after premium. Example:
                // a rejected code on an order without premium gives false.
                return PromocodeStatus == PromocodeHelper.PromocodeStatus.Default || order.GetPremiumClientId() != null;
            }
            // В случае отсутствия информации заказа приходит обработанное исключение, так как это штатная ситуация (начат новый заказ)
            // никакой записи в лог не делается, чтобы не засорять логи штатной информацией.
            catch (Resto.Front.Api.Exceptions.EntityNotFoundException)
            {
                // The API reports a missing order with this exception; the method answers false
                // without logging.
                return false;
            }
        }

        public bool CanPromocodeActivate()
        {
            // Activation needs non-blank text and a status other than Disabled, so no code can be
            // activated once premium has set Disabled.
            return !string.IsNullOrWhiteSpace(Promocode) && PromocodeStatus != PromocodeHelper.PromocodeStatus.Disabled;
        }

        private void CheckOrderMtsPremium(IOrder order)
        {
            if (order.GetPremiumClientId() != null)
            {
                AddInformationNotification(CultureHelper.GetCultureString("string_premium_applied_successfully"));

                RemovePromocode();

                // This must follow RemovePromocode, which resets the status to Default.
                PromocodeStatus = PromocodeHelper.PromocodeStatus.Disabled;
            }
        }

        private void CheckOrderPromocode(IOrder order)
        {
            var promocode = order.GetPromocodeData();

            if (!string.IsNullOrWhiteSpace(promocode))
            {
                // Assigned through the setter, so the saved code is stored as given unless it
                // contains a newline or _clear is set.
                Promocode = promocode;
                IsPromocodeActivated = !string.IsNullOrWhiteSpace(Promocode);

                // With a stored code the flag is true, and the status comes from CheckPromocode
                // without a phone; the code already on the order is not applied again here.
                PromocodeStatus = IsPromocodeActivated
                                      ? PromocodeHelper.CheckPromocode(Promocode, null)
                                      : PromocodeHelper.PromocodeStatus.Disabled;

                if (PromocodeStatus == PromocodeHelper.PromocodeStatus.Default)
                {
                    AddInformationNotification(CultureHelper.GetCultureString("string_promo_code_has_been_applied"));
                }
            }
        }

        /// <summary>
        /// The error and information helpers differ only in NotificationType; a missing text
        /// becomes an empty string rather than null.
        /// </summary>
        private void AddErrorNotification(string title, string text = null)
        {
            NotificationType = NotificationType.Error;
            NotificationTitle = title;
            NotificationText = text ?? string.Empty;
        }

        private void AddInformationNotification(string title, string text = null)
        {
            NotificationType = NotificationType.Information;
            NotificationTitle = title;
            NotificationText = text ?? string.Empty;
        }

        /// <summary>
        /// Resets the bar to no message; it is called before each new attempt and in the
        /// constructor.
        /// </summary>
        private void AddNoneNotification()
        {
            NotificationType = NotificationType.None;
            NotificationTitle = string.Empty;
            NotificationText = string.Empty;
        }
        #endregion
    }
}

/*================================================================================================*/
