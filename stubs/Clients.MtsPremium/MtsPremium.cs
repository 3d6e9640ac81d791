// Replacement for the Clients.MtsPremium library (not served by NuGet) and the MTS Premium service behind it:
// the service's work is done in memory, in PremiumService.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Clients.MtsPremium.Interfaces;
using Clients.MtsPremium.Models;
using LazyCache;
using RestSharp;

namespace Clients.MtsPremium
{
    /// <summary>The MTS Premium service, in memory.</summary>
    public static class PremiumService
    {
        /// <summary>History items by premium client id.</summary>
        public static ConcurrentDictionary<Guid, List<HistoryItem>> History { get; } = new ConcurrentDictionary<Guid, List<HistoryItem>>();

        /// <summary>The bonus links handed out to premium clients, from MtsPremiumData.json.</summary>
        public static List<PremiumClientContent> BonusLinks { get; } = RestResponses.LoadData<List<PremiumClientContent>>("Clients.MtsPremium/MtsPremiumData.json");
    }
}

namespace Clients.MtsPremium.Models
{
    public class Preference { }

    /// <summary>A premium client, found by the bonus link handed out to it.</summary>
    public class PremiumClientContent
    {
        public string BonusLink { get; set; }
        public Guid ClientId { get; set; }
        public Enum.PremiumStatus Status { get; set; }
    }

    public class HistoryItem
    {
        public string LocationId { get; set; }
        public Guid OrderId { get; set; }
        public DateTime CloseTime { get; set; }
        public Preference[] Preferences { get; set; }
    }
}

namespace Clients.MtsPremium.Enum
{
    public enum PremiumStatus { None, Active, Inactive }
}

namespace Clients.MtsPremium.Interfaces
{
    public interface IMtsConfig
    {
        string LocationId { get; }
    }

    public interface IPremiumClient
    {
        RestResponse SetHistoryItem(Guid clientId, string locationId, Guid orderId, DateTime closeTime, Preference[] preferences);

        RestResponse<PremiumClientContent> GetClientByBonusLink(string bonusLink);
    }
}

namespace Clients.MtsPremium.Clients
{
    public class PremiumClient : IPremiumClient
    {
        public PremiumClient(IMtsConfig config, IAppCache cache) { }

        public RestResponse SetHistoryItem(Guid clientId, string locationId, Guid orderId, DateTime closeTime, Preference[] preferences)
        {
            var history = PremiumService.History.GetOrAdd(clientId, _ => new List<HistoryItem>());
            lock (history)
                history.Add(new HistoryItem { LocationId = locationId, OrderId = orderId, CloseTime = closeTime, Preferences = preferences });

            return RestResponses.Of<object>(null);
        }

        public RestResponse<PremiumClientContent> GetClientByBonusLink(string bonusLink)
        {
            var client = PremiumService.BonusLinks.Find(item => item.BonusLink == bonusLink);
            return RestResponses.Of(client, client is null ? System.Net.HttpStatusCode.NotFound : System.Net.HttpStatusCode.OK);
        }
    }
}
