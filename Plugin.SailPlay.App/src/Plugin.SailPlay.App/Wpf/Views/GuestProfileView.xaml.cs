using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models;
using Plugin.SailPlay.App.Wpf.ViewModels;
using Resto.Front.Api.UI;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Views
{
    /// <summary>
    /// Страница профиля гостя.
    /// </summary>
    public partial class GuestProfileView : Window
    {
        public GuestProfileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Создаёт окно с моделью и моделью представления для гостя с телефоном <paramref name="phone"/>.
        /// </summary>
        public static Window Generator(string phone, IViewManager viewManager)
        {
            // Unlike the order pages, this window takes no order, error callback or operation
            // service. The guest is found by phone alone.
            return BaseViewModel.Join(new GuestProfileView(), new GuestProfileViewModel(), new GuestProfileModel(phone, viewManager));
        }
    }
}
