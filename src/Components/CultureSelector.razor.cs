/*
 * Offers two cultures for selection. Assigning Culture passes the new culture's name to a
 * JavaScript function, then forces a full reload of the root path, so the change applies only
 * after that reload.
 */
using DalviVik.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Globalization;

namespace DalviVik.Components
{
    public partial class CultureSelector
    {
        [Inject] IStringLocalizer<Resource> Localizer { get; set; }
        [Inject] IJSRuntime JSRuntime { get; set; }
        [Inject] NavigationManager NavigationManager { get; set; }

        CultureInfo[] cultures = new[]
        {
        new CultureInfo("en-US"),
        new CultureInfo("pt-BR")
        };

        CultureInfo Culture
        {
            get => CultureInfo.CurrentCulture;
            set
            {
                if (CultureInfo.CurrentCulture != value)
                {
                    // The injected runtime must implement IJSInProcessRuntime, or this cast throws
                    // InvalidCastException before the culture is stored.
                    var js = (IJSInProcessRuntime)JSRuntime;
                    js.InvokeVoid("blazorCulture.set", value.Name);
                    NavigationManager.NavigateTo("/", forceLoad: true);
                }

            }
        }
    }
}
