/*
 * Loads mandatory section numbers from an embedded resource and answers whether a number is
 * mandatory. The constructor reads the resource as ASCII, splits it on the environment newline,
 * trims each line and drops blank lines and lines starting with "//". Lookups go through a
 * comparer that ignores case and trailing full stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Document.Model
{
    public sealed class MandatorySectionsHelper
    {
        private readonly HashSet<string> mandatorySections;

        public MandatorySectionsHelper(string resourceName)
        {
            using Stream stream = typeof(MandatorySectionsHelper).Assembly.GetManifestResourceStream(resourceName);

            mandatorySections = Encoding.ASCII.GetString(BinaryUtil.ReadAllBytes(stream)).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .Where(x => !string.IsNullOrWhiteSpace(x) && !x.StartsWith("//"))
                .ToHashSet(new StringIgnoreFullStopComparer());
        }

        public bool IsMandatory(string number)
        {
            // A null, empty or whitespace number counts as mandatory; otherwise the set's comparer
            // decides, so "4.2." matches a stored "4.2".
            return string.IsNullOrWhiteSpace(number) || mandatorySections.Contains(number);
        }

        public Schema.SchemaPartType GetPartType(string number)
        {
            // The part type follows IsMandatory alone, so the same blank-number rule applies here.
            return IsMandatory(number) ? Schema.SchemaPartType.Mandatory : Schema.SchemaPartType.Optional;
        }

        private sealed class StringIgnoreFullStopComparer : EqualityComparerBase<string>
        {
            private static readonly IEqualityComparer<string> innerComparer = StringComparer.OrdinalIgnoreCase;

            /// <summary>
            /// Null becomes empty. Trimming is repeated after each removed stop, so " 3.1 . "
            /// becomes "3.1 .", then "3.1 ", then "3.1".
            /// </summary>
            private static string TrimFullStop(string value)
            {
                value = value?.Trim() ?? string.Empty;

                while (value.Length > 0 && value.EndsWith("."))
                {
                    value = value.Substring(0, value.Length - 1).Trim();
                }

                return value;
            }

            protected override bool AreNonNullEqual(string x, string y)
            {
                return innerComparer.Equals(TrimFullStop(x), TrimFullStop(y));
            }

            /// <summary>
            /// The hash uses the same trimmed value as equality, so strings that compare equal land
            /// in the same hash set bucket.
            /// </summary>
            protected override int GetNonNullHashCode(string obj)
            {
                return innerComparer.GetHashCode(TrimFullStop(obj));
            }
        }
    }
}
