/*
 * Value-type record holding the three integers S, F and P, compared by value.
 */
using System;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public record struct CategoryValues(Int32 S, Int32 F, Int32 P);
}
