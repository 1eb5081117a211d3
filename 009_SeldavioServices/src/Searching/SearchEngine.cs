using System.Diagnostics;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Toolbox;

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
                results.Add(new SearchResult(data.GetContext(), text, hits.OrderAndRemoveOverlap(), data.GetTarget()));
            }
        }
    }

    private sealed record SearchResult(string Context, string HitText, IReadOnlyList<Toolbox.Range> HitTextHighlights, ApplicationLink Target) : ISearchResult;
}
