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
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Выполняет действие вне потока интерфейса, показывая экран загрузки.
        /// </summary>
        protected void RunLoadingOperation(Action action)
        {
            SetLoading(+1);

            Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    Log.Error(exception, "The operation failed: {ErrorMessage}", exception.Message);
                }
                finally
                {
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
            var count = System.Threading.Interlocked.Add(ref _loadingOperations, change);
            OnPropertyChanged(nameof(LoadingVisibility));
            return count;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }

        #endregion
    }
}
