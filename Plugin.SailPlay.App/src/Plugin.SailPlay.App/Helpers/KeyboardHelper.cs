using Resto.Front.Api.UI;
using System.Windows;

namespace Plugin.SailPlay.App.Helpers
{
    public static class KeyboardHelper
    {
        /// <summary>
        /// Показывает экранную клавиатуру iikoFront; окно плагина на это время уступает ей место.
        /// </summary>
        /// <returns>Введённый текст, не длиннее maxLength; прежний, если ввод отменён.</returns>
        public static string ShowKeyboard(IViewManager viewManager, Window window, string title, string input, int maxLength)
        {
            // With no view manager, the input comes back unchanged and the window is never hidden.
            if (viewManager is null)
                return input;

            // Dispatcher.Invoke lets this hide work when called from a pool thread, as
            // RunLoadingOperation does.
            window.Dispatcher.Invoke(window.Hide);

            try
            {
                var text = viewManager.ShowKeyboard(title, input, maxLength) ?? input;

                // Longer results are cut to maxLength. For example, 12 characters with maxLength
                // 11 keep the first 11.
                return text != null && text.Length > maxLength ? text.Substring(0, maxLength) : text;
            }
            finally
            {
                // The window is shown again even if the keyboard throws.
                window.Dispatcher.Invoke(window.Show);
            }
        }
    }
}
