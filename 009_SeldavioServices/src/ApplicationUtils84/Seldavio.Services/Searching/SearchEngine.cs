using System.Diagnostics;
using Seldavio.Services.ApplicationLinking;

namespace Seldavio.Services.Searching;

/// <summary>
/// Runs a <see cref="SearchCommand"/> over searchable content, until the max result or max time is reached.
/// </summary>
public sealed class SearchEngine
{
    private readonly SearchCommand command;
    private readonly Stopwatch watch = Stopwatch.StartNew();
    private readonly List<ISearchResult> results = new();

    public SearchEngine(SearchCommand command)
    {
        this.command = command;
    }

    public IReadOnlyList<ISearchResult> Results => results;

    public bool IsCompleted =>
        (command.MaxResult.HasValue && results.Count >= command.MaxResult.Value) ||
        (command.MaxTime.HasValue && watch.Elapsed >= command.MaxTime.Value);

    public void Append(IEnumerable<ISearchableContent> contents)
    {
        if (command.IsNullOrEmpty())
        {
            return;
        }

        var comparison = command.Options.HasFlag(SearchOptions.IgnoreCase) ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
        foreach (var data in contents.SelectMany(x => x.GetSearchData()))
        {
            if (IsCompleted)
            {
                return;
            }

            var text = data.Phrase ?? string.Empty;
            var hits = new List<Toolbox.Range>();
            var found = 0;
            foreach (var phrase in command.Pharses)
            {
                var hitsBefore = hits.Count;
                for (var i = text.IndexOf(phrase, comparison); i >= 0; i = text.IndexOf(phrase, i + phrase.Length, comparison))
                {
                    hits.Add(new Toolbox.Range(i, i + phrase.Length));
                }
                found += hits.Count > hitsBefore ? 1 : 0;
            }

            if (found > 0 && (command.MatchType == SearchMatchType.Any || found == command.Pharses.Count))
            {
                results.Add(new SearchResult(data.GetContext(), text, Merge(hits), data.GetTarget()));
            }
        }
    }

    private static IReadOnlyList<Toolbox.Range> Merge(List<Toolbox.Range> hits)
    {
        var merged = new List<Toolbox.Range>();
        foreach (var hit in hits.OrderBy(x => x.From))
        {
            if (merged.Count > 0 && hit.From <= merged[merged.Count - 1].To)
            {
                var last = merged[merged.Count - 1];
                merged[merged.Count - 1] = new Toolbox.Range(last.From, Math.Max(last.To, hit.To));
            }
            else
            {
                merged.Add(hit);
            }
        }
        return merged;
    }

    private sealed record SearchResult(string Context, string HitText, IReadOnlyList<Toolbox.Range> HitTextHighlights, ApplicationLink Target) : ISearchResult;
}
