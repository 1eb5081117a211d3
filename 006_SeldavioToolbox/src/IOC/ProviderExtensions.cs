/*
 * Wraps a provider list in a Lazy that, on first Value, builds a dictionary keyed by ProviderId.
 * Two providers sharing an id make ToDictionary throw at that moment.
 */
namespace Seldavio.Toolbox.IOC;

using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Collections;

public static class ProviderExtensions
{
    public static Lazy<IReadOnlyDictionary<string, TProvider>> ToLazyDictionary<TProvider>(
        this IReadOnlyList<TProvider> provider) where TProvider : IProvider
    {
        return new Lazy<IReadOnlyDictionary<string, TProvider>>(() =>
            provider.EnsureList().ToDictionary(x => x.ProviderId, x => x));
    }
}
