/*
 * Reads a culture name through JavaScript interop and makes it the process-wide default culture of
 * a Blazor WebAssembly host, falling back to en-US when none comes back.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace DalviVik.Extensions;

public static class WebAssemblyHostExtension
{
    public static async Task SetDefaultCulture(this Microsoft.AspNetCore.Components.WebAssembly.Hosting.WebAssemblyHost host)
    {
        var jsRuntime = host.Services.GetRequiredService<Microsoft.JSInterop.IJSRuntime>();

        var storedCulture = await jsRuntime.InvokeAsync<string>("blazorCulture.get");

        var culture = storedCulture != null 
            ? new CultureInfo(storedCulture) 
            : new CultureInfo("en-US");

        // Both defaults are set, so formatting and resource lookup use the same culture.
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }
}
