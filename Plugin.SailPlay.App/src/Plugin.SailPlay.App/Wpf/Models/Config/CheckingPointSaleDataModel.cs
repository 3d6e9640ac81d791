/*
 * Holds a single Address value for a settings dialog and ends the dialog with a result. The
 * constructor sets Address inside the base class loading operation, and Cancel or Apply close the
 * window with DialogResult false or true.
 */
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views.Config;
using Serilog;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Models.Config
{
    /// <summary>
    /// Представляет модель для страницы настройки интеграции с внешним сервисом проверки чека.
    /// </summary>
    public class CheckingPointSaleDataModel : BaseModel
    {
        /*============================================================================================*/
        #region // Ctor & Destructor //

        public CheckingPointSaleDataModel(string address)
        {
            RunLoadingOperation(() =>
            {
                Address = address;
            });
        }
        #endregion

        /*============================================================================================*/
        #region // Accessors //

        private string _address;
        public string Address
        {
            get { return _address; }
            set
            {
                // PropertyChanged is raised only when the address actually changes.
                if (_address != value)
                {
                    _address = value;
                    OnPropertyChanged(nameof(Address));
                }
            }
        }
        #endregion

        internal void Cancel()
        {
            // DialogResult is set before Close on the UI thread, so code that showed this window
            // as a modal dialog receives false; Apply does the same with true.
            ViewModel.Window.Dispatcher.Invoke(() =>
            {
                ViewModel.Window.DialogResult = false;
                ViewModel.Window.Close();
            });
        }

        internal void Apply()
        {
            ViewModel.Window.Dispatcher.Invoke(() =>
            {
                ViewModel.Window.DialogResult = true;
                ViewModel.Window.Close();
            });
        }

        protected override void Dispose(bool disposing)
        {
            // Adds nothing to the base class disposal.
            base.Dispose(disposing);
        }
    }
}
