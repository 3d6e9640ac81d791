using System.Windows;
using Plugin.SailPlay.App.Wpf.Models;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Helpers;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model для предупреждающего сообщения о количестве бонусов Мтс-клиента
    /// </summary>
    public class OrderMtsBonusViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new OrderMtsBonusModel Model { get { return base.Model as OrderMtsBonusModel; } }

        /// <summary>
        /// Переход на предыдущего всплывающего окна
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                // Each read returns a new RelayCommand; no predicate is given, so nothing here
                // gates going back or to the order.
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
        public OrderMtsBonusViewModel()
        {
            // Keeps a model already on the base, else creates one; a model of another type makes
            // Model null and both commands do nothing.
            base.Model = base.Model ?? new OrderMtsBonusModel();
        }
    }
}
