using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models.Config;

namespace Plugin.SailPlay.App.Wpf.ViewModels.Config
{
    /// <summary>
    /// View Model настройки внешнего сервиса проверки чека
    /// </summary>
    public class CheckingPointSaleDataViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new CheckingPointSaleDataModel Model { get { return base.Model as CheckingPointSaleDataModel; } }

        /// <summary>
        /// Адрес сервиса
        /// </summary>
        public string Address
        {
            // No constructor sets a model here, so this returns null until a
            // CheckingPointSaleDataModel is assigned. The setter below throws without one.
            get => Model?.Address;
            set => Model.Address = value;
        }

        /// <summary>
        /// Сохранить
        /// </summary>
        public RelayCommand ApplyCommand =>
            new RelayCommand(obj => Model?.Apply());

        /// <summary>
        /// Отменить
        /// </summary>
        public RelayCommand CancelCommand =>
            new RelayCommand(obj => Model?.Cancel());
    }
}
