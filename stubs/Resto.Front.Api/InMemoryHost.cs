// Stand-in for iikoFront itself: keeps orders (items, payments), their external data, products and payment types
// in memory, applies edit sessions, sets PluginContext, raises order changes and scanned barcodes, keeps the plug-in's
// buttons, and loads a plug-in only when the licence stand-in grants its module id.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reflection;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public sealed class InMemoryHost : IOperationService, INotificationService, IPluginIntegrationService, IServiceProvider,
        ITerminal, IRestaurant, ICredentials, IViewManager
    {
        private readonly ConcurrentDictionary<Guid, Order> _orders = new ConcurrentDictionary<Guid, Order>();
        private readonly ConcurrentDictionary<(Guid, string), string> _externalData = new ConcurrentDictionary<(Guid, string), string>();
        private readonly ConcurrentDictionary<Guid, IProduct> _products = new ConcurrentDictionary<Guid, IProduct>();
        private readonly ConcurrentDictionary<Guid, IProductGroup> _productGroups = new ConcurrentDictionary<Guid, IProductGroup>();
        private readonly ConcurrentDictionary<string, Action<IOrder>> _orderEditScreenButtons = new ConcurrentDictionary<string, Action<IOrder>>();
        private readonly ConcurrentDictionary<string, Action> _pluginsMenuButtons = new ConcurrentDictionary<string, Action>();
        private readonly Subject<IOrder> _orderChanged = new Subject<IOrder>();
        private readonly Subject<string> _barcodeScanned = new Subject<string>();
        private int _lastOrderNumber;

        public InMemoryHost()
        {
            PluginContext.Log = Log;
            PluginContext.Operations = this;
            PluginContext.Notifications = this;
            PluginContext.Integration = this;
            PluginContext.Services = this;
        }

        /// <summary>The terminal's log: each line goes to the console and is kept.</summary>
        public MemoryLog Log { get; } = new MemoryLog();

        public Guid Id { get; } = Guid.NewGuid();
        public string Name => "Terminal 1";
        string IRestaurant.Name => "Restaurant 1";
        public string DepartmentCode => "1";

        /// <summary>Loads the plug-in of an assembly once the licence of its module id is granted.</summary>
        public IFrontPlugin LoadPlugin(string assemblyPath)
        {
            var pluginType = Assembly.LoadFrom(assemblyPath).GetExportedTypes()
                .First(type => typeof(IFrontPlugin).IsAssignableFrom(type) && !type.IsAbstract);
            var moduleId = pluginType.GetCustomAttribute<PluginLicenseModuleIdAttribute>()?.ModuleId;

            if (moduleId is null || !Licensing.IsLicensed(moduleId.Value))
            {
                var message = $"Plugin {pluginType.FullName} is not loaded: no licence for module {moduleId}.";
                Log.Error(message);
                throw new UnauthorizedAccessException(message);
            }

            return (IFrontPlugin)Activator.CreateInstance(pluginType);
        }

        #region Orders

        public IOrder CreateOrder()
        {
            var order = new Order { Id = Guid.NewGuid(), Number = System.Threading.Interlocked.Increment(ref _lastOrderNumber) };
            _orders[order.Id] = order;
            return Changed(order);
        }

        public IProduct CreateProduct(string name, decimal price)
        {
            var product = new Product { Id = Guid.NewGuid(), Name = name, Price = price };
            return _products[product.Id] = product;
        }

        public IProductGroup CreateProductGroup(string name)
        {
            var group = new ProductGroup { Id = Guid.NewGuid(), Name = name };
            return _productGroups[group.Id] = group;
        }

        public IOrder AddProductItem(IOrder order, IProduct product, decimal amount)
        {
            var stored = Find(order.Id);
            stored.ProductItems.Add(new OrderProductItem { Product = product, Amount = amount, Price = product.Price });
            return Changed(stored);
        }

        public IOrder CloseOrder(IOrder order) => SetStatus(order, OrderStatus.Closed, DateTime.Now);

        public IOrder ReopenOrder(IOrder order) => SetStatus(order, OrderStatus.New, null);

        public IOrder DeleteOrder(IOrder order) => SetStatus(order, OrderStatus.Deleted, null);

        private IOrder SetStatus(IOrder order, OrderStatus status, DateTime? closeTime)
        {
            var stored = Find(order.Id);
            stored.Status = status;
            stored.CloseTime = closeTime;
            return Changed(stored);
        }

        private IOrder Changed(Order order)
        {
            _orderChanged.OnNext(order);
            return order;
        }

        private Order Find(Guid orderId) =>
            _orders.TryGetValue(orderId, out var order) ? order : throw new EntityNotFoundException($"Order {orderId} not found.");

        #endregion

        #region Payments, edit sessions

        /// <summary>The payment types set up on the terminal: cash, and SailPlay's points.</summary>
        public IReadOnlyList<IPaymentType> GetPaymentTypes() => PaymentTypes;

        /// <summary>
        /// Only these two types exist, and their ids are drawn anew each time the process starts,
        /// so an id kept from an earlier run matches none; iikoFront lists the payment types set up
        /// for the terminal.
        /// </summary>
        private static readonly IPaymentType[] PaymentTypes =
        {
            new PaymentType { Id = Guid.NewGuid(), Name = "Cash", PaymentSystemKey = null },
            new PaymentType { Id = Guid.NewGuid(), Name = "SailPlay Pay", PaymentSystemKey = "sailplaypay" }
        };

        public IEditSession CreateEditSession() => new EditSession();

        /// <summary>
        /// Changes go in with no check of the order's status, so items and payments can be added
        /// here to a closed or deleted order, which iikoFront refuses.
        /// </summary>
        public void SubmitChanges(ICredentials credentials, IEditSession editSession)
        {
            var changes = ((EditSession)editSession).Changes;
            foreach (var order in changes.Select(change => change.Order).Distinct().ToList())
            {
                lock (order)
                    changes.Where(change => change.Order == order).ToList().ForEach(change => change.Apply());
                Changed(order);
            }
        }

        private sealed class EditSession : IEditSession
        {
            public List<(Order Order, Action Apply)> Changes { get; } = new List<(Order, Action)>();

            public INewOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrder order)
            {
                var item = new OrderProductItem { Product = product, Amount = amount, Price = product.Price };
                Changes.Add(((Order)order, () => ((Order)order).ProductItems.Add(item)));
                return item;
            }

            public void AddOrderModifierItem(int amount, IProduct modifier, IProductGroup productGroup, IOrder order, INewOrderProductItemStub productItem) =>
                Changes.Add(((Order)order, () => ((OrderProductItem)productItem).Modifiers.Add((modifier, amount))));

            public void AddPaymentItem(decimal sum, IPaymentType paymentType, IOrder order) =>
                Changes.Add(((Order)order, () => ((Order)order).PaymentItems.Add(new PaymentItem { Type = paymentType, Sum = sum })));

            public void DeletePaymentItem(IPaymentItem paymentItem, IOrder order) =>
                Changes.Add(((Order)order, () => ((Order)order).PaymentItems.Remove(paymentItem)));
        }

        #endregion

        #region Buttons, scanner

        public IReadOnlyCollection<string> OrderEditScreenButtons => _orderEditScreenButtons.Keys.ToList();

        public IReadOnlyCollection<string> PluginsMenuButtons => _pluginsMenuButtons.Keys.ToList();

        public void PressOrderEditScreenButton(string caption, IOrder order) => _orderEditScreenButtons[caption](order);

        public void PressPluginsMenuButton(string caption) => _pluginsMenuButtons[caption]();

        public void ScanBarcode(string barcode) => _barcodeScanned.OnNext(barcode);

        public IDisposable AddButtonOnOrderEditScreen(string caption, Action<(IOrder order, IOperationService os, IViewManager vm)> callback)
        {
            _orderEditScreenButtons[caption] = order => callback((order, this, this));
            return Disposable.Create(() => _orderEditScreenButtons.TryRemove(caption, out _));
        }

        public IDisposable AddButtonToPluginsMenu(string caption, Action<IViewManager> callback)
        {
            _pluginsMenuButtons[caption] = () => callback(this);
            return Disposable.Create(() => _pluginsMenuButtons.TryRemove(caption, out _));
        }

        /// <summary>The on-screen keyboard: nothing is typed, the initial text comes back.</summary>
        public string ShowKeyboard(string title, string initialText, int maxLength) => initialText;

        #endregion

        #region IOperationService, INotificationService

        public ITerminal GetHostTerminal() => this;

        public IRestaurant GetHostRestaurant() => this;

        /// <summary>
        /// Any PIN, even a wrong or empty one, gives the host itself as credentials; iikoFront
        /// authenticates the user who holds the PIN and fails when none does.
        /// </summary>
        public ICredentials AuthenticateByPin(string pin) => this;

        public IOrder GetOrderById(Guid orderId) => Find(orderId);

        public IProduct GetProductById(Guid productId) =>
            _products.TryGetValue(productId, out var product) ? product : throw new EntityNotFoundException($"Product {productId} not found.");

        public IProductGroup GetProductGroupById(Guid productGroupId) =>
            _productGroups.TryGetValue(productGroupId, out var group) ? group : throw new EntityNotFoundException($"Product group {productGroupId} not found.");

        public void AddOrderExternalData(string key, string value, IOrder order, ICredentials credentials) =>
            _externalData[(Find(order.Id).Id, key)] = value;

        public string TryGetOrderExternalDataByKey(IOrder order, string key) =>
            _externalData.TryGetValue((order.Id, key), out var value) ? value : null;

        public IObservable<IOrder> OrderChanged => _orderChanged;

        public IObservable<string> BarcodeScanned => _barcodeScanned;

        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        #endregion

        private sealed class Order : IOrder
        {
            public Guid Id { get; set; }
            public int Number { get; set; }
            public OrderStatus Status { get; set; }
            public DateTime? CloseTime { get; set; }
            public List<IOrderProductItem> ProductItems { get; } = new List<IOrderProductItem>();
            public IReadOnlyList<IOrderProductItem> Items => ProductItems.ToList();
            public List<IPaymentItem> PaymentItems { get; } = new List<IPaymentItem>();
            public IReadOnlyList<IPaymentItem> Payments => PaymentItems.ToList();
            /// <summary>
            /// Only price times amount of each product item counts: modifiers added through an edit
            /// session add nothing here, whereas iikoFront's ResultSum includes them.
            /// </summary>
            public decimal ResultSum => ProductItems.Sum(item => item.Price * item.Amount);
        }

        private sealed class OrderProductItem : IOrderProductItem, INewOrderProductItemStub
        {
            public IProduct Product { get; set; }
            public decimal Amount { get; set; }
            public decimal Price { get; set; }
            public List<(IProduct Modifier, int Amount)> Modifiers { get; } = new List<(IProduct, int)>();
        }

        private sealed class PaymentType : IPaymentType
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public string PaymentSystemKey { get; set; }
        }

        private sealed class PaymentItem : IPaymentItem
        {
            public IPaymentType Type { get; set; }
            public decimal Sum { get; set; }
        }

        private sealed class Product : IProduct
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public decimal Price { get; set; }
            /// <summary>
            /// Always empty, so products made by CreateProduct never have modifier groups, unlike
            /// iikoFront products, which carry the groups set up for them in the menu.
            /// </summary>
            public IReadOnlyList<IGroupModifier> GroupModifiers { get; } = new List<IGroupModifier>();
        }

        private sealed class ProductGroup : IProductGroup
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
        }
    }

    /// <summary>The terminal's log: writes each line to the console and keeps it.</summary>
    public sealed class MemoryLog : ILog
    {
        private readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();

        public IReadOnlyList<string> Lines => _lines.ToList();

        public void Error(string message) => Write("ERROR", message);
        public void Error(string message, Exception exception) => Write("ERROR", $"{message} {exception}");
        public void Info(string message) => Write("INFO", message);
        public void Warn(string message) => Write("WARN", message);

        private void Write(string level, string message)
        {
            var line = $"{level} {message}";
            _lines.Enqueue(line);
            Console.WriteLine(line);
        }
    }

    /// <summary>Stand-in for iikoFront's licence server: it grants no module.</summary>
    public static class Licensing
    {
        public static bool IsLicensed(int moduleId) => false;
    }
}
