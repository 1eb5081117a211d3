/*
 * Builds the editable declaration form for documents whose risk-items schema provider id is
 * "md2006", and reports failure for any other document. GetDeclarationForm chains sections and
 * fields on a FormBuilder, passing headings, values, setters and conditions as lambdas over the
 * document, so they are read from the document when evaluated rather than copied here. The
 * sections go into a FormThatCanChange together with title, subtitle and enable delegates.
 * GetFormTitle and GetSubTitle choose their text from MachineryDirective and
 * MachineryDirectiveOption.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.GenericForms;
using System;
using System.Linq;

namespace Seldavio.UI.Wpf.ReadModel
{
    [AutoRegister]
    public sealed class MD2006DeclarationFormProvider : IDeclarationFormProvider
    {
        /// <summary>
        /// Wrapper around the translator; its Instance is read once per GetDeclarationForm call.
        /// </summary>
        private readonly IC<ITranslator> _translator;

        public MD2006DeclarationFormProvider(IC<ITranslator> translator)
        {
            _translator = translator;
        }

        /// <summary>
        /// Explicit interface implementation, so it is only callable through
        /// IDeclarationFormProvider.
        /// </summary>
        ITryResult<IForm> IDeclarationFormProvider.GetDeclarationForm(ISeldavioDocument document)
        {
            // The comparison is exact and case-sensitive, so any other id, including null, skips
            // to the Fail result at the end.
            if (document.RiskItemsSchema.ProviderId == "md2006")
            {
                // Captured by the lambdas below that translate fixed sentences themselves rather
                // than passing a translatable label.
                var t = _translator.Instance;
                var builder = new FormBuilder(document);
                builder
                    .AddStaticSection("Tillverkare (och i förekommande fall dennes befullmäktigade representant). Ansvarig för försäkran.¤".ToTranslatable())
                    .AppendReadonlyField("Företag¤".ToTranslatable(), () => document.ManufacturerCompany, false)
                    .AppendReadonlyField("Adress¤".ToTranslatable(), () => document.ManufacturerAddress, false)
                    .AppendReadonlyField("Representant¤".ToTranslatable(), () => document.RepresentativeCompany, true)
                    .AppendReadonlyField("Adress¤".ToTranslatable(), () => document.RepresentativeAddress, true);
                // The heading switches on the option, but the condition is always true, so this
                // section is not gated.
                builder.AddDyanmicSection(() => document.MachineryDirectiveOption != MachineryDirectiveType.PartOfMachinery ? "Försäkrar att¤".ToTranslatable() : "Försäkrar att den delvis fullbordade maskinen¤".ToTranslatable(), () => true)
                    .AppendReadonlyField("Maskintyp¤".ToTranslatable(), () => document.MachineType, false)
                    .AppendReadonlyField("Maskinnr¤".ToTranslatable(), () => document.MachineNo, false)
                    .AppendReadonlyField(TString.Empty, () => t.Translate("Uppfyller tillämpliga delar av 2006/42/EG. Tillämpliga delar av direktivet preciseras i den tekniska dokumentationen som har sammanställts enligt avsnitt B i bilaga 7 och kan mot motiverad anledning göras tillgänglig i digital form för behöriga myndigheter.¤"), () => document.MachineryDirectiveOption == MachineryDirectiveType.PartOfMachinery)
                    .AppendTextbox("Tillämpliga delar¤".ToTranslatable(), () => document.Declaration2BAppropriateParts, s => document.Declaration2BAppropriateParts = s, () => document.MachineryDirectiveOption == MachineryDirectiveType.PartOfMachinery);
                builder.AddDyanmicSection(() => "uppfyller alla tillämpliga bestämmelser enligt direktiv 2006/42/EG.¤".ToTranslatable(), () => document.MachineryDirectiveOption == MachineryDirectiveType.NewMachinery);
                // Gated only on VerifiedDirectives being non-null and non-empty, whatever the
                // option.
                builder.AddDyanmicSection(() => "Överensstämmer även med följande direktiv:¤".ToTranslatable(), () => !string.IsNullOrEmpty(document.VerifiedDirectives))
                    .AppendReadonlyField(TString.Empty, () => document.VerifiedDirectives, true);
                // Needs both NewMachinery and a non-empty certifying body; either one alone leaves
                // the condition false.
                builder.AddDyanmicSection(() => "Anmält organ¤".ToTranslatable(), () => document.MachineryDirectiveOption == MachineryDirectiveType.NewMachinery && !string.IsNullOrEmpty(document.Declaration2ACertifyingBody))
                    .AppendReadonlyField(TString.Empty, () => document.Declaration2ACertifyingBody, true);
                builder.AddDyanmicSection(() => document.MachineryDirectiveOption != MachineryDirectiveType.PartOfMachinery ? "Följande harmoniserade standarder har tillämpats¤".ToTranslatable() : "Följande harmoniserade standarder har beaktats:¤".ToTranslatable(), () => true)
                    .AppendReadonlyField(TString.Empty, () => document.VerifiedHarmonizedStandards, false);
                builder.AddDyanmicSection(() => "Följande andra standarder och specifikationer har tillämpats¤".ToTranslatable(), () => !string.IsNullOrEmpty(document.VerifiedNonharmonizedStandardsAndSpecifications))
                    .AppendReadonlyField(TString.Empty, () => document.VerifiedNonharmonizedStandardsAndSpecifications, false);
                builder.AddDyanmicSection(() => "Försäkrar dessutom (i tillämpliga fall) att:¤".ToTranslatable(), () => document.MachineryDirectiveOption == MachineryDirectiveType.PartOfMachinery)
                    .AppendReadonlyField(TString.Empty, () => t.Translate("Maskinen inte får tas i drift förrän de fullständiga maskiner den skall byggas in i har förklarats överensstämma med bestämmelserna i Direktiv 2006/42/EG.¤"), false);
                // The NewMachinery heading key has text after the ¤ marker that the
                // PartOfMachinery key lacks, so the two are distinct keys.
                builder.AddDyanmicSection(() => document.MachineryDirectiveOption != MachineryDirectiveType.PartOfMachinery ? "Behörig att sammanställa teknisk dokumentation:¤vid deklaration".ToTranslatable() : "Behörig att sammanställa relevant teknisk dokumentation¤".ToTranslatable(), () => true)
                    .AppendReadonlyField("Namn¤".ToTranslatable(), () => document.TechdocResponsibleName, false)
                    .AppendReadonlyField("Adress¤".ToTranslatable(), () => document.TechdocResponsibleAddress, false);
                // The two place/date textboxes bind to separate properties, 2A for NewMachinery
                // and 2B for PartOfMachinery, so each option keeps its own value. The signature
                // field's value is always an empty string.
                builder.AddStaticSection("Signatur¤".ToTranslatable())
                    .AppendTextbox("Ort/Datum¤".ToTranslatable(), () => document.Declaration2APlaceDate, s => document.Declaration2APlaceDate = s, () => document.MachineryDirectiveOption == MachineryDirectiveType.NewMachinery)
                    .AppendTextbox("Ort/Datum¤".ToTranslatable(), () => document.Declaration2BPlaceDate, s => document.Declaration2BPlaceDate = s, () => document.MachineryDirectiveOption == MachineryDirectiveType.PartOfMachinery)
                    .AppendReadonlyField("Underskrift¤".ToTranslatable(), () => string.Empty, false)
                    .AppendReadonlyField("Namnförtydligande¤".ToTranslatable(), () => document.ManufacturerName, false)
                    .AppendReadonlyField("Befattning¤".ToTranslatable(), () => document.ManufacturerTitle, false);
                // Title and subtitle go in as delegates, so they follow later option changes. The
                // last flag needs GenerateDeclaration equal to true, and && means
                // CanGenerateDeclaration() is only called when it is.
                return TryResult<IForm>.GetSuccess(new FormThatCanChange(builder.GetSections(),
                    () => GetFormTitle(document),
                    () => GetSubTitle(document),
                    () => document.GenerateDeclaration == true && document.CanGenerateDeclaration(),
                    document));
            }
            return TryResult<IForm>.Fail;
        }

        /// <summary>
        /// Returns a title only when MachineryDirective is set and the option is NewMachinery or
        /// PartOfMachinery; any other option value, or the flag being false, yields TString.Empty.
        /// </summary>
        private static TString GetFormTitle(ISeldavioDocument document)
        {
            if (document.MachineryDirective)
            {
                switch (document.MachineryDirectiveOption)
                {
                    case MachineryDirectiveType.NewMachinery:
                        return "EG-FÖRSÄKRAN OM MASKINENS ÖVERENSSTÄMMELSE¤".ToTranslatable();
                    case MachineryDirectiveType.PartOfMachinery:
                        return "FÖRSÄKRAN FÖR INBYGGNAD AV EN DELVIS FULLBORDAD MASKIN¤".ToTranslatable();
                }
            }
            return TString.Empty;
        }

        /// <summary>
        /// For the two handled options this gives a two-line subtitle joined with
        /// Environment.NewLine; the lines differ only in the annex reference, 1A for NewMachinery
        /// and 1B for PartOfMachinery. Every other case returns TString.Empty, as in GetFormTitle.
        /// </summary>
        private static TString GetSubTitle(ISeldavioDocument document)
        {
            if (document.MachineryDirective)
            {
                switch (document.MachineryDirectiveOption)
                {
                    case MachineryDirectiveType.NewMachinery:
                        return TString.Join(Environment.NewLine,
                            new[]
                            {
                                "Original¤".ToTranslatable(),
                                "Direktiv 2006/42/EG, Bilaga II 1A¤".ToTranslatable()
                            });
                    case MachineryDirectiveType.PartOfMachinery:
                        return TString.Join(Environment.NewLine,
                            new[]
                            {
                                "Original¤".ToTranslatable(),
                                "Direktiv 2006/42/EG, Bilaga II 1B¤".ToTranslatable()
                            });
                }
            }
            return TString.Empty;
        }
    }
}
