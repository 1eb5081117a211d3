using Seldavio.Services.ApplicationLinking;

namespace Seldavio.Services.Searching
{
    /// <summary>
    /// Class for data on which to search.
    /// </summary>
	public sealed record SearchData(string Context, string Phrase, ApplicationLink Target);
}
