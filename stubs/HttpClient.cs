// Stands in for the framework's remote services: "RemoteServices:{name}" of the host's settings, else
// "RemoteServices:Default", else none.
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace Volo.Abp.Http.Client;

public class RemoteServiceConfiguration
{
    public string BaseUrl { get; set; } = default!;
}

public interface IRemoteServiceConfigurationProvider
{
    Task<RemoteServiceConfiguration?> GetConfigurationOrDefaultOrNullAsync(string name);
}

public class RemoteServiceConfigurationProvider(IConfiguration configuration) : IRemoteServiceConfigurationProvider
{
    public Task<RemoteServiceConfiguration?> GetConfigurationOrDefaultOrNullAsync(string name)
    {
        return Task.FromResult(configuration.GetSection($"RemoteServices:{name}").Get<RemoteServiceConfiguration>()
                               ?? configuration.GetSection("RemoteServices:Default").Get<RemoteServiceConfiguration>());
    }
}
