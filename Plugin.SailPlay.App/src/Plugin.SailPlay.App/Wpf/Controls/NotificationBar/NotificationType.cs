namespace Plugin.SailPlay.App.Wpf.Controls.NotificationBar
{
    /// <summary>
    /// Вид уведомления на странице.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// As the first member, this is the enum's default value.
        /// </summary>
        None,
        Information,
        Error
    }
}
