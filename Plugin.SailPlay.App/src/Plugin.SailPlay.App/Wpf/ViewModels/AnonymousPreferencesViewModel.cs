using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Controls.NotificationBar;
using Plugin.SailPlay.App.Wpf.Models;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model предпочтений анонимного гостя: промокод или МТС Премиум
    /// </summary>
    internal class AnonymousPreferencesViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new AnonymousPreferencesModel Model { get { return base.Model as AnonymousPreferencesModel; } }

        /// <summary>
        /// Промокод
        /// </summary>
        public string Promocode
        {
            // This returns null when no AnonymousPreferencesModel is attached.
            get => Model?.Promocode;
            // The setter requires an attached model and throws NullReferenceException without one.
            set => Model.Promocode = value;
        }

        /// <summary>
        /// Статус промокода
        /// </summary>
        public PromocodeHelper.PromocodeStatus PromocodeStatus => Model?.PromocodeStatus ?? PromocodeHelper.PromocodeStatus.Default;

        /// <summary>
        /// Признак активации промокода
        /// </summary>
        public bool IsPromocodeActivated => Model?.IsPromocodeActivated ?? false;

        /// <summary>
        /// Вид уведомления
        /// </summary>
        public NotificationType NotificationType => Model?.NotificationType ?? NotificationType.None;

        /// <summary>
        /// Заголовок уведомления
        /// </summary>
        public string NotificationTitle => Model?.NotificationTitle;

        /// <summary>
        /// Текст уведомления
        /// </summary>
        public string NotificationText => Model?.NotificationText;

        /// <summary>
        /// Показать клавиатуру для ввода промокода
        /// </summary>
        public RelayCommand PromocodeKeyboardCommand =>
            new RelayCommand(obj => Model?.ShowPromocodeKeyboard());

        /// <summary>
        /// Активация промокода
        /// </summary>
        public RelayCommand PromocodeActivateCommand =>
            new RelayCommand(obj => Model?.Activate(), obj => Model?.CanPromocodeActivate() ?? false);

        /// <summary>
        /// Очистить поле ввода
        /// </summary>
        public RelayCommand ClearingInputCommand =>
            new RelayCommand(obj => Model?.ClearingInput());

        /// <summary>
        /// Переход на предыдущее всплывающее окно
        /// </summary>
        public RelayCommand BackCommand =>
            new RelayCommand(obj => Model?.GoToBackPopUp());

        /// <summary>
        /// Переход к заказу, если промокод действует или применён МТС Премиум
        /// </summary>
        public RelayCommand ContinueCommand =>
            new RelayCommand(obj => Model?.ToOrder(), obj => Model?.CanContinue() ?? false);

        /// <summary>
        /// Конструктор
        /// </summary>
        public AnonymousPreferencesViewModel()
        {
            // A model already set on the base is kept; otherwise one is created. Without a model
            // the read-only properties fall back to Default, false or None. The activate and
            // continue commands are then disabled because their checks yield false.
            base.Model = base.Model ?? new AnonymousPreferencesModel();
        }
    }
}
