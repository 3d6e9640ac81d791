/*
 * Base view model that a WPF window binds to. It re-raises every change notification of its
 * attached BaseModel under the same property name. Because of this, bindings to LoadingVisibility
 * and LoadingMessage here refresh when the model's counter or message changes. Join wires a
 * window, view model and model together. It disposes the model when the window closes and can
 * register the page as the current barcode receiver.
 */
using Plugin.SailPlay.App.Helpers;
using System;
using System.ComponentModel;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Base
{
    /// <summary>
    /// Базовая модель представления: передаёт изменения модели представлению.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        private BaseModel _model;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Модель страницы.
        /// </summary>
        public BaseModel Model
        {
            get => _model;
            set
            {
                // The old model is unsubscribed first, so a replaced model no longer pushes
                // changes to this view model.
                if (_model != null)
                    _model.PropertyChanged -= OnModelPropertyChanged;

                _model = value;

                if (_model != null)
                    _model.PropertyChanged += OnModelPropertyChanged;

                // An empty property name tells WPF bindings that every property may have changed,
                // so all of them re-read from the new model.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
            }
        }

        /// <summary>
        /// Окно страницы.
        /// </summary>
        public Window Window { get; set; }

        /// <summary>
        /// Видимость экрана загрузки.
        /// </summary>
        public Visibility LoadingVisibility => Model?.LoadingVisibility ?? Visibility.Collapsed;

        /// <summary>
        /// Сообщение экрана загрузки.
        /// </summary>
        public string LoadingMessage => Model?.LoadingMessage;

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The original event args are passed on, so the property name stays the same as the
            // model's.
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Связывает модель, модель представления и окно; сканер штрихкодов передаёт коды странице, пока окно открыто.
        /// </summary>
        public static TWindow Join<TWindow>(TWindow window, BaseViewModel viewModel, BaseModel model, Action<string> onBarcodeScanned = null)
            where TWindow : Window
        {
            model.ViewModel = viewModel;
            viewModel.Model = model;
            viewModel.Window = window;
            window.DataContext = viewModel;
            // The model is disposed on every window close, so a model should not be shared between
            // windows.
            window.Closed += (sender, args) => model.Dispose();

            if (onBarcodeScanned != null)
            {
                // The latest joined page with a handler replaces any earlier one; only one page
                // receives scans at a time.
                BarcodeScannedHelper.OpenScreen = onBarcodeScanned;
                window.Closed += (sender, args) =>
                {
                    // The handler is cleared only if it is still this page's own. A page opened
                    // later, which already replaced it, keeps its registration when this window
                    // closes.
                    if (BarcodeScannedHelper.OpenScreen == onBarcodeScanned)
                        BarcodeScannedHelper.OpenScreen = null;
                };
            }

            return window;
        }
    }
}
