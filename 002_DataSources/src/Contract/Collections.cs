using System.Collections.Generic;
using Seldavio.Toolbox;

namespace Seldavio.Data.Contract;

public enum CollectionOperationEnum
{
    Add,
    Remove,
    Move,
}

public interface ICollectionChangeArguments
{
    CollectionOperationEnum Operation { get; }

    string ElementId { get; }

    int Index { get; }
}

/// <summary>
/// PropertyName is extra: callbacks typed by the interface see only Operation, ElementId and Index.
/// </summary>
public sealed record CollectionChangeArguments(string PropertyName, CollectionOperationEnum Operation, string ElementId, int Index) : ICollectionChangeArguments;

public interface ICollectionChangedCallback
{
    void CollectionChanged(ICollectionChangeArguments arguments);
}

/// <summary>The data of one item of a collection property, stored below the path of the item id.</summary>
public interface ICollectionItemDataMapper : IDataValueMapperEx
{
    string Id { get; }

    int Index { get; }

    void Attach();
}

/// <summary>The items of a collection property.</summary>
public interface ICollectionDataMapper
{
    IReadOnlyList<ICollectionItemDataMapper> Items { get; }

    ICollectionItemDataMapper New();

    void Add(ICollectionItemDataMapper item, int? index);

    void Remove(ICollectionItemDataMapper item);

    void Move(ICollectionItemDataMapper item, int toIndex);

    void Clear();

    bool Contains(ICollectionItemDataMapper mapper);

    ITryResult<ICollectionItemDataMapper> TryGet(string id);

    void RegisterCallback(ICollectionChangedCallback callback);

    void UnregisterCallback(ICollectionChangedCallback callback);
}

/// <summary>
/// The value stored under "[item id]#" of a collection item: the position of the item in its collection, -1 when removed
/// ("Index=[3]", "Index=[-1]", as ImageService reads it).
/// </summary>
public sealed record CollectionItemHeaderProperty(int Index)
{
    private const string PREFIX = "Index=[";

    /// <summary>
    /// E.g. Index 3 gives "Index=[3]", which IsHeader reads back.
    /// </summary>
    public static string ToStringValue(CollectionItemHeaderProperty header) => PREFIX + header.Index + "]";

    public static bool IsHeader(object? value, out CollectionItemHeaderProperty header)
    {
        // Needs the exact prefix and a trailing "]", with an int between; "Index=[]" and
        // "Index=[x]" fail, while int.TryParse accepts surrounding spaces, as in "Index=[ 3 ]".
        if (value is string text && text.StartsWith(PREFIX) && text.EndsWith("]") && int.TryParse(text.Substring(PREFIX.Length, text.Length - PREFIX.Length - 1), out var index))
        {
            header = new CollectionItemHeaderProperty(index);
            return true;
        }

        // header is null when false; read it only after a true result.
        header = null!;
        return false;
    }
}
