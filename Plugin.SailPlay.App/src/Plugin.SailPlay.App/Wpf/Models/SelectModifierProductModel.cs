/*
 * Backs a modal window for choosing amounts from one group modifier for a product item in an edit
 * session. The constructor copies the group's name and its total minimum and maximum, and turns
 * each group item into a SelectedModifierItem row with id, name, maximum and default amount. After
 * every change, SelectedModifiers holds the sum of the row counts. AddModifier, RemoveModifier and
 * ClearModifiers change counts in place and then replace ModifiersItems with a new collection over
 * the same rows. AcceptModifierToOrder adds every row with a positive count to the edit session as
 * a modifier of the product and closes the window.
 */
using Plugin.SailPlay.App.Models;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Editors.Stubs;
using Serilog;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для модальном окна с модификаторами.
    /// </summary>
    public class SelectModifierProductModel : BaseModel
    {
        /*============================================================================================*/
        #region // Private Fields //

        private readonly IEditSession _editSession;
        /// <summary>
        /// The item the modifiers attach to; they are added through _editSession, the session this
        /// item belongs to.
        /// </summary>
        private readonly INewOrderProductItemStub _product;
        private readonly IOperationService _operationService;
        private readonly IOrder _order;

        /// <summary>
        /// The starting 1 is replaced by the group's MaximumAmount in the parameterized
        /// constructor; the parameterless constructor keeps it.
        /// </summary>
        private int _maxModifiers = 1;

        private ObservableCollection<SelectedModifierItem> _modifiersItems;
        private int _selectedModifiers;
        /// <summary>
        /// Set from the group's MinimumAmount; no method in this class compares the total against
        /// it.
        /// </summary>
        private int _minModifiers;
        private string _productName;

        #endregion

        /*============================================================================================*/
        #region // Ctor & Destructor //

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SelectModifierProductModel"/>.
        /// </summary>
        public SelectModifierProductModel() { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="SelectModifierProductModel"/>.
        /// </summary>
        public SelectModifierProductModel(IGroupModifier groupModifier,
                                          INewOrderProductItemStub product,
                                          IOrder order,
                                          Action<Exception> onError,
                                          IEditSession session, 
                                          IOperationService operationService)
        {
            _editSession = session;
            _product = product;
            _operationService = operationService;
            _order = order;
            // ProductName shows the modifier group's name, not the product's.
            ProductName = groupModifier.ProductGroup.Name;
            MaxModifiers = groupModifier.MaximumAmount;
            MinModifiers = groupModifier.MinimumAmount;
            ModifiersItems = new ObservableCollection<SelectedModifierItem>(
                                                                            groupModifier.Items
                                                                                         .Select(s =>
                                                                                                     new SelectedModifierItem
                                                                                                     {
                                                                                                         Id = s.Product.Id,
                                                                                                         Name = s.Product.Name,
                                                                                                         MaxCount = s.MaximumAmount,
                                                                                                         Count = s.DefaultAmount,
                                                                                                         ModifierGroup = groupModifier.ProductGroup.Id
                                                                                                     })
                                                                                         .ToList()
                                                                           );
            // The total starts from the default amounts; for example, defaults of 1, 0 and 2 give
            // 3.
            SelectedModifiers = ModifiersItems.Sum(s => s.Count);
        }
        #endregion

        /*============================================================================================*/
        #region // Accessors //

        /// <summary>
        /// Получает или задает коллекцию сопутствующих товаров с модификаторами.
        /// </summary>
        public ObservableCollection<SelectedModifierItem> ModifiersItems
        {
            get => _modifiersItems;
            set
            {
                _modifiersItems = value;
                OnPropertyChanged(nameof(ModifiersItems));
            }
        }

        /// <summary>
        /// Получает или задает количество единиц, доступных к добавлению.
        /// </summary>
        public int MaxModifiers
        {
            get => _maxModifiers;
            set
            {
                _maxModifiers = value;
                OnPropertyChanged(nameof(MaxModifiers));
            }
        }

        /// <summary>
        /// Получает или задает количество добавленных товаров.
        /// </summary>
        public int SelectedModifiers
        {
            get => _selectedModifiers;
            set
            {
                _selectedModifiers = value;
                OnPropertyChanged(nameof(SelectedModifiers));
            }
        }

        /// <summary>
        /// Получает или задает количество единиц, которые нужно добавить.
        /// </summary>
        public int MinModifiers
        {
            get => _minModifiers;
            set
            {
                _minModifiers = value;
                OnPropertyChanged(nameof(MinModifiers));
            }
        }

        /// <summary>
        /// Получает или задает название товара.
        /// </summary>
        public string ProductName
        {
            get => _productName;
            set
            {
                _productName = value;
                OnPropertyChanged(nameof(ProductName));
            }
        }
        #endregion

        /*============================================================================================*/
        #region // Methods //

        public void ClearModifiers(object obj)
        {
            ModifiersItems.ToList().ForEach(s => s.Count = 0);
            // A new collection over the same rows raises the ModifiersItems change, so the view
            // re-reads counts that were changed in place.
            ModifiersItems = new ObservableCollection<SelectedModifierItem>(ModifiersItems);
            SelectedModifiers = ModifiersItems.Sum(s => s.Count);
        }

        public void AcceptModifierToOrder(object obj)
        {
            // Nothing is added unless the command parameter is the Window; only then is it closed.
            if (obj is Window window)
            {
                foreach (var item in ModifiersItems.Where(q => q.Count > 0))
                {
                    // Product and group are looked up by the ids stored in the row when it was
                    // built.
                    var product = _operationService.GetProductById(item.Id);
                    var productGroup = _operationService.GetProductGroupById(item.ModifierGroup);

                    // Only adds to the edit session; this method does not submit it.
                    _editSession.AddOrderModifierItem(item.Count, product, productGroup, _order, _product);
                }

                window.Close();
            }
        }

        public void AddModifier(object modifierId)
        {
            // A parameter that is not a Guid leaves id as Guid.Empty, so no row matches unless a
            // row has that id.
            Guid.TryParse(modifierId.ToString(), out var id);
            var selectedModifier = ModifiersItems.FirstOrDefault(q => q.Id == id);

            // Adds one only while the row is below its own maximum and the total is below the
            // group maximum. With MaxModifiers 3 and counts 1 and 2, the total is 3, so nothing
            // changes.
            if (selectedModifier?.Count < selectedModifier.MaxCount && SelectedModifiers < MaxModifiers)
            {
                selectedModifier.Count++;
                SelectedModifiers = ModifiersItems.Sum(s => s.Count);
                ModifiersItems = new ObservableCollection<SelectedModifierItem>(ModifiersItems);
            }
        }

        public void RemoveModifier(object modifierId)
        {
            Guid.TryParse(modifierId.ToString(), out var id);
            var selectedModifier = ModifiersItems.FirstOrDefault(q => q.Id == id);

            // The count is never taken below zero.
            if (selectedModifier.Count > 0)
            {
                selectedModifier.Count--;
            }

            // The total and the collection are refreshed even when the count did not change.
            SelectedModifiers = ModifiersItems.Sum(s => s.Count);
            ModifiersItems = new ObservableCollection<SelectedModifierItem>(ModifiersItems);
        }
        #endregion
    }
}
