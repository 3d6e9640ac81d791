// Replacement for the Clients.CofixDelivery library (not served by NuGet): the plug-in binds these and calls no member.
using Clients.CofixDelivery.Interfaces;

namespace Clients.CofixDelivery.Interfaces
{
    public interface ICofixClientConfig { }

    public interface IDeliveryClient { }
}

namespace Clients.CofixDelivery.Models
{
    public class CofixClientConfig : ICofixClientConfig { }

    public static class CofixClientConfigLoader
    {
        public static ICofixClientConfig Load() => new CofixClientConfig();
    }
}

namespace Clients.CofixDelivery.Clients
{
    public class DeliveryClient : IDeliveryClient
    {
        public DeliveryClient(ICofixClientConfig config) { }
    }
}
