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
            get
            {
                return Model?.Promocode;
            }
            set
            {
                Model.Promocode = value;
            }
        }

        /// <summary>
        /// Заголовок промокода
        /// </summary>
        public string PromocodeTitle
        {
            get
            {
                return Model?.PromocodeTitle ?? CultureHelper.GetCultureString("string_promocode");
            }
        }

        /// <summary>
        /// Статус промокода
        /// </summary>
        public PromocodeHelper.PromocodeStatus PromocodeStatus
        {
            get
            {
                return Model?.PromocodeStatus ?? PromocodeHelper.PromocodeStatus.Default;
            }
        }

        /// <summary>
        /// Признак активации промокода
        /// </summary>
        public bool IsPromocodeActivated
        {
            get
            {
                return Model?.IsPromocodeActivated ?? false;
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода промокода
        /// </summary>
        public RelayCommand PromocodeKeyboardCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ShowPromocodeKeyboard();
                });
            }
        }

        /// <summary>
        /// Активация промокода
        /// </summary>
        public RelayCommand PromocodeActivateCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.PromocodeActivate();
                }, obj => !string.IsNullOrWhiteSpace(Promocode));
            }
        }

        /// <summary>
        /// Сброс промокода
        /// </summary>
        public RelayCommand RemovePromocode
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.RemovePromocode();
                });
            }
        }

        /// <summary>
        /// Очистить поле ввода
        /// </summary>
        public RelayCommand ClearingInputCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ClearingInput();
                });
            }
        }

        /// <summary>
        /// Переход на предыдущее всплывающее окно
        /// </summary>
        public RelayCommand BackCommand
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
        /// Переход на экран заказа
        /// </summary>
        public RelayCommand ToOrderCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ToOrder();
                });
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public OrderPromocodeViewModel()
        {
            base.Model = base.Model ?? new OrderPromocodeModel();
        }
    }
}
