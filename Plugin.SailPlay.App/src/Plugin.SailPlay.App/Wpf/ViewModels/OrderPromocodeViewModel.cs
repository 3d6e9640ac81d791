using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model промокода заказа
    /// </summary>
    internal class OrderPromocodeViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new OrderPromocodeModel Model { get { return base.Model as OrderPromocodeModel; } }

        /// <summary>
        /// Промокод
        /// </summary>
        public string Promocode
        {
            // Null when Model is not an OrderPromocodeModel. The activate command reads this and
            // stays disabled while the code is null, empty or only whitespace.
            get => Model?.Promocode;
            set => Model.Promocode = value;
        }

        /// <summary>
        /// Заголовок промокода
        /// </summary>
        public string PromocodeTitle => Model?.PromocodeTitle ?? CultureHelper.GetCultureString("string_promocode");

        /// <summary>
        /// Статус промокода
        /// </summary>
        public PromocodeHelper.PromocodeStatus PromocodeStatus => Model?.PromocodeStatus ?? PromocodeHelper.PromocodeStatus.Default;

        /// <summary>
        /// Признак активации промокода
        /// </summary>
        public bool IsPromocodeActivated => Model?.IsPromocodeActivated ?? false;

        /// <summary>
        /// Показать клавиатуру для ввода промокода
        /// </summary>
        public RelayCommand PromocodeKeyboardCommand =>
            new RelayCommand(obj => Model?.ShowPromocodeKeyboard());

        /// <summary>
        /// Активация промокода
        /// </summary>
        public RelayCommand PromocodeActivateCommand =>
            new RelayCommand(obj => Model?.PromocodeActivate(), obj => !string.IsNullOrWhiteSpace(Promocode));

        /// <summary>
        /// Сброс промокода
        /// </summary>
        public RelayCommand RemovePromocode =>
            new RelayCommand(obj => Model?.RemovePromocode());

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
        /// Переход на экран заказа
        /// </summary>
        public RelayCommand ToOrderCommand =>
            new RelayCommand(obj => Model?.ToOrder());

        /// <summary>
        /// Конструктор
        /// </summary>
        public OrderPromocodeViewModel()
        {
            // Keeps a model that is already set and otherwise creates an empty
            // OrderPromocodeModel, so Model is not null right after construction. The fallbacks
            // above apply only when Model is null: the localized "string_promocode" title, status
            // Default and not activated.
            base.Model = base.Model ?? new OrderPromocodeModel();
        }
    }
}
