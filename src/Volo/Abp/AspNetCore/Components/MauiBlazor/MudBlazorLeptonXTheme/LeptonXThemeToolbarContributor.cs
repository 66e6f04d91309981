/*
 * Adds the MAUI user-menu component to the main toolbar, choosing its variant and position from
 * the configured LeptonX layout; other toolbars are left unchanged.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.AspNetCore.Components.Web.MudBlazorLeptonXTheme;
using Volo.Abp.AspNetCore.Components.Web.Theming.Toolbars;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme;

public class LeptonXThemeToolbarContributor : IToolbarContributor
{
    public async Task ConfigureToolbarAsync(IToolbarConfigurationContext context)
    {
        if (context.Toolbar.Name == StandardToolbars.Main)
        {
            var options = context.ServiceProvider.GetRequiredService<IOptions<MudBlazorLeptonXThemeBlazorOptions>>();
            // Awaited before Layout is read, so the checks below see the value after SetAsync.
            await options.SetAsync().ConfigureAwait(false);

            if (options.Value.Layout == MudBlazorLeptonXBlazorLayouts.SideMenu)
            {
                // Index 0 puts the side-menu user menu ahead of any items already in the toolbar.
                context.Toolbar.Items.Insert(0, new ToolbarItem(typeof(Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.ApplicationLayout.SideMenu.MainHeader.MainHeaderToolbarUserMenu)));
            }

            if (options.Value.Layout == MudBlazorLeptonXBlazorLayouts.TopMenu)
            {
                // The top-menu variant goes after the existing items; layouts other than these two
                // add no user menu.
                context.Toolbar.Items.Add(new ToolbarItem(typeof(Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.ApplicationLayout.TopMenu.MainHeader.MainHeaderToolbarUserMenu)));
            }
        }
    }
}
