using System;

namespace Plugin.SailPlay.App.Models
{
    /// <summary>
    /// Заказ из истории заказов гостя.
    /// </summary>
    public class OrderHistory
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public decimal Sum { get; set; }
    }

    /// <summary>
    /// Изменение баллов гостя по заказу.
    /// </summary>
    public class PointsHistory
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public decimal Points { get; set; }
    }

    /// <summary>
    /// Привилегия гостя.
    /// </summary>
    public class PrivilegeItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Подписка гостя.
    /// </summary>
    public class SubscriptionItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
