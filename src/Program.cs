using DalviVik;
using DalviVik.Extensions;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddLocalization();

var host = builder.Build();

// The stored culture must be in place before the first component renders.
await host.SetDefaultCulture();

await host.RunAsync();
