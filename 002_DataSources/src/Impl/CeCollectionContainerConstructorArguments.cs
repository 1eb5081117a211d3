/*
 * Bundles what a collection container needs at construction: its id, optional dispatcher, data
 * source, binary cache and per-id defaults, plus a read-only flag.
 */
using System.Collections.Generic;

using Seldavio.Data.Contract;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Data.Impl;

public sealed record CeCollectionContainerConstructorArguments(
    DataId DataId,
    IDispatcher? Dispatcher,
    IDataValueMapperEx? DataSource,
    bool IsReadonly,
    IBinaryCache? BinaryCache,
    IReadOnlyDictionary<DataId, object?>? Defaults);
