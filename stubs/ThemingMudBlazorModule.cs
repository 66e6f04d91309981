// Stands in for the framework's device theming base module: MudBlazor, texts, messages, branding, menus and
// multi-tenancy.
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using Volo.Abp.AspNetCore.Components.Messages;
using Volo.Abp.AspNetCore.Components.Web.Security;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Ui.Branding;
using Volo.Abp.UI.Navigation;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.Theming.MudBlazor;

public class AbpAspNetCoreComponentsMauiBlazorThemingMudBlazorModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddMudServices();
        context.Services.AddLocalization();
        context.Services.AddOptions<AbpMultiTenancyOptions>().BindConfiguration("MultiTenancy");
        context.Services
            .AddSingleton<ApplicationConfigurationChangedService>()
            .AddSingleton<ICurrentTenantAccessor, CurrentTenantAccessor>()
            .AddTransient<ICurrentTenant, CurrentTenant>()
            .AddTransient<ITenantStore, ConfigurationTenantStore>()
            .AddTransient<IBrandingProvider, ConfigurationBrandingProvider>()
            .AddTransient<IMenuManager, MenuManager>()
            .AddTransient<IUiMessageService, SnackbarUiMessageService>();
    }
}
