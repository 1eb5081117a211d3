/*
 * Serves seven fixed lists from the legacy user data's local reader, each addressed by a ListId
 * that shares this provider's id. GetList compares the requested id with each known id through
 * IdComparer. On a match it turns that reader collection into ListRow entries with text and no
 * icon. Any other id gets an empty list. The reported ProviderId equals the first part of every
 * ListId here, so a lookup by provider id brings these ids back to this class.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;

namespace Seldavio;

[AutoRegister]
public sealed class LegacyLocalListProvider : IListProvider, IProvider
{
   /// <summary>
   /// Serves both as ProviderId and as the provider part of every ListId below, so the two uses
   /// change together.
   /// </summary>
   private const string ID = "legacyLocalLists";

   public static readonly ListId Zone = new ListId(ID, nameof(Zone));
   public static readonly ListId RiskSource = new ListId(ID, nameof(RiskSource));
   public static readonly ListId Cause = new ListId(ID, nameof(Cause));
   public static readonly ListId Damage = new ListId(ID, nameof(Damage));
   public static readonly ListId VerifiedDirectives = new ListId(ID, nameof(VerifiedDirectives));
   public static readonly ListId VerifiedHarmonizedStandards = new ListId(ID, nameof(VerifiedHarmonizedStandards));
   public static readonly ListId VerifiedNonharmonizedStandardsAndSpecifications = new ListId(ID, nameof(VerifiedNonharmonizedStandardsAndSpecifications));

   private readonly ILegacyUserDataContainer legacyUserData;
   private readonly IEqualityComparer<ListId> comparer = IdComparer<ListId>.Instance;

   string IProvider.ProviderId => ID;

   public LegacyLocalListProvider(ILegacyUserDataContainer legacyUserData)
   {
      this.legacyUserData = legacyUserData;
   }

   IReadOnlyList<ListRow> IListProvider.GetList(ListId listId)
   {
      // A local reader is obtained on every call rather than kept in a field.
      IUserDataReader userDataReader = legacyUserData.GetLocalReader();

      if (comparer.Equals(listId, RiskSource))
      {
         // Each entry becomes a row with a null icon. ToArray copies the rows, so the result is
         // fixed at the time of the call.
         return userDataReader.RiskSources.Select(x => new ListRow(x, null)).ToArray();
      }

      if (comparer.Equals(listId, Cause))
      {
         return userDataReader.Causes.Select(x => new ListRow(x, null)).ToArray();
      }
      
      if (comparer.Equals(listId, Damage))
      {
         return userDataReader.Damages.Select(x => new ListRow(x, null)).ToArray();
      }

      if (comparer.Equals(listId, Zone))
      {
         return userDataReader.Zones.Select(x => new ListRow(x, null)).ToArray();
      }
      
      if (comparer.Equals(listId, VerifiedDirectives))
      {
         return userDataReader.VerifiedDirectives.Select(x => new ListRow(x, null)).ToArray();
      }
      
      if (comparer.Equals(listId, VerifiedHarmonizedStandards))
      {
         return userDataReader.VerifiedHarmonizedStandards.Select(x => new ListRow(x, null)).ToArray();
      }
      
      if (comparer.Equals(listId, VerifiedNonharmonizedStandardsAndSpecifications))
      {
         return userDataReader.VerifiedNonharmonizedStandardsAndSpecifications.Select(x => new ListRow(x, null)).ToArray();
      }

      // Reached for ids of other providers and for unknown item ids of this one, for example a
      // ListId of this provider whose item id is "Other".
      return EmptyList<ListRow>.Value;
   }
}
