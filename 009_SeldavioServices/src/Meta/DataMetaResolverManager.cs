/*
 * Resolves delta metadata and plain metadata for a data id by asking the registered providers in
 * ascending SortOrder and taking the first successful result. When no provider succeeds, a delta
 * is built from the formatted before and after values. In the same case, metadata falls back to
 * the id's path as an untranslated name, with an empty second text.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Data.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Services.Meta;

[AutoRegister]
public sealed class DataMetaResolverManager : IDataMetaResolverManager
{
    private readonly IReadOnlyList<IDataMetaResolverProvider> providers;
    private readonly IC<IDataValueFormatterManager> formatterManager;

    public DataMetaResolverManager(IReadOnlyList<IDataMetaResolverProvider> providers, IC<IDataValueFormatterManager> formatterManager) {
        this.providers = providers;
        this.formatterManager = formatterManager;
    }

    IDataDeltaMetadata IDataMetaResolverManager.ResolveDelta(DataId dataid, object previous, object next) {
        // Iterate providers
        foreach(var provider in providers.OrderBy(x => x.SortOrder)) {
            var deltaResolved = provider.ResolveDelta(dataid, previous, next);
            if(deltaResolved.Success)
                return deltaResolved.Value;
        }

        // Nah, fallback on slow text representation
        var dataFormatter = formatterManager.Instance;
        var previousText = previous == null
            ? TString.Empty
            : dataFormatter.FormatValue(new DataValue(dataid, previous.GetType(), previous));
        var nextText = next == null
            ? TString.Empty
            : dataFormatter.FormatValue(new DataValue(dataid, next.GetType(), next));
        // The name comes from GetMeta, so the fallback sentence uses either a provider's name or
        // the raw path.
        var meta = GetMeta(dataid);
        return new DataDeltaMetadata(meta, previousText, nextText, "[ARG0] ändringar från \"[ARG1]\" till \"[ARG2]\"¤".ToTranslatable(meta.Name, previousText, nextText));
    }

    private IDataMetadata GetMeta(DataId dataid) {
        // Iterate providers
        foreach(var provider in providers.OrderBy(x => x.SortOrder)) {
            var metaResolved = provider.ResolveMeta(dataid);
            if(metaResolved.Success)
                return metaResolved.Value;
        }

        // Nah, fallback on not translated path
        return new DataMetadata(dataid, dataid.GetPath().DontTranslate(), TString.Empty);
    }

    IDataMetadata IDataMetaResolverManager.ResolveMeta(DataId dataid) => GetMeta(dataid);
}
