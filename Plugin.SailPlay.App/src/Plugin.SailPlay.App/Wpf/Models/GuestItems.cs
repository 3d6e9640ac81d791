namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Товар для гостя: любимый, за баллы или рекомендованный.
    /// </summary>
    public class Product
    {
        /// <summary>Id товара в iikoFront (SKU в SailPlay).</summary>
        public string Id { get; set; }
        /// <summary>
        /// For favourite products this holds the iikoFront name when the product is known,
        /// otherwise the raw SKU. Points stay 0 there.
        /// </summary>
        public string Name { get; set; }
        /// <summary>Цена в баллах (для товаров за баллы).</summary>
        public decimal Points { get; set; }
    }

    /// <summary>
    /// Личная акция гостя.
    /// </summary>
    public class MarketingAction
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
