// Stands in for the framework's router options: the assemblies the host's router searches for pages.
using System.Collections.Generic;
using System.Reflection;

namespace Volo.Abp.AspNetCore.Components.Web.Theming.Routing;

public class AbpRouterOptions
{
    public List<Assembly> AdditionalAssemblies { get; } = [];
}
