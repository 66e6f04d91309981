// Stands in for the framework's Mapperly object-mapper registration. The module maps no objects, so the
// registration is the mapper of the given context only.
using Microsoft.Extensions.DependencyInjection;

namespace Volo.Abp.Mapperly;

public class MapperlyObjectMapper<TContext>;

public static class MapperlyServiceCollectionExtensions
{
    public static IServiceCollection AddMapperlyObjectMapper<TContext>(this IServiceCollection services)
    {
        return services.AddTransient<MapperlyObjectMapper<TContext>>();
    }
}
