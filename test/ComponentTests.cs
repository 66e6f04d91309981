/*
 * Renders the theme's components with bUnit on services that the module system builds from
 * in-memory settings, then drives them by clicks, sign-in and navigation. Both tests use Start,
 * which initializes the modules before anything renders. One test checks which tenant names the
 * account layout accepts; the other checks each header's user menu before and after sign-in.
 */
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MudBlazor;
using Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme;
using Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.AccountLayout;
using Volo.Abp.Modularity;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Security.Principal;
using Volo.Abp.UI.Navigation;
using SideMenuUserMenu = Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.ApplicationLayout.SideMenu.MainHeader.MainHeaderToolbarUserMenu;
using TopMenuUserMenu = Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.ApplicationLayout.TopMenu.MainHeader.MainHeaderToolbarUserMenu;

namespace Tests;

public class ComponentTests
{
    /// <summary>
    /// These are new on each run, and the tests compare against them; the user's Id claim and the
    /// active tenant's Id come from here.
    /// </summary>
    private static readonly Guid UserId = Guid.NewGuid();
    private static readonly Guid ActiveTenantId = Guid.NewGuid();

    private static BunitContext Start(IMenuManager? menuManager = null)
    {
        // This is a static setting, so it holds for every bUnit context; the WaitFor calls below
        // get up to this long.
        BunitContext.DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        // bunit's placeholders would stand in the way of the authorization services that the module registers.
        context.Services.RemoveAll<IAuthorizationService>();
        context.Services.RemoveAll<IAuthorizationPolicyProvider>();
        // Tenant 0 (acme) is active and tenant 1 (globex) is not; the user menu gets two items, a
        // link and ProfileItem, named by its assembly-qualified type name.
        context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["MultiTenancy:IsEnabled"] = "true",
            ["Branding:AppName"] = "Device App",
            ["Tenants:0:Id"] = ActiveTenantId.ToString(), ["Tenants:0:Name"] = "acme", ["Tenants:0:IsActive"] = "true",
            ["Tenants:1:Id"] = Guid.NewGuid().ToString(), ["Tenants:1:Name"] = "globex", ["Tenants:1:IsActive"] = "false",
            ["User:Id"] = UserId.ToString(), ["User:UserName"] = "ann", ["User:Name"] = "Ann", ["User:SurName"] = "Lee", ["User:Email"] = "ann@example.com",
            ["RemoteServices:AbpAccountPublic:BaseUrl"] = "http://accounts.test",
            ["Menus:User:0:DisplayName"] = "Settings", ["Menus:User:0:Url"] = "~/settings",
            ["Menus:User:1:DisplayName"] = "Profile", ["Menus:User:1:ComponentType"] = typeof(ProfileItem).AssemblyQualifiedName,
        }).Build());
        context.Services.AddApplication<AbpAspNetCoreComponentsMauiBlazorMudBlazorLeptonXThemeModule>();
        // This is added after AddApplication, so it is the last registration and the one resolved
        // for IMenuManager.
        if (menuManager != null)
        {
            context.Services.AddSingleton(menuManager);
        }
        context.Services.InitializeApplication();
        return context;
    }

    [Fact]
    public async Task Account_layout_switches_only_to_an_active_tenant()
    {
        await using var context = Start();
        var cut = context.Render(b =>
        {
            b.OpenComponent<MudDialogProvider>(0);
            b.CloseComponent();
            b.OpenComponent<AccountLayout>(1);
            b.CloseComponent();
        });
        var accessor = context.Services.GetRequiredService<ICurrentTenantAccessor>();
        var messages = context.Services.GetRequiredService<ISnackbar>();
        Assert.Contains("Device App", cut.Markup);
        Assert.Contains("Not selected", cut.Markup);

        // Single throws unless exactly one button contains the text, so a label that matches
        // several buttons fails the test.
        void Click(string text) => cut.FindAll("button").Single(b => b.TextContent.Contains(text)).Click();
        void Save(string name)
        {
            Click("Switch");
            // The input appears only once the switch dialog has rendered, so the test waits for
            // it, up to the timeout set in Start.
            cut.WaitForElement("input").Change(name);
            Click("Save");
        }

        // Neither an unknown name nor an inactive tenant changes the current tenant; each one
        // leaves an error snackbar.
        Save("nobody");
        Assert.Equal("There is no tenant named nobody.", messages.ShownSnackbars.Last().Message);
        Save("globex");
        Assert.Equal("The tenant globex is not available.", messages.ShownSnackbars.Last().Message);
        Assert.Null(accessor.Current);

        // The active tenant is taken: the accessor gets its id, the dialog closes and the layout
        // shows the name in bold.
        Save("acme");
        Assert.Equal(ActiveTenantId, accessor.Current?.TenantId);
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("input")));
        Assert.Contains("<strong>acme</strong>", cut.Markup);

        Save("");
        Assert.Null(accessor.Current?.TenantId);
        Click("Switch");
        cut.WaitForElement("input");
        Click("Cancel");
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("input")));
        // There are two snackbars in all, so the successful saves and the cancel added none.
        Assert.Equal(2, messages.ShownSnackbars.Count());
    }

    [Theory]
    [InlineData(typeof(SideMenuUserMenu))]
    [InlineData(typeof(TopMenuUserMenu))]
    public async Task User_menu_shows_the_signed_in_user(Type menu)
    {
        var menus = new PendingMenuManager();
        await using var context = Start(menus);
        var cut = context.Render(b =>
        {
            b.OpenComponent(0, menu);
            b.CloseComponent();
        });
        Assert.Contains("href=\"/account/login\"", cut.Markup);

        // Signed in while the first menu fetch is still pending.
        await cut.InvokeAsync(context.Services.GetRequiredService<CurrentPrincipalAuthenticationStateProvider>().SignIn);
        // No user menu is shown while the menu fetch is pending, even though the user is signed
        // in.
        Assert.Empty(cut.FindAll(".lpx-context-menu"));
        // Completes the pending fetch with the items that the configuration-backed manager builds
        // from Menus:User.
        menus.Menu.SetResult(await new MenuManager(context.Services.GetRequiredService<IConfiguration>()).GetAsync(StandardMenus.User));

        // The name and surname are joined, so Ann and Lee give Ann Lee; WaitForAssertion retries
        // until the render that follows the completed fetch.
        cut.WaitForAssertion(() => Assert.Equal("Ann Lee", cut.Find(".lpx-context-menu-user-name").TextContent));
        Assert.Equal("ann@example.com", cut.Find(".lpx-context-menu-user-email").TextContent);
        Assert.Equal($"http://accounts.test/api/account/profile-picture-file/{UserId}", cut.Find("img").GetAttribute("src"));
        // The configured ~/settings is rendered as the href settings.
        Assert.Equal("settings", cut.FindAll("a").Single(a => a.TextContent.Contains("Settings")).GetAttribute("href"));
        Assert.Contains("<li>Profile component</li>", cut.Markup);
        Assert.Empty(cut.FindAll(".lpx-context-menu-user-tenant"));

        // Setting the accessor raises no event; the test then navigates and waits for the tenant
        // name to show.
        context.Services.GetRequiredService<ICurrentTenantAccessor>().Current = new BasicTenantInfo(ActiveTenantId, "acme");
        context.Services.GetRequiredService<NavigationManager>().NavigateTo("/home");
        cut.WaitForAssertion(() => Assert.Equal("acme", cut.Find(".lpx-context-menu-user-tenant").TextContent));

        cut.Find("#MenuItem_Logout").Click();
        Assert.EndsWith("/account/logout", context.Services.GetRequiredService<NavigationManager>().Uri);
    }

    private class PendingMenuManager : IMenuManager
    {
        /// <summary>
        /// Continuations run asynchronously, so SetResult on the test thread does not run the
        /// menu's awaiting code inline.
        /// </summary>
        public TaskCompletionSource<ApplicationMenu> Menu { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task<ApplicationMenu> GetAsync(string name) => Menu.Task;
    }

    /// <summary>
    /// Menus:User:1 names this class by its assembly-qualified name; its fixed markup lets the test
    /// find it.
    /// </summary>
    public class ProfileItem : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddMarkupContent(0, "<li>Profile component</li>");
    }
}
