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
    }
}

namespace Clients.MtsPremium.Models
{
    public class Preference { }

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
    }
}
