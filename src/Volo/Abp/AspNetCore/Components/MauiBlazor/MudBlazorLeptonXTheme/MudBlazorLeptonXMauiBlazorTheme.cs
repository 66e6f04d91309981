/*
 * A device variant of the web theme, registered under its own theme name: the Account layout name
 * gives its own AccountLayout, and every other name goes to the base theme.
 */
using System;
using Volo.Abp.AspNetCore.Components.Web.Theming.Theming;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme;

[ThemeName("MudBlazorLeptonXMauiBlazor")]
public class MudBlazorLeptonXMauiBlazorTheme : Volo.Abp.AspNetCore.Components.Web.MudBlazorLeptonXTheme.MudBlazorLeptonXTheme
{
    public override Type GetLayout(string name)
    {
        return name == StandardLayouts.Account
            ? typeof(Components.AccountLayout.AccountLayout)
            : base.GetLayout(name);
    }
}
