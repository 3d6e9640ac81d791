/*
 * Drives issuing a new card to a guest through phone confirmation: the guest enters a phone,
 * requests an SMS code, enters the code and a card number, and then the card is registered.
 * Bindings and commands match the registration flow, but they forward to a NewCardModel. The final
 * step calls NewCardRegistration, gated by CanNewCardRegistration. Getters fall back to null or 0
 * when the model is missing, while setters write to the model directly and need it present.
 * Commands are rebuilt on each property read.
 */
using Plugin.SailPlay.App.Wpf.Models;
using Plugin.SailPlay.App.Wpf.Base;
using System.Windows;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Validators;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model вторичной регистрации
    /// </summary>
    class NewCardViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new NewCardModel Model { get { return base.Model as NewCardModel; } }

        /// <summary>
        /// Количество секунд перед отправкой
        /// </summary>
        public int NumberSecondsBeforeSending
        {
            get
            {
                // Zero is the state in which a code may be sent, and 0 is also returned when there
                // is no model.
                return Model?.NumberSecondsBeforeSending ?? 0;
            }
            set
            {
                // This setter and the ones below have no null check, so a missing NewCardModel
                // makes assignment throw.
                Model.NumberSecondsBeforeSending = value;
            }
        }

        /// <summary>
        /// Номер телефона
        /// </summary>
        public string Phone
        {
            get
            {
                return Model?.Phone;
            }
            set
            {
                Model.Phone = value;
            }
        }

        /// <summary>
        /// Смс код
        /// </summary>
        public string Code
        {
            get
            {
                return Model?.Code;
            }
            set
            {
                Model.Code = value;
            }
        }

        /// <summary>
        /// Номер карты
        /// </summary>
        public string CardNumber
        {
            get
            {
                return Model?.CardNumber;
            }
            set
            {
                Model.CardNumber = value;
            }
        }

        /// <summary>
        /// Текст кнопки реотправки смс кода
        /// </summary>
        public string ResendButtonText
        {
            get
            {
                return Model?.ResendButtonText;
            }
            set
            {
                Model.ResendButtonText = value;
            }
        }

        /// <summary>
        /// Закрыть всплывающее окно
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // The run condition is passed explicitly as null, so closing depends on no
                    // field value here.
                    Model?.ClosePopUp();
                }, null);
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода номера телефона
        /// </summary>
        public RelayCommand ShowPhoneKeyboardCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // The keyboard commands only ask the model to open the keyboard for their
                    // field and do nothing when Model is null.
                    Model?.ShowPhoneKeyboard();
                });
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода номера СМС
        /// </summary>
        public RelayCommand ShowSmsCodeKeyboardCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ShowSmsCodeKeyboard();
                });
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода номера карты
        /// </summary>
        public RelayCommand ShowCardNumberKeyboardCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ShowCardNumberKeyboard();
                });
            }
        }

        /// <summary>
        /// Очистить input поле
        /// </summary>
        public RelayCommand ClearingInputCommand
        {
            get
            {
                // Clearing is enabled only while Phone is non-empty. Text in the code or card
                // field alone does not enable it.
                return new RelayCommand(obj =>
                {
                    Model?.ClearingInput();
                }, obj => !string.IsNullOrEmpty(Phone));
            }
        }

        /// <summary>
        /// Перейти назад
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                // Back is offered only when the model holds a non-null _orderId; a missing model
                // disables it too.
                return new RelayCommand(obj =>
                {
                    Model?.GoToBack();
                }, obj => Model?._orderId != null);
            }
        }

        /// <summary>
        /// Команда отправки смс кода для регистрации
        /// </summary>
        public RelayCommand SendCodeButtonCommand
        {
            get
            {
                // Needs the countdown at exactly 0 and a phone that PhoneValidator accepts. A new
                // validator is built each time the condition is evaluated.
                return new RelayCommand(obj =>
                {
                    Model?.SendSmsCode();
                }, obj => NumberSecondsBeforeSending == 0 && new PhoneValidator().Validate(Phone).IsValid);
            }
        }

        /// <summary>
        /// Команда регистрации новой карты гостю 
        /// </summary>
        public RelayCommand RegButtonCommand
        {
            get
            {
                // Whether the card can be registered is left to the model's
                // CanNewCardRegistration. ?? false disables the command when there is no model.
                return new RelayCommand(obj =>
                {
                    Model?.NewCardRegistration();
                }, obj => Model?.CanNewCardRegistration() ?? false);
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public NewCardViewModel()
        {
            // Creates a NewCardModel only if the base class has no model yet.
            base.Model = base.Model ?? new NewCardModel();
        }
    }
}
