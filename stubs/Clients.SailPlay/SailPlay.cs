// Replacement for the Clients.SailPlay library (not served by NuGet) and the SailPlay service behind it:
// the service's work is done in memory, in SailPlayService.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Clients.SailPlay.Enums;
using Clients.SailPlay.Interfaces;
using Clients.SailPlay.Models;
using Clients.SailPlay.Params;
using Clients.SailPlay.ResponceContent;
using RestSharp;

namespace Clients.SailPlay
{
    /// <summary>The SailPlay service, in memory.</summary>
    public static partial class SailPlayService
    {
        /// <summary>Purchases by purchase id.</summary>
        public static ConcurrentDictionary<string, Purchase> Purchases { get; } = new ConcurrentDictionary<string, Purchase>();

        /// <summary>The service's data, from SailPlayData.json.</summary>
        public static SailPlayData Data { get; } = RestResponses.LoadData<SailPlayData>("Clients.SailPlay/SailPlayData.json");

        internal static string GetPhone(KeyValuePair<UserIdParam, object>[] userIds) =>
            userIds.Where(id => id.Key == UserIdParam.Phone).Select(id => id.Value as string).FirstOrDefault();
    }
}

namespace Clients.SailPlay.Models
{
    public class SailPlayConfig
    {
        public string Server { get; set; }
        public int StoreDepartmentId { get; set; }
        public int StoreDepartmentKey { get; set; }
        public int PinCode { get; set; }
    }

    public class CartItem
    {
        public string Sku { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
    }

    public class SailPlayData
    {
        public List<Promocode> Promocodes { get; set; } = new List<Promocode>();
        public List<Guest> Guests { get; set; } = new List<Guest>();
        /// <summary>Products a guest may take for points.</summary>
        public List<ProductInfo> BonusProducts { get; set; } = new List<ProductInfo>();
    }

    public class Promocode
    {
        public string Code { get; set; }
        public bool IsActive { get; set; }
        /// <summary>The guest the code is given to; null for every guest.</summary>
        public string Phone { get; set; }
    }

    public class Purchase
    {
        public string PurchaseId { get; set; }
        public string Phone { get; set; }
        public ulong? CalculationId { get; set; }
        public IReadOnlyList<CartItem> Cart { get; set; }
        public IReadOnlyList<string> Promocodes { get; set; }
        public decimal PaidAmount { get; set; }
        public object Attributes { get; set; }
        public DateTime CreatedAt { get; set; } = DateTime.Now;
    }
}

namespace Clients.SailPlay.Params
{
    public enum CreatePurchaseParam { PurchaseId, IsCheckPaymentOff, CalculationId, PurchaseAttributes, Promocodes, PaidAmount, Cart }

    public enum UserIdParam { Phone, CardNumber }
}

namespace Clients.SailPlay.Enums
{
    public enum ResponceStatus { Ok, Error }

    public enum Gender { Male, Female }
}

namespace Clients.SailPlay.ResponceContent
{
    public class PurchaseResponceContent
    {
        public ResponceStatus Status { get; set; }
    }

    public class PromocodeResponceContent
    {
        public ResponceStatus Status { get; set; }
        public bool IsActive { get; set; }
    }

    public class StatusResponceContent
    {
        public ResponceStatus Status { get; set; }
    }

    public class DeletedPurchaseResponceContent
    {
        public ResponceStatus Status { get; set; }
    }
}

namespace Clients.SailPlay.Interfaces
{

    public interface ISenderClient
    {
        /// <summary>Sends the guest an SMS with a code that registration and a new card ask for.</summary>
        RestResponse<StatusResponceContent> SendSmsCode(string phone);
    }

    public interface IPromocodeClient
    {
        /// <summary>Whether a promocode is active, for the guest where one is given.</summary>
        RestResponse<PromocodeResponceContent> GetPromocodeInfo(string promocode, params KeyValuePair<UserIdParam, object>[] userIds);
    }

    public interface IPurchaseClient
    {
        RestResponse<PurchaseResponceContent> CreatePurchase(Dictionary<CreatePurchaseParam, object> purchaseParams,
            params KeyValuePair<UserIdParam, object>[] userIds);

