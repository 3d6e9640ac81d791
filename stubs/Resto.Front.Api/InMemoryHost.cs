// Stand-in for iikoFront itself: keeps orders and their external data in memory, sets PluginContext,
// raises order changes, and loads a plug-in only when the licence stand-in grants its module id.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;

namespace Resto.Front.Api
{
    public sealed class InMemoryHost : IOperationService, INotificationService, IPluginIntegrationService, IServiceProvider,
        ITerminal, IRestaurant, ICredentials
    {
        private readonly ConcurrentDictionary<Guid, Order> _orders = new ConcurrentDictionary<Guid, Order>();
        private readonly ConcurrentDictionary<(Guid, string), string> _externalData = new ConcurrentDictionary<(Guid, string), string>();
        private readonly Subject<IOrder> _orderChanged = new Subject<IOrder>();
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

        public IProduct CreateProduct(string name, decimal price) => new Product { Id = Guid.NewGuid(), Name = name, Price = price };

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

        #region IOperationService, INotificationService

        public ITerminal GetHostTerminal() => this;

        public IRestaurant GetHostRestaurant() => this;

        public ICredentials AuthenticateByPin(string pin) => this;

        public IOrder GetOrderById(Guid orderId) => Find(orderId);

        public void AddOrderExternalData(string key, string value, IOrder order, ICredentials credentials) =>
            _externalData[(Find(order.Id).Id, key)] = value;

        public string TryGetOrderExternalDataByKey(IOrder order, string key) =>
            _externalData.TryGetValue((order.Id, key), out var value) ? value : null;

        public IObservable<IOrder> OrderChanged => _orderChanged;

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
        }

        private sealed class OrderProductItem : IOrderProductItem
        {
            public IProduct Product { get; set; }
            public decimal Amount { get; set; }
            public decimal Price { get; set; }
        }

        private sealed class Product : IProduct
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public decimal Price { get; set; }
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
