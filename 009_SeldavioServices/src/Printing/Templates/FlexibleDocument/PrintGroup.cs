/*
 * Builds a level-1 group from content by passing it to PrintGroupLevel2.GetGroup with an empty
 * header and using that result as the only level-2 child.
 */
using System.Collections.Generic;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

public sealed record PrintGroupLevel1(PrintHeader Header, IReadOnlyList<PrintGroupLevel2> GroupLevel2)
{
    public static PrintGroupLevel1 GetGroup(PrintHeader header, PrintBlockContent content)
    {
        return GetGroup(header, content.ToSingleElementArray());
    }

    public static PrintGroupLevel1 GetGroup(PrintHeader header, IReadOnlyList<PrintBlockContent> content)
    {
        return new PrintGroupLevel1(header, PrintGroupLevel2.GetGroup(PrintHeader.Empty, content).ToSingleElementArray());
    }
}
