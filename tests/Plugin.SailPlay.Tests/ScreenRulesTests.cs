/*
 * Checks the rules under the plug-in's screens while the plug-in runs on an in-memory host: the
 * buttons it adds, the promocode check, bonus link scanning onto an order, the phone and bonus
 * link validators, and the modifier count in the modifier dialog. A new host and plug-in are built
 * for each test and disposed after it. Bonus links come from the list PremiumService keeps, so the
 * tests pick active and inactive ones by status, not by value.
 */
using System;
using System.Collections.Generic;
using Clients.MtsPremium;
using Clients.MtsPremium.Enum;
using Plugin.SailPlay.App.Extensions.Order.Mts;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Validators;
using Plugin.SailPlay.App.Wpf.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>The rules under the screens, run through the started plug-in.</summary>
    public class ScreenRulesTests : IDisposable
    {
        private readonly InMemoryHost _host = new InMemoryHost();
        private readonly EntryPoint _plugin = new EntryPoint();

        public void Dispose() => _plugin.Dispose();

        [Fact]
        public void The_started_plugin_adds_its_order_screen_and_menu_buttons()
        {
            Assert.Contains("SailPlay", _host.OrderEditScreenButtons);
            Assert.Contains(CultureHelper.GetCultureString("string_checking_point_sale_data"), _host.PluginsMenuButtons);
        }

        /// <summary>
        /// A code with no phone is Default when it is active; VIP7 is Default only with the guest
        /// phone 79001234567. WINTER2020 and an unknown code give Disabled.
        /// </summary>
        [Theory]
        [InlineData("SALE10", null, PromocodeHelper.PromocodeStatus.Default)]
        [InlineData("VIP7", "79001234567", PromocodeHelper.PromocodeStatus.Default)]
        [InlineData("VIP7", "79000000000", PromocodeHelper.PromocodeStatus.Disabled)]
        [InlineData("WINTER2020", null, PromocodeHelper.PromocodeStatus.Disabled)]
        [InlineData("NO-SUCH-CODE", null, PromocodeHelper.PromocodeStatus.Disabled)]
        public void CheckPromocode_is_Default_only_for_an_active_code_of_the_guest(string code, string phone, PromocodeHelper.PromocodeStatus expected)
        {
            Assert.Equal(expected, PromocodeHelper.CheckPromocode(code, phone));
        }

        [Fact]
        public void An_active_bonus_link_puts_the_premium_client_on_the_order()
        {
            // Find returns the first link with that status from the seeded list.
            var active = PremiumService.BonusLinks.Find(link => link.Status == PremiumStatus.Active);
            var order = _host.CreateOrder();

            Assert.True(BarcodeScannedHelper.OnBonusLinkScanned(active.BonusLink, order, _host, null));

            Assert.Equal(active.ClientId, order.GetPremiumClientId());
            Assert.Equal(PremiumStatus.Active, order.GetPremiumStatus());
        }

        [Fact]
        public void An_inactive_or_unknown_bonus_link_is_refused()
        {
            var inactive = PremiumService.BonusLinks.Find(link => link.Status == PremiumStatus.Inactive);
            var order = _host.CreateOrder();

            Assert.False(BarcodeScannedHelper.OnBonusLinkScanned(inactive.BonusLink, order, _host, null));
            // An unknown link is refused as well, and neither refusal puts a premium client on the
            // order.
            Assert.False(BarcodeScannedHelper.OnBonusLinkScanned("https://premium.mts.ru/bonus/UNKNOWN", order, _host, null));
            Assert.Null(order.GetPremiumClientId());
        }

        [Fact]
        public void BonusLinkValidator_accepts_only_a_bonus_link()
        {
            var validator = new BonusLinkValidator();

            Assert.True(validator.Validate(PremiumService.BonusLinks[0].BonusLink).IsValid);
            Assert.False(validator.Validate("SALE10").IsValid);
            // The cast makes the null literal pick the string overload of Validate.
            Assert.False(validator.Validate((string)null).IsValid);
        }

        [Fact]
        public void PhoneValidator_accepts_only_a_phone_as_SailPlay_keeps_it()
        {
            var validator = new PhoneValidator();

            Assert.True(validator.Validate("79001234567").IsValid);
            // Only the bare digit form is accepted; a plus sign, spaces or dashes make the phone
            // invalid.
            Assert.False(validator.Validate("+7 900 123-45-67").IsValid);
            Assert.False(validator.Validate((string)null).IsValid);
        }

        /// <summary>
        /// A group that allows one to two modifiers, used to build the dialog model without real
        /// menu data.
        /// </summary>
        private sealed class Group : IGroupModifier
        {
            public IProductGroup ProductGroup { get; set; }
            public int MinimumAmount => 1;
            public int MaximumAmount => 2;
            public IReadOnlyList<IChildModifier> Items { get; set; }
        }

        /// <summary>
        /// Each modifier starts at amount 1 and may go up to 2.
        /// </summary>
        private sealed class Item : IChildModifier
        {
            public IProduct Product { get; set; }
            public int DefaultAmount => 1;
            public int MaximumAmount => 2;
        }

        [Fact]
        public void The_modifier_dialog_counts_the_default_amounts_against_the_group_maximum()
        {
            // Two items with a default of 1 each start the dialog at 2 selected, which is already
            // the group maximum.
            var items = new[] { new Item { Product = _host.CreateProduct("Сироп", 0) }, new Item { Product = _host.CreateProduct("Сливки", 0) } };
            var model = new SelectModifierProductModel(new Group { ProductGroup = _host.CreateProductGroup("Добавки"), Items = items }, null, null, null, null, _host);

            Assert.Equal(2, model.SelectedModifiers);
            foreach (var item in items)
            {
                // At the group maximum of 2, adding either item leaves the count at 2.
                model.AddModifier(item.Product.Id);
                Assert.Equal(2, model.SelectedModifiers);
            }

            model.RemoveModifier(items[0].Product.Id);
            // The first removal takes item 0 from 1 to 0; the second leaves the count at 1, so
            // removal does not go below zero.
            model.RemoveModifier(items[0].Product.Id);
            Assert.Equal(1, model.SelectedModifiers);
        }
    }
}
