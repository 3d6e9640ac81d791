/*
 * A modifier offered for a product, with its group, the number chosen and the allowed maximum.
 */
using System;

namespace Plugin.SailPlay.App.Models
{
    /// <summary>
    /// Модификатор, выбираемый к товару.
    /// </summary>
    public class SelectedModifierItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int MaxCount { get; set; }
        public int Count { get; set; }
        public Guid ModifierGroup { get; set; }
    }
}
