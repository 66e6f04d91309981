// Stands in for the framework's theming: the registered themes, their layouts by name, and the theme manager that
// gives the theme whose name is the default theme name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Volo.Abp.AspNetCore.Components.Web.Theming.Theming;

public static class StandardLayouts
{
    public const string Application = "Application";
    public const string Account = "Account";
}

public interface ITheme
{
    Type GetLayout(string name);
}

[AttributeUsage(AttributeTargets.Class)]
public class ThemeNameAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

public class ThemeTypeList : List<Type>
{
    public void Add<TTheme>() where TTheme : ITheme => Add(typeof(TTheme));
}

public class AbpThemingOptions
{
    public ThemeTypeList Themes { get; } = [];

    public string? DefaultThemeName { get; set; }
}

public interface IThemeManager
{
    ITheme CurrentTheme { get; }
}

public class ThemeManager(IOptions<AbpThemingOptions> options, IServiceProvider serviceProvider) : IThemeManager
{
    public ITheme CurrentTheme => (ITheme)ActivatorUtilities.CreateInstance(serviceProvider, options.Value.Themes
        .Single(t => t.GetCustomAttribute<ThemeNameAttribute>()?.Name == options.Value.DefaultThemeName));
}
