// Stands in for the framework's marker of classes that the module system registers as transient services.
namespace Volo.Abp.DependencyInjection;

public interface ITransientDependency
{
}
