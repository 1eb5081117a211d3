/*
 * Supplies the language pack for the "EU2023" provider. It builds the pack lazily, on the first
 * GetLanguagePack call, using the injected risk item type manager. The options mirror the 2006
 * pack with different texts. The optional risk item types are not a fixed list; they are read from
 * the manager when the pack is built. Each provider instance holds its own Lazy, so that result is
 * cached for the instance's lifetime.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization.Text;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using System;
using System.Linq;


namespace Seldavio
{
	[AutoRegister]
	public sealed class Directive2023UILanguagePackProvider : IDirectiveUILanguagePackProvider
	{
		private readonly Lazy<DirectiveUILanguagePack> pack;

		public Directive2023UILanguagePackProvider(IRiskItemTypeManager riskItemTypeManager)
		{
			// Lazy defers the manager query until the first use, and its default mode runs the
			// factory only once, even under concurrent calls. The optional types are those whose
			// id has the provider id "EU2023", compared case-sensitively here, in the manager's
			// order, with the first match dropped. For example, four matches give three optional
			// types, and zero or one match gives an empty array.
			pack = new Lazy<DirectiveUILanguagePack>
			(
				valueFactory: () => new DirectiveUILanguagePack
				(
					DisplayName: "Maskinförordningen EU 2023/1230¤".ToTranslatable(),
					AppendixName: "Bilaga III – Grundläggande hälso- och säkerhetskrav¤".ToTranslatable(),
					Description: "För maskiner eller produkter som släpps på marknaden eller tas i drift från 2027-01-20¤".ToTranslatable(),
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
							Text: "Bilaga V - Avsnitt A - Ny maskin och relaterade produkter¤".ToTranslatable(),
							Description: "Ny maskin, produkt eller väsentlig ändring¤".ToTranslatable()
						),

						new
						(
							Type: MachineryDirectiveType.PartOfMachinery,
							Text: "Bilaga V - Avsnitt B - Delvis fullbordad maskin¤".ToTranslatable(),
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
					OptionalRiskItemTypes: riskItemTypeManager.GetRiskItemTypes().
						Where(x => x.Id.ProviderId == "EU2023").
						Skip(1)
						.ToArray()
				)
			);
		}

		string IDirectiveUILanguagePackProvider.ProviderId => "EU2023";

		/// <summary>
		/// The schemaId argument is ignored. The first call runs the factory, and any exception
		/// from the manager surfaces here.
		/// </summary>
		DirectiveUILanguagePack IDirectiveUILanguagePackProvider.GetLanguagePack(IRiskItemsSchemaId schemaId) => pack.Value;
	}
}
