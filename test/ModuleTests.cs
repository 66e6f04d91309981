/*
 * Builds the module tree on a plain service provider from in-memory settings and checks what it
 * sets up: router assemblies, the toolbar contributor, the mapper, the theme list and default
 * theme name, the culture from the language setting, the user menu on the Main toolbar for each
 * layout, and the current theme's layouts. Start lets a test register its own services before the
 * modules add theirs, then builds and initializes the provider.
 */
using System.Globalization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme;
using Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.AccountLayout;
using Volo.Abp.AspNetCore.Components.Web.MudBlazorLeptonXTheme;
using Volo.Abp.AspNetCore.Components.Web.Theming.Routing;
using Volo.Abp.AspNetCore.Components.Web.Theming.Theming;
using Volo.Abp.AspNetCore.Components.Web.Theming.Toolbars;
using Volo.Abp.Mapperly;
using Volo.Abp.Modularity;
using SideMenuUserMenu = Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.ApplicationLayout.SideMenu.MainHeader.MainHeaderToolbarUserMenu;
using TopMenuUserMenu = Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.ApplicationLayout.TopMenu.MainHeader.MainHeaderToolbarUserMenu;

namespace Tests;

public class ModuleTests
{
    private static ServiceProvider Start(Dictionary<string, string?> settings, Action<IServiceCollection>? host = null)
    {
        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(settings).Build());
        // Host registrations come before the modules' registrations, so options configured here
        // run first, and a module's own configuration of the same options can change them.
        host?.Invoke(services);
        services.AddApplication<AbpAspNetCoreComponentsMauiBlazorMudBlazorLeptonXThemeModule>();
        var provider = services.BuildServiceProvider();
        provider.InitializeApplication();
        return provider;
    }

    [Theory]
    [InlineData(null, "MudBlazorLeptonXMauiBlazor")]
    [InlineData("MudBlazorLeptonX", "MudBlazorLeptonXMauiBlazor")]
    [InlineData("Other", "Other")]
    public void Module_sets_up_router_toolbar_mapper_and_theme(string? defaultThemeName, string expected)
    {
        // The expected names show that the module sets the device theme's name when the default is
        // unset or is the web theme's name, and keeps any other name.
        using var provider = Start([], s => s.Configure<AbpThemingOptions>(o => o.DefaultThemeName = defaultThemeName));

        Assert.Contains(typeof(LeptonXThemeToolbarContributor).Assembly, provider.GetRequiredService<IOptions<AbpRouterOptions>>().Value.AdditionalAssemblies);
        Assert.Single(provider.GetRequiredService<IOptions<AbpToolbarOptions>>().Value.Contributors.OfType<LeptonXThemeToolbarContributor>());
        Assert.NotNull(provider.GetService<MapperlyObjectMapper<AbpAspNetCoreComponentsMauiBlazorMudBlazorLeptonXThemeModule>>());
        var theming = provider.GetRequiredService<IOptions<AbpThemingOptions>>().Value;
        // Only the device theme is listed, not the web theme it derives from.
        Assert.Equal([typeof(MudBlazorLeptonXMauiBlazorTheme)], theming.Themes);
        Assert.Equal(expected, theming.DefaultThemeName);
    }

    [Fact]
    public void Start_makes_the_configured_language_the_culture()
    {
        var before = CultureInfo.CurrentUICulture;
        // With no Localization:Language setting, the culture is left as it was.
        Start([]).Dispose();
        Assert.Equal(before, CultureInfo.CurrentUICulture);

        try
        {
            Start(new() { ["Localization:Language"] = "fr-FR" }).Dispose();
            Assert.Equal("fr-FR", CultureInfo.CurrentUICulture.Name);
            Assert.Equal("fr-FR", CultureInfo.DefaultThreadCurrentCulture?.Name);
        }
        finally
        {
            // Clears the process-wide defaults so that later threads do not start in fr-FR.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
        }
    }

    [Theory]
    [InlineData("SideMenu", StandardToolbars.Main, new[] { typeof(SideMenuUserMenu), typeof(HostItem) })]
    [InlineData("TopMenu", StandardToolbars.Main, new[] { typeof(HostItem), typeof(TopMenuUserMenu) })]
    [InlineData("Custom", StandardToolbars.Main, new[] { typeof(HostItem) })]
    [InlineData("SideMenu", "Other", new[] { typeof(HostItem) })]
    public async Task Main_toolbar_gets_the_user_menu_of_the_layout(string layout, string toolbar, Type[] expected)
    {
        // The host's contributor adds HostItem to every toolbar; the expected types put the user
        // menu ahead of it for SideMenu, after it for TopMenu, and leave it out for Custom or for
        // another toolbar.
        using var provider = Start(new() { ["Theme:Layout"] = layout },
            s => s.Configure<AbpToolbarOptions>(o => o.Contributors.Add(new HostItem())));

        var items = (await provider.GetRequiredService<IToolbarManager>().GetAsync(toolbar)).Items;

        Assert.Equal(expected, items.Select(i => i.ComponentType));
    }

    [Fact]
    public void Current_theme_is_the_device_theme()
    {
        using var provider = Start([]);

        var theme = provider.GetRequiredService<IThemeManager>().CurrentTheme;

        Assert.IsType<MudBlazorLeptonXMauiBlazorTheme>(theme);
        Assert.Equal(typeof(AccountLayout), theme.GetLayout(StandardLayouts.Account));
        // Every other layout name comes from the base theme.
        Assert.Equal(new MudBlazorLeptonXTheme().GetLayout(StandardLayouts.Application), theme.GetLayout(StandardLayouts.Application));
    }

    public class HostItem : IToolbarContributor
    {
        /// <summary>
        /// Adds itself whatever the toolbar name, so the Other toolbar holds it alone.
        /// </summary>
        public Task ConfigureToolbarAsync(IToolbarConfigurationContext context)
        {
            context.Toolbar.Items.Add(new ToolbarItem(typeof(HostItem)));
            return Task.CompletedTask;
        }
    }
}
