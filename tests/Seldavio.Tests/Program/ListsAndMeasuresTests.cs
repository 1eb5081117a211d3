/*
 * Checks three editor helpers in isolation: the list manager over the Swedish lists embedded in
 * the program's resources, the measures filter, and sorting measures by date. Small hand-written
 * measure and risk source types stand in for document objects, carrying only the values the filter
 * and sorter read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Measures.Editor;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Xunit;

namespace Seldavio.Tests.Program
{
    public class ListsAndMeasuresTests
    {
        // The Swedish user lists as the program ships them (Seldavio.Resources.data.SELDAVIO_lists.xml).
        private sealed class ShippedLists : ILegacyUserDataContainer, IUserDataReader
        {
            /// <summary>
            /// Holds the "sv" element under "lists". If either element is missing from the
            /// resource, the constructor throws on the null.
            /// </summary>
            private readonly XElement sv;

            public ShippedLists()
            {
                using var stream = typeof(ListManager).Assembly.GetManifestResourceStream("Seldavio.Resources.data.SELDAVIO_lists.xml");
                sv = XDocument.Load(stream).Root.Element("lists").Element("sv");
            }

            /// <summary>
            /// A list missing from the XML gives an empty array rather than null, so every list
            /// property below is safe to enumerate.
            /// </summary>
            private IReadOnlyList<string> Items(string list) => sv.Element(list)?.Elements("item").Select(x => x.Value).ToArray() ?? new string[0];
            public IReadOnlyList<string> RiskSources => Items("riskSources");
            public IReadOnlyList<string> Zones => Items("zones");
            public IReadOnlyList<string> Causes => Items("causes");
            public IReadOnlyList<string> Damages => Items("damages");
            public IReadOnlyList<string> VerifiedDirectives => Items("verifiedDirectives");
            public IReadOnlyList<string> VerifiedHarmonizedStandards => Items("verifiedHarmonizedStandards");
            public IReadOnlyList<string> VerifiedNonharmonizedStandardsAndSpecifications => Items("verifiedNonharmonizedStandardsAndSpecifications");
            /// <summary>
            /// No links are supplied, so only the plain text lists take part.
            /// </summary>
            public IReadOnlyList<UserDataLink> AllLinks => new UserDataLink[0];
            public Dictionary<string, ObservableCollection<UserDataLink>> RiskItemLinks => new();
            /// <summary>
            /// The list provider reads through the local reader, so returning this object is
            /// enough. The writer, import and export members throw, because nothing here writes.
            /// </summary>
            public IUserDataReader GetLocalReader() => this;
            public IUserDataWriter GetLocalWriter() => throw new NotSupportedException();
            public IUserDataReader ImportAndMakeActive(string filename) => throw new NotSupportedException();
            public IUserDataExporter GetExporter() => throw new NotSupportedException();
        }

        private sealed class Measure : IMeasure
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public int Index { get; set; }
            public string MeasureText { get; set; }
            public string OriginalMeasure { get; set; }
            /// <summary>
            /// Defaults to a non-comment type, so a Measure counts as a real measure unless Type is
            /// set to Comment.
            /// </summary>
            public MeasureType Type { get; set; } = MeasureType.ConstructionSafeguard;
            public bool IsDecided { get; set; }
            public string Notes { get; set; }
            public string Responsible { get; set; }
            public string Signature { get; set; }
            public string DecidedDate { get; set; }
            public string InspectionDate { get; set; }
            /// <summary>
            /// Empty collections let filter and sort code enumerate images without any being
            /// supplied.
            /// </summary>
            public IObservableCollection<IImageView> Images { get; } = new EmptyObservableCollection<IImageView>();
        }

        private sealed class RiskSource : IRiskSource
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public string Consequence { get; set; }
            /// <summary>
            /// Each risk source gets its own assessment objects, so no state is shared between
            /// instances.
            /// </summary>
            public IRiskAssessment BeforeAssessment { get; } = new RiskAssessment();
            public IRiskAssessment AfterAssessment { get; } = new RiskAssessment();
            public IObservableCollection<IMeasure> Measures { get; } = new EmptyObservableCollection<IMeasure>();
            public string Source { get; set; }
            public int Index { get; set; }
            public string Zone { get; set; }
            public string Cause { get; set; }
            public IObservableCollection<IImageView> Images { get; } = new EmptyObservableCollection<IImageView>();
            public AlertFlagEnum AlertFlagMask { get; set; }
        }

        [Fact]
        public void ListManagerGivesTheShippedListsByTheirProvider()
        {
            IListManager manager = new ListManager(new IListProvider[] { new LegacyLocalListProvider(new ShippedLists()) });

            Assert.Contains("Klämning", manager.GetList(LegacyLocalListProvider.RiskSource).Select(x => x.Text));
            Assert.Contains("2006/42/EG, Maskindirektivet", manager.GetList(LegacyLocalListProvider.VerifiedDirectives).Select(x => x.Text));
            // A ListId whose provider name no registered provider answers to gives an empty list,
            // not an error.
            Assert.Empty(manager.GetList(new ListId("otherProvider", "RiskSource")));
        }

        [Fact]
        public void ActiveFiltersSelectHazardsAndMeasuresAndLeaveCommentsOut()
        {
            IMeasuresFilterService filter = new MeasuresFilterService();
            var decided = new Measure { MeasureText = "Fast skydd", IsDecided = true, DecidedDate = "2024-03-01" };
            var early = new Measure { MeasureText = "Fast skydd", IsDecided = true, DecidedDate = "2023-12-31" };
            var open = new Measure { MeasureText = "Ljusridå", DecidedDate = "2024-03-01" };
            var comment = new Measure { Type = MeasureType.Comment, IsDecided = true, DecidedDate = "2024-03-01" };
            // With every non-comment filter inactive, even a comment measure matches.
            Assert.True(filter.AreAllNonCommentFiltersInActive());
            Assert.True(filter.MatchesMeasure(comment));

            // "Pressområde" below passes the lowercase "press" filter, so this contains-match
            // ignores case here.
            filter.ZoneFilter = new StringFilter(StringFilterType.Contains, "press", true);
            filter.IsDecidedFilter = new OnOffFilter(true);
            // Dates are given as year-month-day strings. 2024-03-01 is on or after 2024-01-01 and
            // passes; 2023-12-31 does not.
            filter.DecidedDateFilter = new DateFilter(DateFilterType.GreaterThanOrEqual, "2024-01-01", true);

            Assert.True(filter.MatchesHazard(new RiskSource { Zone = "Pressområde" }));
            Assert.False(filter.MatchesHazard(new RiskSource { Zone = "Lager" }));
            Assert.True(filter.MatchesMeasure(decided));
            Assert.False(filter.MatchesMeasure(early));
            // The open measure has a passing date but is not decided, so the decided filter alone
            // rejects it.
            Assert.False(filter.MatchesMeasure(open));
            // Once any non-comment filter is active, the comment no longer matches, though it is
            // decided and dated 2024-03-01.
            Assert.False(filter.MatchesMeasure(comment));
        }

        [Fact]
        public void MeasuresSortByTheirDateReadInTheChosenFormat()
        {
            var risk = new RiskSource();
            // Each item pairs a measure with the same risk source. Only DecidedDate differs
            // between the items.
            MeasureWithParent Item(string date) => new(new Measure { DecidedDate = date }, risk, null);
            var items = new[] { Item("01-03-2024"), Item("15012023"), Item("") };

            // Read day-month-year, "01-03-2024" is 1 March 2024 and "15012023" is 15 January 2023,
            // with or without separators. The empty date sorts first in ascending order.
            var ascending = MeasureSorting.SortMeasures(items, MeasureSortOrder.ImplementedDate, true, SortingDateFormat.DayMonthYear);
            Assert.Equal(new[] { "", "15012023", "01-03-2024" }, ascending.Select(x => x.measure.DecidedDate));

            var descending = MeasureSorting.SortMeasures(items, MeasureSortOrder.ImplementedDate, false, SortingDateFormat.DayMonthYear);
            // Descending puts the latest date, 1 March 2024, first.
            Assert.Equal("01-03-2024", descending[0].measure.DecidedDate);
        }
    }
}
