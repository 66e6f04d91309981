// Stands in for the framework's branding, read from the host's "Branding" settings.
using Microsoft.Extensions.Configuration;

namespace Volo.Abp.Ui.Branding;

public interface IBrandingProvider
{
    string AppName { get; }

    string? LogoUrl { get; }
}

public class ConfigurationBrandingProvider(IConfiguration configuration) : IBrandingProvider
{
    public string AppName => configuration["Branding:AppName"]!;

    public string? LogoUrl => configuration["Branding:LogoUrl"];
}
