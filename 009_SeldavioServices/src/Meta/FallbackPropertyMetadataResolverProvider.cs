/*
 * Supplies property metadata that always succeeds and reports the largest int as its sort order.
 * It uses the property name as both the key and the untranslated display text, and the type name
 * plus property name as the third value.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Services.Meta;

/// <summary>
/// Fallback resolver
/// </summary>
[AutoRegister]
public sealed class FallbackPropertyMetadataResolverProvider : IPropertyMetadataResolverProvider
{
    int IPropertyMetadataResolverProvider.SortOrder => int.MaxValue;

    ITryResult<IPropertyMetadata> IPropertyMetadataResolverProvider.ResolveMeta(System.Type type, string propertyName) {
        return TryResult<IPropertyMetadata>.GetSuccess(new PropertyMetadata(propertyName, propertyName.DontTranslate(), (type.Name + "." + propertyName).DontTranslate(), 0, PropertyGroupMeta.Empty));
    }
}
