/*
 * Holds page state: a sample response as indented JSON built from a default instance, a request
 * address string, and an injected localizer.
 */
using DalviVik.Resources;
using DalviVik.Responses;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace DalviVik.Components
{
    public partial class SendWebhook
    {
        string _belvaViaSendNotificationJsonResponse = new BelvaViaSendNotificationResponse().ToString();
        string _baseUrl = "https://api.bravelin.example/belvavia/send-notification";
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
    }
}
