using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model выбора действия с заказом
    /// </summary>
    public class ActionSelectorViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new ActionSelectorModel Model { get { return base.Model as ActionSelectorModel; } }

        /// <summary>
        /// Видимость перехода к бонусам МТС Премиум
        /// </summary>
        public Visibility MtsBonusVisibility => Model?.IsMtsPremiumEnabled == true ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Переход ко входу гостя
        /// </summary>
        public RelayCommand GuestCheckinCommand =>
            new RelayCommand(obj => Model?.ShowGuestCheckin());

        /// <summary>
        /// Переход к регистрации гостя
        /// </summary>
        public RelayCommand RegistrationCommand =>
            new RelayCommand(obj => Model?.ShowRegistration());

        /// <summary>
        /// Переход к новой карте гостя
        /// </summary>
        public RelayCommand NewCardCommand =>
            new RelayCommand(obj => Model?.ShowNewCard());

        /// <summary>
        /// Переход к промокоду
        /// </summary>
        public RelayCommand PromocodeCommand =>
            new RelayCommand(obj => Model?.ShowPromocode());

        /// <summary>
        /// Переход к предпочтениям анонимного гостя
        /// </summary>
        public RelayCommand AnonymousPreferencesCommand =>
            new RelayCommand(obj => Model?.ShowAnonymousPreferences());

        /// <summary>
        /// Переход к бонусам МТС Премиум
        /// </summary>
        public RelayCommand MtsBonusCommand =>
            new RelayCommand(obj => Model?.ShowMtsBonus(), obj => Model?.IsMtsPremiumEnabled ?? false);

        /// <summary>
        /// Переход на экран заказа
        /// </summary>
        public RelayCommand ToOrderCommand =>
            new RelayCommand(obj => Model?.ToOrder());

        /// <summary>
        /// Конструктор
        /// </summary>
        public ActionSelectorViewModel()
        {
            // A model already present on the base view model is kept, and a new
            // ActionSelectorModel is created only when none exists. The typed Model property
            // yields null if the base model is of another type, so every command and
            // MtsBonusVisibility go through null checks. Each command getter builds a new
            // RelayCommand on every read.
            base.Model = base.Model ?? new ActionSelectorModel();
        }
    }
}
