using System;
using System.Linq;
using System.Reflection;
using Seldavio.Data.Meta;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.ReadModel;

namespace Seldavio.DeltaDoc
{
    #region DeltaDocRootPropertyMetaResolverProvider
    [AutoRegister]
    public sealed class DeltaDocRootPropertyMetaResolverProvider : RootPropertyMetaResolverProvider<ISeldavioDocument>
    {
        /// <summary>
        /// Lazy holder for the risk item type manager, used only to turn selected type ids into
        /// display names when a delta is formatted.
        /// </summary>
        private readonly IC<IRiskItemTypeManager> riskTypeManager;

        public DeltaDocRootPropertyMetaResolverProvider(IC<IDataValueFormatterManager> dataValueFormatterManager, IC<IPropertyMetadataResolverManager> metadataResolver, IC<IRiskItemTypeManager> riskTypeManager)
            : base(dataValueFormatterManager, metadataResolver)
        {
            this.riskTypeManager = riskTypeManager;
        }

        /// <summary>
        /// Overrides delta formatting for one property only: the JSON list of selected risk item
        /// types is compared as sets of ids instead of as raw strings; every other property goes to
        /// the base formatter.
        /// </summary>
        protected override ITryResult<IDataDeltaMetadata> FormatPropertyDelta(IDataMetadata dataMetadata, PropertyInfo property, Object previous, Object next)
        {
            if (property.Name == "SelectedRiskItemTypeIdsJson")
            {
                IRiskItemTypeManager rtm = riskTypeManager.Instance;
                // A null or non-string value is treated as an empty string, so a property that had
                // no selection yields an empty id set rather than failing.
                var wasSelected = SelectedRiskItemTypeHandler.GetSelectedTypeIds(previous as String ?? String.Empty);
                var areSelected = SelectedRiskItemTypeHandler.GetSelectedTypeIds(next as String ?? String.Empty);

                // Set difference in both directions. For example, was {A, B} and now {B, C} gives
                // added [C] and removed [A].
                RiskItemTypeId[] added = areSelected.Where(x => !wasSelected.Contains(x)).ToArray();
                RiskItemTypeId[] removed = wasSelected.Where(x => !areSelected.Contains(x)).ToArray();

                // Catches both mixed changes and no visible change (for example, only reordering),
                // and reports the full old and new name lists joined by ", " with unnamed types
                // dropped. Since exactly one of added and removed is non-empty in the branches
                // below, those branches cover every other case and this method always returns
                // inside this block.
                if (added.Length != 0 && removed.Length != 0 ||
                    added.Length == 0 && removed.Length == 0)
                {
                    return TryResult<IDataDeltaMetadata>.GetSuccess(
                        new DataDeltaMetadata(dataMetadata,
                            TString.Join(", ", wasSelected.Select(x => rtm.GetName(x).GetValueOrDefault(TString.Empty)).Where(x => !x.IsNullOrEmpty()).ToArray()),
                            TString.Join(", ", areSelected.Select(x => rtm.GetName(x).GetValueOrDefault(TString.Empty)).Where(x => !x.IsNullOrEmpty()).ToArray()),
                            Toolbox.WorkInProgress.FixLater.Get("Added and removed options".DontTranslate(), "not sure if this is ever a case"))); // This is not an ideal message or solution
                }
                else if (added.Length == 1)
                {
                    // When the type has no name an empty name is used here, unlike the multi-item
                    // branches, which filter empty names out.
                    TString name = rtm.GetName(added[0]).GetValueOrDefault(TString.Empty);
                    return TryResult<IDataDeltaMetadata>.GetSuccess(
                        new DataDeltaMetadata(dataMetadata,
                            TString.Empty,
                            name,
                            "Tillagt alternativ \"[ARG0]\"¤".ToTranslatable(name)));
                }
                else if (removed.Length == 1)
                {
                    TString name = rtm.GetName(removed[0]).GetValueOrDefault(TString.Empty);
                    return TryResult<IDataDeltaMetadata>.GetSuccess(
                        new DataDeltaMetadata(dataMetadata,
                            name,
                            TString.Empty,
                            "Borttaget alternativ \"[ARG0]\"¤".ToTranslatable(name)));
                }
                else if (added.Length > 1)
                {
                    // Names are joined with "\", \"" so that, inside the template's surrounding
                    // quotes, each name ends up quoted. For example, B and C become "B", "C".
                    TString names = TString.Join("\", \"", added.Select(x => rtm.GetName(x).GetValueOrDefault(TString.Empty)).Where(x => !x.IsNullOrEmpty()).ToArray());
                    return TryResult<IDataDeltaMetadata>.GetSuccess(
                        new DataDeltaMetadata(dataMetadata,
                            TString.Empty,
                            names,
                            "Tillagda alternativ: \"[ARG0]\"¤".ToTranslatable(names)));
                }
                else if (removed.Length > 1)
                {
                    TString names = TString.Join("\", \"", removed.Select(x => rtm.GetName(x).GetValueOrDefault(TString.Empty)).Where(x => !x.IsNullOrEmpty()).ToArray());
                    return TryResult<IDataDeltaMetadata>.GetSuccess(
                        new DataDeltaMetadata(dataMetadata,
                            names,
                            TString.Empty,
                            "Borttagna alternativ: \"[ARG0]\"¤".ToTranslatable(names)));
                }
            }
            // Reached only for properties other than the selected risk item types.
            return base.FormatPropertyDelta(dataMetadata, property, previous, next);
        }

        /// <summary>
        /// Higher than the 9000 used by DocumentInfoMetaResolverProvider.
        /// </summary>
        public override Int32 SortOrder => 10000;
    }
    #endregion DeltaDocRootPropertyMetaResolverProvider
}
