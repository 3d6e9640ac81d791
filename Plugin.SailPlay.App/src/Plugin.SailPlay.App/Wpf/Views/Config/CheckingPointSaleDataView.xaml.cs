using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models.Config;
using Plugin.SailPlay.App.Wpf.ViewModels.Config;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Views.Config
{
    /// <summary>
    /// Диалог настройки внешнего сервиса проверки чека.
    /// </summary>
    public partial class CheckingPointSaleDataView : Window
    {
        public CheckingPointSaleDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Создаёт диалог с моделью и моделью представления для адреса сервиса.
        /// </summary>
        public static Window Generator(string address)
        {
            // The address is only the starting value. After an OK, Main reads the edited Address
            // back from this model through DataContext.
            return BaseViewModel.Join(new CheckingPointSaleDataView(), new CheckingPointSaleDataViewModel(), new CheckingPointSaleDataModel(address));
        }
    }
}
