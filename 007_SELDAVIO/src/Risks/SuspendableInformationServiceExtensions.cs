/*
 * Adds a ShowInformation overload without a timeout argument. It forwards to the service's
 * four-argument ShowInformation and passes DEFAULT_TIMEOUT.
 */
using System;
using System.Windows;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Risks;

public static class SuspendableInformationServiceExtensions
{
    public static IDeferred<ZenonEmpty> ShowInformation(
        this ISuspendableInformationService service,
        Window parent,
        string messageKey,
        TString message)
    {
        return service.ShowInformation(parent, messageKey, message, DEFAULT_TIMEOUT);
    }

    /// <summary>
    /// It is static readonly rather than const because a TimeSpan cannot be a C# constant.
    /// </summary>
    public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromDays(1000);
}