        RestResponse<DeletedPurchaseResponceContent> DeletePurchase(string purchaseId);
    }
}

namespace Clients.SailPlay.Clients
{
    public class SenderClient : ISenderClient
    {
        /// <summary>
        /// The config is ignored: each SailPlay client here answers from SailPlayService in memory,
        /// whatever server and store keys it is given, instead of calling the SailPlay server over
        /// HTTP.
        /// </summary>
        public SenderClient(SailPlayConfig config) { }

        /// <summary>The SMS gateway is a stand-in: the text goes to the terminal's log.</summary>
        public RestResponse<StatusResponceContent> SendSmsCode(string phone)
        {
            var code = new Random().Next(1000, 10000).ToString();
            // The code is drawn and kept here, from 1000 to 9999, and a new one replaces the
            // phone's earlier code, so that AddUser and AddCard can check it in memory.
            SailPlayService.SmsCodes[phone] = code;
            Resto.Front.Api.PluginContext.Log?.Info($"SMS to {phone}: SailPlay code {code}");
            return RestResponses.Of(new StatusResponceContent { Status = ResponceStatus.Ok });
        }
    }

    public class PromocodeClient : IPromocodeClient
    {
        public PromocodeClient(SailPlayConfig config) { }

        public RestResponse<PromocodeResponceContent> GetPromocodeInfo(string promocode, params KeyValuePair<UserIdParam, object>[] userIds)
        {
            var code = SailPlayService.Data.Promocodes.FirstOrDefault(item => item.Code == promocode);
            if (code is null)
                return RestResponses.Of(new PromocodeResponceContent { Status = ResponceStatus.Error });

            var phone = SailPlayService.GetPhone(userIds);
            return RestResponses.Of(new PromocodeResponceContent
            {
                Status = ResponceStatus.Ok,
                IsActive = code.IsActive && (code.Phone is null || phone is null || code.Phone == phone)
            });
        }
    }

    public class PurchaseClient : IPurchaseClient
    {
        public PurchaseClient(SailPlayConfig config) { }

        public RestResponse<PurchaseResponceContent> CreatePurchase(Dictionary<CreatePurchaseParam, object> purchaseParams,
            params KeyValuePair<UserIdParam, object>[] userIds)
        {
            purchaseParams.TryGetValue(CreatePurchaseParam.Cart, out var cart);
            purchaseParams.TryGetValue(CreatePurchaseParam.Promocodes, out var promocodes);
            purchaseParams.TryGetValue(CreatePurchaseParam.PaidAmount, out var paidAmount);
            purchaseParams.TryGetValue(CreatePurchaseParam.CalculationId, out var calculationId);
            purchaseParams.TryGetValue(CreatePurchaseParam.PurchaseAttributes, out var attributes);

            var purchase = new Purchase
            {
                PurchaseId = (string)purchaseParams[CreatePurchaseParam.PurchaseId],
                Phone = SailPlayService.GetPhone(userIds),
                CalculationId = calculationId as ulong?,
                Cart = (cart as IEnumerable<CartItem>)?.ToList() ?? new List<CartItem>(),
                Promocodes = (promocodes as IEnumerable<string>)?.Where(code => !string.IsNullOrEmpty(code)).ToList() ?? new List<string>(),
                PaidAmount = Convert.ToDecimal(paidAmount ?? 0),
                Attributes = attributes
            };

            var status = SailPlayService.Purchases.TryAdd(purchase.PurchaseId, purchase) ? ResponceStatus.Ok : ResponceStatus.Error;
            return RestResponses.Of(new PurchaseResponceContent { Status = status });
        }

        public RestResponse<DeletedPurchaseResponceContent> DeletePurchase(string purchaseId)
        {
            var status = SailPlayService.Purchases.TryRemove(purchaseId, out _) ? ResponceStatus.Ok : ResponceStatus.Error;
            return RestResponses.Of(new DeletedPurchaseResponceContent { Status = status });
        }
    }
}
