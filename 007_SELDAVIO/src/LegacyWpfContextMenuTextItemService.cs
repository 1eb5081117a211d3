/*
 * Maps each of seven context menu ids to a factory that builds plain text menu items from one
 * legacy local list. The factories are created on the first GetContextMenuSource call and indexed
 * by menu id through ContextMenuIdComparer. The returned source asks its factory for elements
 * every time the menu loads. A factory reads its lists through the list manager, keeps the first
 * row for each text, and marks every item as neither common nor a separator. An id with no factory
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio;

/// <summary>
/// A text entry for a context menu: IsCommon adds a marker icon in the text menu service, and
/// IsSeparator makes the base service add a separator instead of a clickable item.
/// </summary>
public sealed record ContextMenuTextElement(
   string Text,
   bool IsCommon,
   bool IsSeparator
) : IWpfContextMenuItem;

[AutoRegister]
public sealed class LegacyWpfContextMenuTextItemService : ILegacyWpfContextMenuTextItemService
{
   /// <summary>
   /// Each id's text is its own field name, and lookup compares only that text, so a new
   /// ContextMenuId with the same string finds the same factory.
   /// </summary>
   public static readonly ContextMenuId ZoneMenu = new ContextMenuId(nameof(ZoneMenu));
   public static readonly ContextMenuId RiskSourceMenu = new ContextMenuId(nameof(RiskSourceMenu));
   public static readonly ContextMenuId CauseMenu = new ContextMenuId(nameof(CauseMenu));
   public static readonly ContextMenuId DamageMenu = new ContextMenuId(nameof(DamageMenu));
   public static readonly ContextMenuId VerifiedDirectivesMenu = new ContextMenuId(nameof(VerifiedDirectivesMenu));
   public static readonly ContextMenuId VerifiedHarmonizedStandardsMenu = new ContextMenuId(nameof(VerifiedHarmonizedStandardsMenu));
   public static readonly ContextMenuId VerifiedNonharmonizedStandardsAndSpecificationsMenu = new ContextMenuId(nameof(VerifiedNonharmonizedStandardsAndSpecificationsMenu));

   /// <summary>
   /// The Lazy keeps listManager.Instance untouched until the first lookup.
   /// </summary>
   private readonly Lazy<IReadOnlyDictionary<ContextMenuId, IElementFactory>> elementFactoryByMenuid;

   public LegacyWpfContextMenuTextItemService(IC<IListManager> listManager)
   {
      elementFactoryByMenuid = new Lazy<IReadOnlyDictionary<ContextMenuId, IElementFactory>>(() =>
      {
         IReadOnlyList<IElementFactory> allFactories =
         [
            new ZoneMenuFactory(listManager.Instance),
            new RiskSourceMenuFactory(listManager.Instance),
            new CauseMenuFactory(listManager.Instance),
            new DamageMenuFactory(listManager.Instance),
            new VerifiedNonharmonizedStandardsAndSpecificationsFactory(listManager.Instance),
            new VerifiedHarmonizedStandardsMenuFactory(listManager.Instance),
            new VerifiedDiretivesMenuFactory(listManager.Instance),
         ];

         // ToDictionary throws if two factories report the same MenuId. With Lazy's default mode
         // that exception is cached and thrown again on later lookups.
         return allFactories.ToDictionary(x => x.MenuId, x => x, ContextMenuIdComparer.Instance);
      });
   }

   IWpfContextMenuSource<ContextMenuTextElement> ILegacyWpfContextMenuTextItemService.GetContextMenuSource(ContextMenuId id)
   {
      if (elementFactoryByMenuid.Value.TryGetValue(id, out IElementFactory? factory))
      {
         return new Source(factory);
      }

      // The message uses the record's generated ToString, for example "Unknown context menu id
      // ContextMenuId { Id = Foo }".
      throw new Exception("Unknown context menu id " + id);
   }

   private sealed class Source : IWpfContextMenuSource<ContextMenuTextElement>
   {
      private IElementFactory factory;

      public Source(IElementFactory factory)
      {
         this.factory = factory;
      }

      /// <summary>
      /// Every load goes to the factory, so items are rebuilt from the lists each time instead of
      /// being cached.
      /// </summary>
      IReadOnlyList<ContextMenuTextElement> IWpfContextMenuSource<ContextMenuTextElement>.GetMenuItems() => factory.GetElements();
   }

   private sealed class VerifiedNonharmonizedStandardsAndSpecificationsFactory : MenuFactoryBase
   {
      public VerifiedNonharmonizedStandardsAndSpecificationsFactory(IListManager listManager) : base(listManager)
      {
      }

      public override ContextMenuId MenuId => VerifiedNonharmonizedStandardsAndSpecificationsMenu;
      protected override IReadOnlyList<ListId> GetPrivateListIds() => LegacyLocalListProvider.VerifiedNonharmonizedStandardsAndSpecifications.ToSingleElementArray();
   }

   private sealed class VerifiedHarmonizedStandardsMenuFactory : MenuFactoryBase
   {
      public VerifiedHarmonizedStandardsMenuFactory(IListManager listManager) : base(listManager)
      {
      }

      public override ContextMenuId MenuId => VerifiedHarmonizedStandardsMenu;
      protected override IReadOnlyList<ListId> GetPrivateListIds() => LegacyLocalListProvider.VerifiedHarmonizedStandards.ToSingleElementArray();
   }

   private sealed class VerifiedDiretivesMenuFactory : MenuFactoryBase
   {
      public VerifiedDiretivesMenuFactory(IListManager listManager) : base(listManager)
      {
      }

      public override ContextMenuId MenuId => VerifiedDirectivesMenu;
      protected override IReadOnlyList<ListId> GetPrivateListIds() => LegacyLocalListProvider.VerifiedDirectives.ToSingleElementArray();
   }

   private sealed class ZoneMenuFactory : MenuFactoryBase
   {
      public ZoneMenuFactory(IListManager listManager) : base(listManager)
      {
      }

      public override ContextMenuId MenuId => ZoneMenu;
      protected override IReadOnlyList<ListId> GetPrivateListIds() => LegacyLocalListProvider.Zone.ToSingleElementArray();
   }

   private sealed class RiskSourceMenuFactory : MenuFactoryBase
   {
      public RiskSourceMenuFactory(IListManager listManager) : base(listManager)
      {
      }

      public override ContextMenuId MenuId => RiskSourceMenu;
      protected override IReadOnlyList<ListId> GetPrivateListIds() => LegacyLocalListProvider.RiskSource.ToSingleElementArray();
   }

   private sealed class CauseMenuFactory : MenuFactoryBase
   {
      public CauseMenuFactory(IListManager listManager) : base(listManager)
      {
      }

      public override ContextMenuId MenuId => CauseMenu;

      /// <summary>
      /// An array literal gives the same one-id list that ToSingleElementArray gives in the other
      /// factories.
      /// </summary>
      protected override IReadOnlyList<ListId> GetPrivateListIds() => new[]
      {
         LegacyLocalListProvider.Cause
      };
   }

   private sealed class DamageMenuFactory : MenuFactoryBase
   {
      public DamageMenuFactory(IListManager listManager) : base(listManager)
      {
      }

      public override ContextMenuId MenuId => DamageMenu;
      protected override IReadOnlyList<ListId> GetPrivateListIds() => LegacyLocalListProvider.Damage.ToSingleElementArray();
   }

   private interface IElementFactory
   {
      ContextMenuId MenuId { get; }

      IReadOnlyList<ContextMenuTextElement> GetElements();
   }

   /// <summary>
   /// Subclasses supply only a menu id and their list ids; this base turns those lists into
   /// deduplicated text elements.
   /// </summary>
   private abstract class MenuFactoryBase : IElementFactory
   {
      private IListManager listManager;
      public abstract ContextMenuId MenuId { get; }
      protected abstract IReadOnlyList<ListId> GetPrivateListIds();

      protected MenuFactoryBase(IListManager listManager)
      {
         this.listManager = listManager;
      }

      private IReadOnlyList<ContextMenuTextElement> GetFromListIds(HashSet<string> uniqueTexts, IReadOnlyList<ListId> listIds)
      {
         List<ContextMenuTextElement> rows = new List<ContextMenuTextElement>();

         // Rows from all of the factory's lists are flattened in order. When there are several
         // lists, a text in a later list that matches an earlier one is dropped.
         foreach (ListRow row in GetPrivateListIds().SelectMany(x => listManager.GetList(x)))
         {
            // Add returns false for a text already seen, so rows "A", "B", "A" give items "A",
            // "B". The default string comparison is ordinal and case-sensitive.
            if (uniqueTexts.Add(row.Text))
            {
               rows.Add(new ContextMenuTextElement(row.Text, IsCommon: false, IsSeparator: false));
            }
         }

         return rows;
      }

      IReadOnlyList<ContextMenuTextElement> IElementFactory.GetElements()
      {
         // A new set on every call, so duplicates are removed within one menu load only.
         HashSet<string> uniqueTexts = new HashSet<string>();
         return GetFromListIds(uniqueTexts, GetPrivateListIds());
      }
   }
}
