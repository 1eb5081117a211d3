using Seldavio.Services.ApplicationLinking;
using Seldavio.Toolbox;

namespace Seldavio.Services.Searching;

/// <summary>
/// Has no members; SearchCommand implements it.
/// </summary>
public interface ISearchCommand
{
}

public enum SearchMatchType
{
    /// <summary>Every phrase must be found.</summary>
    All,
    /// <summary>One phrase is enough.</summary>
    Any
}

[Flags]
public enum SearchOptions
{
    None = 0,
    IgnoreCase = 1
}

public interface ISearch
{
    /// <summary>
    /// Takes the concrete SearchCommand rather than ISearchCommand.
    /// </summary>
    IReadOnlyList<ISearchResult> Search(SearchCommand command);
}

public interface ISearchableContent
{
    IEnumerable<ISearchData> GetSearchData();
}

public interface ISearchData
{
    string Phrase { get; }

    string GetContext();

    ApplicationLink GetTarget();
}

public interface ISearchResult
{
    string Context { get; }

    string HitText { get; }

    /// <summary>
    /// The parts of <see cref="HitText"/> that matched, in order; <c>To</c> is the index after the part.
    /// </summary>
    IReadOnlyList<Toolbox.Range> HitTextHighlights { get; }

    ApplicationLink Target { get; }
}
