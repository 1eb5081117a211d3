/*
 * Sends each list request to the provider found under the ListId's provider id in a Lazy
 * string-keyed dictionary. It returns an empty list when no provider matches.
 */
using System;
using System.Collections.Generic;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;

namespace Seldavio;

[AutoRegister]
public sealed class ListManager : IListManager
{
   private readonly Lazy<IReadOnlyDictionary<string, IListProvider>> providers;

   public ListManager(IReadOnlyList<IListProvider> providers)
   {
      this.providers = providers.ToLazyDictionary();
   }

   IReadOnlyList<ListRow> IListManager.GetList(ListId listId)
   {
      if (providers.Value.TryGetValue(listId.ProviderId, out IListProvider? provider))
      {
         return provider.GetList(listId);
      }

      return EmptyList<ListRow>.Value;
   }
}
