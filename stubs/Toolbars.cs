// Stands in for the framework's toolbars: the toolbar manager builds a named toolbar by running every contributor.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace Volo.Abp.AspNetCore.Components.Web.Theming.Toolbars;

public static class StandardToolbars
{
    public const string Main = "Main";
}

public class AbpToolbarOptions
{
    public List<IToolbarContributor> Contributors { get; } = [];
}

public interface IToolbarContributor
{
    Task ConfigureToolbarAsync(IToolbarConfigurationContext context);
}

public interface IToolbarConfigurationContext
{
    Toolbar Toolbar { get; }

    IServiceProvider ServiceProvider { get; }
}

public class Toolbar(string name)
{
    public string Name { get; } = name;

    public List<ToolbarItem> Items { get; } = [];
}

public class ToolbarItem(Type componentType)
{
    public Type ComponentType { get; } = componentType;
}

public interface IToolbarManager
{
    Task<Toolbar> GetAsync(string name);
}

public class ToolbarManager(IOptions<AbpToolbarOptions> options, IServiceProvider serviceProvider) : IToolbarManager, IToolbarConfigurationContext
{
    public Toolbar Toolbar { get; private set; } = default!;

    public IServiceProvider ServiceProvider => serviceProvider;

    /// <summary>
    /// Contributors get this manager, with its own provider, as their context; the framework's
    /// manager gives each call a new context and a new service scope.
    /// </summary>
    public async Task<Toolbar> GetAsync(string name)
    {
        Toolbar = new Toolbar(name);
        foreach (var contributor in options.Value.Contributors)
        {
            await contributor.ConfigureToolbarAsync(this).ConfigureAwait(false);
        }

        return Toolbar;
    }
}
