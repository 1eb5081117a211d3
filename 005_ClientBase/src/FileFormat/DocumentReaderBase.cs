/*
 * Opens documents and imports legacy XML files, turning each into editor content. Import checks
 * with XmlMigrationHelper whether the source can be migrated and may ask the user to confirm
 * through the answer collection. It then gets a target file from the subclass if none was given,
 * migrates into that file and opens it read-write through OpenValidatedFile. Open goes through
 * OpenFile, which falls back to Import when a read-write open meets a file whose type cannot be
 * resolved. OpenValidatedFile loads the file's initial values and calls CreateDocContainer, which
 * builds a data source, a persistence wrapper, an undo layer and a RootMapper whose schema id and
 * risk item list are filled in after the mapper exists. After a read-write open, Open asks the
 * schema manager for a newer schema version and applies it with SetSchema.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Data.Impl;
using Seldavio.Data.Meta;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat.LegacyXml;
using Seldavio.Document.Model.Schema;
using Seldavio.Services;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.FileFormat
{
    /// <summary>
    /// Subclasses decide where an imported file is written, which persistence mode new containers
    /// use, and how files are added to the recent list.
    /// </summary>
    public abstract class DocumentReaderBase : IDocumentReader
    {
        /// <summary>
        /// Each dependency is kept as its wrapper, and .Instance is read only inside the methods
        /// that need the service.
        /// </summary>
        protected DocumentReaderBase(IC<IFileDataTransctionAdapterFactory> dataAdapterFactory, IC<IWorkManager> workmanager, IC<IDispatcher> dispatcher, IC<IBinaryCache> binarycache, IC<IRiskItemsSchemaManager> schemaManager, IC<IRiskItemCollectionFactory> riskItemCollectionFactory, IC<IDataMetaResolverManager> dataMetaResolverManager)
        {
            this.dataAdapterFactory = dataAdapterFactory;
            this.workManager = workmanager;
            this.dispatcher = dispatcher;
            this.binaryCache = binarycache;
            this.schemaManager = schemaManager;
            this.riskItemCollectionFactory = riskItemCollectionFactory;
            this.dataMetaResolverManager = dataMetaResolverManager;
        }
        /// <summary>
        /// Runs once before the first instance is created or any static member is used, so these
        /// types are already registered with TypeResolver when any file is read.
        /// </summary>
        static DocumentReaderBase()
        {
            TypeResolver.Register(new[] { typeof(string), typeof(int), typeof(int?), typeof(bool), typeof(bool?), typeof(byte[]), typeof(ImmutableDataId), typeof(AnswerState), typeof(ImageRotationEnum), typeof(MeasuresSortOrderType), typeof(MeasureType), typeof(MachineryDirectiveType), typeof(UseOfWorkEquipmentLegalFrameworkType), typeof(UseOfWorkEquipmentType), typeof(RiskAssessmentMethod) });
        }

        /// <summary>
        /// Called by Import only when the caller passed no target file. A failed or question result
        /// stops the import and is returned to the caller unchanged.
        /// </summary>
        protected abstract OperationResult<IDocumentFile> GetImportTargetFile(IDocumentFile sourceFile, IAnswerCollection answers);

        /// <summary>
        /// Read on every open. Manual selects ManualPersistenceDataValueSource in
        /// CreateDocContainer, and every other value selects AutomaticPersistenceDataValueSource.
        /// </summary>
        protected abstract Data.Contract.PersistenceModeEnum GetPersistenceMode();

        /// <summary>
        /// Reports problems and user prompts through the returned result rather than by throwing.
        /// The caller answers a returned question and then calls Import again with the updated
        /// answer collection.
        /// </summary>
        public OperationResult<IEditorContent> Import(IDocumentFile sourceFile, bool promptMigrateQuestion, IAnswerCollection answers, IDocumentFile targetFile = null)
        {
            XmlMigrationHelper helper = new XmlMigrationHelper(dataAdapterFactory.Instance, dispatcher.Instance, schemaManager.Instance, binaryCache.Instance);
            try
            {
                OperationResult migrateDocument = helper.CheckIsPossibleToMigrate(sourceFile);
                // When the helper says the file cannot be migrated, Import tells apart a native
                // file, a file of some other known type, and a file whose information could not be
                // read.
                if (!migrateDocument)
                {
                    var fileInfo = dataAdapterFactory.Instance.TryGetFileInformation(sourceFile);
                    if (fileInfo.Success)
                    {
                        // A file that already has the native delta file type gets a failure
                        // telling the user to open it normally rather than import it.
                        if (IdComparer<FileTypeId>.Instance.Equals(fileInfo.Value.FileType, DeltaDocumentConstants.FILE_TYPE_ID))
                            return OperationResultExtensions.AsFail<IEditorContent>("Det här är en giltig SELDAVIO-fil, behöver inte importeras. Använd \"Öppna\"\\-menyn för att se och redigera dokumentet.¤");
                        return OperationResultExtensions.AsFail<IEditorContent>("Okänd filtyp, kan inte importera¤");
                    }
                    // The file information could not be read, so the helper's own failure is
                    // passed on.
                    return migrateDocument.As<IEditorContent>();
                }
            }
            catch (System.IO.IOException)
            {
                // Only an IOException from the migratability check is turned into a "file in use"
                // failure. MigrateFromXmlDoc further down sits outside the try, so its exceptions
                // propagate.
                return OperationResultExtensions.AsFail<IEditorContent>("Filen kunden inte öppnas. Används den av någon annan?¤");
            }
            // In silent mode, or when the caller does not want a prompt, migration goes ahead
            // without asking.
            if (promptMigrateQuestion && !answers.SilentMode)
            {
                const string answerId = "qid_promptMigrate";
                ITryResult<Answer> answer = answers.TryGetAnswer(answerId);
                // On the first call there is no answer under this id yet, so a Yes/Cancel question
                // is returned for the caller to show to the user.
                if (!answer.Success)
                {
                    return OperationResultExtensions.AsQuestion<IEditorContent>(DefaultOptionQuestion.GetYesCancelQuestion(answerId, "Du försöker öppna en fil från en äldre version av SELDAVIO. Filen måste konverteras. Ingen data ändras eller förstörs, och du behåller originalfilen. I nästa steg får du välja vart du vill spara den nya filen. Vill du fortsätta?¤".ToTranslatable(), "Ja, skapa en ny fil och behåll befintlig data¤".ToTranslatable()));
                }
                // Only an answer of exactly "yes" that did not cancel the operation lets the
                // import continue. Every other answer ends it with a failure.
                if (answer.Value.CancelOperation || answer.Value.AnswerData != "yes")
                {
                    return OperationResultExtensions.AsFail<IEditorContent>("Avbryt¤");
                }
            }
            if (targetFile == null)
            {
                OperationResult<IDocumentFile> target_file_operation = GetImportTargetFile(sourceFile, answers);
                if (!target_file_operation)
                {
                    return target_file_operation.As<IEditorContent>();
                }
                targetFile = target_file_operation.Value;
            }
            // The handle is built from the target file, because the newly written file is the one
            // opened at the end, not the legacy source.
            DocumentHandle sourceHandle = DeltaDocumentConstants.GetHandle(targetFile);

            // Writes the migrated content into the target file as the native file type, with no
            // extra file meta items.
            OperationResult migration = helper.MigrateFromXmlDoc(sourceFile, DeltaDocumentConstants.FILE_TYPE_ID, EmptyList<FileMetaItem>.Value, targetFile, answers);
            if (!migration)
            {
                return migration.As<IEditorContent>();
            }
            // Opens read-write and adds the new file to the recent list, with MigrateNeither, so
            // no content migration is requested for the file just written.
            return OpenValidatedFile(sourceHandle, true, AccessTypeEnum.ReadWrite, ContentMigrationMode.MigrateNeither, answers);
        }

        /// <summary>
        /// A read-only open skips the recent-files list and the schema update check.
        /// </summary>
        public OperationResult<IEditorContent> Open(DocumentHandle handle, AccessTypeEnum accessType, IAnswerCollection answers)
        {
            OperationResult<IEditorContent> open_result = OpenFile(handle, accessType, accessType == AccessTypeEnum.ReadWrite, ContentMigrationMode.MigrateFile, answers);
            if (open_result && accessType == AccessTypeEnum.ReadWrite)
            {
                // The question ids are passed through LazyList as a factory rather than computed
                // here.
                LazyList<string> answer_ids = new LazyList<string>(() => GetQuestionIds(open_result.Value.Document));
                OperationResult<IRiskItemsSchemaId> schema_operation = schemaManager.Instance.QueryUpdateVersion(open_result.Value.Document.RiskItemsSchema, answer_ids, answers);
                // A failure or a pending question from the schema manager is returned in place of
                // the opened content.
                if (!schema_operation)
                {
                    return schema_operation.As<IEditorContent>();
                }
                // SetSchema runs only when the schema manager returns an id that differs from the
                // document's current one.
                if (!RiskItemsSchemaIdComparer.Instance.Equals(open_result.Value.Document.RiskItemsSchema, schema_operation.Value))
                {
                    return SetSchema(open_result.Value, schema_operation.Value, answers);
                }
            }
            return open_result;
        }

        /// <summary>
        /// Import always ends in OpenValidatedFile, not here, so the fallback to Import cannot loop
        /// back into this method.
        /// </summary>
        protected OperationResult<IEditorContent> OpenFile(DocumentHandle handle, AccessTypeEnum accessType, bool addToRecentFiles, ContentMigrationMode migrationMode, IAnswerCollection answers)
        {
            if (!handle.FileHandle.Exists)
            {
                return OperationResultExtensions.AsFail<IEditorContent>("Filen [ARG0] finns inte¤".ToTranslatable(handle.FileHandle.FullFileName));
            }
            // A file whose type cannot be resolved is treated as a legacy file when opened
            // read-write, and fails when opened read-only.
            if (!dataAdapterFactory.Instance.TryGetFileInformation(handle.FileHandle).Success)
            {
                if (accessType == AccessTypeEnum.ReadWrite)
                {
                    // Calls Import with the prompt enabled and no target file, so the subclass
                    // chooses where the converted file is written.
                    return Import(handle.FileHandle, true, answers);
                }
                return OperationResultExtensions.AsFail<IEditorContent>("Could not resolve file type".DontTranslate());
            }
            return OpenValidatedFile(handle, addToRecentFiles, accessType, migrationMode, answers);
        }

        /// <summary>
        /// Called only after the container was created successfully and the caller asked for the
        /// file to be added to the recent list.
        /// </summary>
        protected abstract void AddToRecentFiles(IDocumentFile documentFile);

        protected OperationResult<IEditorContent> OpenValidatedFile(DocumentHandle handle, bool addToRecentFiles, AccessTypeEnum accessType, ContentMigrationMode migrationMode, IAnswerCollection answers)
        {
            Dictionary<DataId, DataValue> initial_state = new Dictionary<DataId, DataValue>(DataIdComparer.Instance);
            IFileDataTransctionAdapterFactory adapterFactory = dataAdapterFactory.Instance;
            // A read-only open always uses MigrateImmutableData, whatever mode the caller asked
            // for.
            if (accessType == AccessTypeEnum.ReadOnly)
            {
                migrationMode = ContentMigrationMode.MigrateImmutableData;
            }
            OperationResult<IFileAdapter> openFile = adapterFactory.Open(handle.FileHandle, accessType, migrationMode, answers);
            if (!openFile)
            {
                return openFile.As<IEditorContent>();
            }
            // Keys go through DataIdComparer, and when two initial values share an id the later
            // one overwrites the earlier.
            foreach (DataValue element in openFile.Value.InitialContent)
            {
                initial_state[element.Id] = element;
            }
            PersistenceModeEnum persistence_mode = GetPersistenceMode();
            // The opened file adapter itself is passed as the document history of the new
            // container.
            OperationResult<EditorContent> create_container = CreateDocContainer(initial_state, openFile.Value.DataTransactionAdapter, new ImmutableDataManagerWrapperForFiles(openFile.Value.ImmutableDataProvider), accessType == AccessTypeEnum.ReadOnly, handle, openFile.Value, persistence_mode);
            if (create_container && addToRecentFiles)
            {
                AddToRecentFiles(handle.FileHandle);
            }
            return create_container.As<IEditorContent>();
        }

        /// <summary>
        /// Flattens every question of every item across all collections, keeping headers and
        /// unanswered questions. Example: one item with header H, answered Q1 and unanswered Q2
        /// yields [H, Q2]. ToArray takes a snapshot when the method is called.
        /// </summary>
        internal static IReadOnlyList<string> GetQuestionIds(ISeldavioDocument doc)
        {
            return doc.RiskItemCollections.SelectMany(a => a.Items.SelectMany(b => b.Questions.Where(c => c.IsHeader || c.AnswerState == AnswerState.NoAnswerGiven).Select(d => d.Id))).ToArray();
        }

        /// <summary>
        /// editorContent must be an EditorContent instance. The new provider id and version are
        /// written to the data root as two string values in one SetUntyped call, then the schema is
        /// loaded and the risk item collections are rebuilt against it.
        /// </summary>
        public OperationResult<IEditorContent> SetSchema(IEditorContent editorContent, IRiskItemsSchemaId schema, IAnswerCollection answers)
        {
            EditorContent editor = ReflectionUtil.EnsureSpecificImplementation<EditorContent, IEditorContent>(editorContent);
            editor.dataroot.SetUntyped(new[]
            {
                new DataValue(DataId.Create(nameof(ISeldavioDocument.RiskItemsSchema), nameof(IRiskItemsSchemaId.ProviderId)), typeof(string), schema.ProviderId),
                new DataValue(DataId.Create(nameof(ISeldavioDocument.RiskItemsSchema), nameof(IRiskItemsSchemaId.Version)), typeof(string), schema.Version)
            });

            OperationResult<IRiskItemsSchema> get_schema = schemaManager.Instance.GetSchema(schema);
            if (!get_schema)
            {
                return get_schema.As<IEditorContent>();
            }
            IReadOnlyList<IRiskItemCollection> collections = riskItemCollectionFactory.Instance.GetRiskItemCollections(editor.dataroot, get_schema.Value);

            // This returns the LateSetRiskItemList that CreateDocContainer registered as a fixed
            // value. Calling Init again swaps its backing list, so everything holding that list
            // sees the new collections.
            editor.dataroot.Get<LateSetRiskItemList>(DataId.Create(nameof(ISeldavioDocument.RiskItemCollections))).Init(collections);
            return OperationResultExtensions.AsSuccess<IEditorContent>(editorContent);
        }

        /// <summary>
        /// Stands in for the document's risk item collections before they exist, so it can be
        /// handed to RootMapper as a fixed value. Every member forwards to the list given to Init,
        /// so Init must run before the list is read.
        /// </summary>
        [FixLater("This is a bit hacky, I need to create the root mapper to lookup schema, and I need to inject the risk items into the root mapper to create it. this is a good enough fix for now")]
        private sealed class LateSetRiskItemList : IReadOnlyList<IRiskItemCollection>
        {
            public void Init(IReadOnlyList<IRiskItemCollection> riskItems)
            {
                this.riskItems = riskItems;
            }

            IRiskItemCollection IReadOnlyList<IRiskItemCollection>.this[int index] => riskItems[index];

            int IReadOnlyCollection<IRiskItemCollection>.Count => riskItems.Count;

            IEnumerator<IRiskItemCollection> IEnumerable<IRiskItemCollection>.GetEnumerator()
            {
                return riskItems.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return riskItems.GetEnumerator();
            }

            private IReadOnlyList<IRiskItemCollection> riskItems;
        }

        /// <summary>
        /// Reads the provider id and version from the root mapper on each access, so it reflects
        /// values written later, as SetSchema does. Init must run before the schema manager reads
        /// it.
        /// </summary>
        private sealed class SchemaIdWrapper : IRiskItemsSchemaId
        {
            public void Init(RootMapper rootMapper)
            {
                this.rootMapper = rootMapper;
            }

            string IRiskItemsSchemaId.ProviderId => rootMapper.Get<string>(DataId.Create(nameof(ISeldavioDocument.RiskItemsSchema), nameof(IRiskItemsSchemaId.ProviderId)));

            string IRiskItemsSchemaId.Version => rootMapper.Get<string>(DataId.Create(nameof(ISeldavioDocument.RiskItemsSchema), nameof(IRiskItemsSchemaId.Version)));

            private RootMapper rootMapper;
        }
        
        /// <summary>
        /// Exposes a file's immutable data provider as both a manager and a reader source,
        /// forwarding each call unchanged.
        /// </summary>
        protected sealed class ImmutableDataManagerWrapperForFiles : IImmutableDataManager, IImmutableDataReaderSource
        {
            public ImmutableDataManagerWrapperForFiles(IImmutableDataProvider provider)
            {
                this.provider = provider;
            }

            OperationResult<ZenonEmpty> IImmutableDataManager.Add(ImmutableDataId id, IImmutableDataReader source)
            {
                return provider.Add(id, source);
            }

            OperationResult<ZenonEmpty> IImmutableDataManager.Remove(ImmutableDataId id)
            {
                return provider.Remove(id);
            }

            ITryResult<IImmutableDataReader> IImmutableDataReaderSource.TryGetReader(ImmutableDataId id)
            {
                return provider.TryGetReader(id);
            }

            IImmutableDataProvider provider;
        }
        
        /// <summary>
        /// Forwards every data source member to the inner source, while its queue members do
        /// nothing. It reports zero pending changes, Commit does nothing, DequeueAll returns an
        /// empty list, queue callbacks are ignored and the mode is reported as immediate
        /// persistence.
        /// </summary>
        private sealed class AutomaticPersistenceDataValueSource : IQueueableDataValueSource
        {
            public AutomaticPersistenceDataValueSource(IDataValueSource inner)
            {
                this.inner = inner;
            }

            bool IDataValueMapper.IsDisposed => inner.IsDisposed;

            void IDisposable.Dispose()
            {
                inner.Dispose();
            }

            IReadOnlyList<DataId> IDataValueSource.GetChildren(DataId dataId)
            {
                return inner.GetChildren(dataId);
            }

            DataId IDataValueMapper.GetFullDataPath(DataId dataId)
            {
                return inner.GetFullDataPath(dataId);
            }

            object IDataValueMapper.GetUntyped(DataId dataId, Type type, out bool valueExist)
            {
                return inner.GetUntyped(dataId, type, out valueExist);
            }

            bool IDataValueSource.IsHandledValue(DataId dataId)
            {
                return inner.IsHandledValue(dataId);
            }

            void IDataValueMapper.RegisterCallback(IDataChangedCallback callback)
            {
                inner.RegisterCallback(callback);
            }

            void IDataValueMapper.SendEvent(IDataChangeArgument arguments)
            {
                inner.SendEvent(arguments);
            }

            void IDataValueMapper.SetUntyped(IReadOnlyList<DataValue> values)
            {
                inner.SetUntyped(values);
            }

            void IDataValueMapper.UnregisterCallback(IDataChangedCallback callback)
            {
                inner.UnregisterCallback(callback);
            }

            IReadOnlyList<DataValue> IDataValueSource.GetAllPersistedValues()
            {
                return inner.GetAllPersistedValues();
            }

            int IQueueableDataValueSource.PendingChangesCount => 0;

            void IQueueableDataValueSource.Commit()
            {

            }

            IReadOnlyList<DataValue> IQueueableDataValueSource.DequeueAll()
            {
                return EmptyList<DataValue>.Value;
            }

            PersistenceModeEnum IQueueableDataValueSource.PersistenceMode => PersistenceModeEnum.PersistChangeImmediatly;

            void IQueueableDataValueSource.UnregisterCallback(IManualPersistenceQueueChangeCallback callback)
            {
            }

            void IQueueableDataValueSource.RegisterCallback(IManualPersistenceQueueChangeCallback callback)
            {
            }

            private IDataValueSource inner;
        }

        /// <summary>
        /// The order of steps matters. The mapper needs the schema id wrapper and the placeholder
        /// list as fixed values before the schema is known. The schema can only be looked up once
        /// the wrapper reads through the mapper, and the collections need the mapper before they
        /// can be put into the list.
        /// </summary>
        protected OperationResult<EditorContent> CreateDocContainer(IReadOnlyDictionary<DataId, DataValue> initialState, IDataTransactionAdapter dataTransactionAdapter, IImmutableDataManager immutableDataManager, bool isreadonly, DocumentHandle handle, IDocumentHistory documentHistory, PersistenceModeEnum persistenceMode)
        {
            DictionaryDataSource inner_source = new DictionaryDataSource(initialState, dataTransactionAdapter);
            IQueueableDataValueSource source = persistenceMode == PersistenceModeEnum.Manual
                ? new ManualPersistenceDataValueSource(inner_source)
                : new AutomaticPersistenceDataValueSource(inner_source);
            DataSourceWithUndo undoSource = new DataSourceWithUndo(source, dataMetaResolverManager.Instance);
            var fixed_values = new Dictionary<DataId, object>(DataIdComparer.Instance);
            // Starts from the shared fixed values, then adds two entries that replace any existing
            // entries with the same keys.
            foreach (var item in DeltaDocumentConstants.FIXED_VALUES)
            {
                fixed_values[item.Key] = item.Value;
            }
            LateSetRiskItemList undoOperationList = new LateSetRiskItemList();
            fixed_values[DataId.Create(nameof(ISeldavioDocument.RiskItemCollections))] = undoOperationList;

            SchemaIdWrapper schemaId = new SchemaIdWrapper();
            fixed_values[DataId.Create(nameof(ISeldavioDocument.RiskItemsSchema))] = schemaId;

            RootMapper mapper = new RootMapper(undoSource, immutableDataManager, dispatcher.Instance, binaryCache.Instance, fixed_values);
            // Must run before GetSchema, since the wrapper reads the provider id and version
            // through this mapper.
            schemaId.Init(mapper);
            OperationResult<IRiskItemsSchema> get_schema_operation = schemaManager.Instance.GetSchema(schemaId);
            // If the schema cannot be resolved, no container is built and the failure is returned.
            if (!get_schema_operation)
            {
                return get_schema_operation.As<EditorContent>();
            }
            IReadOnlyList<IRiskItemCollection> collections = riskItemCollectionFactory.Instance.GetRiskItemCollections(mapper, get_schema_operation.Value);

            undoOperationList.Init(collections);
            
            // The document is built over a view of the mapper that includes default values, and
            // undo history is cleared afterwards so the new container starts with an empty undo
            // stack.
            ISeldavioDocument doc = TypeFactory.GetPropertyAccessInstance<ISeldavioDocument>(mapper.IncludeDefaultValues<ISeldavioDocument>(), dispatcher.Instance, binaryCache.Instance);
            undoSource.ClearUndoStack();
            return OperationResultExtensions.AsSuccess(new EditorContent(doc, isreadonly, handle, mapper, dispatcher.Instance, dataTransactionAdapter, workManager.Instance, immutableDataManager, undoSource, documentHistory));
        }

        private IC<IFileDataTransctionAdapterFactory> dataAdapterFactory;
        private IC<IWorkManager> workManager;
        private IC<IDispatcher> dispatcher;
        private IC<IBinaryCache> binaryCache;
        private IC<IRiskItemsSchemaManager> schemaManager;
        private IC<IRiskItemCollectionFactory> riskItemCollectionFactory;
        private IC<IDataMetaResolverManager> dataMetaResolverManager;
    }
}
