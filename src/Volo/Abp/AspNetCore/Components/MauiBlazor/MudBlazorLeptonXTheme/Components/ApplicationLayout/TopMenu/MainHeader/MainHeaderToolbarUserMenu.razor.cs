/*
 * Renders the header's user area by writing the Blazor render tree directly instead of Razor
 * markup. On initialization it loads the user menu and copies the current user and tenant into
 * properties, then subscribes to navigation changes and configuration changes. A configuration
 * change rebuilds that copy and re-renders, while a navigation change only re-renders. An
 * AuthorizeView chooses between a login link for anonymous visitors and an avatar with a context
 * menu whose header, body and footer come from that copy, the menu items and a logout entry.
 * Dispose detaches both subscriptions.
 */
using System;
using System.Security.Principal;
using System.Threading.Tasks;
using Volo.Abp.MultiTenancy;
using Volo.Abp.Security.Principal;
using Volo.Abp.UI.Navigation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Volo.Abp.AspNetCore.Components.Web.Security;
using Volo.Abp.Http.Client;
using Volo.Abp.LeptonX.Shared.Localization;
using Volo.Abp.Users;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Components.ApplicationLayout.TopMenu.MainHeader
{
    /// <summary>
    /// IDisposable lets the component detach the two handlers attached in OnInitializedAsync;
    /// otherwise both services keep references to it and call into it after removal.
    /// </summary>
    public class MainHeaderToolbarUserMenu : ComponentBase, IDisposable
    {
        [Inject] protected IMenuManager MenuManager { get; set; }
        
        [Inject] protected ICurrentUser CurrentUser { get; set; } = default!;

        [Inject] protected ICurrentTenant CurrentTenant { get; set; } = default!;

        [Inject]  protected NavigationManager Navigation { get; set; } = default!;

        [Inject]  protected ApplicationConfigurationChangedService ApplicationConfigurationChangedService { get; set; } = default!;

        [Inject] protected IStringLocalizer<LeptonXResource> L { get; set; } = default!;

        [Inject] protected IRemoteServiceConfigurationProvider RemoteServiceConfigurationProvider { get; set; } = default!;

        [Inject] protected IJSRuntime JsRuntime { get; set; } = default!;
        /// <summary>
        /// Filled only by BuildMenuAsync and read by the render methods; until the first build
        /// finishes they keep their defaults, so UserMenu can still be null when rendering starts.
        /// </summary>
        protected string UserFullName { get; set; } = default!;
        protected Guid? UserId { get; set; }
        protected string UserName { get; set; } = default!;
        protected string UserEmail { get; set; } = default!;
        protected string ProfileImageUrl { get; set; } = default!;
        protected string TenantName { get; set; } = default!;
        protected ApplicationMenu UserMenu { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            // If this await does not finish synchronously, Blazor renders once before it
            // completes, which is why RenderAuthorized tolerates a null UserMenu; handlers are
            // attached only afterwards.
            await BuildMenuAsync().ConfigureAwait(false);
            
            Navigation.LocationChanged += OnLocationChanged;
            ApplicationConfigurationChangedService.Changed += ApplicationConfigurationChanged;
        }

        /// <summary>
        /// async void fits the event's handler shape; the rebuild happens outside Blazor's
        /// lifecycle, so the component must ask for a re-render itself.
        /// </summary>
        private async void ApplicationConfigurationChanged()
        {
            await BuildMenuAsync().ConfigureAwait(false);
            // InvokeAsync moves StateHasChanged onto the renderer's dispatcher, needed because
            // ConfigureAwait(false) above may resume on another thread.
            await InvokeAsync(StateHasChanged).ConfigureAwait(false);
        }

        /// <summary>
        /// Refreshes every cached value from the current services; called at startup and again on
        /// each configuration change.
        /// </summary>
        private async Task BuildMenuAsync()
        {
            UserMenu = await MenuManager.GetAsync(StandardMenus.User).ConfigureAwait(false);

            UserId = CurrentUser.Id;
            // The null-forgiving operators only silence nullable warnings; an anonymous user can
            // still leave these properties null.
            UserName = CurrentUser.UserName!;
            UserFullName = CalculateUserFullName();
            UserEmail = CurrentUser.Email!;
            TenantName = CurrentTenant.Name!;

            // Only a user with an Id gets a picture URL; otherwise ProfileImageUrl is left
            // unchanged.
            if (UserId != null)
            {
                var remoteServiceConfig = await RemoteServiceConfigurationProvider.GetConfigurationOrDefaultOrNullAsync("AbpAccountPublic").ConfigureAwait(false);
                // EnsureEndsWith adds a slash to a base URL lacking one before the path is
                // appended; if no configuration is found the interpolation yields an empty prefix,
                // giving the relative path api/account/profile-picture-file/ followed by the Id.
                ProfileImageUrl = $"{remoteServiceConfig?.BaseUrl.EnsureEndsWith('/')}api/account/profile-picture-file/{UserId}";
            }
        }

        /// <summary>
        /// Re-renders after navigation without rebuilding the cached user data; virtual so a
        /// subclass can do more.
        /// </summary>
        protected virtual void OnLocationChanged(object? sender, LocationChangedEventArgs e)
        {
            // The returned task is not awaited; InvokeAsync is used because the event can arrive
            // outside the render context.
            InvokeAsync(StateHasChanged);
        }

        protected virtual void BeginSignOut()
        {
            // forceLoad false keeps this a client-side navigation, so the app's own router must
            // handle the logout route.
            Navigation.NavigateTo("/account/logout", forceLoad: false);
        }
    
        /// <summary>
        /// Joins given name and surname with one space, e.g. "A" and "B" give "A B", surname alone
        /// gives "B" with no leading space, and neither falls back to UserName; if that is null too
        /// the result is an empty string.
        /// </summary>
        protected virtual string CalculateUserFullName()
        {
            var nameBuilder = new System.Text.StringBuilder();

            if (!string.IsNullOrEmpty(CurrentUser.Name))
            {
                nameBuilder.Append(CurrentUser.Name);
            }

            if (!string.IsNullOrEmpty(CurrentUser.SurName))
            {
                // The separator is added only when a given name was already written.
                if (nameBuilder.Length > 0)
                {
                    nameBuilder.Append(" ");
                }

                nameBuilder.Append(CurrentUser.SurName);
            }

            if (nameBuilder.Length <= 0)
            {
                nameBuilder.Append(CurrentUser.UserName);
            }

            return nameBuilder.ToString();
        }

        public void Dispose()
        {
            Navigation.LocationChanged -= OnLocationChanged;
            ApplicationConfigurationChangedService.Changed -= ApplicationConfigurationChanged;
        }

        /// <summary>
        /// The lambdas ignore the AuthenticationState and return method groups converted to
        /// RenderFragment, so both branches depend only on the component's cached properties.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddAttribute(1, "Authorized", (RenderFragment<AuthenticationState>)(_ => RenderAuthorized));
            builder.AddAttribute(2, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => RenderNotAuthorized));
            builder.CloseComponent();
        }

        private void RenderNotAuthorized(RenderTreeBuilder builder)
        {
            // Static markup with a plain href, so the login link needs no event handling.
            builder.AddMarkupContent(3,
                "<div class=\"lpx-nav\"><ul class=\"lpx-nav-menu\"><li class=\"outer-menu-item text-center\">" +
                "<a class=\"lpx-menu-item-link btn\" href=\"/account/login\"><i class=\"bi bi-box-arrow-in-right\"></i></a>" +
                "</li></ul></div>");
        }

        private void RenderAuthorized(RenderTreeBuilder builder)
        {
            // Renders nothing for a signed-in user until the first menu build has finished.
            if (UserMenu == null)
            {
                return;
            }

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "lpx-avatar-wrapper");

            builder.OpenElement(12, "a");
            builder.AddAttribute(13, "href", "javascript:void(0)");
            builder.AddAttribute(14, "class", "lpx-avatar-container");
            builder.AddAttribute(15, "data-lpx-ctx-toggle", "user-context-menu");
            // RenderAvatar uses six consecutive sequence numbers, here 16 through 21.
            RenderAvatar(builder, 16);
            builder.CloseElement();

            builder.AddMarkupContent(20, "\r\n            ");

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "lpx-context-menu");
            builder.AddAttribute(23, "data-lpx-context-menu", "user-context-menu");

            RenderContextMenuHeader(builder);

            builder.AddMarkupContent(60, "\r\n                ");
            RenderContextMenuBody(builder);

            builder.AddMarkupContent(90, "\r\n                ");
            RenderContextMenuFooter(builder);

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shared by the toggle link and the menu header, hence the caller-supplied starting
        /// sequence number.
        /// </summary>
        private void RenderAvatar(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenElement(sequence, "div");
            builder.AddAttribute(sequence + 1, "class", "lpx-avatar ");
            builder.OpenElement(sequence + 2, "img");
            builder.AddAttribute(sequence + 3, "class", "lpx-avatar-img");
            // ProfileImageUrl stays at its default when the user had no Id at build time.
            builder.AddAttribute(sequence + 4, "src", ProfileImageUrl);
            builder.AddAttribute(sequence + 5, "alt", UserName);
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderContextMenuHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "lpx-context-menu--header");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "lpx-user-ctx-header");

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "lpx-user-ctx-img");
            RenderAvatar(builder, 36);
            builder.CloseElement();

            builder.AddMarkupContent(42, "\r\n                        ");

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "lpx-user-ctx-info");

            builder.OpenElement(45, "span");
            builder.AddAttribute(46, "class", "lpx-context-menu-user-name");
            builder.AddContent(47, UserFullName);
            builder.CloseElement();

            // The tenant line appears only when a tenant is available and reads CurrentTenant.Name
            // live rather than the cached TenantName.
            if (CurrentTenant.IsAvailable)
            {
                builder.OpenElement(48, "span");
                builder.AddAttribute(49, "class", "lpx-context-menu-user-tenant");
                builder.AddContent(50, CurrentTenant.Name);
                builder.CloseElement();
            }

            builder.OpenElement(51, "span");
            builder.AddAttribute(52, "class", "lpx-context-menu-user-email");
            builder.AddContent(53, UserEmail);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderContextMenuBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "lpx-user-ctx-body");
            builder.OpenElement(63, "ul");
            builder.AddAttribute(64, "class", "lpx-nav-menu");
            builder.AddAttribute(65, "id", "toolbar-body-routes");

            // Each item becomes either its own component or the standard link markup, keeping menu
            // order.
            foreach (var menuItem in UserMenu.Items)
            {
                var componentType = menuItem.GetComponentTypeOrDefault();
                // A component type is honoured only if it derives from ComponentBase; any other
                // registered type falls back to the default item markup.
                if (componentType != null && typeof(ComponentBase).IsAssignableFrom(componentType))
                {
                    // DynamicComponent instantiates the item's component type with no parameters
                    // besides the type itself.
                    builder.OpenComponent<DynamicComponent>(66);
                    builder.AddComponentParameter(67, "Type", componentType);
                    builder.CloseComponent();
                }
                else
                {
                    RenderMenuItem(builder, menuItem);
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds one list item holding an icon span and a text span inside a link.
        /// </summary>
        private void RenderMenuItem(RenderTreeBuilder builder, ApplicationMenuItem menuItem)
        {
            builder.OpenElement(70, "li");
            builder.AddAttribute(71, "class", "outer-menu-item");
            builder.AddAttribute(72, "id", menuItem.ElementId);

            builder.OpenElement(73, "a");
            // CssClass is concatenated after the fixed classes, so a null class leaves only a
            // trailing space.
            builder.AddAttribute(74, "class", "lpx-menu-item-link lpx-menu-item " + menuItem.CssClass);
            // Leading slashes and tildes are stripped, e.g. "~/account/manage" becomes
            // "account/manage", which resolves against the page's base address; a null Url yields
            // a null href.
            builder.AddAttribute(75, "href", menuItem.Url?.TrimStart('/', '~'));
            builder.AddAttribute(76, "target", menuItem.Target);

            builder.OpenElement(77, "span");
            builder.AddAttribute(78, "class", "lpx-menu-item-icon");
            builder.OpenElement(79, "i");
            builder.AddAttribute(80, "class", "lpx-icon " + menuItem.Icon);
            builder.AddAttribute(81, "aria-hidden", "true");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(82, "\r\n                                        ");

            builder.OpenElement(83, "span");
            builder.AddAttribute(84, "class", "lpx-menu-item-text hidden-in-hover-trigger");
            builder.AddContent(85, menuItem.DisplayName);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderContextMenuFooter(RenderTreeBuilder builder)
        {
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "lpx-context-menu--footer");
            builder.OpenElement(93, "div");
            builder.AddAttribute(94, "class", "lpx-user-ctx-footer");
            builder.OpenElement(95, "ul");
            builder.AddAttribute(96, "class", "lpx-nav-menu");
            builder.AddAttribute(97, "id", "toolbar-footer-routes");

            builder.OpenElement(98, "li");
            builder.AddAttribute(99, "class", "outer-menu-item");
            builder.AddAttribute(100, "id");

            builder.OpenElement(101, "a");
            builder.AddAttribute(102, "class", "lpx-menu-item-link lpx-menu-item");
            builder.AddAttribute(103, "id", "MenuItem_Logout");
            builder.AddAttribute(104, "href", "javascript:void(0)");
            // Creating the callback with this as receiver makes the component re-render after the
            // click, and the virtual BeginSignOut lets a subclass change sign-out.
            builder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BeginSignOut));
            builder.AddMarkupContent(106,
                "<span class=\"lpx-menu-item-icon\"><i class=\"lpx-icon bi-box-arrow-right\" aria-hidden=\"true\"></i></span>\r\n                                    ");

            builder.OpenElement(107, "span");
            builder.AddAttribute(108, "class", "lpx-menu-item-text hidden-in-hover-trigger");
            // Localized through the theme's resource; IStringLocalizer returns the key itself when
            // no translation exists.
            builder.AddContent(109, L["Logout"].Value);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // These five closes end, in order, the link, list item, list and both footer divs
            // opened above.
            builder.CloseElement();
        }
    }
}
