// Stands in for the sign-in service of the device app: it signs in the user of the host's "User" settings, signs
// out, and tells the components of each change, also as a change of the application configuration.
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Volo.Abp.AspNetCore.Components.Web.Security;

namespace Volo.Abp.Security.Principal;

public class CurrentPrincipalAuthenticationStateProvider(
    IConfiguration configuration,
    ApplicationConfigurationChangedService applicationConfigurationChangedService) : AuthenticationStateProvider
{
    public ClaimsPrincipal Principal { get; private set; } = new(new ClaimsIdentity());

    public override Task<AuthenticationState> GetAuthenticationStateAsync() => Task.FromResult(new AuthenticationState(Principal));

    public void SignIn()
    {
        var user = configuration.GetSection("User");
        var claims = new[]
            {
                (ClaimTypes.NameIdentifier, "Id"), (ClaimTypes.Name, "UserName"), (ClaimTypes.GivenName, "Name"),
                (ClaimTypes.Surname, "SurName"), (ClaimTypes.Email, "Email")
            }
            .Where(c => user[c.Item2] != null)
            .Select(c => new Claim(c.Item1, user[c.Item2]!));
        SetPrincipal(new ClaimsPrincipal(new ClaimsIdentity(claims, "SignIn")));
    }

    public void SignOut() => SetPrincipal(new ClaimsPrincipal(new ClaimsIdentity()));

    private void SetPrincipal(ClaimsPrincipal principal)
    {
        Principal = principal;
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        applicationConfigurationChangedService.NotifyChanged();
    }
}
