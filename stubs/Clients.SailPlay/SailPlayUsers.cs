// Replacement for the Clients.SailPlay library (not served by NuGet): the guests of the SailPlay service, in memory.
// A guest's points: those of the data file, plus those accrued on each purchase SailPlay keeps, less those it paid.
using System;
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
    public static partial class SailPlayService
    {
        /// <summary>Share of a purchase's unpaid sum accrued in points.</summary>
        public const decimal AccrualRate = 0.05m;

        internal static Guest FindGuest(KeyValuePair<UserIdParam, object>[] userIds)
        {
            var phone = GetPhone(userIds);
            var cardNumber = userIds.Where(id => id.Key == UserIdParam.CardNumber).Select(id => id.Value as string).FirstOrDefault();

            lock (Data.Guests)
                return Data.Guests.FirstOrDefault(guest => (phone != null && guest.Phone == phone) || (cardNumber != null && guest.CardNumber == cardNumber));
        }

        internal static List<PurchaseHistoryItem> GetHistory(Guest guest) => Purchases.Values
            .Where(purchase => purchase.Phone == guest.Phone)
            .OrderByDescending(purchase => purchase.CreatedAt)
            .Select(purchase => new PurchaseHistoryItem
            {
                PurchaseId = purchase.PurchaseId,
                CreatedAt = purchase.CreatedAt,
                Sum = purchase.Cart.Sum(item => item.Price * item.Quantity),
                PaidPoints = purchase.PaidAmount,
                AccruedPoints = Math.Floor((purchase.Cart.Sum(item => item.Price * item.Quantity) - purchase.PaidAmount) * AccrualRate),
                Cart = purchase.Cart
            })
            .ToList();
    }
}

namespace Clients.SailPlay.Models
{
    public class Guest
    {
        public string Phone { get; set; }
        public string CardNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public List<string> Tags { get; set; } = new List<string>();
        public decimal Points { get; set; }
        public List<NamedItem> Privileges { get; set; } = new List<NamedItem>();
        public List<NamedItem> Subscriptions { get; set; } = new List<NamedItem>();
        public List<ProductInfo> Recommendations { get; set; } = new List<ProductInfo>();
        public List<NamedItem> PersonalActions { get; set; } = new List<NamedItem>();
    }

    public class NamedItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class ProductInfo
    {
        public string Sku { get; set; }
        public string Name { get; set; }
        public decimal Points { get; set; }
    }

    public class PurchaseHistoryItem
    {
        public string PurchaseId { get; set; }
        public DateTime CreatedAt { get; set; }
        public decimal Sum { get; set; }
        public decimal PaidPoints { get; set; }
        public decimal AccruedPoints { get; set; }
        public IReadOnlyList<CartItem> Cart { get; set; }
    }
}

namespace Clients.SailPlay.ResponceContent
{
    public class UserResponceContent
    {
        public ResponceStatus Status { get; set; }
        public Guest User { get; set; }
        /// <summary>Points the guest can spend.</summary>
        public decimal Points { get; set; }
        public List<ProductInfo> BonusProducts { get; set; }
    }

    public class UserHistoryResponceContent
    {
        public ResponceStatus Status { get; set; }
        public List<PurchaseHistoryItem> Purchases { get; set; }
    }
}

namespace Clients.SailPlay.Interfaces
{
    public interface IUserClient
    {
        /// <summary>The guest found by phone or card number, with the points the guest can spend.</summary>
        RestResponse<UserResponceContent> GetUserInfo(params KeyValuePair<UserIdParam, object>[] userIds);

        /// <summary>The guest's purchases, newest first, with the points each accrued and paid.</summary>
        RestResponse<UserHistoryResponceContent> GetUserHistory(params KeyValuePair<UserIdParam, object>[] userIds);
    }
}

namespace Clients.SailPlay.Clients
{
    public class UserClient : IUserClient
    {
        public UserClient(SailPlayConfig config) { }

        public RestResponse<UserResponceContent> GetUserInfo(params KeyValuePair<UserIdParam, object>[] userIds)
        {
            var guest = SailPlayService.FindGuest(userIds);
            if (guest is null)
                return RestResponses.Of(new UserResponceContent { Status = ResponceStatus.Error });

            var history = SailPlayService.GetHistory(guest);
            return RestResponses.Of(new UserResponceContent
            {
                Status = ResponceStatus.Ok,
                User = guest,
                Points = guest.Points + history.Sum(purchase => purchase.AccruedPoints - purchase.PaidPoints),
                BonusProducts = SailPlayService.Data.BonusProducts
            });
        }

        public RestResponse<UserHistoryResponceContent> GetUserHistory(params KeyValuePair<UserIdParam, object>[] userIds)
        {
            var guest = SailPlayService.FindGuest(userIds);
            return RestResponses.Of(guest is null
                ? new UserHistoryResponceContent { Status = ResponceStatus.Error }
                : new UserHistoryResponceContent { Status = ResponceStatus.Ok, Purchases = SailPlayService.GetHistory(guest) });
        }
    }
}
