/*
 * Runs the theme module in a Blazor server app: the modules add their services before Build, are
 * initialized on the built provider, and then the components are mapped and served.
 */
using Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme;
using Volo.Abp.Modularity;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddApplication<AbpAspNetCoreComponentsMauiBlazorMudBlazorLeptonXThemeModule>();

var app = builder.Build();
app.Services.InitializeApplication();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<Example.App>().AddInteractiveServerRenderMode();
app.Run();
