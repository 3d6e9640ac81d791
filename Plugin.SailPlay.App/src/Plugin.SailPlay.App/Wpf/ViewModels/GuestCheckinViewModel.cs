/*
 * Binds a guest check-in screen, where a guest is identified by phone number or loyalty card
 * number, to a GuestCheckinModel. Properties forward to the model. Getters tolerate a missing
 * model and fall back to null, false or a fixed hint, while setters write straight through and
 * need the model to exist. Each command is built afresh on every read and only calls a model
 * method, so the model owns all state and behaviour. The one gating rule is in
 * GoToUserInfoCommand: the guest can proceed only once a valid phone or a non-blank card number is
 * present.
 */
using Plugin.SailPlay.App.Wpf.Models;
using Plugin.SailPlay.App.Wpf.Base;
using System.Windows;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Validators;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model для входа гостя
    /// </summary>
    class GuestCheckinViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new GuestCheckinModel Model { get { return base.Model as GuestCheckinModel; } }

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
                // Unlike the getter, the setter dereferences Model without a null check. Model is
                // null whenever base.Model is not a GuestCheckinModel, so assigning at that point
                // throws.
                Model.Phone = value;
            }
        }

        /// <summary>
        /// Номер карты лояльности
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
        /// Активация/дективация поля "Телефонный номер"
        /// </summary>
        public bool IsPhoneEnabled
        {
            get
            {
                // A missing model reads as disabled, so the phone field stays off until a model is
                // attached.
                return Model?.IsPhoneEnabled ?? false;
            }
            set
            {
                Model.IsPhoneEnabled = value;
            }
        }

        /// <summary>
        /// Активация/дективация поля "Номер карты"
        /// </summary>
        public bool IsCardNumberEnabled
        {
            get
            {
                return Model?.IsCardNumberEnabled ?? false;
            }
            set
            {
                Model.IsCardNumberEnabled = value;
            }
        }

        /// <summary>
        /// The hint depends only on whether the model has a ViewManager. With one, the check-in
        /// description is shown; without one, the prompt to scan the guest card is shown. Both
        /// strings are looked up by key through CultureHelper on every read.
        /// </summary>
        public string FirstHintText
        {
            get
            {
                return Model?.ViewManager != null ? CultureHelper.GetCultureString("string_guest_check_in_description") : CultureHelper.GetCultureString("string_to_check_in_scan_guest_card");
            }
        }

        public string SecondHintText
        {
            get
            {
                // Without a ViewManager there is no second hint, so the bound text is the empty
                // string rather than null.
                return Model?.ViewManager != null ? CultureHelper.GetCultureString("string_guest_check_in_description_second") : string.Empty;
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода номера телефона
        /// </summary>
        public RelayCommand ShowPhoneKeyboardCommand
        {
            get
            {
                // A new RelayCommand is created on every read of this property. The lambda ignores
                // its parameter and does nothing when Model is null.
                return new RelayCommand(obj =>
                {
                    Model?.ShowPhoneKeyboard();
                });
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода номера карты лояльности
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
        /// Закрыть всплывающее окно
        /// </summary>
        public RelayCommand ClosePopUpCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ClosePopUp();
                });
            }
        }

        /// <summary>
        /// Очищает поля ввода
        /// </summary>
        public RelayCommand ClearingInputCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ClearingInputs();
                });
            }
        }

        /// <summary>
        /// Переход в предыдущее всплывающее окно
        /// </summary>
        public RelayCommand GoToBackPopUpCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.GoToBackPopUp();
                });
            }
        }

        /// <summary>
        /// Переход в UserInfoScreen
        /// </summary>
        public RelayCommand GoToUserInfoCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // The second lambda is the run condition. It is true when PhoneValidator
                    // accepts Phone or CardNumber has any non-whitespace character. For example,
                    // an empty Phone with CardNumber "  " gives false, while CardNumber "123"
                    // gives true whatever the phone holds.
                    Model?.GoToUserInfo();
                }, obj => new PhoneValidator().Validate(Phone).IsValid || !string.IsNullOrWhiteSpace(CardNumber));
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public GuestCheckinViewModel()
        {
            // Keeps a model already set on the base class and creates a GuestCheckinModel only
            // when there is none, so the getters above have a model to read.
            base.Model = base.Model ?? new GuestCheckinModel();
        }
    }
}
