// Stands in for the framework's current user, read from the claims of the signed-in principal.
using System;
using System.Security.Claims;
using Volo.Abp.Security.Principal;

namespace Volo.Abp.Users;

public interface ICurrentUser
{
    Guid? Id { get; }

    string? UserName { get; }

    string? Name { get; }

    string? SurName { get; }

    string? Email { get; }
}

public class CurrentUser(CurrentPrincipalAuthenticationStateProvider signIn) : ICurrentUser
{
    public Guid? Id => Guid.TryParse(Find(ClaimTypes.NameIdentifier), out var id) ? id : null;

    public string? UserName => Find(ClaimTypes.Name);

    public string? Name => Find(ClaimTypes.GivenName);

    public string? SurName => Find(ClaimTypes.Surname);

    public string? Email => Find(ClaimTypes.Email);

    private string? Find(string claimType) => signIn.Principal.FindFirst(claimType)?.Value;
}
