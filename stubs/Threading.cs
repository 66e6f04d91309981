// Stands in for the framework's helper that runs async code from a synchronous caller.
using System;
using System.Threading.Tasks;

namespace Volo.Abp.Threading;

public static class AsyncHelper
{
    public static void RunSync(Func<Task> action)
    {
        Task.Run(action).GetAwaiter().GetResult();
    }
}
