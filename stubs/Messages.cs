// Stands in for the framework's UI messages, shown through MudBlazor's snackbar.
using System.Threading.Tasks;
using MudBlazor;

namespace Volo.Abp.AspNetCore.Components.Messages;

public interface IUiMessageService
{
    Task Error(string message);
}

public class SnackbarUiMessageService(ISnackbar snackbar) : IUiMessageService
{
    public Task Error(string message)
    {
        snackbar.Add(message, Severity.Error);
        return Task.CompletedTask;
    }
}
