using System.Globalization;
using System.Resources;

namespace Plugin.SailPlay.App.Helpers
{
    /// <summary>
    /// Строки интерфейса из таблицы CultureHelper.resx.
    /// </summary>
    public static class CultureHelper
    {
        /// <summary>
        /// Resources are found by the type's full name, so the .resx must keep this class's
        /// namespace and name.
        /// </summary>
        private static readonly ResourceManager Strings = new ResourceManager(typeof(CultureHelper));

        /// <summary>
        /// Ключ культуры интерфейса, например "ru-RU".
        /// </summary>
        public static string GetUICultureKey()
        {
            return CultureInfo.CurrentUICulture.Name;
        }

        /// <summary>
        /// Строка по ключу; ключ, если строки нет.
        /// </summary>
        public static string GetCultureString(string key)
        {
            // The ResourceManager falls back to parent cultures and neutral resources before the
            // key itself is returned.
            return Strings.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        }
    }
}
