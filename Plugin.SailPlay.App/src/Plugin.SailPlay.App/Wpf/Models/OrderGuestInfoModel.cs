/*
 * Shows the SailPlay guest checked into an order and changes the order on that guest's behalf. The
 * constructor reads the points already recorded on the order, builds a promo code model whose
 * property changes are re-raised as this model's own, and loads the guest by the phone in the
 * order's check-in data. LoadGuest fills the profile, balance, privileges, product lists and two
 * histories from GetUserInfo and GetUserHistory. The points methods add or delete SailPlay payment
 * items through edit sessions and then record the count on the order. The promo code methods
 * delegate to the promo code model. Select shows one of four sections, and the history properties
 * page through one record at a time.
 */
using Clients.SailPlay.Enums;
using Clients.SailPlay.Params;
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Models;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы информации о госте, вошедшем в заказ.
    /// </summary>
    public class OrderGuestInfoModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        private readonly IOperationService _operationService;

        /// <summary>
        /// Kept to be passed on to the action selector, the keyboards and the modifier dialogs.
        /// </summary>
        private readonly IViewManager _viewManager;
        private readonly Action<Exception> _onError;

        // Промокод заказа: правила страницы промокода.
        private readonly OrderPromocodeModel _promocode;

        /// <summary>
        /// The guest info section starts visible and the other three start collapsed, so the page
        /// opens on guest info.
        /// </summary>
        private string _phone;
        private string _name;
        private string _tags;
        private int _points;
        private int _balance;
        private bool _isPointsActivated;
        private Visibility _enabledBonusWriteOff = Visibility.Collapsed;
        private Visibility _guestInfoVisibility = Visibility.Visible;
        private Visibility _ordersHistoryVisibility = Visibility.Collapsed;
        private Visibility _pointsHistoryVisibility = Visibility.Collapsed;
        private Visibility _privilegeVisibility = Visibility.Collapsed;

        /// <summary>
        /// These collections stay null until LoadGuest gets an Ok response.
        /// </summary>
        private ObservableCollection<Product> _favoriteProductCollection;
        private ObservableCollection<Product> _bonusProductCollection;
        private ObservableCollection<Product> _recommendationProductCollection;
        private ObservableCollection<MarketingAction> _personalActionCollection;

        /// <summary>
        /// The histories start as empty lists, so the index checks and the Skip/Take views work
        /// before, or without, a successful load.
        /// </summary>
        private List<OrderHistory> _ordersHistory = new List<OrderHistory>();
        private List<PointsHistory> _pointsHistory = new List<PointsHistory>();
        private int _ordersHistoryIndexView;
        private int _pointsHistoryIndexView;

        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderGuestInfoModel"/>.
        /// </summary>
        public OrderGuestInfoModel() { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="OrderGuestInfoModel"/>.
        /// </summary>
        /// <param name="orderGuid">Уникальный идентификатор заказа.</param>
        /// <param name="viewManager">Внутренний экземпляр класса <see cref="IViewManager"/>.</param>
        /// <param name="onError">Действие, вызываемое при необработанном исключении.</param>
        public OrderGuestInfoModel(Guid orderGuid,
                                   IViewManager viewManager,
                                   Action<Exception> onError,
                                   IOperationService operationService)
        {
            // All fields that the promo code model and LoadGuest rely on are set before those
            // steps run.
            _operationService = operationService;

            OrderId = orderGuid;
            _viewManager = viewManager;
            _onError = onError;

            _promocode = new OrderPromocodeModel(orderGuid, viewManager, onError, operationService);
            // The promo code model's notifications are forwarded under the same names. This works
            // because Promocode, PromocodeTitle, PromocodeStatus and IsPromocodeActivated here
            // carry the same names as the properties they wrap.
            _promocode.PropertyChanged += (sender, args) => OnPropertyChanged(args.PropertyName);

            // The points write-off block is shown or hidden only from configuration, and only
            // once, at construction.
            EnabledBonusWriteOff = PluginContext.Config.EnabledBonusWriteOff ? Visibility.Visible : Visibility.Collapsed;

            var order = PluginContext.Operations.GetOrderById(orderGuid);
            // The points count stored on the order restores the earlier activation state when the
            // page is reopened. For example, 120 stored points make Points 120 and
            // IsPointsActivated true.
            Points = order.GetSailPlayPointsCount();
            IsPointsActivated = Points > 0;

            // Without check-in data the phone is null, and LoadGuest still runs a lookup with it.
            RunLoadingOperation(() => LoadGuest(order.GetCheckinData()?.UserPhone));
        }
        #endregion

        /*============================================================================================*/
        #region // Accessors //

        public Guid OrderId { get; }

        public string Phone
        {
            get => _phone;
            set { _phone = value; OnPropertyChanged(nameof(Phone)); }
        }

        public string Name
        {
            get => _name;
            set { _name = value; OnPropertyChanged(nameof(Name)); }
        }

        public string Tags
        {
            get => _tags;
            set { _tags = value; OnPropertyChanged(nameof(Tags)); }
        }

        /// <summary>
        /// Получает или задает количество баллов, которыми оплачивается заказ.
        /// </summary>
        public int Points
        {
            // Holds the amount the operator asks for until activation, and then the amount
            // actually paid.
            get => _points;
            set { _points = value; OnPropertyChanged(nameof(Points)); }
        }

        /// <summary>
        /// Получает или задает баланс баллов гостя, доступных к списанию.
        /// </summary>
        public int Balance
        {
            // Read by PointsActivate as one of the three caps on the payment.
            get => _balance;
            set { _balance = value; OnPropertyChanged(nameof(Balance)); }
        }

        public bool IsPointsActivated
        {
            get => _isPointsActivated;
            set { _isPointsActivated = value; OnPropertyChanged(nameof(IsPointsActivated)); }
        }

        public string Promocode
        {
            // The getters use null-conditional access, so they return null or a default when the
            // parameterless constructor left no promo code model.
            get => _promocode?.Promocode;
            set => _promocode.Promocode = value;
        }

        public string PromocodeTitle
        {
            get => _promocode?.PromocodeTitle;
            set => _promocode.PromocodeTitle = value;
        }

        public PromocodeHelper.PromocodeStatus PromocodeStatus
        {
            // Falls back to Default when there is no promo code model.
            get => _promocode?.PromocodeStatus ?? PromocodeHelper.PromocodeStatus.Default;
            set => _promocode.PromocodeStatus = value;
        }

        public bool IsPromocodeActivated
        {
            get => _promocode?.IsPromocodeActivated ?? false;
            set => _promocode.IsPromocodeActivated = value;
        }

        public Visibility EnabledBonusWriteOff
        {
            get => _enabledBonusWriteOff;
            set { _enabledBonusWriteOff = value; OnPropertyChanged(nameof(EnabledBonusWriteOff)); }
        }

        public Visibility GuestInfoVisibility
        {
            get => _guestInfoVisibility;
            set { _guestInfoVisibility = value; OnPropertyChanged(nameof(GuestInfoVisibility)); }
        }

        public Visibility OrdersHistoryVisibility
        {
            get => _ordersHistoryVisibility;
            set { _ordersHistoryVisibility = value; OnPropertyChanged(nameof(OrdersHistoryVisibility)); }
        }

        public Visibility PointsHistoryVisibility
        {
            get => _pointsHistoryVisibility;
            set { _pointsHistoryVisibility = value; OnPropertyChanged(nameof(PointsHistoryVisibility)); }
        }

        public Visibility PrivilegeVisibility
        {
            get => _privilegeVisibility;
            set { _privilegeVisibility = value; OnPropertyChanged(nameof(PrivilegeVisibility)); }
        }

        /// <summary>
        /// Получает или задает товары, которые гость покупал чаще всего.
        /// </summary>
        public ObservableCollection<Product> FavoriteProductCollection
        {
            get => _favoriteProductCollection;
            set { _favoriteProductCollection = value; OnPropertyChanged(nameof(FavoriteProductCollection)); }
        }

        public ObservableCollection<Product> BonusProductCollection
        {
            get => _bonusProductCollection;
            set { _bonusProductCollection = value; OnPropertyChanged(nameof(BonusProductCollection)); }
        }

        public ObservableCollection<Product> RecommendationProductCollection
        {
            get => _recommendationProductCollection;
            set { _recommendationProductCollection = value; OnPropertyChanged(nameof(RecommendationProductCollection)); }
        }

        public ObservableCollection<MarketingAction> PersonalActionCollection
        {
            get => _personalActionCollection;
            set { _personalActionCollection = value; OnPropertyChanged(nameof(PersonalActionCollection)); }
        }

        public ObservableCollection<PrivilegeItem> PrivilegeItemCollection { get; private set; }

        public ObservableCollection<SubscriptionItem> SubscriptionItemCollection { get; private set; }

        /// <summary>
        /// Получает текущую запись истории заказов.
        /// </summary>
        public ObservableCollection<OrderHistory> OrdersHistoryView =>
            new ObservableCollection<OrderHistory>(_ordersHistory.Skip(OrdersHistoryIndexView).Take(1));

        /// <summary>
        /// Получает текущую запись истории баллов.
        /// </summary>
        public ObservableCollection<PointsHistory> PointsHistoryView =>
            new ObservableCollection<PointsHistory>(_pointsHistory.Skip(PointsHistoryIndexView).Take(1));

        /// <summary>
        /// OrdersHistoryView is computed from this index, so changing the index also raises its
        /// change notification.
        /// </summary>
        public int OrdersHistoryIndexView
        {
            get => _ordersHistoryIndexView;
            private set
            {
                _ordersHistoryIndexView = value;
                OnPropertyChanged(nameof(OrdersHistoryIndexView));
                OnPropertyChanged(nameof(OrdersHistoryView));
            }
        }

        /// <summary>
        /// PointsHistoryView is rebuilt from this index in the same way.
        /// </summary>
        public int PointsHistoryIndexView
        {
            get => _pointsHistoryIndexView;
            private set
            {
                _pointsHistoryIndexView = value;
                OnPropertyChanged(nameof(PointsHistoryIndexView));
                OnPropertyChanged(nameof(PointsHistoryView));
            }
        }

        /// <summary>
        /// Получает признак, что за текущей записью истории заказов есть следующие (доступен переход вверх).
        /// </summary>
        public bool IsLastOrdersHistoryView => OrdersHistoryIndexView < _ordersHistory.Count - 1;

        /// <summary>
        /// Получает признак, что перед текущей записью истории заказов есть предыдущие (доступен переход вниз).
        /// </summary>
        public bool IsFirstOrdersHistoryView => OrdersHistoryIndexView > 0;

        /// <summary>
        /// Получает признак, что за текущей записью истории баллов есть следующие (доступен переход вверх).
        /// </summary>
        public bool IsLastPointsHistoryView => PointsHistoryIndexView < _pointsHistory.Count - 1;

        /// <summary>
        /// Получает признак, что перед текущей записью истории баллов есть предыдущие (доступен переход вниз).
        /// </summary>
        public bool IsFirstPointsHistoryView => PointsHistoryIndexView > 0;

        #endregion

        /*============================================================================================*/
        #region // Methods //

        /// <summary>
        /// Загружает из SailPlay данные гостя, его историю и предложения для него.
        /// </summary>
        private void LoadGuest(string phone)
        {
            // Returns early without changing anything unless the status is Ok, so a failed lookup
            // leaves the page showing only the order's points.
            SetLoadingMessage(CultureHelper.GetCultureString("string_guest_search"));

            var userId = new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, phone);
            var content = PluginContext.UserClient.GetUserInfo(userId)?.Data;

            if (content?.Status != ResponceStatus.Ok)
                return;

            Phone = content.User.Phone;
            // Trim drops the separating space when one part is missing. For example, FirstName
            // "Anna" with an empty LastName gives "Anna", and both empty give an empty string.
            Name = $"{content.User.FirstName} {content.User.LastName}".Trim();
            Tags = string.Join(", ", content.User.Tags);
            Balance = (int)content.Points;

            PrivilegeItemCollection = new ObservableCollection<PrivilegeItem>(
                content.User.Privileges.Select(item => new PrivilegeItem { Name = item.Name, Description = item.Description }));
            SubscriptionItemCollection = new ObservableCollection<SubscriptionItem>(
                content.User.Subscriptions.Select(item => new SubscriptionItem { Name = item.Name, Description = item.Description }));
            // These two collections have private setters without notification, so their changes
            // are raised by hand here.
            OnPropertyChanged(nameof(PrivilegeItemCollection));
            OnPropertyChanged(nameof(SubscriptionItemCollection));

            BonusProductCollection = new ObservableCollection<Product>(
                content.BonusProducts.Select(item => new Product { Id = item.Sku, Name = item.Name, Points = item.Points }));
            RecommendationProductCollection = new ObservableCollection<Product>(
                content.User.Recommendations.Select(item => new Product { Id = item.Sku, Name = item.Name, Points = item.Points }));
            PersonalActionCollection = new ObservableCollection<MarketingAction>(
                content.User.PersonalActions.Select(item => new MarketingAction { Name = item.Name, Description = item.Description }));

            // A missing history response becomes an empty list, which leaves both histories and
            // the favourites empty instead of throwing.
            var purchases = PluginContext.UserClient.GetUserHistory(userId)?.Data?.Purchases ?? new List<Clients.SailPlay.Models.PurchaseHistoryItem>();

            _ordersHistory = purchases
                .Select(purchase => new OrderHistory { Number = purchase.PurchaseId, Date = purchase.CreatedAt, Sum = purchase.Sum })
                .ToList();
            _pointsHistory = purchases
                .Select(purchase => new PointsHistory { Number = purchase.PurchaseId, Date = purchase.CreatedAt, Points = purchase.AccruedPoints - purchase.PaidPoints })
                .ToList();
            // Both views are reset to the first record, and the setters refresh the views for the
            // new lists.
            OrdersHistoryIndexView = 0;
            PointsHistoryIndexView = 0;

            // Favourites are built from the cart lines of every purchase, grouped by SKU and
            // ranked by total quantity, keeping the top five. For example, SKU A bought 2 and 3
            // times totals 5 and ranks above SKU B with 4. Ties keep the order of first
            // appearance.
            FavoriteProductCollection = new ObservableCollection<Product>(purchases
                .SelectMany(purchase => purchase.Cart)
                .GroupBy(item => item.Sku)
                .OrderByDescending(items => items.Sum(item => item.Quantity))
                .Take(5)
                .Select(items => new Product { Id = items.Key, Name = GetProductName(items.Key) }));
        }

        private string GetProductName(string productId)
        {
            // A SKU that is not a known iikoFront product guid is shown as the SKU itself.
            return CanAddProduct(productId) ? _operationService.GetProductById(Guid.Parse(productId)).Name : productId;
        }

        /// <summary>
        /// Признак, что товар известен iikoFront и его можно добавить в заказ.
        /// </summary>
        public bool CanAddProduct(string productId)
        {
            try
            {
                // TryParse screens out SKUs that are not guids before any lookup, and a lookup
                // that returns null also gives false.
                return Guid.TryParse(productId, out var id) && _operationService.GetProductById(id) != null;
            }
            catch (Resto.Front.Api.Exceptions.EntityNotFoundException)
            {
                // A product missing from iikoFront is treated as not addable instead of
                // propagating the exception.
                return false;
            }
        }

        /// <summary>
        /// Добавляет товар в заказ, предлагая выбрать модификаторы каждой его группы.
        /// </summary>
        public void AddProduct(string productId)
        {
            try
            {
                var order = PluginContext.Operations.GetOrderById(OrderId);
                var product = _operationService.GetProductById(Guid.Parse(productId));
                var session = _operationService.CreateEditSession();
                // One unit is added, and all modifier choices go into the same edit session before
                // anything is submitted.
                var productItem = session.AddOrderProductItem(1, product, order);

                foreach (var groupModifier in product.GroupModifiers)
                    SelectModifierProductView.Generator(groupModifier, productItem, order, _onError, session, _operationService).ShowDialog();

                // Submitted once, after every dialog is closed. An exception thrown earlier means
                // nothing is submitted.
                _operationService.SubmitChanges(PluginContext.Credentials, session);
            }
            catch (Exception exception)
            {
                // Every failure here, from a bad guid to a rejected submit, is logged and
                // swallowed, and the operator sees no message.
                Log.Error(exception, "An attempt to add product {ProductId} to the order failed: {ErrorMessage}", productId, exception.Message);
            }
        }

        public void ShowPointsKeyboard()
        {
            // Input that is not an integer, or is longer than 6 characters, leaves Points
            // unchanged.
            if (int.TryParse(ShowKeyboard(_viewManager, "string_enter_points", Points.ToString(), 6), out var points))
                Points = points;
        }

        /// <summary>
        /// Оплачивает заказ баллами: не больше баланса гостя и суммы заказа.
        /// </summary>
        public void PointsActivate()
        {
            RunLoadingOperation(() =>
            {
                var order = PluginContext.Operations.GetOrderById(OrderId);
                // The amount is the smallest of the requested points, the balance and the order
                // sum rounded down. For example, Points 500, Balance 300 and ResultSum 245.70 give
                // 245.
                var points = Math.Min(Points, Math.Min(Balance, (int)Math.Floor(order.ResultSum)));

                // Nothing is paid when points are already active or when the capped amount is zero
                // or less. For example, a zero balance stops the payment here.
                if (IsPointsActivated || points <= 0)
                    return;

                SetLoadingMessage(CultureHelper.GetCultureString("string_points_activation"));

                // First throws InvalidOperationException when no payment type carries the SailPlay
                // system key.
                var paymentType = _operationService.GetPaymentTypes().First(type => type.PaymentSystemKey == Consts.SailPlaySystemKey);
                var session = _operationService.CreateEditSession();
                session.AddPaymentItem(points, paymentType, order);
                _operationService.SubmitChanges(PluginContext.Credentials, session);

                // The count is recorded on the order after submitting, and the constructor reads
                // it back the next time the page opens.
                order.SetSailPlayPointsCount(points, _operationService);

                // Points is replaced with the capped amount, so the page shows what was actually
                // paid.
                Points = points;
                IsPointsActivated = true;
            });
        }

        /// <summary>
        /// Снимает оплату баллами с заказа.
        /// </summary>
        public void ClearPoints()
        {
            RunLoadingOperation(() =>
            {
                var order = PluginContext.Operations.GetOrderById(OrderId);
                var session = _operationService.CreateEditSession();

                // Every SailPlay payment on the order is deleted in one session, not only the one
                // this page added.
                foreach (var payment in order.Payments.Where(payment => payment.Type.PaymentSystemKey == Consts.SailPlaySystemKey))
                    session.DeletePaymentItem(payment, order);

                _operationService.SubmitChanges(PluginContext.Credentials, session);

                // Resetting the stored count to zero lets the next PointsActivate pay again.
                order.SetSailPlayPointsCount(0, _operationService);

                Points = 0;
                IsPointsActivated = false;
            });
        }

        public void ShowPromocodeKeyboard()
        {
            // The promo code model receives this page's current ViewModel on each call, before it
            // shows the keyboard.
            _promocode.ViewModel = ViewModel;
            _promocode.ShowPromocodeKeyboard();
        }

        public void PromocodeActivate()
        {
            _promocode.PromocodeActivate();
        }

        public void RemovePromocode()
        {
            _promocode.RemovePromocode();
        }

        public void GuestInfoSelect()
        {
            Select(guestInfo: true);
        }

        public void OrdersHistorySelect()
        {
            Select(ordersHistory: true);
        }

        public void PointsHistorySelect()
        {
            Select(pointsHistory: true);
        }

        public void PrivilegeSelect()
        {
            Select(privilege: true);
        }

        /// <summary>
        /// With one flag set, exactly that section is visible and the other three collapse. With no
        /// flags, all four collapse.
        /// </summary>
        private void Select(bool guestInfo = false, bool ordersHistory = false, bool pointsHistory = false, bool privilege = false)
        {
            GuestInfoVisibility = guestInfo ? Visibility.Visible : Visibility.Collapsed;
            OrdersHistoryVisibility = ordersHistory ? Visibility.Visible : Visibility.Collapsed;
            PointsHistoryVisibility = pointsHistory ? Visibility.Visible : Visibility.Collapsed;
            PrivilegeVisibility = privilege ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Moves only while a later record exists, so the index stays within 0 to Count-1. With an
        /// empty history the index stays at 0.
        /// </summary>
        public void UpOrdersHistoryIndexView()
        {
            if (IsLastOrdersHistoryView)
                OrdersHistoryIndexView++;
        }

        /// <summary>
        /// Moves only while the index is above zero.
        /// </summary>
        public void DownOrdersHistoryIndexView()
        {
            if (IsFirstOrdersHistoryView)
                OrdersHistoryIndexView--;
        }

        /// <summary>
        /// Moves only while a later record exists, so the index stays within 0 to Count-1. With an
        /// empty history the index stays at 0.
        /// </summary>
        public void UpPointsHistoryIndexView()
        {
            if (IsLastPointsHistoryView)
                PointsHistoryIndexView++;
        }

        /// <summary>
        /// Moves only while the index is above zero.
        /// </summary>
        public void DownPointsHistoryIndexView()
        {
            if (IsFirstPointsHistoryView)
                PointsHistoryIndexView--;
        }

        public void GoToBack()
        {
            // Returns to the action selector for this order.
            ShowView(() => ActionSelectorView.Generator(OrderId, _viewManager, _onError, _operationService));
        }

        public void ToOrder()
        {
            // Closes this view and leaves the order as it is.
            CloseView();
        }
        #endregion
    }
}
