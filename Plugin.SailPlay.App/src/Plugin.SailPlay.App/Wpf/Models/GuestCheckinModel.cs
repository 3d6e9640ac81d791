/*
 * Model of the page that finds a SailPlay guest by phone or by card number and attaches that guest
 * to an order. The two inputs exclude each other: text in one disables the other. The lookup runs
 * in the background under the loading overlay. On success it writes the guest's phone and name
 * into the order, then opens the guest info page. On failure it shows a message for three seconds.
 * A scanned card clears the phone and starts the same lookup with the card number.
 */
using Clients.SailPlay.Enums;
using Clients.SailPlay.Params;
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы входа гостя по телефону или карте.
    /// </summary>
    public class GuestCheckinModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        private readonly IOperationService _operationService;
        private readonly Guid _orderId;

        private readonly Action<Exception> _onError;

        /// <summary>
        /// Phone and card number are kept separately; GoToUserInfo prefers the phone whenever it
        /// has non-whitespace text.
        /// </summary>
        private string _phone;
        private string _cardNumber;
        /// <summary>
        /// Both inputs start enabled and change only through the Phone and CardNumber setters, or
        /// when the view sets these properties directly.
        /// </summary>
        private bool _isPhoneEnabled = true;
        private bool _isCardNumberEnabled = true;

        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="GuestCheckinModel"/>.
        /// </summary>
        public GuestCheckinModel() { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="GuestCheckinModel"/>.
        /// </summary>
        /// <param name="orderGuid">Уникальный идентификатор заказа.</param>
        /// <param name="viewManager">Внутренний экземпляр класса <see cref="IViewManager"/>.</param>
        /// <param name="onError">Действие, вызываемое при необработанном исключении.</param>
        public GuestCheckinModel(Guid orderGuid,
                                 IViewManager viewManager,
                                 Action<Exception> onError,
                                 IOperationService operationService)
        {
            _operationService = operationService;

            _orderId = orderGuid;
            ViewManager = viewManager;
            _onError = onError;
        }
        #endregion

        /*============================================================================================*/
        #region // Accessors //

        /// <summary>
        /// Получает экранную клавиатуру iikoFront; null, если её нет.
        /// </summary>
        public IViewManager ViewManager { get; }

        /// <summary>
        /// Получает или задает номер телефона; пока он введён, поле номера карты недоступно.
        /// </summary>
        public string Phone
        {
            get => _phone;
            set
            {
                _phone = value;
                OnPropertyChanged(nameof(Phone));
                // Any non-empty phone, even whitespace, disables the card field. Clearing the
                // phone re-enables it.
                IsCardNumberEnabled = string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// Получает или задает номер карты; пока он введён, поле телефона недоступно.
        /// </summary>
        public string CardNumber
        {
            get => _cardNumber;
            set
            {
                _cardNumber = value;
                OnPropertyChanged(nameof(CardNumber));
                // The same rule in reverse: a non-empty card number disables the phone field.
                IsPhoneEnabled = string.IsNullOrEmpty(value);
            }
        }

        public bool IsPhoneEnabled
        {
            get => _isPhoneEnabled;
            set
            {
                _isPhoneEnabled = value;
                OnPropertyChanged(nameof(IsPhoneEnabled));
            }
        }

        public bool IsCardNumberEnabled
        {
            get => _isCardNumberEnabled;
            set
            {
                _isCardNumberEnabled = value;
                OnPropertyChanged(nameof(IsCardNumberEnabled));
            }
        }
        #endregion

        /*============================================================================================*/
        #region // Methods //

        public void ShowPhoneKeyboard() => Phone = ShowKeyboard(ViewManager, "string_enter_phone", Phone, 11);

        /// <summary>
        /// The card number is limited to 20 characters, while the phone keyboard allows 11, the
        /// length of "7" plus ten digits.
        /// </summary>
        public void ShowCardNumberKeyboard() => CardNumber = ShowKeyboard(ViewManager, "string_enter_card_number", CardNumber, 20);

        public void ClearingInputs()
        {
            // Clearing both inputs runs both setters, so both fields end up enabled again.
            Phone = string.Empty;
            CardNumber = string.Empty;
        }

        /// <summary>
        /// Находит гостя в SailPlay по телефону или карте, записывает его в заказ и открывает информацию о госте.
        /// </summary>
        public void GoToUserInfo()
        {
            // Errors are caught inside the lambda, so the base class's catch is not reached. The
            // overlay stays up for the whole lookup, including the three-second pauses.
            RunLoadingOperation(() =>
            {
                try
                {
                    SetLoadingMessage(CultureHelper.GetCultureString("string_guest_search"));

                    // Example: Phone "70123456789" searches by phone, ignoring any card. Phone ""
                    // or "  " with CardNumber "123" searches by card number "123".
                    var userId = string.IsNullOrWhiteSpace(Phone)
                        ? new KeyValuePair<UserIdParam, object>(UserIdParam.CardNumber, CardNumber)
                        : new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, Phone);

                    // A null response or null Data makes content null, which the next check treats
                    // as not found.
                    var content = PluginContext.UserClient.GetUserInfo(userId)?.Data;

                    if (content?.Status != ResponceStatus.Ok)
                    {
                        SetLoadingMessage(CultureHelper.GetCultureString("string_guest_not_found"));
                        // The thread sleeps so the message stays readable. The loading counter is
                        // still raised during the pause, and the message is cleared when the
                        // operation ends.
                        Thread.Sleep(TimeSpan.FromSeconds(3));
                        return;
                    }

                    // The order is fetched again from the default operations service by id, so the
                    // write uses the order's current state.
                    var order = PluginContext.Operations.GetOrderById(_orderId);
                    // Trim removes the gap when a name part is empty. For example, first name "A"
                    // with an empty last name becomes "A", not "A ".
                    order.SetCheckinData(new CheckinData
                    {
                        UserPhone = content.User.Phone,
                        UserName = $"{content.User.FirstName} {content.User.LastName}".Trim()
                    }, _operationService);

                    // This call is not wrapped in ShowView, so a failure here reaches the catch
                    // below and shows the failure message.
                    PluginContext.ViewSession.ShowView(() => OrderGuestInfoView.Generator(_orderId, ViewManager, _onError, _operationService));
                }
                catch (Exception exception)
                {
                    // Any exception in the lookup, the order write or the navigation ends here
                    // with a generic failure message, shown for three seconds.
                    SetLoadingMessage(CultureHelper.GetCultureString("string_application_attempt_failed"));

                    Log.Error(exception, "An attempt to check the guest in ended with an error: {ErrorMessage}", exception.Message);

                    Thread.Sleep(TimeSpan.FromSeconds(3));
                }
            });
        }

        public void GoToBackPopUp()
        {
            // Goes back to the action selector with the same order, view manager, callback and
            // service.
            ShowView(() => ActionSelectorView.Generator(_orderId, ViewManager, _onError, _operationService));
        }

        public void ClosePopUp()
        {
            CloseView();
        }

        /// <summary>
        /// Отсканированная карта гостя: вход по номеру карты.
        /// </summary>
        public void OnBarcodeScanned(string value)
        {
            // The phone is cleared first because GoToUserInfo prefers the phone. Without this, a
            // typed phone would win over the scanned card.
            Phone = string.Empty;
            CardNumber = value;
            GoToUserInfo();
        }
        #endregion
    }
}
