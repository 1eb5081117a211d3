/*
 * Drives the document service end to end on files in a temporary directory created for each test.
 * DocumentsContainer registers the schema, delta file and meta assemblies together with
 * replacements for the services that would ask a user, and each test creates, saves, reopens,
 * exports, imports or migrates documents through DeltaDocumentProvider. Answers supplies, by
 * question id, the values a dialog would give, such as a target path. Deferred results such as
 * Flush are awaited with a time limit. SaveMachine and AssertMachine write and check one sample
 * document, which the read-only, save-as, stand-alone reader and template tests all reuse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Container;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Data.Impl;
using Seldavio.Data.Meta;
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Document.Model.FileFormat.C4_I397;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Services.Meta;
using Seldavio.Services.Searching;
using Seldavio.Tests.Globalization;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Compression;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.ReadModel;
using Xunit;

namespace Seldavio.Tests.Documents
{
    /// <summary>
    /// Besides the scanned assemblies, the constructor registers the provider, the migration
    /// manager and the local replacements below.
    /// </summary>
    public sealed class DocumentsContainer : ObjectContainerBase
    {
        /// <summary>
        /// Accepts work and never runs it.
        /// </summary>
        private sealed class NoWork : IWorkManager { public void Add(IWork work) { } }
        // In place of the WPF windows and the settings page: nothing is asked of a user, changes are kept at once unless a test sets "on save"
        private sealed class NoQuestions : Seldavio.UI.Wpf.IMessageViewer, Seldavio.Services.IQueryService, Seldavio.UI.Wpf.IUserPathService
        {
            /// <summary>
            /// Messages complete at once, and operations run immediately with an empty answer
            /// collection; directory lookups all return the temp path.
            /// </summary>
            public IDeferred<ZenonEmpty> ShowMessage(TString message) => new Deferred<ZenonEmpty>(ZenonEmpty.Empty);
            public IDeferred<OperationResult<T>> TryCompleteOperation<T>(Func<IAnswerCollection, OperationResult<T>> operation) => new Deferred<OperationResult<T>>(operation(new AnswerCollection(new Answer[0], true)));
            public string GetCurrentDirectory(Seldavio.UI.Wpf.UserDirectoryType directoryType) => Path.GetTempPath();
            public void SetDirectory(Seldavio.UI.Wpf.UserDirectoryType directoryType, string directory) { }
        }
        /// <summary>
        /// Starts with changes kept at once; SaveSettings changes the mode only for this container,
        /// so a switch to Manual affects just the test that makes it.
        /// </summary>
        private sealed class KeptAtOnce : Seldavio.IPersistenceModeSettings
        {
            private PersistenceModeEnum mode = PersistenceModeEnum.PersistChangeImmediatly;
            public PersistenceModeEnum GetSettings() => mode;
            public void SaveSettings(PersistenceModeEnum value) => mode = value;
        }
        /// <summary>
        /// Every lookup fails and Set keeps nothing.
        /// </summary>
        private sealed class NoVariables : Seldavio.Services.IUserHostVariableService
        {
            public ITryResult<string> Get(string key) => TryResult<string>.Fail;
            public void Set(string key, string value) { }
        }
        /// <summary>
        /// Every Get fails and writes are discarded, so every request goes to the source.
        /// </summary>
        private sealed class NoCache : IBinaryCache
        {
            public ITryResult<byte[]> Get(string key) => TryResult<byte[]>.Fail;
            public void Set(string key, byte[] value) { }
            public void Delete(string key) { }
        }

        public DocumentsContainer() : base(true, new[] { typeof(RiskItemsSchemaManager).Assembly, typeof(FileDataTransactionAdapterFactory).Assembly, typeof(DataMetaResolverManager).Assembly })
        {
            Register<Seldavio.DeltaDoc.DeltaDocumentProvider>();
            Register<NoQuestions>();
            Register<KeptAtOnce>();
            Register<NoVariables>();
            Register<ContentDataMigrationManager>();
            Register<SameThread>();
            Register<NoWork>();
            Register<NoCache>();
        }
    }

    public sealed class DocumentTests : IDisposable
    {
        /// <summary>
        /// A fresh directory name for each test instance, so files such as machine.seldavio never
        /// collide between tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));
        private readonly DocumentsContainer container = new();

        public DocumentTests() => Directory.CreateDirectory(dir);

        /// <summary>
        /// The recursive delete removes every file the test wrote, including copies and imports.
        /// </summary>
        public void Dispose()
        {
            container.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Turns (id, data) pairs into the collection the provider reads its dialog values from;
        /// for example, qid_pathForNewFile carries the target path of a new document.
        /// </summary>
        private static IAnswerCollection Answers(params (string Id, string Data)[] answers)
            => new AnswerCollection(answers.Select(x => new Answer(x.Id, x.Data, false)).ToArray(), true);

        /// <summary>
        /// Casts the registered IDocumentService to the provider class, because Open, SaveAs and
        /// Import are called on that type.
        /// </summary>
        private Seldavio.DeltaDoc.DeltaDocumentProvider Provider => (Seldavio.DeltaDoc.DeltaDocumentProvider)container.Get<IDocumentService>();

        /// <summary>
        /// Creates dir/name on the given schema with a null initial schema state, unlike the
        /// migration test, which passes the schema's InitialSchemaState.
        /// </summary>
        private IEditorContent New(string name, IRiskItemsSchemaId schema)
            => ((IDocumentService)Provider).New(schema, Answers(("qid_pathForNewFile", Path.Combine(dir, name))), null).GetOrThrow();

        /// <summary>
        /// Builds the handle from the full path and gives no answers.
        /// </summary>
        private IEditorContent Open(string name, AccessTypeEnum access)
            => Provider.Open(DeltaDocumentConstants.GetHandle(Path.Combine(dir, name)), access, Answers()).GetOrThrow();

        private static OperationResult Flush(IEditorContent content) => Wait(content.Flush());

        /// <summary>
        /// Blocks on an event set by the callback for at most 60 seconds and fails the test on
        /// timeout; result is assigned before Set, so it is filled in when Wait returns.
        /// </summary>
        private static OperationResult Wait(IDeferred<OperationResult> deferred)
        {
            OperationResult result = null;
            using var done = new System.Threading.ManualResetEventSlim();
            deferred.AddCallback(x => { result = x; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(60))); // Flush runs on the thread pool, busy under the whole suite
            return result;
        }

        [Fact]
        public void ANewDocumentIsCreatedOnEachSchema()
        {
            // One document for each creatable schema, each named after its provider id so the
            // files never overlap.
            foreach (var schema in container.Get<IRiskItemsSchemaManager>().GetCreatable())
            {
                using var content = New(schema.Id.ProviderId + ".seldavio", schema.Id);
                Assert.Equal(schema.Id.ProviderId, content.Document.RiskItemsSchema.ProviderId);
                Assert.NotEmpty(content.Document.RiskItemCollections.SelectMany(x => x.Items));
                Assert.False(content.IsReadonly);
            }
        }

        /// <summary>
        /// Opaque bytes used as image content; the tests only compare them with what is read back.
        /// </summary>
        private static readonly byte[] IMAGE = { 137, 80, 78, 71, 7, 7, 7 };

        /// <summary>A document on the EU 2023 schema with values, an answer, a risk source with a measure and an image, saved to disk.</summary>
        private string SaveMachine()
        {
            using var content = New("machine.seldavio", EU2023SchemaProvider.GetRiskItemsSchemaId());
            var doc = content.Document;
            doc.MachineType = "Press";
            doc.GenerateCESign = true;
            var item = doc.RiskItemCollections.First().Items.First();
            item.Questions.First(x => !x.IsHeader).AnswerState = AnswerState.Yes;
            // As the editor does: an item is added to its collection first, then filled in
            var source = item.RiskSources.New();
            item.RiskSources.Add(source);
            source.Source = "Hydraulic ram";
            var measure = source.Measures.New();
            source.Measures.Add(measure);
            measure.MeasureText = "Two-hand control";
            measure.IsDecided = true;
            // The id is derived from the bytes, and the data is added before the view refers to
            // it.
            var imageId = ImmutableDataId.GetId(IMAGE);
            content.ImmutableDataManager.Add(imageId, new ByteArrayImmutableDataReader(IMAGE));
            var view = source.Images.New();
            source.Images.Add(view);
            view.DataId = imageId;
            Assert.True(Flush(content));
            return Path.Combine(dir, "machine.seldavio");
        }

        /// <summary>
        /// The images come in separately because the editor content and the stand-alone reader
        /// provide them through different members.
        /// </summary>
        private static void AssertMachine(ISeldavioDocument doc, IImmutableDataReaderSource images)
        {
            Assert.Equal("Press", doc.MachineType);
            Assert.True(doc.GenerateCESign);
            var item = doc.RiskItemCollections.First().Items.First();
            Assert.Equal(AnswerState.Yes, item.Questions.First(x => !x.IsHeader).AnswerState);
            var source = item.RiskSources.Single();
            Assert.Equal("Hydraulic ram", source.Source);
            Assert.Equal("Two-hand control", source.Measures.Single().MeasureText);
            Assert.True(source.Measures.Single().IsDecided);
            Assert.Equal(IMAGE, images.TryGetReader(source.Images.Single().DataId).Value.ToByteArray());
        }

        [Fact]
        public void ValuesRiskSourcesMeasuresAndImagesAreSavedAndReadBackReadOnly()
        {
            // Read back in ReadOnly mode, and the content must report that it is read-only.
            SaveMachine();
            using var reopened = Open("machine.seldavio", AccessTypeEnum.ReadOnly);
            Assert.True(reopened.IsReadonly);
            AssertMachine(reopened.Document, reopened.ImmutableDataManager);
        }

        /// <summary>
        /// Two risk sources each show an image with the same id. Removing the first view keeps the
        /// data because the second still uses it; removing the second removes the data as well.
        /// </summary>
        [Fact]
        public void TheImageServiceRemovesAnImagesDataWithItsLastUse()
        {
            using var content = New("images.seldavio", EU2023SchemaProvider.GetRiskItemsSchemaId());
            var id = ImmutableDataId.GetId(IMAGE);
            content.ImmutableDataManager.Add(id, new ByteArrayImmutableDataReader(IMAGE));
            // Take(2) uses the first two items; ToArray runs the lazy Select now, so both sources
            // and views exist before the removals.
            var images = content.Document.RiskItemCollections.First().Items.Take(2).Select(item =>
            {
                var source = item.RiskSources.New();
                item.RiskSources.Add(source);
                var view = source.Images.New();
                source.Images.Add(view);
                view.DataId = id;
                return (source.Images, view);
            }).ToArray();

            Assert.True(content.ImageService.RemoveImage(images[0].view, images[0].Images));
            Assert.Empty(images[0].Images);
            Assert.True(content.ImmutableDataManager.TryGetReader(id).Success);
            content.ImageService.RemoveImage(images[1].view, images[1].Images);
            Assert.False(content.ImmutableDataManager.TryGetReader(id).Success);
        }

        // The risk assessment tab's search: a hit's link (binary-serialized DocumentHandle) goes back to the same document and item
        [Fact]
        public void ASearchHitLinksBackToTheSameDocumentAndItem()
        {
            using var content = New("search.seldavio", EU2023SchemaProvider.GetRiskItemsSchemaId());
            var collection = content.Document.RiskItemCollections.First();
            var item = collection.Items.First();
            // Searches with the Swedish translator from the globalization test container and the
            // property metadata resolver from this container.
            ISearch search = new RiskItemCollectionSearcher(content.Handle, collection,
                new GlobalizationContainer().Get<ITranslatorManager>().GetTranslator(LanguageEnum.sv), container.Get<IPropertyMetadataResolverManager>());

            // Searches for the item's schema number and picks the hit whose target is a risk item
            // link.
            var hit = search.Search(SearchCommand.Create(item.SchemaItem.Number)).First(x => x.Target.Id == RiskItemLinkHelper.ID);
            var link = RiskItemLinkHelper.Resolve(hit.Target);
            // The handle decoded from the link must match the open document's handle under
            // DocumentHandleComparer.
            Assert.True(DocumentHandleComparer.Instance.Equals(content.Handle, link.Handle));
            Assert.Equal(item.SchemaItem.Id, link.RiskItemId);
        }

        // List.AddRange and LINQ copy a collection into an array from an index
        [Fact]
        public void ADocumentCollectionIsCopiedIntoAnArrayFromTheIndex()
        {
            using var content = New("copy.seldavio", EU2023SchemaProvider.GetRiskItemsSchemaId());
            var sources = content.Document.RiskItemCollections.First().Items.First().RiskSources;
            sources.Add(sources.New());
            sources.Add(sources.New());
            var array = new IRiskSource[3];
            // Copying from index 1 leaves slot 0 null and puts the two sources, in order, after
            // it.
            sources.CopyTo(array, 1);
            Assert.Equal(new[] { null, sources[0], sources[1] }, array);
        }

        /// <summary>
        /// In Manual mode the edits remain unsaved. SaveAs writes the state with those edits into a
        /// new file and leaves the original's bytes unchanged. The copy's history then has exactly
        /// two transactions.
        /// </summary>
        [Fact]
        public void SaveAsWritesTheStateWithTheUnsavedEditsIntoANewFileWithoutTheHistoryAndLeavesTheOriginal()
        {
            var original = SaveMachine();
            var before = File.ReadAllBytes(original);
            // Must come before Open, so that the editor opens in Manual mode.
            container.Get<Seldavio.IPersistenceModeSettings>().SaveSettings(PersistenceModeEnum.Manual);
            using (var content = Open("machine.seldavio", AccessTypeEnum.ReadWrite))
            {
                content.Document.Participants = "Unsaved edit";
                var source = content.Document.RiskItemCollections.First().Items.First().RiskSources.New();
                content.Document.RiskItemCollections.First().Items.First().RiskSources.Add(source);
                source.Measures.Add(source.Measures.New());
                source.Measures.Single().MeasureText = "Guard";
                // The editor handed back shows what a reopen of the new file shows
                using var saved = Provider.SaveAs(content, Answers(("saveAsFileName", Path.Combine(dir, "copy.seldavio"))), false).GetOrThrow();
                Assert.Equal(new[] { "Two-hand control", "Guard" }, saved.Document.RiskItemCollections.First().Items.First().RiskSources.Select(x => x.Measures.Single().MeasureText));
            }

            // The original is compared byte for byte with the bytes read before it was opened.
            Assert.Equal(before, File.ReadAllBytes(original));
            using var copy = Open("copy.seldavio", AccessTypeEnum.ReadOnly);
            Assert.Equal("Unsaved edit", copy.Document.Participants);
            var sources = copy.Document.RiskItemCollections.First().Items.First().RiskSources;
            Assert.Equal(new[] { "Two-hand control", "Guard" }, sources.Select(x => x.Measures.Single().MeasureText));
            // The copy carries the image data of the saved risk source as well.
            Assert.Equal(IMAGE, copy.ImmutableDataManager.TryGetReader(sources.First().Images.Single().DataId).Value.ToByteArray());
            // The state as one transaction, then the edits saved with it
            Assert.Equal(2, copy.DocumentHistory.GetLast(int.MaxValue).Count);
        }

        [Fact]
        public void MigrationFromMD2006To2023MapsTheAnswersByQuestionNumber()
        {
            // Changes are kept at once in this container, so the four answers are in the file when
            // the block disposes the content.
            using (var md2006 = New("md2006.seldavio", MD2006RiskItemsSchema.GetRiskItemsSchemaId("2021-02-04")))
            {
                Question(md2006, "MD 1.1.2.1 : 1.0").AnswerState = AnswerState.Yes;
                Question(md2006, "MD 1.1.2.2 : 1.0").AnswerState = AnswerState.Yes;
                Question(md2006, "MD 1.1.4.1 : 1.0").AnswerState = AnswerState.Yes;
                Question(md2006, "MD 1.1.4.2 : 1.0").AnswerState = AnswerState.No;
            }

            // As the menu's migration does: a new EU 2023 document, the old one opened for export
            var schema = container.Get<IRiskItemsSchemaManager>().GetCurrentSchema(EU2023SchemaProvider.ID).GetOrThrow();
            using var target = ((IDocumentService)Provider).New(schema.Id, Answers(("qid_pathForNewFile", Path.Combine(dir, "eu2023.seldavio"))), schema.InitialSchemaState).GetOrThrow();
            // Export access is the mode the migration reads its source in.
            using var source = Open("md2006.seldavio", AccessTypeEnum.Export);
            var translator = new Seldavio.Tests.Globalization.GlobalizationContainer().Get<Seldavio.Globalization.ITranslatorManager>().GetTranslator(Seldavio.Globalization.LanguageEnum.sv);
            // Migrate returns a deferred result, which is awaited like Flush.
            Assert.True(Wait(Seldavio.DeltaDoc.MigrateFromMD2006To2023.Migrate(translator, source, container.Get<IRiskItemTypeManager>(), target, new Seldavio.Toolbox.IOC.VeryTemporaryStartupFeedback())));

            // Same meaning: the answer; another meaning (MF1.1.2.2) and the merge MD1.1.4.1 + MD1.1.4.2 -> MF1.1.4.1: the old wording and answer as notes
            (AnswerState, int, string) Migrated(string id)
                => (Question(target, id).AnswerState, Question(target, id).PreAnswerNotes.Count, Question(target, id).PreAnswerNotes.LastOrDefault()?.Translate(translator));
            // Same meaning: the Yes carries over with no notes.
            Assert.Equal((AnswerState.Yes, 0, null), Migrated("EU2023:1.1.2.1"));
            // Other meaning: no answer, and two notes ending in the old answer, Ja.
            Assert.Equal((AnswerState.NoAnswerGiven, 2, "Tidigare svar: Ja"), Migrated("EU2023:1.1.2.2"));
            // Merged question: four notes, two from each source question, ending with the later
            // answer, Nej.
            Assert.Equal((AnswerState.NoAnswerGiven, 4, "Tidigare svar: Nej"), Migrated("EU2023:1.1.4.1"));
        }

        /// <summary>
        /// Searches every question of every collection; First throws when the id is absent.
        /// </summary>
        private static IQuestion Question(IEditorContent content, string id)
            => content.Document.RiskItemCollections.SelectMany(x => x.Items).SelectMany(x => x.Questions).First(x => x.Id == id);

        /// <summary>
        /// Reads a saved file from its bytes alone; bytes that are not a document give a failed
        /// result instead of an exception.
        /// </summary>
        [Fact]
        public void TheStandAloneReaderReadsASavedFileFromItsBytes()
        {
            var bytes = File.ReadAllBytes(SaveMachine());
            var result = new StandAloneDocumentReader().ReadDocument(bytes, "machine.seldavio").GetOrThrow();
            AssertMachine(result.Document, result.ImmutableDataReader);
            Assert.False(new StandAloneDocumentReader().ReadDocument(new byte[] { 1, 2, 3 }, "broken.seldavio"));
        }

        /// <summary>
        /// The template's values appear in the new file. A target path that already exists makes
        /// the call fail, and the file there keeps its bytes.
        /// </summary>
        [Fact]
        public void ANewDocumentIsMadeFromATemplateButNeverOverAnExistingFile()
        {
            var template = SaveMachine();
            using (var copy = ((IDocumentService)Provider).NewFromTemplate(template, Answers(("qid_pathForNewFile", Path.Combine(dir, "copy.seldavio")))).GetOrThrow())
                Assert.Equal("Press", copy.Document.MachineType);

            var existing = Path.Combine(dir, "existing.seldavio");
            File.WriteAllBytes(existing, IMAGE);
            Assert.False(((IDocumentService)Provider).NewFromTemplate(template, Answers(("qid_pathForNewFile", existing))));
            Assert.Equal(IMAGE, File.ReadAllBytes(existing));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnOlderFileIsMigratedInMemoryWhenReadAndInTheFileWhenOpenedForEditing(bool withDeclaration2A)
        {
            // Written at content version 0 (no migration steps known): the declarations 2A/2B and the measure's old property names
            var path = Path.Combine(dir, "old.seldavio");
            // The file is written at content version 0 by a factory that knows no migration steps.
            var file = new FileSystemDocumentFile(path);
            var old = new FileDataTransactionAdapterFactory(new C<IContentDataMigrationManager>(new ContentDataMigrationManager(EmptyList<IContentDataMigrationStep>.Value)));
            var adapter = ((IFileDataTransctionAdapterFactory)old).Create(file, DeltaDocumentConstants.FILE_TYPE_ID, EmptyList<FileMetaItem>.Value, AccessTypeEnum.ReadWrite).GetOrThrow();
            DataValue Value(object value, params string[] path) => new(DataId.Create(path), value.GetType(), value);
            // The header value for the r1# and m1# ids, which hold the item headers of risk source
            // r1 and of its measure m1.
            var header = CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(0));
            // Path of the measure: risk source r1 under item 1.1.2, and m1 in its Measures
            // collection.
            var measure = new[] { "risk", "EU2023", "EU2023", "1.1.2", "r1", "Measures", "m1" };
            adapter.DataTransactionAdapter.Append(new[]
            {
                Value("EU2023", "RiskItemsSchema", "ProviderId"), Value("1.0", "RiskItemsSchema", "Version"),
                Value(true, "GenerateDeclaration2B"),
                Value(header, "risk", "EU2023", "EU2023", "1.1.2", "r1#"), Value(header, measure.Take(6).Append("m1#").ToArray()),
                Value("Guard", measure.Append("DecidedMeasure").ToArray()), Value("Fence", measure.Append("CommentMeasure").ToArray()),
            }.Concat(withDeclaration2A ? new[] { Value(false, "GenerateDeclaration2A") } : new DataValue[0]).ToArray());
            adapter.Close();
            // Reads the raw ids with the factory that has no steps and with MigrateNeither, so it
            // shows what the file holds, not what a migrated read would show.
            IEnumerable<string> Stored()
            {
                var stored = ((IFileDataTransctionAdapterFactory)old).Open(file, AccessTypeEnum.ReadOnly, ContentMigrationMode.MigrateNeither, Answers()).GetOrThrow();
                stored.Close();
                return stored.InitialContent.Select(x => x.Id.Leaf);
            }

            // Holds whether or not GenerateDeclaration2A is stored: the declaration flag reads as
            // set, DecidedMeasure reads as MeasureText and CommentMeasure as OriginalMeasure.
            void AssertMigrated(IEditorContent content)
            {
                Assert.True(content.Document.GenerateDeclaration);
                var read = content.Document.RiskItemCollections.SelectMany(x => x.Items).Single(x => x.RiskSources.Count > 0).RiskSources.Single().Measures.Single();
                Assert.Equal("Guard", read.MeasureText);
                Assert.Equal("Fence", read.OriginalMeasure);
            }

            // A read-only open migrates in memory only, so the file still holds DecidedMeasure
            // afterwards.
            using (var readOnly = Open("old.seldavio", AccessTypeEnum.ReadOnly))
                AssertMigrated(readOnly);
            Assert.Contains("DecidedMeasure", Stored());

            // An open for editing writes the migration into the file: MeasureText replaces the old
            // name and GenerateDeclaration2B is gone.
            using (var edited = Open("old.seldavio", AccessTypeEnum.ReadWrite))
                AssertMigrated(edited);
            Assert.Contains("MeasureText", Stored());
            Assert.DoesNotContain("GenerateDeclaration2B", Stored());
        }

        /// <summary>
        /// Shorthand for an element with attributes, child elements or text.
        /// </summary>
        private static XElement E(string name, params object[] content) => new(name, content);

        /// <summary>
        /// Elements with empty text, for fields the document has but leaves blank.
        /// </summary>
        private static IEnumerable<XElement> Empty(params string[] names) => names.Select(x => new XElement(x, ""));

        /// <summary>A small SELDAVIO 3.4 document: the first MD1 item answered, with a risk source (a measure and an image), and a control report.</summary>
        private string WriteLegacyXml(string formatVersion)
        {
            // The same schema version that the file's meta names in questionsVersion.
            var schema = container.Get<IRiskItemsSchemaManager>().GetSchema(MD2006RiskItemsSchema.GetRiskItemsSchemaId("2021-02-04")).GetOrThrow();
            var first = schema.GetRiskSchemaOfType(DefaultRiskItemTypes.MD1).RiskItems[0];
            // The single AFS 2006:4 annex IA item has no number in the legal texts; the file needs one
            XElement Item(ISchemaRiskItem item, params object[] riskSources) => E("riskItem", new XAttribute("number", item.Number == "" ? "IA" : item.Number),
                E("questionAnswers", item.GetRealQuestions().Select((x, i) => E("questionAnswer", new XAttribute("questionId", x.Id), new XAttribute("answer", i == 0 ? "yes" : "")))),
                E("riskSources", riskSources));
            var riskItem = Item(first,
                E("riskSource", E("source", "Hydraulic ram"), E("cause", "Hand in the press"), E("damage", "Crushing"),
                    E("images", E("image", new XCData(Convert.ToBase64String(IMAGE)))),
                    E("measures", E("measure", E("type", "KS"), E("commentMeasure", "Fence"), E("decidedMeasure", "Two-hand control"), Empty("responsible", "decidedDate", "inspectionDate", "signature"))),
                    E("beforeA", "4"), E("beforeSe", "2"), E("beforeSu", "2"), E("beforeSf", "2"), E("afterA", "-1"), E("afterSe", "-1"), E("afterSu", "-1"), E("afterSf", "-1")));
            // Each check is yes except emergencyStop, which is no; the import test reads both
            // back.
            var controlChecks = new[] { "testFunction", "selectionOfOperatingMode", "emergencyStop", "interlockingMovableGuards", "sensitiveProtectiveDevices", "programmedSafety", "protectiveGuards", "disconnectionOfEnergySources", "documentation", "operatorTraining" };
            var references = new[] { "completeDrawing", "circuitDiagramElectrical", "circuitDiagramPneumatic", "circuitDiagramHydraulic", "technicalTestOrCalculation", "thirdPartyReport", "riskAnalysis", "standards", "directionsForUse", "noiseTest", "productSheet", "manufacturingSpecifications", "billOfMaterial", "processInstructions", "processReports", "mountingInstructions", "testingInstructions", "testReports", "controllingInstructions", "controlReports", "emcConstrBasicMaterial", "lvdConstrBasicMaterial", "pedConstrBasicMaterial", "atexConstrBasicMaterial", "extra", "riskAssessment", "responsible" };
            // Before 1.1.3 the work equipment items stood in one list; before 1.0.7 participants and history had other names
            var upgraded = formatVersion != "1.1.4";
            // Item(y) answers the first question of each item, so the first AFS B item's answer is
            // checked after import.
            var workEquipment = new[] { ("riskItemsWE_AFS_IA", DefaultRiskItemTypes.USE_OF_WE_AFS_IA), ("riskItemsWE_AFS_A", DefaultRiskItemTypes.USE_OF_WE_AFS_A), ("riskItemsWE_AFS_B", DefaultRiskItemTypes.USE_OF_WE_AFS_B) }
                .Select(x => (Name: x.Item1, Items: schema.GetRiskSchemaOfType(x.Item2).RiskItems.Select(y => Item(y)).ToArray())).ToArray();
            var xml = E("seldavioDocument", new XAttribute("formatVersion", formatVersion),
                E("machineType", "Press"),
                upgraded ? E("analyzedBy", "Anna") : E("participants", "Anna"), E(upgraded ? "dateRevision" : "history", "Rev A"),
                Empty("machineNo", "delimitations", "documentId", "issuer", "date", "revision", "otherInformation", "manufacturerName", "manufacturerTitle",
                    "manufacturerCompany", "manufacturerAddress1", "manufacturerTelephoneNo", "techdocResponsibleName", "techdocResponsibleAddress"),
                E("meta", E("isLocked", "false"), E("isProtected", "false"), E("questionsVersion", "2021-02-04")),
                E("consideredLifePhases", Empty("manufacturing", "transportAssemblyInstallation", "commissioning", "settingProgrammingTesting", "useAndOperation", "cleaning", "faultFinding", "maintenance", "decommissioning")),
                E("riskAssessmentOptions", E("machineryDirective", "true"), E("optionMD2", "true"), E("useOfWorkEquipmentLegalFramework", "Undefined"), E("useOfWorkEquipmentType", "Undefined"), E("machineryDirectiveOption", "NewMachinery"),
                    new[] { "optionMD3", "optionMD4", "optionMD5", "optionMD6", "optionWorkEquipmentAFS_IA", "optionWorkEquipmentAFS_A", "optionWorkEquipmentAFS_B", "optionWorkEquipmentDIR_Articles", "optionWorkEquipmentDIR_1", "optionWorkEquipmentDIR_2", "useOfWorkEquipment" }.Select(x => E(x, "false"))),
                E("declarationsAndReports", E("generateDeclaration2A", "true"), E("generateDeclaration2B", "false"), E("generateCESign", "true"), E("generateControlReport", "true")),
                E("partRequirements"), E("signatures"),
                E("documentReference", references.Select(x => E(x, Empty("type", "personInCharge", "signature", "enclosureOrFilingPlace", "designation", "toCustomer")))),
                E("riskAssessments", E("riskItemsMD1", riskItem), Empty("riskItemsMD2", "riskItemsMD3", "riskItemsMD4", "riskItemsMD5", "riskItemsMD6"),
                    upgraded ? E("riskItemsMinimalRequirements", workEquipment.SelectMany(x => x.Items)) : workEquipment.Select(x => E(x.Name, x.Items))),
                E("controlReport", controlChecks.Select(x => E(x, x == "emergencyStop" ? "no" : "yes")), controlChecks.Select(x => E(x + "Comment", "")),
                    E("controlledBy", "Inspector"), Empty("comments", "placeDate", "name")));
            var path = Path.Combine(dir, "machine.ced");
            xml.Save(path);
            return path;
        }

        /// <summary>
        /// Runs once on the current layout, 1.1.4, and once on the older 1.0.6 layout, which this
        /// helper writes for every other version.
        /// </summary>
        [Theory]
        [InlineData("1.1.4")]
        [InlineData("1.0.6")]
        public void ASeldavio34XmlDocumentIsImportedIntoANewFileKeepingTheOriginal(string formatVersion)
        {
            var source = WriteLegacyXml(formatVersion);
            var target = Path.Combine(dir, "imported.seldavio");
            // The import writes a new file at the answer's target path and returns its editor
            // content.
            using var content = Provider.Import(new FileSystemDocumentFile(source), false, Answers(("qid_targetFileForImport", target))).GetOrThrow();

            var doc = content.Document;
            // Both layouts must give the same participants and history, whichever element names
            // held them.
            Assert.Equal(("Press", "Anna", "Rev A"), (doc.MachineType, doc.Participants, doc.History));
            Assert.Equal("2021-02-04", doc.RiskItemsSchema.Version);
            Assert.Equal(AnswerState.Yes, doc.RiskItemCollections.Single(x => x.Type.ItemId == DefaultRiskItemTypes.USE_OF_WE_AFS_B.ItemId).Items[0].Questions.First(x => !x.IsHeader).AnswerState);
            Assert.True(doc.GenerateDeclaration);
            Assert.Equal(MachineryDirectiveType.NewMachinery, doc.MachineryDirectiveOption);
            var item = doc.RiskItemCollections.Single(x => x.Type.ItemId == DefaultRiskItemTypes.MD1.ItemId).Items[0];
            Assert.Equal(AnswerState.Yes, item.Questions.First(x => !x.IsHeader).AnswerState);
            var riskSource = item.RiskSources.Single();
            Assert.Equal(("Hydraulic ram", "Crushing", 4), (riskSource.Source, riskSource.Consequence, riskSource.BeforeAssessment.Severity));
            var measure = riskSource.Measures.Single();
            // Type KS becomes ConstructionSafeguard; decidedMeasure becomes MeasureText and
            // commentMeasure OriginalMeasure.
            Assert.Equal(("Two-hand control", "Fence", MeasureType.ConstructionSafeguard, true), (measure.MeasureText, measure.OriginalMeasure, measure.Type, measure.IsDecided));
            Assert.Equal(IMAGE, content.ImmutableDataManager.TryGetReader(riskSource.Images.Single().DataId).Value.ToByteArray());
            Assert.Equal((AnswerState.Yes, AnswerState.No, "Inspector"), (doc.ControlReport.TestFunction, doc.ControlReport.EmergencyStop, doc.ControlReport.ControlledBy));

            // The zipped original stays in the new file under the id its meta names
            using var stream = ((IDocumentFile)new FileSystemDocumentFile(target)).GetStream(AccessTypeEnum.ReadOnly, FileMode.Open, FileShare.ReadWrite);
            using var file = DeltaFileContainer.Open(stream, false).GetOrThrow();
            var original = new ImmutableDataId(file.Meta.CustomMetaData.Single(x => x.Key == "MigrationSourceDataId").Value);
            // The stored data is zipped; decompressed, it must equal the XML file byte for byte.
            Assert.Equal(File.ReadAllBytes(source), ZipUtil.Decompress(content.ImmutableDataManager.TryGetReader(original).Value.ToByteArray()));
        }
    }
}
