using Plugin.SailPlay.App.Models;
using Plugin.SailPlay.App.Wpf.Base;
using Plugin.SailPlay.App.Wpf.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Plugin.SailPlay.App.Wpf.ViewModels
{
    /// <summary>
    /// View Model выбора модификаторов товара
    /// </summary>
    public class SelectModifierProductViewModel : BaseViewModel
    {
        /// <summary>
        ///  Model
        /// </summary>
        public new SelectModifierProductModel Model { get { return base.Model as SelectModifierProductModel; } }

        /// <summary>
        /// Модификаторы
        /// </summary>
        public ObservableCollection<SelectedModifierItem> ModifiersItems => Model?.ModifiersItems;

        /// <summary>
        /// Название группы модификаторов
        /// </summary>
        public string ProductName => Model?.ProductName;

        /// <summary>
        /// Сколько модификаторов можно добавить
        /// </summary>
        public int MaxModifiers => Model?.MaxModifiers ?? 0;

        /// <summary>
        /// Сколько модификаторов нужно добавить
        /// </summary>
        public int MinModifiers => Model?.MinModifiers ?? 0;

        /// <summary>
        /// Сколько модификаторов добавлено
        /// </summary>
        public int SelectedModifiers => Model?.SelectedModifiers ?? 0;

        /// <summary>
        /// Добавить модификатор (параметр - его Id)
        /// </summary>
        public RelayCommand AddModifierCommand =>
            new RelayCommand(obj => Model?.AddModifier(obj));

        /// <summary>
        /// Убрать модификатор (параметр - его Id)
        /// </summary>
        public RelayCommand RemoveModifierCommand =>
            new RelayCommand(obj => Model?.RemoveModifier(obj), obj => ModifiersItems?.Any(item => item.Id.Equals(obj) && item.Count > 0) ?? false);

        /// <summary>
        /// Сбросить модификаторы
        /// </summary>
        public RelayCommand ClearModifiersCommand =>
            new RelayCommand(obj => Model?.ClearModifiers(obj));

        /// <summary>
        /// Добавить выбранные модификаторы в заказ (параметр - окно)
        /// </summary>
        public RelayCommand AcceptCommand =>
            new RelayCommand(obj => Model?.AcceptModifierToOrder(obj), obj => SelectedModifiers >= MinModifiers);

        /// <summary>
        /// Конструктор
        /// </summary>
        public SelectModifierProductViewModel()
        {
            // Keeps a model that is already set and otherwise creates an empty
            // SelectModifierProductModel. With a null Model every count reads 0, so accept stays
            // enabled (0 >= 0). Remove stays disabled because ModifiersItems is null and the check
            // falls back to false.
            base.Model = base.Model ?? new SelectModifierProductModel();
        }
    }
}
