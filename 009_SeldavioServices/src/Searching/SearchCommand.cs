/*
 * Turns free text into search commands and compares them by content. Create splits on spaces,
 * drops blanks and repeats, and returns the shared Empty command when no phrase is left.
 * IsNullOrEmpty treats null or a command without phrases as empty, and the comparer checks every
 * field, with phrases in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Services.Searching
{
    /// <summary>
    /// Class for the search commands.
    /// </summary>
	public sealed record SearchCommand(
        IReadOnlyList<string> Pharses,
        SearchMatchType MatchType = SearchMatchType.All,
        int? MaxResult = 20,
        TimeSpan? MaxTime = null,
        SearchOptions Options = SearchOptions.IgnoreCase
        ) : ISearchCommand
    {
        public static readonly SearchCommand Empty = new SearchCommand(EmptyList<string>.Value);
        public static SearchCommand Create(string text)
        {
            // Splitting on single spaces leaves empty pieces between repeated spaces, which the
            // filter removes; Distinct keeps first occurrences, so "a  b a" gives ["a", "b"].
            var pharses = text
                    .Split(' ')
                    .Where(x => !String.IsNullOrWhiteSpace(x))
                    .Distinct()
                    .ToArray();
            if (pharses.Length == 0)
            {
                return Empty;
            }
            return new SearchCommand(pharses);
        }
	}

    /// <summary>
    /// Extension methods for SearchCommand
    /// </summary>
    public static class SearchCommandExtensions
    {
        public static bool IsNullOrEmpty(this SearchCommand command) => command == null || command.Pharses.IsNullOrEmpty();

    }

    /// <summary>
    /// A comparer class for SearchCommand
    /// </summary>
    public sealed class SearchCommandComparer : Toolbox.Objects.EqualityComparerBase<SearchCommand>
    {
        public static readonly SearchCommandComparer Instance = new SearchCommandComparer();

        private SearchCommandComparer() : base(null) { }

        protected override bool AreNonNullEqual(SearchCommand x, SearchCommand y)
        {
            // Phrases are compared element by element, because record equality would compare only
            // the list references.
            return x.MatchType == y.MatchType &&
                x.MaxTime == y.MaxTime &&
                x.Options == y.Options &&
                x.MaxResult == y.MaxResult &&
                x.Pharses.SequenceEqual(y.Pharses);
        }

        protected override int GetNonNullHashCode(SearchCommand obj)
        {
            // Any command without phrases hashes to 0.
            if (obj.IsNullOrEmpty())
                return 0;

            // Summing the phrase hashes ignores their order, and unchecked lets the total wrap on
            // overflow.
            return unchecked(obj.Pharses.Aggregate(0, (h, x) => unchecked(h + x.GetHashCode())) + 
                    obj.MaxTime.GetHashCode() + 
                    (int)obj.Options +
                    (obj.MaxResult ?? -1) +
                    (int)obj.MatchType);
        }
    }
}
