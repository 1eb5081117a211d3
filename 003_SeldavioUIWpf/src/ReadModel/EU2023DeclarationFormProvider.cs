/*
 * Builds the declaration form for an EU 2023/1230 machinery declaration, only for documents whose
 * risk-items schema comes from the "EU2023" provider. GetDeclarationForm gives one FormBuilder a
 * fixed sequence of sections whose fields read from and write to the document through lambdas.
 * Most visibility depends on MachineryDirectiveOption: NewMachinery shows the
 * declaration-of-conformity items and PartOfMachinery shows the partly completed machinery items.
 * The finished sections are wrapped together with title, subtitle and condition callbacks, which
 * are evaluated later against the same document.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.EU2023;
using Seldavio.Globalization;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.GenericForms;
using System;
using System.Linq;
using static Seldavio.Document.Model.EU2023.EU2023SchemaProvider;

namespace Seldavio.UI.Wpf.ReadModel
{
    /// <summary>
    /// Fields hold no per-document state, so every call builds a fresh FormBuilder for the document
    /// it is given.
    /// </summary>
    [AutoRegister]
    public sealed class EU2023DeclarationFormProvider : IDeclarationFormProvider
    {
        // Förfarandena för bedömning av överensstämmelse med ett anmält organ, (EU) 2023/1230 artikel 25.2.
        private static readonly (string Id, TString Text)[] TYPE_CERTIFICATES =
        [
            ("ModuleB_C", "EU-typkontroll (modul B) följd av överensstämmelse med typ grundad på intern tillverkningskontroll (modul C)¤".ToTranslatable()),
            ("ModuleH", "Överensstämmelse grundad på fullständig kvalitetssäkring (modul H)¤".ToTranslatable()),
            ("ModuleG", "Överensstämmelse grundad på enhetskontroll (modul G)¤".ToTranslatable()),
        ];

        /// <summary>
        /// This is the container wrapper, not the translator. Its Instance is read once per form
        /// build and is used only to translate the dropdown texts.
        /// </summary>
        private IC<ITranslator> _translator;

        /// <summary>
        /// Only stores the wrapper. Nothing is resolved here.
        /// </summary>
        public EU2023DeclarationFormProvider(IC<ITranslator> translator) 
        {
            _translator = translator;
        }

        /// <summary>
        /// Returns Fail for any schema provider other than "EU2023" and otherwise always succeeds.
        /// Every lambda below captures document, so the form reads current values when it evaluates
        /// them, not a snapshot taken here.
        /// </summary>
        ITryResult<IForm> IDeclarationFormProvider.GetDeclarationForm(ISeldavioDocument document)
        {
            if (document.RiskItemsSchema.ProviderId == "EU2023") 
            {
                // Resolved here because the dropdown entries further down are translated while the
                // form is built, not when it is shown.
                var t = _translator.Instance;
                var builder = new FormBuilder(document);

                builder
                    .AddStaticSection("Tillverkare¤".ToTranslatable())
                    .AppendReadonlyField("Företag¤".ToTranslatable(), readFunc: () => document.ManufacturerCompany)
                    .AppendReadonlyField("Adress¤".ToTranslatable(), readFunc: () => document.ManufacturerAddress);

                // The section shows when either the representative company or the address holds
                // non-whitespace text, so an address alone is enough.
                builder
                    .AddDyanmicSection(() => "Bemyndigad representant¤".ToTranslatable(), isVisibleFunc: () => !string.IsNullOrWhiteSpace(document.RepresentativeCompany) || !string.IsNullOrWhiteSpace(document.RepresentativeAddress))
                    .AppendReadonlyField("Representant¤".ToTranslatable(), () => document.RepresentativeCompany, true)
                    .AppendReadonlyField("Adress¤".ToTranslatable(), () => document.RepresentativeAddress, true);

                // Both predicates are lambdas rather than bools, so changing
                // MachineryDirectiveOption after the build changes which items show. Any option
                // other than these two values makes both predicates false, which hides every item
                // they gate.
                Func<bool> isDeclaration = () =>
                    document.MachineryDirectiveOption == MachineryDirectiveType.NewMachinery;

                Func<bool> isAnnexIII = () =>
                    document.MachineryDirectiveOption == MachineryDirectiveType.PartOfMachinery;

                // The substantial-modification and lifting-machine checkboxes write straight back
                // to the document. Most other fields in this form are read-only.
                builder
                    .AddStaticSection("Föremål för försäkran (maskin eller produkt)¤".ToTranslatable())
                    .AppendCheckbox(
                        "Väsentlig modifikation¤".ToTranslatable(),
                        accessType: AccessTypeEnum.ReadWrite,
                        readFunc: () => document.SubstantialEU2023Modification,
                        writeAction: b => document.SubstantialEU2023Modification = b, 
                        visibleFunc: isDeclaration)
                    .AppendReadonlyField("Maskintyp¤".ToTranslatable(), readFunc: () => document.MachineType)
                    .AppendReadonlyField("Maskinnr¤".ToTranslatable(), readFunc: () => document.MachineNo)
                    .AppendCheckbox(readFunc: () => document.LiftingMachineEU2023, 
                                    writeAction: b => document.LiftingMachineEU2023 = b, 
                                    label: TString.Join(string.Empty, "Lyftande maskin¤".ToTranslatable(), "*".DontTranslate()), 
                                    accessType: AccessTypeEnum.ReadWrite, 
                                    visibleFunc: isDeclaration)
                    .AppendParagraph(TString.Join(string.Empty, "*".DontTranslate(), "För lyftande maskiner som är avsedda att installeras permanent i en byggnad eller en anordning och som inte kan monteras ihop i tillverkarens lokaler men som endast kan monteras ihop på användningsstället, adressen till denna plats¤".ToTranslatable()), visibleFunc: isDeclaration)
                    .AppendTextbox("Adress för installation¤".ToTranslatable(), 
                        () => document.LiftingMachineEu2023Address, 
                        s => document.LiftingMachineEu2023Address = s, 
                        () => isDeclaration() && document.LiftingMachineEU2023)
                    .AppendParagraph(TString.Join(string.Empty, "Uppfyller krav på sammanställning av teknisk dokumentation enligt (EU) 2023/1230 – Bilaga IV avsnitt B, samt följande tillämpliga delar av Bilaga III¤".ToTranslatable(), ":".DontTranslate()), visibleFunc: isAnnexIII)
                    .AppendTextbox(TString.Empty, 
                        () => document.AdditionalAnnexIII_2023_B, 
                        s => document.AdditionalAnnexIII_2023_B = s, 
                        isAnnexIII);

                builder
                    .AddStaticSection("Föremål för försäkran överensstämmer även med följande unionslagstiftning om harmonisering¤".ToTranslatable())
                    .AppendReadonlyField(TString.Empty, 
                        readFunc: () => document.VerifiedDirectives);

                builder
                    .AddStaticSection("Harmoniserade standarder och specifikationer tillämpade¤".ToTranslatable())
                    .AppendReadonlyField(TString.Empty, 
                        readFunc: () => document.VerifiedHarmonizedStandards);

                builder
                    .AddDyanmicSection(() => "Andra standarder och specifikationer tillämpade¤".ToTranslatable(), 
                        isVisibleFunc: () => !string.IsNullOrEmpty(document.VerifiedNonharmonizedStandardsAndSpecifications))
                    .AppendReadonlyField(TString.Empty,
                        readFunc: () => document.VerifiedNonharmonizedStandardsAndSpecifications);

                // This section and the next are complementary for NewMachinery. A non-empty
                // Declaration2ACertifyingBody shows these notified-body details, while a null or
                // empty one shows Module A instead. Because IsNullOrEmpty is used, a
                // whitespace-only body name still counts as present. The dropdown offers a blank
                // entry followed by the three TYPE_CERTIFICATES, four choices in all, and stores
                // the chosen Id in ComplianceAccordingToEU2023. Its texts are translated once,
                // with t, when ToList runs.
                builder
                    .AddDyanmicSection(() => "Anmält organ¤".ToTranslatable(), 
                        isVisibleFunc: () => isDeclaration() && 
                                             !string.IsNullOrEmpty(document.Declaration2ACertifyingBody))
                    .AppendReadonlyField(
                        label: "Namn / nummer¤".ToTranslatable(),
                        readFunc: () => document.Declaration2ACertifyingBody)
                    .AppendTextbox(
                        "Utfärdat typintyg¤".ToTranslatable(), 
                        () => document.TypeCertificateIssuedEU2023, 
                        s => document.TypeCertificateIssuedEU2023 = s, 
                        () => true)
                    .AppendDropdown(
                        label: "Överensstämmelse enligt¤".ToTranslatable(), 
                        entries: CollectionUtil.ToSingleElementArray(new ComboItem(string.Empty, string.Empty)).Concat(TYPE_CERTIFICATES.Select(x => new ComboItem(x.Id, x.Text.Translate(t)))).ToList(),  
                        accessType: AccessTypeEnum.ReadWrite,
                        readFunc: () => document.ComplianceAccordingToEU2023,
                        writeFunc: s => document.ComplianceAccordingToEU2023 = s,
                        visibleFunc: isDeclaration);

                // Shown only for NewMachinery with no certifying body. It holds a fixed paragraph,
                // whose own isDeclaration gate repeats the section's condition.
                builder
                    .AddDyanmicSection(
                        labelFunc: () => "Överensstämmelse enligt¤".ToTranslatable(),
                        isVisibleFunc: () => isDeclaration() && 
                                             string.IsNullOrEmpty(document.Declaration2ACertifyingBody))
                    .AppendParagraph(
                        "Intern tillverkningskontroll (Modul A)¤".ToTranslatable(),
                        visibleFunc: isDeclaration);

                // Always visible. Only the label varies: PartOfMachinery gets the
                // relevant-documentation wording, and every other option value gets the other
                // wording.
                builder
                    .AddDyanmicSection(
                        labelFunc: () => document.MachineryDirectiveOption != MachineryDirectiveType.PartOfMachinery ?
                                         "Behörig att sammanställa teknisk dokumentation:¤vid deklaration".ToTranslatable() :
                                         "Behörig att sammanställa relevant teknisk dokumentation¤".ToTranslatable(),
                        isVisibleFunc: () => true)
                    .AppendReadonlyField(
                        "Namn¤".ToTranslatable(),
                        readFunc: () => document.TechdocResponsibleName)
                    .AppendReadonlyField(
                        "Adress¤".ToTranslatable(),
                        readFunc: () => document.TechdocResponsibleAddress);

                // The signature block mixes both cases. The responsibility sentence shows for
                // NewMachinery; the intellectual-property undertaking, its textbox and the bold
                // closing notice show for PartOfMachinery; place/date, name and title show in all
                // cases. The signature row always reads an empty string.
                builder
                    .AddStaticSection("Signatur¤".ToTranslatable())
                    .AppendParagraph(
                        "Denna försäkran om överensstämmelse utfärdas på tillverkarens eget ansvar.¤".ToTranslatable(),
                        visibleFunc: isDeclaration)
                    .AppendParagraph(
                        "Denna försäkran om inbyggnad utfärdas på tillverkarens eget ansvar, samt att denne åtar sig att på motiverad begäran av nationella myndigheter överlämna relevant information om den delvis fullbordade maskinen, på ett sätt som inte medför skadlig inverkan på tillverkarens immateriella rättigheter enligt följande:¤".ToTranslatable(),
                        visibleFunc: isAnnexIII)
                    .AppendTextbox(TString.Empty,
                        () => document.DisclaimerManufacturersIntellectualPropertiesAnnexIII_2023_B,
                        s => document.DisclaimerManufacturersIntellectualPropertiesAnnexIII_2023_B = s,
                        isAnnexIII)
                    .AppendTextbox("Ort/Datum¤".ToTranslatable(),
                        () => document.PlaceDateEU2023,
                        s => document.PlaceDateEU2023 = s,
                        () => true)
                    .AppendReadonlyField("Underskrift¤".ToTranslatable(), () => string.Empty)
                    .AppendReadonlyField("Namnförtydligande¤".ToTranslatable(), readFunc: () => document.ManufacturerName)
                    .AppendReadonlyField("Befattning¤".ToTranslatable(), readFunc: () => document.ManufacturerTitle)
                    .AppendParagraph(
                        "Delvis fullbordade maskiner får ej tas i bruk förrän de fullständiga maskiner de ska byggas in i har förklarats överensstämma med (EU) 2023/1230.¤".ToTranslatable(),
                        options: ParagraphOptions.Bold,
                        visibleFunc: isAnnexIII);

                // Title, subtitle and the condition are passed as lambdas so they follow later
                // document changes. The condition is true only when GenerateDeclaration is set and
                // CanGenerateDeclaration() also returns true.
                return TryResult<IForm>.GetSuccess(new FormThatCanChange(
                    builder.GetSections(),
                    () => GetFormTitle(document),
                    () => GetSubTitle(document),
                    () => 
                        document.GenerateDeclaration && 
                        document.CanGenerateDeclaration(),
                    document));
            }

            return TryResult<IForm>.Fail;
        }

        /// <summary>
        /// Gives an empty title unless MachineryDirective is set and the option is NewMachinery or
        /// PartOfMachinery. For example, MachineryDirective false with NewMachinery still yields
        /// TString.Empty.
        /// </summary>
        private static TString GetFormTitle(ISeldavioDocument document) 
        {
            if (document.MachineryDirective)
            {
                switch(document.MachineryDirectiveOption)
                {
                    case MachineryDirectiveType.NewMachinery:
                        return "EU FÖRSÄKRAN OM ÖVERENSSTÄMMELSE FÖR MASKINER / RELATERADE PRODUKTER¤".ToTranslatable();

                    case MachineryDirectiveType.PartOfMachinery:
                        return "EU FÖRSÄKRAN OM INBYGGNAD AV EN DELVIS FULLBORDAD MASKIN¤".ToTranslatable();
                }
            }

            return TString.Empty;
        }

        /// <summary>
        /// Uses the same conditions as GetFormTitle. The two cases differ only in annex section A
        /// or B, which is joined to the regulation line with Environment.NewLine, so the subtitle
        /// spans two lines.
        /// </summary>
        private static TString GetSubTitle(ISeldavioDocument document)
        {
            if (document.MachineryDirective)
            {
                switch (document.MachineryDirectiveOption)
                {
                    case MachineryDirectiveType.NewMachinery:
                        return TString.Join(
                            Environment.NewLine,
                            "Förordning (EU) 2023/1230\u200B¤".ToTranslatable(),
                            "Bilaga V - Avsnitt A¤".ToTranslatable());

                    case MachineryDirectiveType.PartOfMachinery:
                        return TString.Join(
                            Environment.NewLine,
                            "Förordning (EU) 2023/1230\u200B¤".ToTranslatable(),
                            "Bilaga V - Avsnitt B¤".ToTranslatable());
                }
            }

            return TString.Empty;
        }
    }
}
