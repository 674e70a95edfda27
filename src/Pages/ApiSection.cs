using DalviVik.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace DalviVik.Pages
{
    /// <summary>
    /// What the API sections share: the localizer, the JS runtime, the public key typed on the
    /// home page and the scroll to the element that shows a reply.
    /// </summary>
    public abstract class ApiSection : ComponentBase
    {
        [Inject]
        protected IStringLocalizer<Resource> Localizer { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        [Parameter]
        public string _userPublicKey { get; set; }

        protected async Task ScrollToElement(string componentId)
        {
            await Js.InvokeVoidAsync("scrollToElementById", componentId);
        }
    }
}
