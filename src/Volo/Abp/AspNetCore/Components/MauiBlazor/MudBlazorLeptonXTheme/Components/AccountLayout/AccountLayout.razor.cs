/*
 * Supplies the injected services that the other part of AccountLayout uses. CurrentTenant seeds
 * TenantName on initialization, and L builds the localized error messages shown when a tenant
 * lookup fails. The branding provider and multi-tenancy options are injected alongside them.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using MudBlazor;
using Volo.Abp.AspNetCore.Components;
using Volo.Abp.AspNetCore.Components.Messages;
using Volo.Abp.LeptonX.Shared.Localization;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Ui.Branding;
using Volo.Abp.UI.Navigation;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.AccountLayout;

public partial class AccountLayout
{
    [Inject]
    private IBrandingProvider BrandingProvider { get; set; } = null!;

    [Inject]
    private ICurrentTenant CurrentTenant { get; set; } = null!;

    [Inject]
    private IOptions<AbpMultiTenancyOptions> MultiTenancyOptions { get; set; } = null!;

    [Inject]
    private IStringLocalizer<LeptonXResource> L { get; set; } = null!;
}
