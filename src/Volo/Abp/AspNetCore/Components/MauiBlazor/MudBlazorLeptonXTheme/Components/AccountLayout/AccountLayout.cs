/*
 * Drives tenant switching from an account layout. TenantName is seeded from the current tenant,
 * and the open and close methods toggle the dialog flag. SwitchTenantAsync looks up the typed name
 * in the tenant store before replacing the current tenant. An unknown or inactive name is reported
 * through the message service, and the dialog stays open with the tenant unchanged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using MudBlazor;
using Volo.Abp.AspNetCore.Components;
using Volo.Abp.AspNetCore.Components.Messages;
using Volo.Abp.LeptonX.Shared.Localization;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Ui.Branding;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.AccountLayout;

public partial class AccountLayout : LayoutComponentBase
{
    protected bool SwitchTenantDialogVisible { get; set; }

    protected string TenantName { get; set; }

    [Inject]
    public ITenantStore TenantStore { get; set; }

    [Inject]
    public IUiMessageService UiMessageService { get; set; }

    [Inject]
    public ICurrentTenantAccessor CurrentTenantAccessor { get; set; }

    protected override void OnInitialized()
    {
        TenantName = CurrentTenant.Name;
    }

    protected virtual async Task SwitchTenantAsync()
    {
        TenantConfiguration? tenant = null;

        // A null, empty or whitespace name skips the lookup, so tenant stays null and the accessor
        // gets a null id and name.
        if (!TenantName.IsNullOrWhiteSpace())
        {
            tenant = await TenantStore.FindAsync(TenantName).ConfigureAwait(false);
            if (tenant == null)
            {
                await UiMessageService.Error(L["GivenTenantIsNotExist", TenantName]).ConfigureAwait(false);
                return;
            }

            if (!tenant.IsActive)
            {
                await UiMessageService.Error(L["GivenTenantIsNotAvailable", TenantName]).ConfigureAwait(false);
                return;
            }
        }

        // Only reached when the name was blank or names an existing active tenant, so the
        // null-conditional reads cover just the blank case.
        CurrentTenantAccessor.Current = new BasicTenantInfo(tenant?.Id, tenant?.Name);

        CloseSwitchTenantDialog();

        // Re-rendering goes through InvokeAsync because the earlier awaits use
        // ConfigureAwait(false) and may resume off the component's context.
        await InvokeAsync(StateHasChanged).ConfigureAwait(false);
    }

    protected virtual Task OpenSwitchTenantDialogAsync()
    {
        SwitchTenantDialogVisible = true;

        return Task.CompletedTask;
    }

    protected virtual void CloseSwitchTenantDialog()
    {
        SwitchTenantDialogVisible = false;
    }
}
