using Clients.MtsPremium.Interfaces;
using Newtonsoft.Json;
using System.IO;

namespace Plugin.SailPlay.App.Helpers.Config
{
    /// <summary>
    /// Настройки МТС Премиум из файла MtsConfig.json рядом со сборкой.
    /// </summary>
    public class MtsConfig : IMtsConfig
    {
        public string LocationId { get; set; }
    }

    public static class MtsConfigHelper
    {
        /// <summary>
        /// Загружает настройки МТС Премиум.
        /// </summary>
        public static IMtsConfig Load()
        {
            // Throws if the file is missing or unreadable. Returns null if the file holds JSON
            // null.
            return JsonConvert.DeserializeObject<MtsConfig>(File.ReadAllText(PluginConfigHelper.GetConfigPath("MtsConfig.json")));
        }
    }
}
