/*
 * Equality comparer for phrase keys. Before comparing or hashing, it replaces each two-character
 * backslash-n sequence with a real newline, so a key written with an escaped backslash-n equals
 * the same key containing a line break.
 */
using Seldavio.Toolbox.Objects;

namespace Seldavio.Globalization
{
    // Allow for treat "\n" as the same as "Line break"
    public sealed class PhraseKeyComparer : EqualityComparerBase<string>
    {
        public static readonly PhraseKeyComparer Instance = new PhraseKeyComparer();

        private PhraseKeyComparer() : base(null) { }

        protected override bool AreNonNullEqual(string x, string y)
        {
            return x.Replace("\\n", "\n").Equals(y.Replace("\\n", "\n"));
        }

        protected override int GetNonNullHashCode(string obj)
        {
            return obj.Replace("\\n", "\n").GetHashCode();
        }
    }
}
