/*
 * Asks SailPlay whether a promocode can be used and reduces the answer to two states. It can
 * optionally check the code for a specific guest by phone. Every failure path, including
 * exceptions, ends in Disabled.
 */
using Clients.SailPlay.Enums;
using Clients.SailPlay.Params;
using Serilog;
using System;
using System.Collections.Generic;

namespace Plugin.SailPlay.App.Helpers
{
    public static class PromocodeHelper
    {
        /// <summary>
        /// Статус промокода.
        /// </summary>
        public enum PromocodeStatus
        {
            /// <summary>Промокод действует.</summary>
            Default,
            /// <summary>Промокод недоступен.</summary>
            Disabled
        }

        /// <summary>
        /// Проверяет промокод в SailPlay: действующий (для гостя, если указан телефон) - Default, иначе Disabled.
        /// </summary>
        public static PromocodeStatus CheckPromocode(string code, string phone)
        {
            try
            {
                // Without a phone the code is checked with no user identifiers at all. With a
                // phone it is checked with exactly one identifier of type Phone.
                var userIds = phone is null
                    ? Array.Empty<KeyValuePair<UserIdParam, object>>()
                    : new[] { new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, phone) };

                // A missing response or a missing Data part leaves content null, and the check
                // below then yields Disabled.
                var content = PluginContext.PromocodeClient.GetPromocodeInfo(code, userIds)?.Data;

                // Both conditions must hold: a status of Ok with IsActive false still counts as
                // Disabled.
                return content?.Status == ResponceStatus.Ok && content.IsActive ? PromocodeStatus.Default : PromocodeStatus.Disabled;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An error occurred while checking promocode {Promocode}: {ErrorMessage}", code, ex.Message);

                // A transport or parsing error is reported to the caller the same way as an
                // inactive code.
                return PromocodeStatus.Disabled;
            }
        }
    }
}
