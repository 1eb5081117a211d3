/*
 * Checks shared services one at a time. The flexible document builder and header compaction are
 * checked on plain values. The path and queue services work on the user's real folders. Metadata
 * resolution turns a changed value into readable text. The search engine matches and highlights
 * phrases, and mail creation is checked to fail. Each fact builds its own service objects; nothing
 * is shared between facts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Data.Meta;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Services.FileSystem;
using Seldavio.Services.Meta;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Services.Searching;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using Xunit;

namespace Seldavio.Tests.Services
{
    public class ServicesTests
    {
        /// <summary>
        /// Flattens groups from level 3 down to level 6 and collects their content in order, so one
        /// level-2 group's content can be checked as a flat array.
        /// </summary>
        private static PrintBlockContent[] Contents(PrintGroupLevel2 group) =>
            group.GroupLevel3.SelectMany(x => x.GroupLevel4).SelectMany(x => x.GroupLevel5).SelectMany(x => x.GroupLevel6).SelectMany(x => x.Content).ToArray();

        [Fact]
        public void Builder_puts_sections_and_their_content_into_print_groups()
        {
            var builder = new FlexiblePrintDocumentBuilder();
            var root = builder.GetRootSection(new PrintHeader("Riskkällor"));
            root.Append(new PrintParagraph("Inledning"));
            root.GetSection(new PrintHeader("Zon 1"))
                .Append(new PrintTable(new[] { new PrintColumn(1) }, new[] { new PrintTableCell(0, 0, new PrintParagraph("Klämrisk")) }))
                .Append(new PrintImageBlock(new[] { new PrintImage("bild", 30) }));
            builder.GetRootSection(new PrintHeader("Bilaga")).AppendPageBreak();

            // Each root section becomes a top-level group, in the order it was created.
            var groups = builder.Build();

            Assert.Equal(new[] { "Riskkällor", "Bilaga" }, groups.Select(x => x.Header.Text));
            // Content appended straight to a root section lands in a level-2 group with an empty
            // header, before the groups of its subsections.
            Assert.Equal(new[] { "", "Zon 1" }, groups[0].GroupLevel2.Select(x => x.Header.Text));
            Assert.Equal("Inledning", Contents(groups[0].GroupLevel2[0]).Single().Paragraph.Text);
            // The table and image block keep their append order inside the "Zon 1" group.
            Assert.Equal("Table ImageContainer", string.Join(" ", Contents(groups[0].GroupLevel2[1]).Select(x => x.ContentType)));
            Assert.Equal(PrintContentType.PageBreak, Contents(groups[1].GroupLevel2.Single()).Single().ContentType);
        }

        [Fact]
        public void Compact_keeps_a_header_that_spans_columns_and_closes_skipped_rows_and_columns()
        {
            var spanning = new[] { new PrintPageHeaderFooterContent("Dok. id.", "D-1", 0, 0, 2, 40), new PrintPageHeaderFooterContent("Datum", "2026", 0, 2, 1, 20) };
            // Contents with no gaps come back unchanged, including one whose span of two covers
            // columns 0 and 1 so that the next starts at column 2.
            Assert.Equal(spanning, spanning.Compact());

            var gaps = new[] { new PrintPageHeaderFooterContent("A", "a", 0, 0, 1, 20), new PrintPageHeaderFooterContent("B", "b", 2, 2, 1, 20) }.Compact();
            // Row 2, column 2 follows (0,0) with row 1 and column 1 empty, so compaction moves it
            // to (1,1).
            Assert.Equal(new[] { (0, 0), (1, 1) }, gaps.Select(x => (x.Row, x.Col)));
        }

        [Fact]
        public void PathService_resolves_every_directory_type_under_its_root()
        {
            IPathService paths = new PathService();
            // Each directory type must resolve under local, roaming or common application data.
            var roots = new[] { Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.CommonApplicationData }.Select(Environment.GetFolderPath).ToArray();

            var folders = EnumUtil.GetValues<DirectoryType>().Select(paths.GetDirectoryName).ToArray();

            // Each folder must also exist once resolved, and no two types may share a folder.
            Assert.All(folders, x => Assert.True(roots.Any(x.StartsWith) && Directory.Exists(x), x));
            Assert.Equal(folders.Length, folders.Distinct().Count());
        }

        [Fact]
        public void QueueService_dumps_a_queue_to_disk_and_gives_queues_by_access()
        {
            IPathService paths = new PathService();
            IQueueService queues = new QueueService(paths);
            IDocumentFile document = new FileSystemDocumentFile(Path.Combine(Path.GetTempPath(), "maskin.seldavio"));
            var queue = new InMemoryQueue<string>();
            queue.Enqueue("första");
            queue.Enqueue("andra");
            // The dumps go to the user's own folder: only the ones made here are read, then removed
            var dumps = FileSystemUtil.BuildFolderPath(paths.GetDirectoryName(DirectoryType.RoamingAppData), "Uncommittable queue");
            // Files already there are remembered so that only the ones this dump creates are read
            // and deleted.
            var before = Directory.GetFiles(dumps);

            queues.DumpQueueToDisk(queue, document);

            // Dump file names begin with the document file name and an underscore. The ".data" one
            // holds the serialized items.
            var made = Directory.GetFiles(dumps, "maskin.seldavio_*").Except(before).ToArray();
            var dumped = File.ReadAllBytes(made.Single(x => x.EndsWith(".data"))).FromBytes<IReadOnlyList<string>>();
            Array.ForEach(made, File.Delete);
            Assert.Equal(new[] { "första", "andra" }, dumped);
            // Dumping drains the queue: its two items are in the file and none are left.
            Assert.Equal(0, queue.Count);
            // Read-only access gets a queue that does nothing. Read-write access gets an in-memory
            // queue when multiple instances are allowed, otherwise a buffer queue.
            Assert.IsType<NopQueue<string>>(queues.GetQueue<string>(AccessTypeEnum.ReadOnly, document, TimeSpan.Zero));
            var writable = queues.GetQueue<string>(AccessTypeEnum.ReadWrite, document, TimeSpan.Zero);
            Assert.IsType(RuntimeConfigurationManager.Instance.AllowMultipleInstances() ? typeof(InMemoryQueue<string>) : typeof(BufferQueue<string>), writable);
            (writable as IDisposable)?.Dispose();
        }

        public enum Answer { No, Yes }

        public sealed class Machine
        {
            /// <summary>
            /// The expected texts below show this name, and the Ja and Nej names, without their
            /// trailing ¤.
            /// </summary>
            [PropertyName("Maskintyp¤")] public string Type { get; set; }
            [PropertyName("Svar¤")] public Answer Answer { get; set; }
        }

        private sealed class MachineMeta(IC<IDataValueFormatterManager> f, IC<IPropertyMetadataResolverManager> m) : RootPropertyMetaResolverProvider<Machine>(f, m)
        {
            public override int SortOrder => 0;
        }

        private sealed class AnswerFormatter : EnumDataValueFormatterProviderBase<Answer>
        {
            /// <summary>
            /// Yes gives "Ja¤", and every other value gives "Nej¤".
            /// </summary>
            protected override TString GetName(Answer value) => (value == Answer.Yes ? "Ja¤" : "Nej¤").ToTranslatable();
        }

        [Fact]
        public void DataMetaResolverManager_gives_the_text_of_a_changed_value()
        {
            var formatter = new C<IDataValueFormatterManager>(new DataValueFormatterManager(new IDataValueFormatterProvider[] { new AnswerFormatter() }));
            var metadata = new C<IPropertyMetadataResolverManager>(new PropertyMetadataResolverManager(new IPropertyMetadataResolverProvider[] { new FallbackPropertyMetadataResolverProvider(), new PropertyMetadataFromAttributeResolver() }));
            // The same formatter manager is given to the Machine resolver and to the manager
            // itself.
            IDataMetaResolverManager manager = new DataMetaResolverManager(new IDataMetaResolverProvider[] { new MachineMeta(formatter, metadata) }, formatter);

            // A string property's change is shown as its display name with the old and new values
            // in quotes.
            Assert.Equal("Maskintyp ändringar från \"A1\" till \"B2\"", manager.ResolveDelta(DataId.Create("Type"), "A1", "B2").Transition.ToString());
            // An enum value is shown through AnswerFormatter, so No and Yes become "Nej" and "Ja".
            Assert.Equal("Svar ändringar från \"Nej\" till \"Ja\"", manager.ResolveDelta(DataId.Create("Answer"), Answer.No, Answer.Yes).Transition.ToString());
            // An id no resolver knows keeps its own name. Null becomes an empty string, and a byte
            // array is shown by its length, here 3 bytes.
            Assert.Equal("Okänd ändringar från \"\" till \"Data (3 bytes)\"", manager.ResolveDelta(DataId.Create("Okänd"), null, new byte[3]).Transition.ToString());
        }

        private sealed record Hit(string Phrase, string Context) : ISearchData
        {
            public string GetContext() => Context;

            /// <summary>
            /// Every hit links to the same empty target; only the context is checked.
            /// </summary>
            public ApplicationLink GetTarget() => new ApplicationLink("test", new byte[0], TString.Empty);
        }

        [Fact]
        public void SearchEngine_matches_all_or_any_phrase_and_marks_the_hits()
        {
            var content = new SearchableContent(new ISearchData[] { new Hit("Klämrisk vid valsar", "1.1"), new Hit("Buller", "1.2"), new Hit("Risk för klämning", "1.3") });

            // Both phrases must match. The double space between them does not add an empty phrase,
            // since "Buller" is not matched.
            var all = new SearchEngine(SearchCommand.Create("kläm  risk"));
            all.Append(new[] { content });
            var any = new SearchEngine(new SearchCommand(new[] { "buller", "valsar" }, SearchMatchType.Any, MaxResult: 1));
            any.Append(new[] { content });

            Assert.Equal(new[] { "1.1", "1.3" }, all.Results.Select(x => x.Context));
            // In "Klämrisk", "kläm" covers 0 to 4 and "risk" covers 4 to 8. The adjacent
            // highlights come back as one, 0 to 8, with To exclusive.
            Assert.Equal(new[] { (0, 8) }, all.Results[0].HitTextHighlights.Select(x => (x.From, x.To)));
            // In "Risk för klämning", "Risk" covers 0 to 4 and "kläm" covers 9 to 13, matched
            // regardless of case.
            Assert.Equal(new[] { (0, 4), (9, 13) }, all.Results[1].HitTextHighlights.Select(x => (x.From, x.To)));
            // Either phrase matches, but MaxResult 1 stops after the first hit, "valsar" in 1.1,
            // so "Buller" in 1.2 is not added.
            Assert.Equal(new[] { "1.1" }, any.Results.Select(x => x.Context));
            // Reaching the result limit marks the search as completed.
            Assert.True(any.IsCompleted);
        }

        [Fact]
        public void Support_mail_without_Outlook_fails_when_Outlook_is_created()
        {
            // Creating the support mail tries to create Outlook, and without it any exception type
            // is accepted.
            Assert.ThrowsAny<Exception>(() => Seldavio.Services.Email.EmailService.CreateSupportMail("4711", "Verkstad AB", "fel"));
        }
    }
}
