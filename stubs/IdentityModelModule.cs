// Stands in for the framework's device sign-in module: authorization, the sign-in stand-in, the current user and
// remote services.
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Modularity;
using Volo.Abp.Security.Principal;
using Volo.Abp.Users;

namespace Volo.Abp.Http.Client.IdentityModel.MauiBlazor;

public class AbpHttpClientIdentityModelMauiBlazorModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddAuthorizationCore();
        context.Services.AddCascadingAuthenticationState();
        context.Services
            .AddSingleton<CurrentPrincipalAuthenticationStateProvider>()
            .AddSingleton<AuthenticationStateProvider>(sp => sp.GetRequiredService<CurrentPrincipalAuthenticationStateProvider>())
            .AddTransient<ICurrentUser, CurrentUser>()
            .AddTransient<IRemoteServiceConfigurationProvider, RemoteServiceConfigurationProvider>();
    }
}
