using System.Globalization;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.AspNetCore.Components.MauiBlazor.MudBlazorLeptonXTheme.Navigation;

public class LanguageMauiBlazorManager : ITransientDependency
{
    protected IConfiguration Configuration { get; }

    public LanguageMauiBlazorManager(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    /// <summary>
    /// Makes the language the app is set to the current culture and UI culture, for this thread and as the default
    /// of new ones. With no language set, the cultures stay as they are.
    /// </summary>
    public virtual Task InitializeAsync()
    {
        var language = Configuration["Localization:Language"];
        if (!string.IsNullOrWhiteSpace(language))
        {
            var culture = CultureInfo.GetCultureInfo(language);
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }

        return Task.CompletedTask;
    }
}
