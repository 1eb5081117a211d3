/*
 * Identifies a list by its provider id and an item id within that provider.
 */
using Seldavio.Toolbox;

namespace Seldavio;
using Seldavio.Toolbox.IOC;

public sealed class ListId : CompoundIdBase
{
   public ListId(string providerId, string itemId) : base(providerId, itemId)
   {
   }
}
