// Stand-in for the iikoFront plug-in API (Resto.Front.Api, not served by NuGet): only the members this plug-in calls.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>What iikoFront hands to a loaded plug-in; set by the host.</summary>
    public static class PluginContext
    {
        public static ILog Log { get; internal set; }
        public static IOperationService Operations { get; internal set; }
        public static INotificationService Notifications { get; internal set; }
        public static IPluginIntegrationService Integration { get; internal set; }
        public static IServiceProvider Services { get; internal set; }
    }

    public interface IFrontPlugin : IDisposable { }

    public interface ILog
    {
        void Error(string message);
        void Error(string message, Exception exception);
        void Info(string message);
        void Warn(string message);
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
        ICredentials AuthenticateByPin(string pin);
        IOrder GetOrderById(Guid orderId);
        IProduct GetProductById(Guid productId);
        IProductGroup GetProductGroupById(Guid productGroupId);
        IReadOnlyList<IPaymentType> GetPaymentTypes();
        IEditSession CreateEditSession();
        /// <summary>Applies the changes of an edit session to the orders.</summary>
        void SubmitChanges(ICredentials credentials, IEditSession editSession);
        void AddOrderExternalData(string key, string value, IOrder order, ICredentials credentials);
        string TryGetOrderExternalDataByKey(IOrder order, string key);
    }

    public interface INotificationService
    {
        /// <summary>Raised after each change of an order.</summary>
        IObservable<IOrder> OrderChanged { get; }

        /// <summary>Raised for each barcode that the terminal's scanner reads.</summary>
        IObservable<string> BarcodeScanned { get; }
    }

    public interface IPluginIntegrationService
    {
        /// <summary>Adds a button to the order edit screen; disposing the result removes it.</summary>
        IDisposable AddButtonOnOrderEditScreen(string caption, Action<(IOrder order, IOperationService os, IViewManager vm)> callback);

        /// <summary>Adds a button to the plug-ins menu; disposing the result removes it.</summary>
        IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback);
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId) => ModuleId = moduleId;

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Exceptions
{
    public class EntityNotFoundException : Exception
    {
        public EntityNotFoundException(string message) : base(message) { }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials { }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }
        string DepartmentCode { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        Guid Id { get; }
        string Name { get; }
        decimal Price { get; }
        IReadOnlyList<IGroupModifier> GroupModifiers { get; }
    }

    public interface IProductGroup
    {
        Guid Id { get; }
        string Name { get; }
    }

    /// <summary>A group of modifiers of a product: how many of the group's items may be chosen.</summary>
    public interface IGroupModifier
    {
        IProductGroup ProductGroup { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        IReadOnlyList<IChildModifier> Items { get; }
    }

    public interface IChildModifier
    {
        IProduct Product { get; }
        int DefaultAmount { get; }
        int MaximumAmount { get; }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        /// <summary>Shows the terminal's on-screen keyboard; the text typed, or null when cancelled.</summary>
        string ShowKeyboard(string title, string initialText, int maxLength);
    }
}

namespace Resto.Front.Api.Editors.Stubs
{
    /// <summary>A product item added to an order in an edit session.</summary>
    public interface INewOrderProductItemStub { }
}

namespace Resto.Front.Api.Editors
{
    public interface IEditSession
    {
        Stubs.INewOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrder order);
        void AddOrderModifierItem(int amount, IProduct modifier, IProductGroup productGroup, IOrder order, Stubs.INewOrderProductItemStub productItem);
        void AddPaymentItem(decimal sum, Data.Payments.IPaymentType paymentType, IOrder order);
        void DeletePaymentItem(Data.Payments.IPaymentItem paymentItem, IOrder order);
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public interface IPaymentType
    {
        Guid Id { get; }
        string Name { get; }
        /// <summary>The key of the payment system behind the type.</summary>
        string PaymentSystemKey { get; }
    }

    public interface IPaymentItem
    {
        IPaymentType Type { get; }
        decimal Sum { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus { New, Closed, Deleted }

    public interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; }
        DateTime? CloseTime { get; }
        IReadOnlyList<IOrderProductItem> Items { get; }
        IReadOnlyList<Payments.IPaymentItem> Payments { get; }
        decimal ResultSum { get; }
    }

    public interface IOrderProductItem
    {
        IProduct Product { get; }
        decimal Amount { get; }
        decimal Price { get; }
    }
}
