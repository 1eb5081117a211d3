/*
 * Offers the legal framework choices for work equipment use and turns both work equipment enums
 * into display names. Options reads the configured override date, or the current time if there is
 * none, to decide which frameworks are listed. The two auto-registered formatter providers
 * delegate to the GetName extensions, which read fixed tables and return an empty text for values
 * they lack.
 */
using System;
using System.Collections.Generic;
using Seldavio.Document.Model.Schema;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public static class UseOfWorkEquipmentHelper
    {
        public static void Options(out IReadOnlyList<UseOfWorkEquipmentLegalFrameworkType> available, out UseOfWorkEquipmentLegalFrameworkType defaultOption)
        {
            // The override date, when present, replaces DateTime.Now in the year check below.
            var date = RuntimeConfigurationManager.Instance.OverrideDate().GetValueOrDefault(DateTime.Now);
            var list = new List<UseOfWorkEquipmentLegalFrameworkType>
            {
                UseOfWorkEquipmentLegalFrameworkType.Directive,
                UseOfWorkEquipmentLegalFrameworkType.AFS2023
            };
            // For example, a date in 2024 yields Directive, AFS2023, AFS in that order, while any
            // date in 2025 or later yields only the first two.
            if (date.Year < 2025)
            {
                list.Add(UseOfWorkEquipmentLegalFrameworkType.AFS);
            }

            available = list;
            // The default is the same for every date and is always in the list.
            defaultOption = UseOfWorkEquipmentLegalFrameworkType.AFS2023;
        }
    }

    [AutoRegister]
    public sealed class UseOfWorkEquipmentLegalFrameworkTypeDataValueFormatterProvider : EnumDataValueFormatterProviderBase<UseOfWorkEquipmentLegalFrameworkType>
    {
        protected override TString GetName(UseOfWorkEquipmentLegalFrameworkType value)
        {
            return value.GetName();
        }
    }

    [AutoRegister]
    public sealed class UseOfWorkEquipmentTypeDataValueFormatterProvider : EnumDataValueFormatterProviderBase<UseOfWorkEquipmentType>
    {
        protected override TString GetName(UseOfWorkEquipmentType value)
        {
            return value.GetName();
        }
    }

    public static class UseOfWorkEquipmentTypeExtensions
    {
        /// <summary>
        /// Undefined maps to empty text, as does any value missing from this table.
        /// </summary>
        private readonly static IReadOnlyDictionary<UseOfWorkEquipmentType, TString> names = new Dictionary<UseOfWorkEquipmentType, TString>
        {
            { UseOfWorkEquipmentType.Undefined, TString.Empty },
            { UseOfWorkEquipmentType.Existing, "Befintlig utrustning¤".ToTranslatable() },
            { UseOfWorkEquipmentType.Transformation, "Ombyggnad/tillbyggnad¤".ToTranslatable() }
        };

        public static TString GetName(this UseOfWorkEquipmentType value)
        {
            return names.TryGetValue(value, out var name) ? name : TString.Empty;
        }
    }

    public static class UseOfWorkEquipmentLegalFrameworkTypeExtensions
    {
        /// <summary>
        /// Lookup table for GetName below. Undefined and any unlisted value yield empty text.
        /// </summary>
        private readonly static IReadOnlyDictionary<UseOfWorkEquipmentLegalFrameworkType, TString> names = new Dictionary<UseOfWorkEquipmentLegalFrameworkType, TString>
        {
            { UseOfWorkEquipmentLegalFrameworkType.Undefined, TString.Empty },
            { UseOfWorkEquipmentLegalFrameworkType.AFS, "AFS 2006:4".ToTranslatable() },
            { UseOfWorkEquipmentLegalFrameworkType.AFS2023, "AFS 2023:11".ToTranslatable() },
            { UseOfWorkEquipmentLegalFrameworkType.Directive, "2009/104/EG¤".ToTranslatable() }
        };

        public static TString GetName(this UseOfWorkEquipmentLegalFrameworkType value)
        {
            return names.TryGetValue(value, out var name) ? name : TString.Empty;
        }
    }
}
