/*
 * Base for page models. It raises change notifications and runs background work while a loading
 * overlay is shown. A shared counter of running operations decides the overlay's visibility, so
 * overlapping operations keep it visible until the last one ends. The loading message is cleared
 * when that count returns to zero. Helpers for the on-screen keyboard and for closing the window
 * reach the window through ViewModel. ViewModel is assigned in BaseViewModel.Join, so those
 * helpers need Join to have run first. Dispose does nothing unless a subclass overrides
 * Dispose(bool).
 */
using Plugin.SailPlay.App.Helpers;
using Resto.Front.Api.UI;
using Serilog;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Base
{
    /// <summary>
    /// Базовая модель страницы: уведомления об изменениях и длительные операции с экраном загрузки.
    /// </summary>
    public abstract class BaseModel : INotifyPropertyChanged, IDisposable
    {
        /*============================================================================================*/
        #region // Private Fields //

        private int _loadingOperations;
        private string _loadingMessage;

        #endregion

        /*============================================================================================*/
        #region // Accessors //

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Модель представления страницы.
        /// </summary>
        public BaseViewModel ViewModel { get; set; }

        /// <summary>
        /// Видимость экрана загрузки.
        /// </summary>
        public Visibility LoadingVisibility => _loadingOperations > 0 ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Сообщение экрана загрузки.
        /// </summary>
        public string LoadingMessage => _loadingMessage;

        #endregion

        /*============================================================================================*/
        #region // Methods //

        protected void OnPropertyChanged(string propertyName)
        {
            // This may be raised on a worker thread, because the loading helpers below call it
            // from inside Task.Run.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Выполняет действие вне потока интерфейса, показывая экран загрузки.
        /// </summary>
        protected void RunLoadingOperation(Action action)
        {
            // The counter is raised before the task starts, so the overlay is visible even if the
            // action finishes at once.
            SetLoading(+1);

            // The action runs on the thread pool and the method returns immediately. Callers
            // cannot await it, and any result must be set from inside the action.
            Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    // Exceptions are logged and swallowed, so a failing action only ends the
                    // loading state.
                    Log.Error(exception, "The operation failed: {ErrorMessage}", exception.Message);
                }
                finally
                {
                    // Only the operation that brings the count back to 0 clears the message. With
                    // two operations running, the first one to finish leaves the other's message
                    // on screen.
                    if (SetLoading(-1) == 0)
                        SetLoadingMessage(null);
                }
            });
        }

        /// <summary>
        /// Задаёт сообщение экрана загрузки.
        /// </summary>
        protected void SetLoadingMessage(string message)
        {
            _loadingMessage = message;
            OnPropertyChanged(nameof(LoadingMessage));
        }

        private int SetLoading(int change)
        {
            // Interlocked.Add returns the new value, so concurrent increments and decrements from
            // several tasks never lose an update.
            var count = System.Threading.Interlocked.Add(ref _loadingOperations, change);
            OnPropertyChanged(nameof(LoadingVisibility));
            return count;
        }

        /// <summary>
        /// Показывает экранную клавиатуру iikoFront с заголовком из таблицы строк; при ошибке возвращает прежний текст.
        /// </summary>
        protected string ShowKeyboard(IViewManager viewManager, string titleKey, string input, int maxLength)
        {
            try
            {
                // KeyboardHelper hides this window while the keyboard is open and shows it again
                // afterwards. It trims the result to maxLength and keeps the old text on cancel.
                return KeyboardHelper.ShowKeyboard(viewManager, ViewModel.Window, CultureHelper.GetCultureString(titleKey), input, maxLength);
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                return input;
            }
        }

        /// <summary>
        /// Показывает окно страницы вместо текущего.
        /// </summary>
        protected static void ShowView(Func<Window> generator)
        {
            try
            {
                PluginContext.ViewSession.ShowView(generator);
            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
            }
        }

        /// <summary>
        /// Закрывает окно страницы.
        /// </summary>
        protected void CloseView()
        {
            // Close must run on the window's own dispatcher thread, because this method can be
            // called from a background operation.
            ViewModel.Window.Dispatcher.Invoke(() => { ViewModel.Window.Close(); });
        }

        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer in this class; suppressing finalization only matters for
            // subclasses that add one.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        #endregion
    }
}
