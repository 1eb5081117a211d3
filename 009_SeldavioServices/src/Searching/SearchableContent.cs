/*
 * Wraps a given sequence of search data and returns that same stored reference through the
 * explicit interface method.
 */
using System.Collections.Generic;

namespace Seldavio.Services.Searching
{
    public sealed class SearchableContent : ISearchableContent
    {
        private IEnumerable<ISearchData> data;

        public SearchableContent(IEnumerable<ISearchData> data)
        {
            this.data = data;
        }

        IEnumerable<ISearchData> ISearchableContent.GetSearchData() => data;
    }
}
