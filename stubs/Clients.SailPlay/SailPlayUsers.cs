// Replacement for the Clients.SailPlay library (not served by NuGet): the guests of the SailPlay service, in memory.
// A guest's points: those of the data file, plus those accrued on each purchase SailPlay keeps, less those it paid.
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
    public static partial class SailPlayService
    {
        /// <summary>The last SMS code sent to each phone.</summary>
        public static ConcurrentDictionary<string, string> SmsCodes { get; } = new ConcurrentDictionary<string, string>();

        /// <summary>Takes the phone's SMS code when it is the one sent; a code is good once.</summary>
        internal static bool TakeSmsCode(string phone, string code) =>
            code != null && SmsCodes.TryGetValue(phone, out var sent) && sent == code && SmsCodes.TryRemove(phone, out _);

        /// <summary>Share of a purchase's unpaid sum accrued in points.</summary>
        public const decimal AccrualRate = 0.05m;

        internal static Guest FindGuest(KeyValuePair<UserIdParam, object>[] userIds)
        {
            var phone = GetPhone(userIds);
            var cardNumber = userIds.Where(id => id.Key == UserIdParam.CardNumber).Select(id => id.Value as string).FirstOrDefault();

            lock (Data.Guests)
                return Data.Guests.FirstOrDefault(guest => (phone != null && guest.Phone == phone) || (cardNumber != null && guest.CardNumber == cardNumber));
        }

        /// <summary>
        /// Points are worked out here from the purchases kept in memory at the fixed AccrualRate,
        /// rather than read from SailPlay: a cart of 250 with 60 paid in points accrues floor(190 ×
        /// 0.05) = floor(9.5) = 9.
        /// </summary>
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
        /// <summary>yyyy-MM-dd</summary>
        public string BirthDate { get; set; }
        public Gender Gender { get; set; }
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

        /// <summary>Registers a guest; refused for a wrong SMS code, or a phone or card SailPlay already holds.</summary>
        RestResponse<StatusResponceContent> AddUser(string phone, string smsCode, string cardNumber);

        /// <summary>Gives a known guest a new card; refused for a wrong SMS code, or a card another guest holds.</summary>
        RestResponse<StatusResponceContent> AddCard(string phone, string smsCode, string cardNumber);

        RestResponse<StatusResponceContent> UpdateUser(string phone, string firstName, string lastName, string middleName, string birthDate, Gender gender);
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

        /// <summary>
        /// Guests added or changed by this client live only in memory: SailPlayData.json is never
        /// written back, so they are gone when the process ends, unlike guests registered with the
        /// SailPlay service.
        /// </summary>
        public RestResponse<StatusResponceContent> AddUser(string phone, string smsCode, string cardNumber) => Change(() =>
            SailPlayService.Data.Guests.Any(guest => guest.Phone == phone || guest.CardNumber == cardNumber) || !SailPlayService.TakeSmsCode(phone, smsCode)
                ? ResponceStatus.Error
                : Ok(() => SailPlayService.Data.Guests.Add(new Guest { Phone = phone, CardNumber = cardNumber })));

        public RestResponse<StatusResponceContent> AddCard(string phone, string smsCode, string cardNumber) => Change(() =>
        {
            var guest = SailPlayService.Data.Guests.FirstOrDefault(item => item.Phone == phone);
            return guest is null || SailPlayService.Data.Guests.Any(item => item != guest && item.CardNumber == cardNumber) || !SailPlayService.TakeSmsCode(phone, smsCode)
                ? ResponceStatus.Error
                : Ok(() => guest.CardNumber = cardNumber);
        });

        public RestResponse<StatusResponceContent> UpdateUser(string phone, string firstName, string lastName, string middleName, string birthDate, Gender gender) => Change(() =>
        {
            var guest = SailPlayService.Data.Guests.FirstOrDefault(item => item.Phone == phone);
            return guest is null
                ? ResponceStatus.Error
                : Ok(() => (guest.FirstName, guest.LastName, guest.MiddleName, guest.BirthDate, guest.Gender) = (firstName, lastName, middleName, birthDate, gender));
        });

        private static RestResponse<StatusResponceContent> Change(Func<ResponceStatus> change)
        {
            lock (SailPlayService.Data.Guests)
                return RestResponses.Of(new StatusResponceContent { Status = change() });
        }

        private static ResponceStatus Ok(Action change)
        {
            change();
            return ResponceStatus.Ok;
        }
    }
}
