// Stands in for the framework's multi-tenancy: the tenants come from the host's "Tenants" settings, whether it is on
// from "MultiTenancy:IsEnabled", and the current tenant is the one last set on the accessor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace Volo.Abp.MultiTenancy;

public class AbpMultiTenancyOptions
{
    public bool IsEnabled { get; set; }
}

public class TenantConfiguration
{
    public Guid Id { get; set; }

    public string Name { get; set; } = default!;

    public bool IsActive { get; set; }
}

public interface ITenantStore
{
    Task<TenantConfiguration?> FindAsync(string name);
}

public class ConfigurationTenantStore(IConfiguration configuration) : ITenantStore
{
    public Task<TenantConfiguration?> FindAsync(string name)
    {
        return Task.FromResult(configuration.GetSection("Tenants").Get<List<TenantConfiguration>>()?.FirstOrDefault(t => t.Name == name));
    }
}

public class BasicTenantInfo(Guid? tenantId, string? name)
{
    public Guid? TenantId { get; } = tenantId;

    public string? Name { get; } = name;
}

public interface ICurrentTenantAccessor
{
    BasicTenantInfo? Current { get; set; }
}

public class CurrentTenantAccessor : ICurrentTenantAccessor
{
    public BasicTenantInfo? Current { get; set; }
}

public interface ICurrentTenant
{
    Guid? Id { get; }

    string? Name { get; }

    bool IsAvailable { get; }
}

public class CurrentTenant(ICurrentTenantAccessor accessor) : ICurrentTenant
{
    public Guid? Id => accessor.Current?.TenantId;

    public string? Name => accessor.Current?.Name;

    public bool IsAvailable => Id.HasValue;
}
