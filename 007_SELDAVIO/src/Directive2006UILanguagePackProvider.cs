/*
 * Builds one fixed language pack for the "md2006" provider and hands the same instance back for
 * every schema id. The static constructor runs once, before the type is first used. It fills the
 * pack with display texts and five directive options, starting with an Undefined placeholder whose
 * description is empty. It also adds a subset of the default risk item types, chosen by id.
 * Because the field is static, every instance of the provider shares that one pack.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization.Text;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Seldavio
{
	[AutoRegister]
	public sealed class Directive2006UILanguagePackProvider : IDirectiveUILanguagePackProvider
	{
		/// <summary>
		/// The manager compares this id against the schema id's provider id while ignoring case.
		/// </summary>
		string IDirectiveUILanguagePackProvider.ProviderId => "md2006";

		private static readonly DirectiveUILanguagePack pack;

		static Directive2006UILanguagePackProvider()
		{
			// The ids go into a set built with IdComparer, so the filter below matches types by id
			// rather than by reference. The set holds the five types MD2 to MD6.
			HashSet<RiskItemTypeId> optionalTypesIds = new RiskItemTypeId[]
			{
				DefaultRiskItemTypes.MD2,
				DefaultRiskItemTypes.MD3,
				DefaultRiskItemTypes.MD4,
				DefaultRiskItemTypes.MD5,
				DefaultRiskItemTypes.MD6
			}.ToHashSet(IdComparer<RiskItemTypeId>.Instance);

			// The result keeps the order of ALL_DEFAULT_TYPES, not the order of the set above. Any
			// listed id that has no entry in ALL_DEFAULT_TYPES is simply left out.
			IRiskItemType[] optionalTypes = (from x in DefaultRiskItemTypes.ALL_DEFAULT_TYPES where optionalTypesIds.Contains(x.Id) select x).ToArray();

			pack = new DirectiveUILanguagePack
			(
				DisplayName: MD2006RiskItemsSchema.DISPLAY_NAME,
				AppendixName: "Bilaga I – Grundläggande hälso- och säkerhetskrav¤".ToTranslatable(),
				Description: "För maskiner eller produkter som släppts på marknaden eller tagits i drift från 1995-01-01 till 2027-01-19¤".ToTranslatable(),
				Options:
				[
					new
					(
						Type: MachineryDirectiveType.Undefined,
						Text: AppLang.SELECT_WITH_MINUS_AROUND,
						Description: TString.Empty
					),

					new
					(
						Type: MachineryDirectiveType.NewMachinery,
						Text: "II 1A - Ny maskin CE¤".ToTranslatable(),
						Description: "Ny maskin, produkt eller väsentlig ändring¤".ToTranslatable()
					),

					new
					(
						Type: MachineryDirectiveType.PartOfMachinery,
						Text: "II 1B - Delmaskin¤".ToTranslatable(),
						Description: "Delvis fullbordad maskin¤".ToTranslatable()
					),

					new
					(
						Type: MachineryDirectiveType.SmallScaleTransformation,
						Text: "Mindre ombyggnad¤".ToTranslatable(),
						Description: "Mindre ombyggnad/tillbyggnad av CE-märkt utrustning.¤".ToTranslatable()
					),

					new
					(
						Type: MachineryDirectiveType.ExistingMachinery,
						Text: "Befintlig maskin¤".ToTranslatable(),
						Description: "Idrifttagen eller utsläppt på marknaden¤".ToTranslatable()
					),
				],
				OptionalRiskItemTypes: optionalTypes
			);
		}

		/// <summary>
		/// The schemaId argument is ignored, so every call returns the shared pack built in the
		/// static constructor.
		/// </summary>
		DirectiveUILanguagePack IDirectiveUILanguagePackProvider.GetLanguagePack(IRiskItemsSchemaId schemaId) => pack;
	}
}
