// Stands in for the framework's module system, and for the host's start: AddApplication adds the application
// from its start module (each module once, those it depends on first), InitializeApplication initializes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Modularity;

public abstract class AbpModule
{
    internal ServiceConfigurationContext ServiceConfigurationContext { get; set; } = default!;

    protected void Configure<TOptions>(Action<TOptions> configureOptions) where TOptions : class
    {
        ServiceConfigurationContext.Services.Configure(configureOptions);
    }

    public virtual void ConfigureServices(ServiceConfigurationContext context)
    {
    }

    public virtual void OnApplicationInitialization(ApplicationInitializationContext context)
    {
    }

    public virtual Task OnApplicationInitializationAsync(ApplicationInitializationContext context) => Task.CompletedTask;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class DependsOnAttribute(params Type[] dependedModuleTypes) : Attribute
{
    public Type[] DependedModuleTypes { get; } = dependedModuleTypes;
}

public class ServiceConfigurationContext(IServiceCollection services)
{
    public IServiceCollection Services { get; } = services;
}

public class ApplicationInitializationContext(IServiceProvider serviceProvider)
{
    public IServiceProvider ServiceProvider { get; } = serviceProvider;
}

public static class ApplicationServiceExtensions
{
    public static IServiceCollection AddApplication<TStartupModule>(this IServiceCollection services)
        where TStartupModule : AbpModule
    {
        var modules = new List<AbpModule>();
        AddModule(typeof(TStartupModule), modules);

        foreach (var type in modules.Select(m => m.GetType().Assembly).Distinct().SelectMany(a => a.GetTypes())
                     .Where(t => t is { IsClass: true, IsAbstract: false } && typeof(ITransientDependency).IsAssignableFrom(t)))
        {
            // Each class is registered as itself only, so it resolves by its class and never by an
            // interface; the framework's conventional registration also exposes the class's
            // default interfaces.
            services.AddTransient(type);
        }

        var context = new ServiceConfigurationContext(services);
        foreach (var module in modules)
        {
            module.ServiceConfigurationContext = context;
            module.ConfigureServices(context);
        }

        return services.AddSingleton(modules);
    }

    public static void InitializeApplication(this IServiceProvider serviceProvider)
    {
        var context = new ApplicationInitializationContext(serviceProvider);
        foreach (var module in serviceProvider.GetRequiredService<List<AbpModule>>())
        {
            module.OnApplicationInitialization(context);
        }
    }

    private static void AddModule(Type moduleType, List<AbpModule> modules)
    {
        if (modules.Any(m => m.GetType() == moduleType))
        {
            return;
        }

        foreach (var dependency in moduleType.GetCustomAttributes<DependsOnAttribute>().SelectMany(a => a.DependedModuleTypes))
        {
            AddModule(dependency, modules);
        }

        modules.Add((AbpModule)Activator.CreateInstance(moduleType)!);
    }
}
