/*
 * Feeds the header toolbar's user menu with the menu items, display name, email, tenant name and
 * profile picture address of the current user. SetUserDataAsync fills this state once during
 * initialization and again each time the application configuration reports a change. Navigation
 * changes only trigger a re-render and do not reload the data. Both event subscriptions are made
 * in OnInitializedAsync and removed in Dispose, so the component has to be disposed for its
 * handlers to stop running.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Volo.Abp.AspNetCore.Components.Web.Security;
using Volo.Abp.Http.Client;
using Volo.Abp.LeptonX.Shared.Localization;
using Volo.Abp.MultiTenancy;
using Volo.Abp.UI.Navigation;
using Volo.Abp.Users;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.ApplicationLayout.SideMenu.MainHeader;

public partial class MainHeaderToolbarUserMenu : IDisposable
{
    [Inject] protected IMenuManager MenuManager { get; set; } = default!;

    [Inject] protected ICurrentUser CurrentUser { get; set; } = default!;

    [Inject] protected ICurrentTenant CurrentTenant { get; set; } = default!;

    [Inject] protected NavigationManager Navigation { get; set; } = default!;

    [Inject] protected ApplicationConfigurationChangedService ApplicationConfigurationChangedService { get; set; } = default!;

    [Inject] protected IStringLocalizer<LeptonXResource> L { get; set; } = default!;

    [Inject] protected IRemoteServiceConfigurationProvider RemoteServiceConfigurationProvider { get; set; } = default!;

    [Inject] protected IJSRuntime JsRuntime { get; set; } = default!;

    protected ApplicationMenu UserMenu { get; set; } = default!;

    protected Guid? UserId { get; set; }

    protected string UserName { get; set; } = default!;

    protected string TenantName { get; set; } = default!;

    protected string ProfileImageUrl { get; set; } = default!;

    protected string UserFullName { get; set; } = default!;

    protected string UserEmail { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await SetUserDataAsync();

        Navigation.LocationChanged += OnLocationChanged;
        ApplicationConfigurationChangedService.Changed += ApplicationConfigurationChanged;
    }

    /// <summary>
    /// Declared async void to match the event's handler signature, so the raiser cannot await it;
    /// the re-render goes through InvokeAsync because the event may be raised outside the
    /// renderer's context.
    /// </summary>
    private async void ApplicationConfigurationChanged()
    {
        await SetUserDataAsync();

        await InvokeAsync(StateHasChanged);
    }

    private async Task SetUserDataAsync()
    {
        UserMenu = await MenuManager.GetAsync(StandardMenus.User);

        UserId = CurrentUser.Id;
        // The null-forgiving operators here and below only suppress compiler warnings; null values
        // from CurrentUser or CurrentTenant are still stored as they are.
        UserName = CurrentUser.UserName!;
        UserFullName = CalculateUserFullName();
        UserEmail = CurrentUser.Email!;
        TenantName = CurrentTenant.Name!;

        if (UserId != null)
        {
            var remoteServiceConfig = await RemoteServiceConfigurationProvider.GetConfigurationOrDefaultOrNullAsync("AbpAccountPublic");
            // A base URL without a trailing slash gets one added before the path; if no
            // configuration is found, the ?. chain yields null, string concatenation treats it as
            // empty, and a relative "api/account/..." path results.
            ProfileImageUrl = remoteServiceConfig?.BaseUrl.EnsureEndsWith('/') + $"api/account/profile-picture-file/{UserId}";
        }
    }

    protected virtual void OnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        // Only re-renders on navigation; user data is not fetched again here.
        InvokeAsync(StateHasChanged);
    }

    protected virtual void BeginSignOut()
    {
        Navigation.NavigateTo("/account/logout");
    }

    protected virtual string CalculateUserFullName()
    {
        var userFullNameBuilder = new StringBuilder();
        // Given and family names are joined with a single space, so Name "A" with SurName "B"
        // gives "A B", SurName alone gives "B" with no leading space, and with neither set the
        // user name is used.
        if (!CurrentUser.Name.IsNullOrEmpty())
        {
            userFullNameBuilder.Append(CurrentUser.Name);
        }

        if (!CurrentUser.SurName.IsNullOrEmpty())
        {
            if (userFullNameBuilder.Length > 0)
            {
                userFullNameBuilder.Append(" ");
            }

            userFullNameBuilder.Append(CurrentUser.SurName);
        }

        if (userFullNameBuilder.Length == 0)
        {
            userFullNameBuilder.Append(CurrentUser.UserName);
        }

        return userFullNameBuilder.ToString();
    }



    public void Dispose()
    {
        // Unsubscribes both handlers added in OnInitializedAsync so the services stop calling into
        // a removed component.
        Navigation.LocationChanged -= OnLocationChanged;
        ApplicationConfigurationChangedService.Changed -= ApplicationConfigurationChanged;
    }
}
