/*
 * Exposes license metadata entries whose keys start with "config" as runtime configuration, with
 * the prefix stripped and lookup case-insensitive. SetMetadata swaps the whole set only when it
 * differs and then bumps Generation, and TryGet reads under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Licenses;

[AutoRegister]
public sealed class RuntimeConfigFromMeta : IRuntimeConfigurationProvider, IRuntimeConfigFromLicenseMetadata
{
    private const string CONFIG_IN_META_PREFIX = "config";

    private readonly Dictionary<string, string> values = new(StringComparer.OrdinalIgnoreCase);

    private int generation = 1;

    void IRuntimeConfigFromLicenseMetadata.SetMetadata(IReadOnlyDictionary<string, string>? metadata)
    {
        // For example, "configTimeout" becomes "Timeout", while null metadata yields an empty set,
        // which clears stored values.
        var incoming = (metadata == null
                ? Array.Empty<KeyValuePair<string, string>>()
                : metadata.Where(x => x.Key.StartsWith(CONFIG_IN_META_PREFIX))
                    .Select(x => new KeyValuePair<string, string>(
                        x.Key.Substring(CONFIG_IN_META_PREFIX.Length), x.Value)))
            .ToArray();

        var changed = false;

        // A differing count alone means a change; otherwise every incoming pair must match its
        // stored value.
        if (incoming.Length != values.Count)
            changed = true;
        else
            foreach (var kv in incoming)
                if (!values.TryGetValue(kv.Key, out var current) || current != kv.Value)
                {
                    changed = true;
                    break;
                }

        // Leaving here keeps Generation unchanged when nothing differs.
        if (!changed)
            return;

        lock (values)
        {
            values.Clear();
            foreach (var kv in incoming)
                values[kv.Key] = kv.Value;

            // Generation starts at 1 and rises once per replacement.
            generation++;
        }
    }

    bool IRuntimeConfigurationProvider.TryGet(string key, out string value)
    {
        lock (values)
        {
            return values.TryGetValue(key, out value!);
        }
    }

    int IRuntimeConfigurationProvider.SortOrder => 1;

    int IRuntimeConfigurationProvider.Generation => generation;
}
