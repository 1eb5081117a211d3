/*
 * Defines a string-based context menu id and a single shared comparer that matches ids by their Id
 * text alone. A null Id hashes like an empty string.
 */
using System;
using Seldavio.Toolbox.Objects;

namespace Seldavio;

public sealed record ContextMenuId(string Id);

public sealed class ContextMenuIdComparer: EqualityComparerBase<ContextMenuId>
{
   public static readonly ContextMenuIdComparer Instance = new ContextMenuIdComparer();

   private ContextMenuIdComparer() : base(null)
   {
   }
   
   protected override bool AreNonNullEqual(ContextMenuId x, ContextMenuId y) => x.Id == y.Id;

   protected override int GetNonNullHashCode(ContextMenuId obj) => (obj.Id ?? String.Empty).GetHashCode();
}
