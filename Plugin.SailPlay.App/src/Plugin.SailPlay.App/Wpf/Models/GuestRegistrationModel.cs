/*
 * Registers a guest in SailPlay from a phone, an SMS code and a card number. SendSmsCode asks
 * SailPlay to text a code and starts a one-second timer that counts NumberSecondsBeforeSending
 * down from 60. Each change of that count rewrites ResendButtonText. CanRegistration gates the
 * action, and Registration hands its AddUser request to Register. Register opens the guest's
 * profile on an Ok status, and otherwise shows a refusal or error message for three seconds.
 * Dispose stops the countdown timer. GoToBack returns to the action selector only when the page
 * was opened for an order.
 */
using Clients.SailPlay.Enums;
using Clients.SailPlay.ResponceContent;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Validators;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using RestSharp;
using Serilog;
using System;
using System.Threading;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы регистрации гостя: телефон, код из СМС и номер карты.
    /// </summary>
    public class GuestRegistrationModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        /// <summary>
        /// Заказ, для которого открыта страница; null - страница открыта не из заказа.
        /// </summary>
        internal readonly Guid? _orderId;

        /// <summary>
        /// These three values are only passed on to the action selector view in GoToBack.
        /// </summary>
        private readonly IOperationService _operationService;
        private readonly IViewManager _viewManager;
        private readonly Action<Exception> _onError;

        /// <summary>
        /// Replaced on every send and disposed in Dispose; it ticks once a second from the first
        /// send onward.
        /// </summary>
        private Timer _timer;
        private string _phone;
        private string _code;
        private string _cardNumber;
        private int _numberSecondsBeforeSending;
        /// <summary>
        /// Matches the text that NumberSecondsBeforeSending produces at zero, so the button reads
        /// the same before any send.
        /// </summary>
        private string _resendButtonText = CultureHelper.GetCultureString("string_send_code");

        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        public GuestRegistrationModel() { }

        /// <summary>
        /// A null orderGuid means there is no order to return to, and GoToBack then does nothing.
        /// </summary>
        public GuestRegistrationModel(Guid? orderGuid,
                                      IViewManager viewManager,
                                      Action<Exception> onError,
                                      IOperationService operationService)
        {
            _orderId = orderGuid;
            _viewManager = viewManager;
            _onError = onError;
            _operationService = operationService;
        }

        /// <summary>
        /// Disposing the timer first stops its callback from changing properties of a disposed
        /// model.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _timer?.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        /*============================================================================================*/
        #region // Accessors //

        public string Phone
        {
            get => _phone;
            set { _phone = value; OnPropertyChanged(nameof(Phone)); }
        }

        public string Code
        {
            get => _code;
            set { _code = value; OnPropertyChanged(nameof(Code)); }
        }

        public string CardNumber
        {
            get => _cardNumber;
            set { _cardNumber = value; OnPropertyChanged(nameof(CardNumber)); }
        }

        /// <summary>
        /// Получает или задает, через сколько секунд можно отправить код снова.
        /// </summary>
        public int NumberSecondsBeforeSending
        {
            get => _numberSecondsBeforeSending;
            set
            {
                _numberSecondsBeforeSending = value;
                OnPropertyChanged(nameof(NumberSecondsBeforeSending));
                // Every change of the counter rebuilds the button text. For example, 42 gives the
                // "send again" text followed by "(42)", and 0 or any negative value gives the
                // plain "send code" text.
                ResendButtonText = value > 0
                    ? $"{CultureHelper.GetCultureString("string_send_code_again")} ({value})"
                    : CultureHelper.GetCultureString("string_send_code");
            }
        }

        /// <summary>
        /// Получает или задает текст кнопки отправки кода: с оставшимися секундами, пока отправить снова нельзя.
        /// </summary>
        public string ResendButtonText
        {
            get => _resendButtonText;
            set { _resendButtonText = value; OnPropertyChanged(nameof(ResendButtonText)); }
        }
        #endregion

        /*============================================================================================*/
        #region // Methods //

        public void ShowPhoneKeyboard() => Phone = ShowKeyboard(_viewManager, "string_enter_phone", Phone, 11);

        /// <summary>
        /// The SMS code keyboard accepts up to 6 characters, the phone keyboard up to 11, and the
        /// card keyboard up to 20.
        /// </summary>
        public void ShowSmsCodeKeyboard() => Code = ShowKeyboard(_viewManager, "string_enter_sms_code", Code, 6);

        public void ShowCardNumberKeyboard() => CardNumber = ShowKeyboard(_viewManager, "string_enter_card_number", CardNumber, 20);

        public void ClearingInput()
        {
            // The chained assignment sets all three fields to empty, and each setter raises its
            // own change notification.
            Phone = Code = CardNumber = string.Empty;
        }

        /// <summary>
        /// Просит SailPlay отправить код на телефон и отсчитывает минуту до повторной отправки.
        /// </summary>
        public void SendSmsCode()
        {
            RunLoadingOperation(() =>
            {
                SetLoadingMessage(CultureHelper.GetCultureString("string_send_code"));

                // The response is not inspected, so the countdown starts after any call that
                // returns without throwing.
                PluginContext.SenderClient.SendSmsCode(Phone);

                // The counter is set before the timer is created, so the button shows 60 at once
                // rather than after the first tick.
                NumberSecondsBeforeSending = 60;
                // Disposing the previous timer keeps a second send from running two countdowns
                // that would each decrement the same counter.
                _timer?.Dispose();
                // System.Threading.Timer runs this callback on a thread-pool thread, first after
                // one second and then every second. At zero the callback keeps running but stops
                // changing the count, so it never goes negative.
                _timer = new Timer(_ =>
                {
                    if (NumberSecondsBeforeSending > 0)
                        NumberSecondsBeforeSending--;
                }, null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
            });
        }

        public bool CanRegistration()
        {
            // The phone must pass PhoneValidator, and the code and card only need to be non-blank.
            // Their length and format are not checked here.
            return new PhoneValidator().Validate(Phone).IsValid && !string.IsNullOrWhiteSpace(Code) && !string.IsNullOrWhiteSpace(CardNumber);
        }

        public void Registration()
        {
            // AddUser receives the current phone, code and card number when the request runs
            // inside Register.
            Register(() => PluginContext.UserClient.AddUser(Phone, Code, CardNumber));
        }

        /// <summary>
        /// Выполняет запрос к SailPlay; при успехе открывает профиль гостя, при отказе сообщает о нём.
        /// </summary>
        protected void Register(Func<RestResponse<StatusResponceContent>> request)
        {
            // The request is passed as a delegate so that it runs inside the loading operation,
            // after the registration message is shown.
            RunLoadingOperation(() =>
            {
                try
                {
                    SetLoadingMessage(CultureHelper.GetCultureString("string_registration"));

                    // A null response or Data counts as a refusal, the same as a non-Ok status.
                    if (request()?.Data?.Status == ResponceStatus.Ok)
                    {
                        // The phone is copied to a local variable, so the profile view opens for
                        // the number that registered even if Phone changes before the generator
                        // runs.
                        var phone = Phone;
                        // On success the profile view is shown through the view session, and the
                        // method returns without the three-second pause.
                        PluginContext.ViewSession.ShowView(() => GuestProfileView.Generator(phone, _viewManager));
                        return;
                    }

                    SetLoadingMessage(CultureHelper.GetCultureString("string_registration_refused"));
                }
                catch (Exception exception)
                {
                    // An exception gets the generic failure text, which is different from the
                    // refusal text used for a non-Ok status, and the exception itself is only
                    // logged.
                    SetLoadingMessage(CultureHelper.GetCultureString("string_application_attempt_failed"));

                    Log.Error(exception, "An attempt to register the guest ended with an error: {ErrorMessage}", exception.Message);
                }

                // This pause is reached only after a refusal or an exception, and it keeps that
                // message visible before the loading operation ends.
                Thread.Sleep(TimeSpan.FromSeconds(3));
            });
        }

        public void GoToBack()
        {
            // Without an order there is no action selector to return to, so the call has no
            // effect.
            if (_orderId.HasValue)
                ShowView(() => ActionSelectorView.Generator(_orderId.Value, _viewManager, _onError, _operationService));
        }

        public void ClosePopUp()
        {
            CloseView();
        }
        #endregion
    }
}
