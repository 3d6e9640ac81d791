using Resto.Front.Api;
using Resto.Front.Api.UI;
using System;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// Представляет модель для страницы новой карты гостю, которого SailPlay уже знает: телефон, код из СМС и номер карты.
    /// </summary>
    public class NewCardModel : GuestRegistrationModel
    {
        public NewCardModel() { }

        public NewCardModel(Guid? orderGuid, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
            : base(orderGuid, viewManager, onError, operationService) { }

        public bool CanNewCardRegistration() => CanRegistration();

        public void NewCardRegistration()
        {
            // Same validation and flow as registration. Only the request differs: it adds the card
            // to a guest SailPlay already knows.
            Register(() => PluginContext.UserClient.AddCard(Phone, Code, CardNumber));
        }
    }
}
