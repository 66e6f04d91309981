// Stands in for the framework's notice that the application configuration changed (here: on sign-in and sign-out).
using System;

namespace Volo.Abp.AspNetCore.Components.Web.Security;

public class ApplicationConfigurationChangedService
{
    public event Action? Changed;

    public void NotifyChanged() => Changed?.Invoke();
}
