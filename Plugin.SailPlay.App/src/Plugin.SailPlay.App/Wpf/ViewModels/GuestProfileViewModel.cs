/*
 * Exposes the editable guest profile fields of a GuestProfileModel to the view: birth date, gender
 * and the three name parts. It also wraps the model's keyboard, gender, close and save actions in
 * commands. Values live only in the model: getters read through a null-conditional access with a
 * fallback, and setters write to it directly. The two gender commands have opposite run
 * conditions, so only the gender not currently chosen can be selected.
 */
using Plugin.SailPlay.App.Wpf.Models;
using Plugin.SailPlay.App.Wpf.Base;
using Clients.SailPlay.Enums;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model для профиля гостя
    /// </summary>
    class GuestProfileViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new GuestProfileModel Model { get { return base.Model as GuestProfileModel; } }

        /// <summary>
        /// Дата рождения
        /// </summary>
        public string BirthDate
        {
            get
            {
                // The birth date is held as a string, so any parsing or format check is left to
                // the model.
                return Model?.BirthDate;
            }
            set
            {
                Model.BirthDate = value;
            }
        }

        /// <summary>
        /// Пол
        /// </summary>
        public Gender Gender
        {
            get
            {
                // With no model the gender reads as Female, and that value also decides which
                // gender command is enabled.
                return Model?.Gender ?? Gender.Female;
            }
            set
            {
                // The setter needs a non-null Model; there is no null check on this path.
                Model.Gender = value;
            }
        }

        /// <summary>
        /// Имя
        /// </summary>
        public string FirstName
        {
            get
            {
                return Model?.FirstName;
            }
            set
            {
                Model.FirstName = value;
            }
        }

        /// <summary>
        /// Фамилия
        /// </summary>
        public string LastName
        {
            get
            {
                return Model?.LastName;
            }
            set
            {
                Model.LastName = value;
            }
        }

        /// <summary>
        /// Отчество
        /// </summary>
        public string MiddleName
        {
            get
            {
                return Model?.MiddleName;
            }
            set
            {
                Model.MiddleName = value;
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода даты рождения
        /// </summary>
        public RelayCommand BirthDateKeyboardCommand
        {
            get
            {
                // Each keyboard command is recreated on every read and only opens the model's
                // keyboard for its field.
                return new RelayCommand(obj =>
                {
                    Model?.ShowBirthDateKeyboard();
                });
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода имени
        /// </summary>
        public RelayCommand FirstNameKeyboardCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ShowFirstNameKeyboard();
                });
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода фамилии
        /// </summary>
        public RelayCommand LastNameKeyboardCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ShowLastNameKeyboard();
                });
            }
        }

        /// <summary>
        /// Выбор мужского пола
        /// </summary>
        public RelayCommand MaleSelectCommand
        {
            get
            {
                // This command can run only while the current Gender is Female, so the male option
                // is disabled once it is chosen. With no model, Gender falls back to Female, which
                // leaves this command enabled even though its action then does nothing.
                return new RelayCommand(obj =>
                {
                    Model?.MaleSelect();
                }, obj => this.Gender == Gender.Female);
            }
        }

        /// <summary>
        /// Выбор женского пола
        /// </summary>
        public RelayCommand FemaleSelectCommand
        {
            get
            {
                // This is the mirror of the male command: it can run only while Gender is Male.
                // With no model, Gender reads as Female, so this command is disabled.
                return new RelayCommand(obj =>
                {
                    Model?.FemaleSelect();
                }, obj => this.Gender == Gender.Male);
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
                    Model?.ClosePopUp();
                });
            }
        }

        /// <summary>
        /// Сохранить изменения
        /// </summary>
        public RelayCommand SaveCommand
        {
            get
            {
                // Saving has no run condition here, so any check of the entered values happens
                // inside the model's Save.
                return new RelayCommand(obj =>
                {
                    Model?.Save();
                });
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public GuestProfileViewModel()
        {
            // Keeps an existing base model and creates a GuestProfileModel only when base.Model is
            // null.
            base.Model = base.Model ?? new GuestProfileModel();
        }
    }
}
