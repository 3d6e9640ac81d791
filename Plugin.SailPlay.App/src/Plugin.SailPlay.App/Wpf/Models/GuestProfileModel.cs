/*
 * Loads and edits the SailPlay profile of the guest with a given phone. The constructor fetches
 * the guest's info inside a loading operation and copies the name, birth date and gender into
 * bindable properties. The keyboard and gender methods change those properties, and Save sends
 * every field back under the same phone. On an Ok status Save closes the page. Otherwise it shows
 * a failure message and waits three seconds. The phone is fixed at construction and is the only
 * key used both to load and to update the guest.
 */
using Clients.SailPlay.Enums;
using Clients.SailPlay.Params;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Wpf.Base;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы профиля гостя.
    /// </summary>
    public class GuestProfileModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        private readonly string _phone;
        /// <summary>
        /// Passed to ShowKeyboard by each keyboard method.
        /// </summary>
        private readonly IViewManager _viewManager;

        private string _firstName;
        private string _lastName;
        private string _middleName;
        private string _birthDate;
        private Gender _gender;

        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        public GuestProfileModel() { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="GuestProfileModel"/> для гостя с телефоном <paramref name="phone"/>.
        /// </summary>
        public GuestProfileModel(string phone, IViewManager viewManager)
        {
            // Kept for Save, which sends it as the guest's identifier rather than any edited
            // value.
            _phone = phone;
            _viewManager = viewManager;

            RunLoadingOperation(() =>
            {
                // The null-conditional chain turns a null response, null Data or null User into
                // null, so a failed lookup leaves all fields at their defaults instead of
                // throwing.
                var guest = PluginContext.UserClient.GetUserInfo(new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, phone))?.Data?.User;

                if (guest is null)
                    return;

                // Each setter raises PropertyChanged, so the bound fields refresh as they are
                // filled.
                FirstName = guest.FirstName;
                LastName = guest.LastName;
                MiddleName = guest.MiddleName;
                BirthDate = guest.BirthDate;
                Gender = guest.Gender;
            });
        }
        #endregion

        /*============================================================================================*/
        #region // Accessors //

        public string FirstName
        {
            get => _firstName;
            set { _firstName = value; OnPropertyChanged(nameof(FirstName)); }
        }

        public string LastName
        {
            get => _lastName;
            set { _lastName = value; OnPropertyChanged(nameof(LastName)); }
        }

        public string MiddleName
        {
            get => _middleName;
            set { _middleName = value; OnPropertyChanged(nameof(MiddleName)); }
        }

        /// <summary>
        /// Получает или задает дату рождения (ГГГГ-ММ-ДД).
        /// </summary>
        public string BirthDate
        {
            // The keyboard for this field is capped at 10 characters, exactly the length of a date
            // in the form YYYY-MM-DD. The string is sent to UpdateUser as typed, with no parsing
            // here.
            get => _birthDate;
            set { _birthDate = value; OnPropertyChanged(nameof(BirthDate)); }
        }

        public Gender Gender
        {
            get => _gender;
            set { _gender = value; OnPropertyChanged(nameof(Gender)); }
        }
        #endregion

        /*============================================================================================*/
        #region // Methods //

        public void ShowBirthDateKeyboard() => BirthDate = ShowKeyboard(_viewManager, "string_enter_birth_date", BirthDate, 10);

        /// <summary>
        /// Names are capped at 50 characters on the keyboard.
        /// </summary>
        public void ShowFirstNameKeyboard() => FirstName = ShowKeyboard(_viewManager, "string_enter_first_name", FirstName, 50);

        public void ShowLastNameKeyboard() => LastName = ShowKeyboard(_viewManager, "string_enter_last_name", LastName, 50);

        /// <summary>
        /// The gender buttons only set the property; nothing is sent until Save.
        /// </summary>
        public void MaleSelect() => Gender = Gender.Male;

        public void FemaleSelect() => Gender = Gender.Female;

        /// <summary>
        /// Отправляет изменения профиля в SailPlay и закрывает страницу.
        /// </summary>
        public void Save()
        {
            RunLoadingOperation(() =>
            {
                // A null response or missing Data fails this comparison the same way a non-Ok
                // status does.
                if (PluginContext.UserClient.UpdateUser(_phone, FirstName, LastName, MiddleName, BirthDate, Gender)?.Data?.Status == ResponceStatus.Ok)
                {
                    // The page closes only after a confirmed Ok status.
                    ClosePopUp();
                    return;
                }

                // On failure the page stays open with its edits, so the operator can try again.
                SetLoadingMessage(CultureHelper.GetCultureString("string_application_attempt_failed"));
                // Sleeping inside the loading operation keeps the failure message up for three
                // seconds before the operation ends.
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(3));
            });
        }

        public void ClosePopUp()
        {
            CloseView();
        }
        #endregion
    }
}
