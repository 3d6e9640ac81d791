/*
 * Presents a guest's loyalty details while an order is open: contact data, points and write-off
 * balance, promocode state, product and personal action collections, order and points histories,
 * privileges and subscriptions. The class keeps no state of its own. Bindings forward to an
 * OrderGuestInfoModel, and getters fall back to 0, false, Hidden, null, a default status or a
 * localized caption when the model is absent. Selector commands switch between the guest info,
 * order history, points history and privilege sections, each enabled only while its section is not
 * Visible. History scrolling, points and promocode actions, and product adding are delegated to
 * model methods and flags.
 */
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Models;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model информации о госте для заказа
    /// </summary>
    public class OrderGuestInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Model
        /// </summary>
        public new OrderGuestInfoModel Model { get { return base.Model as OrderGuestInfoModel; } }

        /// <summary>
        /// Id заказа
        /// </summary>
        public Guid OrderId { get { return Model?.OrderId ?? Guid.Empty; } }

        /// <summary>
        /// Номер телефона
        /// </summary>
        public string Phone
        {
            get
            {
                return Model?.Phone;
            }
            set
            {
                // Setters in this class write to Model without a null check, so they need an
                // OrderGuestInfoModel to be attached.
                Model.Phone = value;
            }
        }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name
        {
            get
            {
                return Model?.Name;
            }
            set
            {
                Model.Name = value;
            }
        }

        /// <summary>
        /// Тег
        /// </summary>
        public string Tags
        {
            get
            {
                return Model?.Tags;
            }
            set
            {
                Model.Tags = value;
            }
        }

        /// <summary>
        /// Промокод
        /// </summary>
        public string Promocode
        {
            get
            {
                return Model?.Promocode;
            }
            set
            {
                Model.Promocode = value;
            }
        }

        /// <summary>
        /// Количество баллов
        /// </summary>
        public int Points
        {
            get
            {
                // Points and Balance are whole numbers, and both read as 0 when there is no model.
                return Model?.Points ?? 0;
            }
            set
            {
                Model.Points = value;
            }
        }

        /// <summary>
        /// Баланс списания
        /// </summary>
        public int Balance
        {
            get
            {
                return Model?.Balance ?? 0;
            }
            set
            {
                Model.Balance = value;
            }
        }

        /// <summary>
        /// Возможность активации баллов
        /// </summary>
        public bool IsPointsActivated
        {
            get
            {
                // A missing model reads as not activated, so points activation appears off by
                // default.
                return Model?.IsPointsActivated ?? false;
            }
            set
            {
                Model.IsPointsActivated = value;
            }
        }

        /// <summary>
        /// Возможность активации промокода
        /// </summary>
        public bool IsPromocodeActivated
        {
            get
            {
                // The promocode activation flag follows the same rule and reads false without a
                // model.
                return Model?.IsPromocodeActivated ?? false;
            }
            set
            {
                Model.IsPromocodeActivated = value;
            }
        }

        /// <summary>
        /// Возможность списания бонусов
        /// </summary>
        public Visibility EnabledBonusWriteOff
        {
            get
            {
                // The value is a Visibility, not a bool. The fallback Hidden keeps the element's
                // layout space while not drawing it, unlike Collapsed.
                return Model?.EnabledBonusWriteOff ?? Visibility.Hidden;
            }
            set
            {
                Model.EnabledBonusWriteOff = value;
            }
        }

        /// <summary>
        /// Видимость информации о госте
        /// </summary>
        public Visibility GuestInfoVisibility
        {
            get
            {
                // The four section visibilities feed the run conditions of the selector commands
                // below.
                return Model?.GuestInfoVisibility ?? Visibility.Hidden;
            }
            set
            {
                Model.GuestInfoVisibility = value;
            }
        }

        /// <summary>
        /// Видимость истории заказов
        /// </summary>
        public Visibility OrdersHistoryVisibility
        {
            get
            {
                return Model?.OrdersHistoryVisibility ?? Visibility.Hidden;
            }
            set
            {
                Model.OrdersHistoryVisibility = value;
            }
        }

        /// <summary>
        /// Видимость истории баллов
        /// </summary>
        public Visibility PointsHistoryVisibility
        {
            get
            {
                return Model?.PointsHistoryVisibility ?? Visibility.Hidden;
            }
            set
            {
                Model.PointsHistoryVisibility = value;
            }
        }

        /// <summary>
        /// Видимость привилегии
        /// </summary>
        public Visibility PrivilegeVisibility
        {
            get
            {
                return Model?.PrivilegeVisibility ?? Visibility.Hidden;
            }
            set
            {
                Model.PrivilegeVisibility = value;
            }
        }

        /// <summary>
        /// Статус промокода
        /// </summary>
        public PromocodeHelper.PromocodeStatus PromocodeStatus
        {
            get
            {
                // PromocodeHelper.PromocodeStatus.Default is used when there is no model.
                return Model?.PromocodeStatus ?? PromocodeHelper.PromocodeStatus.Default;
            }
            set
            {
                Model.PromocodeStatus = value;
            }
        }

        /// <summary>
        /// Заголовок промокода
        /// </summary>
        public string PromocodeTitle
        {
            get
            {
                // Falls back to the localized promocode caption both when the model is missing and
                // when the model's title is null.
                return Model?.PromocodeTitle ?? CultureHelper.GetCultureString("string_promocode");
            }
            set
            {
                Model.PromocodeTitle = value;
            }
        }

        /// <summary>
        /// Проверка пустой коллекции любимых
        /// </summary>
        public bool IsFavoriteProductCollectionEmpty
        {
            get
            {
                // True for a null collection as well as an empty one, so the view treats both
                // alike. It reads the property below, which is null when there is no model.
                return FavoriteProductCollection == null || FavoriteProductCollection.Count == 0;
            }
        }

        /// <summary>
        /// Проверка пустой коллекции бонусовь
        /// </summary>
        public bool IsBonusProductCollectionEmpty
        {
            get
            {
                // Uses the same null-or-zero-count rule for the bonus products.
                return BonusProductCollection == null || BonusProductCollection.Count == 0;
            }
        }

        /// <summary>
        /// Проверка пустой коллекции рекомендутемых
        /// </summary>
        public bool IsRecommendationProductCollectionEmpty
        {
            get
            {
                // Uses the same rule for the recommendations.
                return RecommendationProductCollection == null || RecommendationProductCollection.Count == 0;
            }
        }

        /// <summary>
        /// Проверка пустой коллекции личных акций
        /// </summary>
        public bool IsPersonalActionCollectionEmpty
        {
            get
            {
                // Uses the same rule for the personal actions.
                return PersonalActionCollection == null || PersonalActionCollection.Count == 0;
            }
        }

        /// <summary>
        /// Коллекция любимых блюд
        /// </summary>
        public ObservableCollection<Models.Product> FavoriteProductCollection
        {
            get
            {
                // The getter returns whatever collection the model's property gives. The setter
                // replaces the whole collection on the model rather than its items.
                return Model?.FavoriteProductCollection;
            }
            set
            {
                Model.FavoriteProductCollection = value;
            }
        }

        /// <summary>
        /// Коллекция блюд за бонус
        /// </summary>
        public ObservableCollection<Models.Product> BonusProductCollection
        {
            get
            {
                return Model?.BonusProductCollection;
            }
            set
            {
                Model.BonusProductCollection = value;
            }
        }

        /// <summary>
        /// Коллекция рекомендованных
        /// </summary>
        public ObservableCollection<Models.Product> RecommendationProductCollection
        {
            get
            {
                return Model?.RecommendationProductCollection;
            }
            set
            {
                Model.RecommendationProductCollection = value;
            }
        }

        /// <summary>
        /// Коллекция личных акций
        /// </summary>
        public ObservableCollection<Models.MarketingAction> PersonalActionCollection
        {
            get
            {
                return Model?.PersonalActionCollection;
            }
            set
            {
                Model.PersonalActionCollection = value;
            }
        }

        /// <summary>
        /// Истории заказов для вывода
        /// </summary>
        public ObservableCollection<OrderHistory> OrdersHistoryView
        {
            get
            {
                // The history views have no setter here; the up and down commands below ask the
                // model to move through the histories.
                return Model?.OrdersHistoryView;
            }
        }

        /// <summary>
        /// История баллов для вывода
        /// </summary>
        public ObservableCollection<PointsHistory> PointsHistoryView
        {
            get
            {
                return Model?.PointsHistoryView;
            }
        }

        /// <summary>
        /// Коллекция привилегий
        /// </summary>
        public ObservableCollection<PrivilegeItem> PrivilegeItemCollection
        {
            get
            {
                // Privileges and subscriptions are exposed read-only from the model and are null
                // without one.
                return Model?.PrivilegeItemCollection;
            }
        }

        /// <summary>
        /// Коллекция подписок
        /// </summary>
        public ObservableCollection<SubscriptionItem> SubscriptionItemCollection
        {
            get
            {
                return Model?.SubscriptionItemCollection;
            }
        }

        /// <summary>
        /// Текующая позиция истории заказов
        /// </summary>
        public int OrdersHistoryIndexView
        {
            get
            {
                // This is the current position in the order history, and it is 0 when there is no
                // model.
                return Model?.OrdersHistoryIndexView ?? 0;
            }
        }

        /// <summary>
        /// Текующая позиция истории баллов
        /// </summary>
        public int PointsHistoryIndexView
        {
            get
            {
                // This is the current position in the points history, also 0 without a model.
                return Model?.PointsHistoryIndexView ?? 0;
            }
        }

        /// <summary>
        /// Добавления блюда
        /// </summary>
        public RelayCommand<string> AddProductCommand
        {
            get
            {
                // Unlike the other commands, this one passes the model's methods directly as the
                // action and the run condition. Reading this property therefore needs a non-null
                // Model. The string parameter from the view reaches AddProduct and CanAddProduct
                // unchanged.
                return new RelayCommand<string>(Model.AddProduct, Model.CanAddProduct);
            }
        }

        /// <summary>
        /// Возращение назад
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Back and ToOrder have no run condition here; navigation rules live in the
                    // model.
                    Model?.GoToBack();
                });
            }
        }

        /// <summary>
        /// Переход в корзину
        /// </summary>
        public RelayCommand ToOrderCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ToOrder();
                });
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода баллов
        /// </summary>
        public RelayCommand PointsKeyboardCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Both keyboard commands only ask the model to open its keyboard and do
                    // nothing without a model.
                    Model?.ShowPointsKeyboard();
                });
            }
        }

        /// <summary>
        /// Показать клавиатуру для ввода промокода
        /// </summary>
        public RelayCommand PromocodeKeyboardCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.ShowPromocodeKeyboard();
                });
            }
        }

        /// <summary>
        /// Активация баллов
        /// </summary>
        public RelayCommand PointsActivateCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Activation goes straight to the model, and no run condition here checks
                    // IsPointsActivated or Points.
                    Model?.PointsActivate();
                });
            }
        }

        /// <summary>
        /// Сброс баллов
        /// </summary>
        public RelayCommand ClearPoints
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // The name has no Command suffix, but the value is a RelayCommand like the
                    // others, so bindings must use this exact name.
                    Model?.ClearPoints();
                });
            }
        }
        /// <summary>
        /// Активация промокода
        /// </summary>
        public RelayCommand PromocodeActivateCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // As with points, the promocode activate and remove commands are not gated
                    // here.
                    Model?.PromocodeActivate();
                });
            }
        }

        /// <summary>
        /// Сброс промокода
        /// </summary>
        public RelayCommand RemovePromocode
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    Model?.RemovePromocode();
                });
            }
        }

        /// <summary>
        /// Возможность выбора информации о госте (если гость не выбран)
        /// </summary>
        public RelayCommand GuestInfoSelectCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Enabled only while the guest info section is not Visible, so the section
                    // already shown cannot be reselected; Hidden and Collapsed both count as not
                    // visible.
                    Model?.GuestInfoSelect();
                }, obj => this.GuestInfoVisibility != Visibility.Visible);
            }
        }

        /// <summary>
        /// Поднимает текущую позицию истории заказов
        /// </summary>
        public RelayCommand UpOrdersHistoryIndexViewCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // The up move is gated by the model's IsLastOrdersHistoryView flag, and ??
                    // false disables it without a model. The model sets the flag.
                    Model?.UpOrdersHistoryIndexView();
                }, obj => Model?.IsLastOrdersHistoryView ?? false);
            }
        }

        /// <summary>
        /// Опускает текущую позицию истории заказов
        /// </summary>
        public RelayCommand DownOrdersHistoryIndexViewCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // The down move is gated by the model's IsFirstOrdersHistoryView flag in the
                    // same way.
                    Model?.DownOrdersHistoryIndexView();
                }, obj => Model?.IsFirstOrdersHistoryView ?? false);
            }
        }

        /// <summary>
        /// Возможность выбора истории заказов
        /// </summary>
        public RelayCommand OrdersHistorySelectCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Follows the same rule as the guest info selector, applied to the order
                    // history section.
                    Model?.OrdersHistorySelect();
                }, obj => this.OrdersHistoryVisibility != Visibility.Visible);
            }
        }

        /// <summary>
        /// Поднимает текущую позицию истории баллов
        /// </summary>
        public RelayCommand UpPointsHistoryIndexViewCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Points history follows the order history scheme: the up move depends on
                    // IsLastPointsHistoryView.
                    Model?.UpPointsHistoryIndexView();
                }, obj => Model?.IsLastPointsHistoryView ?? false);
            }
        }

        /// <summary>
        /// Опускает текущую позицию истории баллов
        /// </summary>
        public RelayCommand DownPointsHistoryIndexViewCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // The down move through the points history depends on IsFirstPointsHistoryView
                    // and is disabled without a model.
                    Model?.DownPointsHistoryIndexView();
                }, obj => Model?.IsFirstPointsHistoryView ?? false);
            }
        }

        /// <summary>
        /// Возможность выбора истории баллов
        /// </summary>
        public RelayCommand PointsHistorySelectCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Enabled only while the points history section is not Visible.
                    Model?.PointsHistorySelect();
                }, obj => this.PointsHistoryVisibility != Visibility.Visible);
            }
        }

        /// <summary>
        /// Возможность выбора привилегии
        /// </summary>
        public RelayCommand PrivilegeSelectCommand
        {
            get
            {
                return new RelayCommand(obj =>
                {
                    // Enabled only while the privilege section is not Visible.
                    Model?.PrivilegeSelect();
                }, obj => this.PrivilegeVisibility != Visibility.Visible);
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public OrderGuestInfoViewModel()
        {
            // Keeps any model already set on the base class and otherwise creates an
            // OrderGuestInfoModel, so the getters have a model to read.
            base.Model = base.Model ?? new OrderGuestInfoModel();
        }
    }
}
