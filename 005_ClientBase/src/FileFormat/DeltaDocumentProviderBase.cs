/*
 * Provides the file-backed document service: it creates new delta documents by seeding a fresh
 * file with the schema identity, creates documents from a template by copying the template file
 * and then opening the copy, and picks document files out of command-line arguments. Subclasses
 * supply file selection, opening, saving and recent-file handling. For measure planning, it
 * flattens the risk sources of the visible risk item collections into MeasurePlanRiskSource
 * wrappers. The flattened collection is cached per editor content and rebuilt when risk sources
 * change. MeasurePlanRiskSourceComparer judges wrappers by the instances they wrap, so a rebuild
 * that finds the same content leaves the collection untouched.
 */
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Data.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.FileSystem;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Seldavio.Document.Model.FileFormat {
    public abstract class DeltaDocumentProviderBase : DocumentReaderBase, IDocumentService, IDocumentReader {

        private static readonly ILogger logger = Logger.GetLogger<DeltaDocumentProviderBase>();
        /// <summary>
        /// These are the same containers handed to the base class, kept here so that CreateNew and
        /// GetMeasurePlanRiskSources can reach the services through Instance.
        /// </summary>
        private IC<IFileDataTransctionAdapterFactory> fileDataTransactionAdapterFactory;
        private IC<IDispatcher> dispatcher;
        private IC<IRiskItemsSchemaManager> schemaManager;
        private IC<IRiskItemsSchemaVisibleSupportManager> visibleSupportManager;

        protected DeltaDocumentProviderBase(
            IC<IFileDataTransctionAdapterFactory> fileDataTransactionAdapterFactory,
            IC<IWorkManager> workManager,
            IC<IDispatcher> dispatcher,
            IC<IBinaryCache> binaryCache,
            IC<IRiskItemsSchemaManager> schemaManager,
            IC<IRiskItemCollectionFactory> riskItemCollectionFactory,
            IC<IDataMetaResolverManager> dataMetaResolverManager,
            IC<IRiskItemsSchemaVisibleSupportManager> visibleSupportManager)
            : base(fileDataTransactionAdapterFactory, workManager, dispatcher, binaryCache, schemaManager, riskItemCollectionFactory, dataMetaResolverManager) {
            this.fileDataTransactionAdapterFactory = fileDataTransactionAdapterFactory;
            this.dispatcher = dispatcher;
            this.schemaManager = schemaManager;
            this.visibleSupportManager = visibleSupportManager;
        }


        #region IDocumentService Members


        /// <summary>
        /// FileInfo.Extension includes the leading dot, so the entries carry it too; the
        /// OrdinalIgnoreCase comparer lets ".SELDAVIO" or ".Ced" match.
        /// </summary>
        private static readonly HashSet<string> HANDLED_FILE_EXTENSIONS = new string[] { ".seldavio", ".ced" }.ToHashSet(StringComparer.OrdinalIgnoreCase);


        public abstract OperationResult<IEditorContent> ImportFile(IAnswerCollection answers);

        public abstract OperationResult<IEditorContent> SelectAndOpenFile(IAnswerCollection answers);

        public abstract OperationResult<DocumentHandle> SelectAndGetDocumenthandle(IAnswerCollection answers);

        /// <summary>
        /// A failed result stands for no usable file name, and callers return it converted with As
        /// instead of going on.
        /// </summary>
        protected abstract OperationResult<string> QueryFilename(IAnswerCollection answers);

        public abstract IReadOnlyList<DocumentHandle> GetRecent();

        public abstract void RemoveFromRecent(IReadOnlyList<DocumentHandle> handles);

        public abstract IDocumentPreviewDetails GetPreviewDetails(DocumentHandle handle);

        public abstract OperationResult<IEditorContent> SaveAs(IEditorContent editorContent, IAnswerCollection answers, bool addToRecentFiles = true);

        public abstract OperationResult<EditorContent> SaveAs(EditorContent editorContent, IAnswerCollection answers, string fileName, bool addToRecentFiles = true);

        public abstract IDeferred<ZenonEmpty> Copy(DocumentHandle handle);

        public abstract IDeferred<ZenonEmpty> ChangeFile(DocumentHandle handle);

        public abstract void AddRecentFilesChangeCallback(IRecentFilesChangedCallback callback);

        public abstract void RemoveRecentFilesChangeCallback(IRecentFilesChangedCallback callback);


        /// <summary>
        /// Asks for a target file name, then builds an empty document for the given schema in it
        /// with no file metadata.
        /// </summary>
        OperationResult<IEditorContent> IDocumentService.New(IRiskItemsSchemaId schemaId, IAnswerCollection answers, IRiskItemsSchemaInitState initialSchemaState) {
            var maybeFilename = QueryFilename(answers);

            // OperationResult converts to bool as its success flag; on failure the failure is
            // passed on under the IEditorContent result type.
            if (!maybeFilename) return maybeFilename.As<IEditorContent>();

            Toolbox.WorkInProgress.FixLater.Question("is there any metadata we would like to put in the file?");
            return CreateNew(maybeFilename.Value, schemaId, answers, initialSchemaState, Toolbox.Collections.EmptyList<FileMetaItem>.Value).As<IEditorContent>(); ;
        }

        /// <summary>
        /// Copies the template into a newly chosen file and opens the copy for read-write with
        /// migration. If either the copy or the open fails, it removes the file it created.
        /// </summary>
        OperationResult<IEditorContent> IDocumentService.NewFromTemplate(string templateFilename, IAnswerCollection answers) {
            var fn = QueryFilename(answers);
            var created = false;

            // The created flag ensures that only a file made by this call is deleted. Errors
            // during the delete are swallowed so that the original failure is still the one
            // reported.
            void deleteOnFail() {
                try {
                    if (created && File.Exists(fn.Value)) {
                        File.Delete(fn.Value);
                    }
                } catch {
                    //Ignored
                }
            }

            if (!fn) {
                return fn.As<IEditorContent>();
            }
            try {
                // FileMode.CreateNew throws if the file already exists, so an existing document is
                // never overwritten. In that case created stays false and nothing is deleted.
                using (var dest = new FileStream(fn.Value, FileMode.CreateNew)) {
                    // Set before the template is opened, so that a missing or unreadable template
                    // still removes the empty destination file.
                    created = true;
                    using (var source = FileStreamFactory.Open(templateFilename, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                        source.CopyTo(dest);
                    }
                }
            } catch (Exception e) {

                // Runs after the using blocks have disposed both streams, so the destination file
                // is no longer held open when it is deleted.
                deleteOnFail();

                return OperationResult.AsFail<IEditorContent>($"Det gick inte att skapa dokument från mallen: {e.Message}".ToTranslatable());
            }

            var docHandle = DeltaDocumentConstants.GetHandle(fn.Value);
            // On a failed open the copy is deleted and the failed result is returned unchanged.
            var result = OpenFile(docHandle, AccessTypeEnum.ReadWrite, true, ContentMigrationMode.MigrateAndTouch, answers);

            if (!result) {
                deleteOnFail();
            }

            return result;
        }


        /// <summary>
        /// Creates the file through the transaction adapter factory and writes the initial data
        /// state. It then wraps the adapter in an editor content container and, on success,
        /// optionally records the file as recent.
        /// </summary>
        protected OperationResult<EditorContent> CreateNew(string filename, IRiskItemsSchemaId schemaId, IAnswerCollection answers, IRiskItemsSchemaInitState initialSchemaState, IReadOnlyList<FileMetaItem> fileMetaItems, bool addToRecentFiles = true) {
            // A null, empty or whitespace-only name fails before anything touches the file system.
            if (string.IsNullOrWhiteSpace(filename)) {
                return OperationResult.AsFail<EditorContent>("Ingen fil är vald".ToTranslatable());
            }

            var docHandle = DeltaDocumentConstants.GetHandle(filename);

            // The file metadata items are handed to the adapter when the file is created; an
            // adapter failure is returned as the method result.
            var maybeFileAdapter = fileDataTransactionAdapterFactory.Instance.Create(docHandle.FileHandle, DeltaDocumentConstants.FILE_TYPE_ID, fileMetaItems: fileMetaItems, accessType: AccessTypeEnum.ReadWrite);
            if (!maybeFileAdapter) return maybeFileAdapter.As<EditorContent>();

            //There will be no initial content, so lets just test that I didn't code it wrong.
            foreach (var x in maybeFileAdapter.Value.InitialContent) {
                throw new Exception("there should not be any initial content");
            }


            // Every new document starts with two values under the RiskItemsSchema path, ProviderId
            // and Version, taken from the schema id.
            var defaultEditorDataState = new[] {
                new DataValue(DataId.Create(new[] { "RiskItemsSchema", "ProviderId" }), typeof(string), schemaId.ProviderId),
                new DataValue(DataId.Create(new[] { "RiskItemsSchema", "Version" }), typeof(string), schemaId.Version),
        };

            var schemaStateIsIt = initialSchemaState?.InitialSchemaState;
            if (schemaStateIsIt != null) {
                // Union keeps the two schema values first and appends the extra initial state,
                // dropping entries that DataValue's own equality treats as duplicates.
                defaultEditorDataState = defaultEditorDataState.Union(schemaStateIsIt).ToArray();
            }

            // Append and then Flush write the seed state into the file before the in-memory
            // container is built from the same values.
            maybeFileAdapter.Value.DataTransactionAdapter.Append(defaultEditorDataState);
            maybeFileAdapter.Value.DataTransactionAdapter.Flush();

            // ToDictionary throws an ArgumentException if two values share an Id, for example an
            // initial schema state that also sets RiskItemsSchema/Version with a different value.
            var dictionary = defaultEditorDataState.ToDictionary(x => x.Id, x => x, DataIdComparer.Instance);

            var persistenceMode = GetPersistenceMode();

            var editorContent = CreateDocContainer(
                dictionary,
                maybeFileAdapter.Value.DataTransactionAdapter,
                new DocumentReaderBase.ImmutableDataManagerWrapperForFiles(maybeFileAdapter.Value.ImmutableDataProvider),
                false, docHandle, maybeFileAdapter.Value, persistenceMode);

            // Only a successfully created container is added to the recent list, and only when the
            // caller asks for it.
            if (editorContent && addToRecentFiles) {
                AddToRecentFiles(docHandle.FileHandle);
            }
            return editorContent;
        }

        /// <summary>
        /// The measure plan collection is created once per editor content and stored on it through
        /// ??=, then refreshed on every call so that the caller always receives current content in
        /// the same instance.
        /// </summary>
        IObservableCollection<IMeasurePlanItem> IDocumentService.GetMeasurePlanRiskSources(IEditorContent editorContent) {
            var editorContentImpl = ReflectionUtil.EnsureSpecificImplementation<EditorContent, IEditorContent>(editorContent);
            // GetOrThrow throws when the document's schema cannot be resolved, instead of
            // returning a failed result.
            var schemaResult = schemaManager.Instance.GetSchema(editorContentImpl.Document.RiskItemsSchema).GetOrThrow();
            var editorContextVisibleRiskTypes = visibleSupportManager.Instance.GetVisibleRiskItemTypes(schemaResult, editorContent);

            editorContentImpl.measurePlanItems ??=
                new VeryNaiveMeasurePlanRiskSourceCollection(
                    dispatcher.Instance,
                    editorContentImpl.Document,
                    schemaManager.Instance,
                    visibleSupportManager.Instance,
                    editorContent);
            editorContentImpl.measurePlanItems.Refresh();
            return editorContentImpl.measurePlanItems;
        }

        /// <summary>
        /// Arguments that are not existing files with a handled extension are skipped without an
        /// error; with no matches, an empty list is returned.
        /// </summary>
        IReadOnlyList<DocumentHandle> IDocumentService.ResolveStartupArgument(IReadOnlyList<string> commandLineArguments) {
            var handles = new List<DocumentHandle>();
            foreach (var argument in commandLineArguments) {
                if (File.Exists(argument) && HANDLED_FILE_EXTENSIONS.Contains(new FileInfo(argument).Extension)) {
                    handles.Add(DeltaDocumentConstants.GetHandle(argument));
                }
            }
            return handles;
        }


        /// <summary>
        /// An observable list of MeasurePlanRiskSource wrappers, recomputed in full from the
        /// document whenever a change is noticed.
        /// </summary>
        internal sealed class VeryNaiveMeasurePlanRiskSourceCollection : ObservableCollectionBase<IMeasurePlanItem> {

            private readonly ISeldavioDocument document;
            private readonly IRiskItemsSchemaManager schemaManager;
            private readonly IEditorContent editorContent;
            private readonly IRiskItemsSchemaVisibleSupportManager riskItemsSchemaVisibleSupportManager;

            /// <summary>
            /// One static comparer instance is shared by every collection, for both the base class
            /// and the change check.
            /// </summary>
            private static readonly IEqualityComparer<IMeasurePlanItem> comparer = new MeasurePlanRiskSourceComparer();

            public VeryNaiveMeasurePlanRiskSourceCollection(
                IDispatcher dispatcher,
                ISeldavioDocument document,
                IRiskItemsSchemaManager schemaManager,
                IRiskItemsSchemaVisibleSupportManager riskItemsSchemaVisibleSupportManager,
                IEditorContent editorContent
            ) : base(dispatcher, comparer, GetAll(document, schemaManager, editorContent, riskItemsSchemaVisibleSupportManager)) {
                this.document = document;
                this.schemaManager = schemaManager;
                this.editorContent = editorContent;
                this.riskItemsSchemaVisibleSupportManager = riskItemsSchemaVisibleSupportManager;

                // A handler is attached to the RiskSources of each risk item present at
                // construction time; any property change there triggers a full recompute.
                foreach (var riskItemCollection in document.RiskItemCollections) {
                    foreach (var riskItem in riskItemCollection.Items) {
                        riskItem.RiskSources.PropertyChanged += (s, e) => {
                            OnHazardCollectionChanged();
                        };
                    }
                }
            }

            public void Refresh() {
                OnHazardCollectionChanged();
            }

            /// <summary>
            /// GetAll creates new wrapper instances on each call, so this check relies on the
            /// comparer matching the wrapped instances and measure lists, not the wrappers. An
            /// ordered, element-wise match leaves the collection and its observers untouched.
            /// </summary>
            private void OnHazardCollectionChanged() {
                var newCollect = GetAll(document, schemaManager, editorContent, riskItemsSchemaVisibleSupportManager);

                bool collectionsIsEqual = newCollect.SequenceEqual(this.ToArray(), comparer);

                if (!collectionsIsEqual) {
                    Toolbox.WorkInProgress.FixLater.Optimze(null);
                    // Observers see a Clear followed by one Add per item, not a single replace.
                    Clear();
                    foreach (var riskSource in newCollect) { Add(riskSource); }
                }

            }

            /// <summary>
            /// Builds wrappers only for collections whose type is visible for this editor content,
            /// keeping the document's collection order, item order and source order.
            /// </summary>
            private static IReadOnlyList<IMeasurePlanItem> GetAll(
                ISeldavioDocument doc,
                IRiskItemsSchemaManager schemaManager,
                IEditorContent editorContent,
                IRiskItemsSchemaVisibleSupportManager riskItemsSchemaVisibleSupportManager) {
                var schemaResult = schemaManager.GetSchema(doc.RiskItemsSchema).GetOrThrow();

                IReadOnlyList<RiskItemTypeId> supportedRiskItemTypes = riskItemsSchemaVisibleSupportManager.GetVisibleRiskItemTypes(schemaResult, editorContent);

                var allRisks = new List<IMeasurePlanItem>();
                var supportedItemCollections = doc.RiskItemCollections
                    .Where(x => supportedRiskItemTypes.Contains(x.Type));
                foreach (var riskItemCol in supportedItemCollections) {
                    // The schema item for a risk item is chosen by position, so the nth item of a
                    // collection is paired with the nth schema item of that type. This requires
                    // the schema's RiskItems to have at least as many entries as the collection
                    // has items.
                    var schemaOfType = schemaResult.GetRiskSchemaOfType(riskItemCol.Type);
                    var schemaItems = schemaOfType.RiskItems;
                    // i advances once per risk item, not per risk source. For example, item 0 with
                    // two sources yields two wrappers both using schemaItems[0]. Item 1 with no
                    // sources yields none, and the next item then uses schemaItems[2].
                    int i = 0;
                    foreach (var riItem in riskItemCol.Items) {
                        foreach (var riskSource in riItem.RiskSources) {
                            // The measures are copied into a new list at this point. A wrapper
                            // therefore holds a snapshot that the comparer can check against the
                            // next rebuild.
                            var realMeasurePlanRiskSource = new MeasurePlanRiskSource(schemaItems[i], riItem, riskSource, riskSource.Measures.ToList());
                            allRisks.Add(realMeasurePlanRiskSource);
                        }
                        i++;
                    }
                }

                return allRisks;
            }

            /// <summary>
            /// Items are produced only by GetAll from the document, so creating one through the
            /// collection throws.
            /// </summary>
            public override IMeasurePlanItem New() {
                throw new Exception("Cannot add MeasurePlanRiskSource this way");
            }


        }
    }






    /// <summary>
    /// Pairs one risk source with its parent risk item, its positional schema item and a snapshot
    /// of its measures. Alert flags and change notifications are routed to and from the risk
    /// source.
    /// </summary>
    public sealed class MeasurePlanRiskSource : IMeasurePlanItem, INotifyPropertyChanged, IAlertFlagOwner, IAlertFlagReader {
        private readonly ISchemaRiskItem schemaRiskItem;
        private readonly IRiskItem riskItem;
        private readonly IRiskSource riskSource;
        private IList<IMeasure> measures;

        public event PropertyChangedEventHandler PropertyChanged;

        [Toolbox.WorkInProgress.RefactorNote(@"
    Eventhantaget till riskSource.PropertyChanged skickar vidare PropertyChangedEventArgs, som innehåller e.PropertyName. 
    Den kommer inte att stämma hos mottagaren. Antingen spelar den ingen roll, eller så vet mottagaren att ändringen kommer från just
    RiskSource. Det är så fall bättre att den som referera till IMeasurePlanItem själv sätter eventhandler på RiskSource.PropertyChanged")]
        public MeasurePlanRiskSource(ISchemaRiskItem schemaRiskItem, IRiskItem riskItem, IRiskSource riskSource, IList<IMeasure> measures) {
            this.schemaRiskItem = schemaRiskItem;
            this.riskItem = riskItem;
            this.riskSource = riskSource;
            this.measures = measures;
            // Change events of the risk source are re-raised with this wrapper as sender but with
            // the original event args and property name.
            this.riskSource.PropertyChanged += (s, e) => {
                PropertyChanged?.Invoke(this, e);
            };
        }
        /// <summary>
        /// Both alert flag views read from the wrapped risk source, and the owner view also writes
        /// to it, so the wrapper stores no flags of its own.
        /// </summary>
        AlertFlagEnum IAlertFlagOwner.AlertFlagMask { get => RiskSource.AlertFlagMask; set => RiskSource.AlertFlagMask = value; }
        AlertFlagEnum IAlertFlagReader.AlertFlagMask => RiskSource.AlertFlagMask;

        public TString RiskItemTitle => riskItem.Title;
        public ISchemaRiskItem SchemaItem => schemaRiskItem;
        public IRiskItem ParentRiskItem => riskItem;
        public IRiskSource RiskSource => riskSource;
        public RiskItemTypeId ParentType => riskItem.Type;
        public IList<IMeasure> Measures => measures;
    }


    [Toolbox.WorkInProgress.RefactorNote(@"Detta är Wokring By Accident, och dålig blackboxing
        Den är klassen kräver att det är samma instanser av RiskSource, ParentRiskItem och SchemaItem som återkommer.
        Ifall implementationen ändras på annat ställe, som fortfarande uppfyller vad som syns i interfacet för IMeasurePlanItem, kommer denna sluta att fungera.
        Dessutom finns en basklass i EqualityComparerBase<T> som löser null-jämförelser, och tar bort lite onödig kod.")]
    public sealed class MeasurePlanRiskSourceComparer : IEqualityComparer<IMeasurePlanItem> {
        /// <summary>
        /// Two wrappers are equal when they hold the same risk source, parent item and schema item
        /// instances and the same measure instances in the same order.
        /// </summary>
        public bool Equals(IMeasurePlanItem x, IMeasurePlanItem y) {
            // Both nulls are equal; exactly one null is unequal. The non-short-circuit & and | are
            // safe here because both sides are plain bool checks.
            if (x == null & y == null) { return true; }
            if (x == null | y == null) { return false; }

            if (x.RiskSource == y.RiskSource && x.ParentRiskItem == y.ParentRiskItem && x.SchemaItem == y.SchemaItem) {
                // The count check comes first because Zip stops at the shorter list; measures are
                // then compared pairwise by reference, in order.
                var measureEq = x.Measures.Count == y.Measures.Count && x.Measures.Zip(y.Measures, ReferenceEquals).All(m => m);
                return measureEq;
            } else {
                //All we care about is reference equality
                return false;
            }
        }

        /// <summary>
        /// XORs the hashes of the three wrapped instances with that of the first measure, if any.
        /// Equal wrappers share all of these, so the hash agrees with Equals.
        /// </summary>
        public int GetHashCode(IMeasurePlanItem obj) {
            int hash = obj.SchemaItem.GetHashCode()
                       ^ obj.ParentRiskItem.GetHashCode()
                       ^ obj.RiskSource.GetHashCode();

            if (obj.Measures.Count > 0) {
                hash ^= obj.Measures[0].GetHashCode();
            }

            return hash;
        }
    }
}
#endregion
