// Stands in for the framework's menus: a named menu holds the items of the host's "Menus:{name}" settings. An item
// with a ComponentType (an assembly-qualified type name) is shown as that component.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace Volo.Abp.UI.Navigation;

public static class StandardMenus
{
    public const string User = "User";
}

public class ApplicationMenu
{
    public List<ApplicationMenuItem> Items { get; set; } = [];
}

public class ApplicationMenuItem
{
    public string? ElementId { get; set; }

    public string? CssClass { get; set; }

    public string? Url { get; set; }

    public string? Target { get; set; }

    public string? Icon { get; set; }

    public string DisplayName { get; set; } = default!;

    public string? ComponentType { get; set; }

    public Type? GetComponentTypeOrDefault() => ComponentType == null ? null : Type.GetType(ComponentType, throwOnError: true);
}

public interface IMenuManager
{
    Task<ApplicationMenu> GetAsync(string name);
}

public class MenuManager(IConfiguration configuration) : IMenuManager
{
    public Task<ApplicationMenu> GetAsync(string name)
    {
        return Task.FromResult(new ApplicationMenu
        {
            Items = configuration.GetSection($"Menus:{name}").Get<List<ApplicationMenuItem>>() ?? []
        });
    }
}
