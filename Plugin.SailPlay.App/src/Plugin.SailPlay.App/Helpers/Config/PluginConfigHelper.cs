using Clients.SailPlay.Models;
using Newtonsoft.Json;
using Plugin.SailPlay.App.Interfaces;
using System;
using System.IO;

namespace Plugin.SailPlay.App.Helpers.Config
{
    /// <summary>
    /// Настройки плагина из файла PluginConfig.json рядом со сборкой.
    /// </summary>
    public class PluginConfig : IPluginConfig
    {
        public bool EnabledBonusWriteOff { get; set; }
        public bool EnabledChequeProcessor { get; set; }
        public bool EnabledMtsPremium { get; set; }
        public bool IsEnabledExtendedLogging { get; set; }
        public int PinCode { get; set; }
        public string SailPlayServer { get; set; }
        public int StoreDepartmentId { get; set; }
        public int StoreDepartmentKey { get; set; }
        public string UpdateServer { get; set; }

        /// <summary>
        /// Адрес внешнего сервиса проверки чека.
        /// </summary>
        public string CheckingPointSaleAddress { get; set; }
    }

    public static class PluginConfigHelper
    {
        /// <summary>
        /// Путь к файлу рядом со сборкой (CodeBase: сборка может быть загружена теневой копией).
        /// </summary>
        internal static string GetConfigPath(string fileName) =>
            Path.Combine(Path.GetDirectoryName(new Uri(typeof(PluginConfigHelper).Assembly.CodeBase).LocalPath), fileName);

        /// <summary>
        /// Загружает настройки плагина.
        /// </summary>
        public static PluginConfig Load()
        {
            // Throws if the file is missing or is not valid JSON.
            return JsonConvert.DeserializeObject<PluginConfig>(File.ReadAllText(GetConfigPath("PluginConfig.json")));
        }

        /// <summary>
        /// Сохраняет настройки плагина.
        /// </summary>
        public static void Save(PluginConfig config)
        {
            // Overwrites the whole file. JSON fields that PluginConfig does not have are lost.
            File.WriteAllText(GetConfigPath("PluginConfig.json"), JsonConvert.SerializeObject(config, Formatting.Indented));
        }

        /// <summary>
        /// Настройки клиента SailPlay.
        /// </summary>
        public static SailPlayConfig ToSailPlayConfig(this IPluginConfig config)
        {
            // Only the server, department id, department key and PIN code reach the SailPlay
            // clients.
            return new SailPlayConfig
            {
                Server = config.SailPlayServer,
                StoreDepartmentId = config.StoreDepartmentId,
                StoreDepartmentKey = config.StoreDepartmentKey,
                PinCode = config.PinCode
            };
        }
    }
}
