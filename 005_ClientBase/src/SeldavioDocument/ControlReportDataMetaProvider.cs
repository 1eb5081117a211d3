/*
 * Supplies display metadata and change descriptions for data ids of the form
 * ControlReport/<property>. Names and descriptions come from the property metadata resolver for
 * IControlReport and are cached per property name under a lock. A change to an AnswerState
 * property is described as either a first answer or a change of answer; any other change uses the
 * default helper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Seldavio.Data.Meta;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Document.Model.SeldavioDocument
{
    [AutoRegister]
    public sealed class ControlReportDataMetaProvider : DataMetaResolverProviderBase
    {
        IC<IPropertyMetadataResolverManager> propertyMetadataManager;
        IC<IDataValueFormatterManager> dataValueFormatterManager;

        /// <summary>
        /// Cache keyed only by the leaf name; this works because handled ids always have two
        /// segments and the first is fixed.
        /// </summary>
        readonly Dictionary<string, IDataMetadata> metaByProperty;

        public ControlReportDataMetaProvider(

            IC<IPropertyMetadataResolverManager> propertyMetadataManager,
            IC<IDataValueFormatterManager> dataValueFormatterManager)
        {
            this.propertyMetadataManager = propertyMetadataManager;
            this.dataValueFormatterManager = dataValueFormatterManager;
            metaByProperty = new Dictionary<string, IDataMetadata>();
        }

        public override int SortOrder => 9_000;

        /// <summary>
        /// Matches ids such as ControlReport/EmergencyStop; longer or shorter paths are left to
        /// other providers.
        /// </summary>
        protected override bool IsHandledData(DataId dataId) =>
            dataId.Path.Count == 2 && dataId.Path[0] == "ControlReport";

        protected override IDataDeltaMetadata ResolveDelta(DataId dataid, object previous, object next)
        {
            var meta = GetMetadata(dataid);

            var propertyName = dataid.Leaf;
            // A value that is not an AnswerState, such as null, is treated as the enum's default.
            if (answerProperties.Contains(propertyName))
            {
                var prev = previous is AnswerState a ? a : default;
                var next2 = next is AnswerState b ? b : default;
                // A previous value of default or NA is described as a first answer with an empty
                // old value; for example, changing NA to another state gives the "answered with"
                // text rather than a change from one answer to another.
                if (prev == default || prev == AnswerState.NA)
                {
                    return new DataDeltaMetadata(meta, TString.Empty, next2.GetName(),
                        @"""[ARG0]"" besvarades med ""[ARG1]""¤".ToTranslatable(meta.Name, next2.GetName()));
                }
                return new DataDeltaMetadata(meta, prev.GetName(), next2.GetName(),
                    @"Svaret ändrades från ""[ARG0]"" till ""[ARG1]"" på ""[ARG2]""¤".ToTranslatable(prev.GetName(), next2.GetName(), meta.Name));
            }
            else
            {
                return DataMetaResolverHelper.GetDefaultDeltaMeta(meta, previous, next, dataValueFormatterManager.Instance);
            }
        }

        /// <summary>
        /// Computed once per type, from the properties declared on IControlReport that are of type
        /// AnswerState.
        /// </summary>
        static readonly HashSet<string> answerProperties =
            typeof(IControlReport).GetProperties().Where(x => x.PropertyType == typeof(AnswerState))
            .Select(x => x.Name)
            .ToHashSet();

        private IDataMetadata GetMetadata(DataId dataid)
        {
            var propertyName = dataid.Leaf;

            // Dictionary is not safe for concurrent use, so both the lookup and the factory run
            // inside the lock.
            lock (metaByProperty)
            {
                return metaByProperty.GetOrAdd(propertyName, () =>
                {
                    #pragma warning disable CS0612 // Typen eller medlemmet är inaktuell
                    // Falls back to PropertyMetadata.GetFallback when the resolver has no entry
                    // for the property name.
                    var propertyMeta = propertyMetadataManager.Instance.ResolveMeta(typeof(IControlReport), propertyName).GetValueOrDefault(
                          PropertyMetadata.GetFallback(propertyName));
                    #pragma warning restore CS0612 // Typen eller medlemmet är inaktuell

                    return new DataMetadata(dataid,
                        propertyMeta.Name,
                        propertyMeta.Description);
                });
            }
        }

        /// <summary>
        /// Shares the same cache as ResolveDelta, so both return the same metadata object for a
        /// given property.
        /// </summary>
        protected override IDataMetadata ResolveMeta(DataId dataid) => GetMetadata(dataid);
    }
}
