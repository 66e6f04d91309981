// Stands in for the web theme that the device theme builds on: its module, its name, its options (bound from the
// host's "Theme" settings) and its Application layout, which renders the Main toolbar's items and then the page.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.AspNetCore.Components.Web.Theming.Theming;
using Volo.Abp.AspNetCore.Components.Web.Theming.Toolbars;
using Volo.Abp.Modularity;

namespace Volo.Abp.AspNetCore.Components.Web.MudBlazorLeptonXTheme;

public class AbpAspNetCoreComponentsWebMudBlazorLeptonXThemeModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpThemingOptions>(options => options.Themes.Add<MudBlazorLeptonXTheme>());
        context.Services.AddOptions<MudBlazorLeptonXThemeBlazorOptions>().BindConfiguration("Theme");
        context.Services
            .AddTransient<IThemeManager, ThemeManager>()
            .AddTransient<IToolbarManager, ToolbarManager>();
    }
}

[ThemeName("MudBlazorLeptonX")]
public class MudBlazorLeptonXTheme : ITheme
{
    public virtual Type GetLayout(string name) => typeof(ApplicationLayout);
}

public static class MudBlazorLeptonXBlazorLayouts
{
    public const string SideMenu = "SideMenu";
    public const string TopMenu = "TopMenu";
}

public class MudBlazorLeptonXThemeBlazorOptions
{
    public string Layout { get; set; } = MudBlazorLeptonXBlazorLayouts.SideMenu;
}

public static class OptionsExtensions
{
    /// <summary>Options here are bound from the host's settings when first read; this settles them.</summary>
    public static Task SetAsync<TOptions>(this IOptions<TOptions> options) where TOptions : class
    {
        _ = options.Value;
        return Task.CompletedTask;
    }
}

public class ApplicationLayout : LayoutComponentBase
{
    [Inject] protected IToolbarManager ToolbarManager { get; set; } = default!;

    protected Toolbar? MainToolbar { get; set; }

    protected override async Task OnInitializedAsync()
    {
        MainToolbar = await ToolbarManager.GetAsync(StandardToolbars.Main);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        foreach (var item in MainToolbar?.Items ?? [])
        {
            builder.OpenComponent<DynamicComponent>(1);
            builder.AddComponentParameter(2, "Type", item.ComponentType);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.AddContent(3, Body);
    }
}
