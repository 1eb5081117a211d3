/*
 * Collects content appended through a tree of sections into one flat list in call order, then
 * Build turns it into nested PrintGroupLevel1 to PrintGroupLevel6 groups. Each section keeps its
 * full path from the root, and every Append call stores that path with the content. Build merges
 * consecutive entries that share a path and notes how many leading sections each run shares with
 * the previous run. It then closes the deeper open groups whenever the path changes. The header of
 * group level k comes from the section at depth k, or PrintHeader.Empty when the path is shorter.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Collections = Seldavio.Toolbox.Collections;
using Objects = Seldavio.Toolbox.Objects;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

public class FlexiblePrintDocumentBuilder
{
    /// <summary>
    /// Shared by every section of this builder; entries stay in Append call order, which is the
    /// order Build emits content.
    /// </summary>
    private readonly List<Flat> result = new();

    private void Append(SectionBuilder target, PrintBlockContent content)
    {
        result.Add(new Flat(target.path, content));
    }

    /// <summary>
    /// Each call starts a new one-element path, and its header becomes the level-1 group header.
    /// </summary>
    public IPrintDocumentBuilderSection GetRootSection(PrintHeader header)
    {
        return new SectionBuilder(this, Collections.EmptyList<SectionBuilder>.Value, header);
    }

    public IReadOnlyList<PrintGroupLevel1> Build()
    {
        var comparer = new Objects.ArrayComparer<SectionBuilder>(Objects.InstanceComparer<SectionBuilder>.Instance);
        // Runs of consecutive entries with the same path; a path that recurs after another path
        // starts a new run instead of rejoining the earlier one.
        var pathAndList = new List<PathAndContent>();

        foreach (var item in result)
        {
            if (pathAndList.Count == 0 || !comparer.Equals(pathAndList.Last().Path, item.Path))
            {
                // Number of leading sections shared with the previous run's path, e.g. [A,B]
                // followed by [A,C] gives 1; it is 0 for the first run.
                var count = 0;
                if (pathAndList.Count > 0)
                {
                    for (var path = pathAndList.Last().Path; path.Count > count && item.Path.Count > count && Objects.InstanceComparer<SectionBuilder>.Instance.Equals(path[count], item.Path[count]); count++)
                    {
                    }
                }

                pathAndList.Add(new PathAndContent(item.Path, count, new List<PrintBlockContent> { item.Content }));
            }
            else
            {
                pathAndList.Last().Content.Add(item.Content);
            }
        }

        var groups = new List<PrintGroupLevel1>();
        var group2 = new List<PrintGroupLevel2>();
        var group3 = new List<PrintGroupLevel3>();
        var group4 = new List<PrintGroupLevel4>();
        var group5 = new List<PrintGroupLevel5>();
        var group6 = new List<PrintGroupLevel6>();

        // Each run becomes one level-6 group. Before it is added, the previous run's open groups
        // are closed from level 5 upward, down to the shared depth, using the previous run's
        // headers (offset -1). Example: runs [A,B]:{x,y} then [A,C]:{z} share 1, so levels 5 to 2
        // close under header B; the final forced flush closes C's groups and a level-1 group A
        // holding both.
        for (var i = 0; i < pathAndList.Count; i++)
        {
            var item = pathAndList[i];
            var isLastItem = (i == pathAndList.Count - 1);

            // Header at 0-based path position index of the run at i+offset; Skip and
            // FirstOrDefault give PrintHeader.Empty when the path is too short.
            PrintHeader getHeader(int index, int offset) => pathAndList[i + offset].Path.Skip(index).FirstOrDefault()?.header ?? PrintHeader.Empty;

            void flush(bool force, int offset)
            {
                if (force || item.SameAsPreviousLevel < 5)
                {
                    group5.Add(new PrintGroupLevel5(getHeader(4, offset), group6.ToArray()));
                    group6.Clear();
                }

                if (force || item.SameAsPreviousLevel < 4)
                {
                    group4.Add(new PrintGroupLevel4(getHeader(3, offset), group5.ToArray()));
                    group5.Clear();
                }

                if (force || item.SameAsPreviousLevel < 3)
                {
                    group3.Add(new PrintGroupLevel3(getHeader(2, offset), group4.ToArray()));
                    group4.Clear();
                }

                if (force || item.SameAsPreviousLevel < 2)
                {
                    group2.Add(new PrintGroupLevel2(getHeader(1, offset), group3.ToArray()));
                    group3.Clear();
                }

                if (force || item.SameAsPreviousLevel < 1)
                {
                    groups.Add(new PrintGroupLevel1(getHeader(0, offset), group2.ToArray()));
                    group2.Clear();
                }
            }

            // False only for the first run, when nothing is open yet.
            if (group6.Count > 0)
            {
                flush(force: false, offset: -1);
            }

            group6.Add(new PrintGroupLevel6(getHeader(5, offset: 0), item.Content.ToArray()));

            if (isLastItem)
            {
                // Forces every level closed for the last run; with no runs the loop never executes
                // and an empty list is returned.
                flush(force: true, offset: 0);
            }
        }

        return groups;
    }

    private sealed record Flat(IReadOnlyList<SectionBuilder> Path, PrintBlockContent Content);

    private sealed record PathAndContent(IReadOnlyList<SectionBuilder> Path, int SameAsPreviousLevel, List<PrintBlockContent> Content);

    private sealed class SectionBuilder : IPrintDocumentBuilderSection
    {
        private readonly FlexiblePrintDocumentBuilder builder;
        private readonly IReadOnlyList<SectionBuilder> parents;
        internal readonly IReadOnlyList<SectionBuilder> path;
        internal readonly PrintHeader header;

        public SectionBuilder(FlexiblePrintDocumentBuilder builder, IReadOnlyList<SectionBuilder> parents, PrintHeader header)
        {
            this.builder = builder;
            this.parents = parents;
            this.header = header;
            this.path = parents.Append(this).EnsureList();
        }

        /// <summary>
        /// Each Append returns this section so calls can be chained; the content type says which
        /// payload argument is set.
        /// </summary>
        IPrintDocumentBuilderSection IPrintDocumentBuilderSection.Append(PrintParagraph paragraph)
        {
            builder.Append(this, new PrintBlockContent(PrintContentType.Paragraph, paragraph: paragraph, table: null, images: null, space: null));
            return this;
        }

        IPrintDocumentBuilderSection IPrintDocumentBuilderSection.Append(PrintTable table)
        {
            builder.Append(this, new PrintBlockContent(PrintContentType.Table, paragraph: null, table: table, images: null, space: null));
            return this;
        }

        IPrintDocumentBuilderSection IPrintDocumentBuilderSection.Append(PrintImageBlock block)
        {
            builder.Append(this, new PrintBlockContent(PrintContentType.ImageContainer, paragraph: null, table: null, images: block, space: null));
            return this;
        }

        IPrintDocumentBuilderSection IPrintDocumentBuilderSection.AppendPageBreak()
        {
            builder.Append(this, new PrintBlockContent(PrintContentType.PageBreak, paragraph: null, table: null, images: null, space: null));
            return this;
        }

        IPrintDocumentBuilderSection IPrintDocumentBuilderSection.Append(PrintEmptySpace space)
        {
            builder.Append(this, new PrintBlockContent(PrintContentType.EmptySpace, paragraph: null, table: null, images: null, space: space));
            return this;
        }

        IPrintDocumentBuilderSection IPrintDocumentBuilderSection.GetSection(PrintHeader header)
        {
            // The child's parents are this section's whole path, so its path is one deeper; a
            // section with no content of its own appears only as a header of its descendants'
            // groups.
            return new SectionBuilder(this.builder, path, header);
        }
    }
}
