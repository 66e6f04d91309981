/*
 * Plugs the MudBlazor LeptonX theme into a MAUI Blazor app as an ABP module. While services are
 * configured, it registers this assembly's routable components, a toolbar contributor and a
 * Mapperly object mapper. It also swaps the web variant of the theme for the MAUI one. At startup
 * it awaits the language manager's initialization, and the synchronous hook blocks on the
 * asynchronous one.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.AspNetCore.Components.MauiBlazor;
using Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme;
using Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Navigation;
using Volo.Abp.AspNetCore.Components.Web.MudBlazorLeptonXTheme;
using Volo.Abp.AspNetCore.Components.Web.Theming.Routing;
using Volo.Abp.AspNetCore.Components.Web.Theming.Theming;
using Volo.Abp.AspNetCore.Components.Web.Theming.Toolbars;
using Volo.Abp.Mapperly;
using Volo.Abp.Modularity;
using Volo.Abp.Threading;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme;

/// <summary>
/// ABP configures the listed modules first, so the options changed below already hold whatever
/// those modules set.
/// </summary>
[DependsOn(
    typeof(Volo.Abp.AspNetCore.Components.MauiBlazor.Theming.MudBlazor.AbpAspNetCoreComponentsMauiBlazorThemingMudBlazorModule),
    typeof(Volo.Abp.AspNetCore.Components.Web.MudBlazorLeptonXTheme.AbpAspNetCoreComponentsWebMudBlazorLeptonXThemeModule),
    typeof(Volo.Abp.Http.Client.IdentityModel.MauiBlazor.AbpHttpClientIdentityModelMauiBlazorModule)
    )]
public class AbpAspNetCoreComponentsMauiBlazorMudBlazorLeptonXThemeModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpRouterOptions>(options =>
        {
            // Lets the router find component pages declared in this assembly.
            options.AdditionalAssemblies.Add(typeof(AbpAspNetCoreComponentsMauiBlazorMudBlazorLeptonXThemeModule).Assembly);
        });

        Configure<AbpToolbarOptions>(options =>
        {
            options.Contributors.Add(new LeptonXThemeToolbarContributor());
        });

        context.Services.AddMapperlyObjectMapper<AbpAspNetCoreComponentsMauiBlazorMudBlazorLeptonXThemeModule>();

        Configure<AbpThemingOptions>(options =>
        {
            options.Themes.Remove(typeof(Volo.Abp.AspNetCore.Components.Web.MudBlazorLeptonXTheme.MudBlazorLeptonXTheme));
            options.Themes.Add<MudBlazorLeptonXMauiBlazorTheme>();
            // A default left at the web theme's name, or unset, moves to the MAUI theme; any other
            // chosen default is kept.
            if (options.DefaultThemeName == "MudBlazorLeptonX" || options.DefaultThemeName == null)
            {
                options.DefaultThemeName = "MudBlazorLeptonXMauiBlazor";
            }
        });
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        // On the synchronous path, runs the async initialization below to completion.
        AsyncHelper.RunSync(() => OnApplicationInitializationAsync(context));
    }

    public override async Task OnApplicationInitializationAsync(ApplicationInitializationContext context)
    {
        // GetRequiredService throws if LanguageMauiBlazorManager is not registered.
        await context.ServiceProvider
                     .GetRequiredService<LanguageMauiBlazorManager>()
                     .InitializeAsync().ConfigureAwait(false);
    }
}
