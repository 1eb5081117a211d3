/*
 * Builds three static, read-only checklist schemas for the Swedish work-equipment regulation AFS
 * 2023:11: one for chapter 2 (employer duties, sections 4–19), one for Annex 1 (technical
 * requirements) and one for Annex 2 (organisational requirements). Each schema is built from a
 * nested tree of header, subheader, section and question records returned by a definition method.
 * The private Afs2023ItemTypeSchema constructor walks that tree once, adding a parent-linked
 * header for every level and one risk item for every section. Every item in a schema shares a
 * single DirectiveInformation that carries the legal text passed in for that schema. Because the
 * schemas are static readonly fields, the definition trees are built and flattened when the type
 * is first initialised, and the results are then exposed only through the IRiskItemTypeSchema and
 * ISchemaRiskItem interfaces.
 */
using System;
using System.Collections.Generic;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.AFS2023
{
    [Reuse(null)]
    [RefactorNote("Implementationer borde inte ligga i ett namespace som heter .Model")]
    public static partial class Afs2023_11
    {
        /// <summary>
        /// Schema for chapter 2, built from GetAfsDefinition with displayNumber false and the
        /// chapter 2 legal text. That definition has one header with an empty id, one subheader and
        /// six sections, so this schema ends up with 7 headers (1 subheader plus 6 section headers)
        /// and 6 risk items. Like the other two schema fields, it is created inside the type's
        /// static initialisation. If any constructor call here throws, the exception surfaces as a
        /// TypeInitializationException on first use of Afs2023_11, and the type stays unusable for
        /// the rest of the process.
        /// </summary>
        public static readonly IRiskItemTypeSchema AfsSchema =
            new Afs2023ItemTypeSchema(
                Schema.DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11,
                GetAfsDefinition(),
                false,
                "2 kap. Användning av arbetsutrustning",
                LEGAL_AFS
            );

        /// <summary>
        /// Schema for Annex 1. It passes displayNumber true, so each of its items reports
        /// DisplayNumber as true. Its definition has a real top-level header "afsA1", two
        /// subheaders and 27 + 2 sections, which gives 1 + 2 + 29 = 32 headers and 29 risk items.
        /// This is the one schema in this class where a subheader id matches the optional list in
        /// Afs2023ItemTypeSchema, so its "3 Ytterligare krav" branch is marked Optional.
        /// </summary>
        public static readonly IRiskItemTypeSchema AfsSchemaA1 = new Afs2023ItemTypeSchema(
            Schema.DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A1,
            GetTechnicalRequirementDefinition(),
            true,
            "Bilaga 1 Tekniska krav för användning av arbetsutrustning",
            LEGAL_AFS_A1
        );

        /// <summary>
        /// Schema for Annex 2, built from GetOrganizationalRequirements with displayNumber true and
        /// the Annex 2 legal text. Its header id is empty, so no header entry is created for that
        /// level and the "afsA2" subheader becomes a root. With five sections ("2" to "6"), the
        /// result is 1 + 5 = 6 headers and 5 risk items. The LEGAL_AFS_A2 constant is used here
        /// even though it is declared further down. That works because it is a const, fixed at
        /// compile time, rather than a static field that would be read in textual order.
        /// </summary>
        public static readonly IRiskItemTypeSchema AfsSchemaA2 =
            new Afs2023ItemTypeSchema(
                Schema.DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A2,
                GetOrganizationalRequirements(),
                true,
                "Bilaga 2 Organisatoriska krav för användning av arbetsutrustning",
                LEGAL_AFS_A2
            );

        #region Schema implementation

        /// <summary>
        /// Flattens one AfsHeader tree into the two flat lists the schema interface exposes:
        /// headers, with parent links, and risk items, one per section. All of the work happens in
        /// the constructor. After construction the instance is only read through the explicit
        /// interface members, and nothing in this class adds to the lists again. Instances of this
        /// class are created only by the three static schema fields of the enclosing class, each
        /// with its own type id, definition, number flag and legal text.
        /// </summary>
        private sealed class Afs2023ItemTypeSchema : IRiskItemTypeSchema
        {
            /// <summary>
            /// Subheader ids that are marked Optional instead of Mandatory. The list is static, so
            /// all three schemas consult it. Of the subheaders defined here, only the Annex 1
            /// subheader "afsA1Header_3" matches. Contains on a List&lt;string&gt; uses exact,
            /// case-sensitive string equality, so the id must match the definition character for
            /// character; "afsA1header_3", for example, would not match and would stay Mandatory.
            /// </summary>
            private static readonly List<string> OptionalSubheaders = new List<string> { "afsA1Header_3" };

            /// <summary>
            /// Decides the part type for a header id. In the constructor it is called only for
            /// subheaders. Top-level headers and section headers are always given Mandatory
            /// directly, so adding a section id such as "3.1" to OptionalSubheaders would not
            /// change that section's header. The check is a linear scan of a one-element list, done
            /// once per subheader while the schema is built.
            /// </summary>
            public SchemaPartType GetSchemaPartType(string id)
            {
                // A null id would not match any entry in the list, so it falls through to
                // Mandatory.
                if (OptionalSubheaders.Contains(id))
                {
                    // Example: the Annex 1 subheader "afsA1Header_3" arrives here and is returned
                    // as Optional. In the constructor that value is stored on its header entry;
                    // the header's three child sections "3.1", "3.2" and so on are still created
                    // as Mandatory.
                    return SchemaPartType.Optional;
                }

                // Every other id, including the Annex 1 subheader "afsA1Header_2" and the
                // subheaders "afs2023Header" and "afsA2", ends up here as Mandatory.
                return SchemaPartType.Mandatory;
            }

            /// <summary>
            /// Risk item type id of this schema. The TypeId interface member returns it, and the
            /// constructor also passes it to every item so that each item can report its own
            /// RiskItemType.
            /// </summary>
            private readonly RiskItemTypeId itemTypeId;
            /// <summary>
            /// Risk items in definition order, one per AfsSection. For example, the Annex 1 schema
            /// holds 29 items in the order "2.1" … "2.27", "3.1", "3.2". The RiskItems interface
            /// member returns this list instance itself, not a copy.
            /// </summary>
            private readonly List<ISchemaRiskItem> items = new();
            /// <summary>
            /// Header entries in the order they are visited: a header, then its subheader, then
            /// that subheader's section headers, then the next subheader. Each parent is therefore
            /// added before any of its children. A header with an empty id adds nothing here; its
            /// subheaders point to SchemaHeaderId.Empty instead.
            /// </summary>
            private readonly List<ISchemaHeader> headers = new();

            /// <summary>
            /// Builds the whole schema in one pass. It first creates the shared directive
            /// information, then visits definition → SubHeaders → Sections in array order, adding
            /// headers and items as it goes. Every nested array must be non-null, because the
            /// foreach loops would throw on a null array. An empty array is allowed and simply adds
            /// no entries at that level. The displayNumber, legalCaption and legalText arguments
            /// are not stored on the schema itself; they only reach the items through the item
            /// constructor and the shared directive information.
            /// </summary>
            public Afs2023ItemTypeSchema(
                RiskItemTypeId itemTypeId,
                AfsHeader[] definition,
                bool displayNumber,
                string legalCaption,
                string legalText
            )
            {
                // Stored before the loop because the same value is also passed to every item built
                // below.
                this.itemTypeId = itemTypeId;
                // Created once per schema and handed to every item, so all 29 Annex 1 items refer
                // to one DirectiveInformation object. Its single entry pairs the caption with the
                // full legal text as plain-text content, under the regulation label "AFS 2023:11".
                // The caption and text vary between the three schemas; the label and the false
                // flag are the same for all of them.
                var directiveInformation = new DirectiveInformation("AFS 2023:11",
                    false,
                    new[]
                    {
                        new DirectiveInformationItem(legalCaption,
                            legalText,
                            DirectiveInformationContentEnum.Text
                        ),
                    }
                );

                // The order of the definition array decides the order of both lists. The
                // definitions in this class each contain one AfsHeader, but the loop accepts any
                // number of them.
                foreach (var header in definition)
                {
                    // The parent id for the subheaders of this header. It is either a real header
                    // id or SchemaHeaderId.Empty.
                    SchemaHeaderId headerId;
                    // A null or empty id means the definition has no top-level header. Chapter 2
                    // and Annex 2 use string.Empty here, so their subheaders become the roots of
                    // their header trees.
                    if (string.IsNullOrEmpty(header.Id))
                    {
                        // No header entry is added in this case. The header's Text is never read
                        // or converted, so an empty Text costs nothing. Subheaders created below
                        // receive Empty as their parent id.
                        headerId = SchemaHeaderId.Empty;
                    }
                    else
                    {
                        // Ids are built from the class-wide ID and the definition id. All three
                        // schemas use the same ID, so anything that tells their headers apart has
                        // to come from the second argument. Example: Annex 1 gets
                        // SchemaHeaderId(ID, "afsA1") here.
                        headerId = new SchemaHeaderId(ID, header.Id);
                        // A top-level header is a root: its parent is Empty, and it is always
                        // Mandatory, whatever OptionalSubheaders contains. The definition id is
                        // also passed as the third argument, next to the translated text.
                        headers.Add(
                            new SchemaHeader(headerId,
                                SchemaHeaderId.Empty,
                                header.Id,
                                header.Text.ToTranslatable(),
                                SchemaPartType.Mandatory,
                                SchemaHeaderType.Default)
                        );
                    }

                    // Each subheader becomes a child header of the current header id. Annex 1 has
                    // two subheaders: "afsA1Header_2" with 27 sections and "afsA1Header_3" with 2
                    // sections.
                    foreach (var subHeader in header.SubHeaders)
                    {
                        // Computed once so the same id can be used both for the subheader's own
                        // entry and as the parent of every section header below it.
                        var subHeaderId = new SchemaHeaderId(ID, subHeader.Id);

                        // The parent is headerId, which is Empty for chapter 2 and Annex 2. The
                        // part type comes from GetSchemaPartType, which is the only place an
                        // Optional value can arise in this constructor. Example: "afsA1Header_3"
                        // gets parent (ID, "afsA1") and Optional.
                        headers.Add(new SchemaHeader(
                                subHeaderId,
                                headerId,
                                subHeader.Id,
                                subHeader.Text.ToTranslatable(),
                                GetSchemaPartType(subHeader.Id),
                                SchemaHeaderType.Default
                            )
                        );

                        // Each section produces exactly two outputs: one header entry and one risk
                        // item. This is why the header count of each schema equals its number of
                        // sections plus its non-empty headers and subheaders. For Annex 2 that is
                        // 5 + 1 = 6 headers and 5 items.
                        foreach (var section in subHeader.Sections)
                        {
                            // The section header is always Mandatory and is parented to the
                            // subheader. Example: Annex 1 section "2.3" gets id (ID, "2.3") with
                            // parent (ID, "afsA1Header_2"), whose parent is (ID, "afsA1"), whose
                            // parent is Empty. The section's Id string also becomes the item's
                            // Number, through the schema field read in the item class.
                            headers.Add(new SchemaHeader(
                                    new SchemaHeaderId(ID, section.Id),
                                    subHeaderId,
                                    section.Id,
                                    section.Text.ToTranslatable(),
                                    SchemaPartType.Mandatory,
                                    SchemaHeaderType.Default
                                )
                            );

                            // One item per section. It receives the subheader and section records,
                            // the schema's type id, the shared directive information, the
                            // schema-wide number flag, and the section's Description converted to
                            // a translatable string. Chapter 2 sections all have string.Empty as
                            // their description. Many annex sections carry a multi-line "Beakta:"
                            // text, and some use "" instead.
                            items.Add(new Afs2023SchemaRiskItem(
                                    subHeader,
                                    section,
                                    itemTypeId,
                                    directiveInformation,
                                    displayNumber,
                                    section.Description.ToTranslatable()
                                )
                            );
                        }
                    }
                }
            }

            /// <summary>
            /// Explicit interface implementations, so these members are reachable only through
            /// IRiskItemTypeSchema, not on the private class itself.
            /// </summary>
            RiskItemTypeId IRiskItemTypeSchema.TypeId => itemTypeId;
            /// <summary>
            /// Returns the items list itself. List&lt;T&gt; implements IReadOnlyList&lt;T&gt;, so
            /// no conversion or copy takes place, and callers see the list in the order the
            /// constructor filled it.
            /// </summary>
            IReadOnlyList<ISchemaRiskItem> IRiskItemTypeSchema.RiskItems => items;
            /// <summary>
            /// Returns the headers list as filled by the constructor, with every parent entry
            /// appearing before its children.
            /// </summary>
            IReadOnlyList<ISchemaHeader> IRiskItemTypeSchema.Headers => headers;
        }

        private sealed partial class Afs2023SchemaRiskItem : ISchemaRiskItem
        {
            /// <summary>
            /// The section record this item was created from. Number reads its Id, so an item built
            /// from the Annex 1 section "2.13" reports Number "2.13".
            /// </summary>
            private AfsSection schema;
            /// <summary>
            /// Reported unchanged as DisplayNumber. It is false for every chapter 2 item and true
            /// for every Annex 1 and Annex 2 item, as set by the schema fields.
            /// </summary>
            private bool displayNumber;
            /// <summary>
            /// Returned as-is by Description. For chapter 2 items it is the translated form of an
            /// empty string.
            /// </summary>
            private TString description;
            /// <summary>
            /// Read only by GetDirectiveInformation, which reports success when this field is
            /// non-null and failure when it is null.
            /// </summary>
            private IDirectiveInformation versionInformation;

            /// <summary>
            /// Explicit interface members that expose the item's stored values without computing
            /// anything.
            /// </summary>
            SchemaRiskItemId ISchemaRiskItem.Id => id;

            /// <summary>
            /// Comes straight from the section definition rather than from a separate numbering
            /// step. Chapter 2 items therefore report ids such as "afs2023_12", and Annex 2 items
            /// report "2" to "6".
            /// </summary>
            string ISchemaRiskItem.Number => schema.Id;
            /// <summary>
            /// Returns the name field of this item as held.
            /// </summary>
            TString ISchemaRiskItem.Name => name;
            /// <summary>
            /// Returns the description supplied when the item was created.
            /// </summary>
            TString ISchemaRiskItem.Description => description;
            /// <summary>
            /// Returns the schema-wide flag; no item overrides it on its own.
            /// </summary>
            bool ISchemaRiskItem.DisplayNumber => displayNumber;
            /// <summary>
            /// Returns the item's stored type id.
            /// </summary>
            RiskItemTypeId ISchemaRiskItem.RiskItemType => itemTypeId;

            /// <summary>
            /// Returns the header id stored for this item.
            /// </summary>
            SchemaHeaderId ISchemaRiskItem.HeaderId => headerId;
            /// <summary>
            /// Returns the stored questions list.
            /// </summary>
            IReadOnlyList<ISchemaQuestion> ISchemaRiskItem.Questions => questions;

            /// <summary>
            /// The languageCode argument is not read in this body, so every language gets the same
            /// directive information object or the same failure.
            /// </summary>
            ITryResult<IDirectiveInformation> ISchemaRiskItem.GetDirectiveInformation(
                string languageCode
            )
            {
                // Success depends only on whether the field holds a value.
                if (versionInformation is not null)
                {
                    // Wraps the stored directive information unchanged.
                    return TryResult<IDirectiveInformation>.GetSuccess(versionInformation);
                }

                // The failure result is returned when no directive information is held.
                return TryResult<IDirectiveInformation>.Fail;
            }
        }

        /// <summary>
        /// A positional record implementing ISchemaQuestion. Its four properties are Number, Id,
        /// IsHeader and Text, and it gets value equality from the record. It carries a TString
        /// text, whereas the definition-side AfsQuestion carries a plain string and an IsAnswerable
        /// flag.
        /// </summary>
        private sealed record Afs2023Question(string Number, string Id, bool IsHeader, TString Text)
            : ISchemaQuestion;

        #endregion

        #region Schema Definition

        /// <summary>
        /// The first part of every SchemaHeaderId built by the three schemas. Because it is a
        /// const, its value is available in the static schema initialisers above, even though it is
        /// declared after them.
        /// </summary>
        private const string ID = "Afs2023_11";
        /// <summary>
        /// The legal caption and text for chapter 2, sections 1–19. Only AfsSchema uses it, as the
        /// single item of its shared DirectiveInformation. It is a verbatim @"" literal, so the
        /// line breaks, blank lines and leading spaces before numbered points are kept exactly as
        /// written. A double quote inside it would have to be written as two double quotes.
        /// </summary>
        private const string LEGAL_AFS =
            @"2 kap. Användning av arbetsutrustning

Då gäller föreskrifterna

1 § Dessa bestämmelser gäller användning av arbetsutrustning i arbetet. Bestämmelserna i dessa föreskrifter reglerar all verksamhet där arbetstagarna utför arbete för arbetsgivares räkning.

Vem föreskrifterna riktar sig till

2 § Arbetsgivaren ansvarar för att föreskrifterna i detta kapitel följs. Med arbetsgivare likställs den som hyr in arbetskraft.

Den som ensam eller gemensamt med familjemedlem driver yrkesmässig verksamhet utan anställd, ska följa bestämmelserna i detta kapitel. Detta följer av 3 kap. 5 § andra stycket arbetsmiljölagen (1977:1160). Det innebär att den som driver sådan verksamhet ska följa det som sägs i detta kapitel om arbetsgivare och om arbetstagare.

Av 1 och 3 kap. arbetsmiljölagen följer att föreskrifterna i detta kapitel under vissa omständigheter kan medföra skyldigheter även för andra än arbetsgivaren. Det som sägs i detta kapitel gäller då även dem.

Definitioner
3 § I detta kapitel har följande begrepp dessa betydelser.

Användning av arbetsutrustning: Aktivitet med arbetsutrustning, som start och stopp, nyttjande, transport, montering, installation, demontering, reparation, ändring, service, rengöring och underhåll.

Arbetsutrustning: Maskin, anordning, verktyg, redskap eller installation som används i arbetet.

EES: Europeiska ekonomiska samarbetsområdet.

Riskområde:  Område inom arbetsutrustningen eller i dess omgivning, där utrustningen kan medföra risk för ohälsa eller olycksfall för någon som helt eller delvis uppehåller sig där.

Självgående arbetsutrustning: Utrustning med eller utan förare, som har någon form av maskinell framdrivning av åkrörelsen.

Krav på den arbetsutrustning som används

4 § Undersökning och riskbedömning ska göras för att bedöma om den arbetsutrustning som väljs och används är lämplig för det arbete som ska utföras, eller om den har anpassats till det på lämpligt sätt så att den kan användas med betryggande säkerhet. De riskmoment som föreligger på grund av användningen av arbetsutrustningen ska undersökas och riskbedömas.

5 § Om en arbetsutrustning omfattades av svenska föreskrifter, som överför Europeiska unionens produktdirektiv till svensk rätt eller produktförordningar när den släpptes ut på marknaden eller togs i drift inom EES, gäller följande. Utrustningen får användas bara om den uppfyller kraven på utformning och information om användningen, som finns i de föreskrifterna eller de produktförordningar som gällde för den när den släpptes ut på marknaden eller togs i drift.

Detsamma gäller en arbetsutrustning, som omfattades av motsvarande föreskrifter i något annat land inom EES. Vad beträffar märkning, interaktiv programvara och bruksanvisning, gäller vid användningen dock alltid de krav på språk, som följer av de svenska föreskrifterna.

6 § När en arbetsutrustning inte omfattas av 5 §, ska arbetsgivaren se till att den uppfyller kraven i bilaga 1, när den används. En arbetsutrustning som bara i vissa avseenden omfattas av krav enligt 5 §, ska i övrigt uppfylla kraven i bilaga 1, när den används.

Varor som lagligen saluförs i en annan medlemsstat i Europeiska unionen eller i Turkiet, eller som har sitt ursprung i och som lagligen saluförs i en Eftastat som är part i EES-avtalet förutsätts vara förenliga med dessa föreskrifter. Tillämpningen av dessa föreskrifter omfattas av Europaparlamentets och rådets förordning (EU) 2019/515 av den 19 mars 2019 om ömsesidigt erkännande av varor som är lagligen saluförda i en annan medlemsstat och om upphävande av förordning (EG) nr 764/2008.

Krav vid användning av arbetsutrustning

Allmänt

7 § Arbetsgivaren ska se till att arbetsutrustningen förvaras, installeras, placeras och används, så att betryggande säkerhet mot ohälsa och olycksfall finns.

8 § En arbetsutrustning får bara användas för det ändamål och under de förutsättningar den är avsedd eller lämpad för.

9 § Arbetsgivaren ska vid användning av arbetsutrustning se till att kraven i bilaga 2 är uppfyllda.

10 § Arbetsgivaren ska fortlöpande kontrollera att instruktionerna om användning av arbetsutrustningen följs.

Ergonomi

11 §  Arbetsgivaren ska se till att en arbetsutrustning används med lämpliga arbetsställningar och arbetsrörelser och även i övrigt på ett ergonomiskt lämpligt sätt. I Arbetsmiljöverkets föreskrifter och allmänna råd (AFS 2023:10) om risker i arbetsmiljön finns grundläggande bestämmelser om belastningsergonomi.

Information och instruktioner

12 § Arbetsgivaren ska se till att alla arbetstagare får nödvändiga instruktioner och information om 
 1. hur arbetsutrustningen ska användas,
 2. onormala situationer som kan förutses vid användningen,
 3. vilka erfarenheter som man gjort under tidigare användning av arbetsutrustningen, och
 4. vilken personlig skyddsutrustning de vid behov ska använda.

De instruktioner som följer med arbetsutrustningen vid leveransen, ska vara tillgängliga för de arbetstagare som berörs, och vid behov kompletteras med skriftliga eller muntliga instruktioner.

Information och instruktioner ska vara begripliga, för de arbetstagare som berörs.

Arbetsutrustning med särskilda risker

13 § Om en arbetsutrustning kan medföra särskild risk för ohälsa eller olycksfall enligt riskbedömningen, ska arbetsgivaren ordna arbetet så att bara de som har till uppgift att använda utrustningen får göra detta. De som sköter kontroll, reparation, ändring, service, rengöring och underhåll av en sådan anordning, ska vara särskilt utsedda.

14 § Arbetsgivare, som låter en arbetstagare använda en arbetsutrustning enligt 13 §, ska ha dokumentation över dennas praktiska och teoretiska kunskaper med avseende på säker användning av utrustningen.

Arbetstagare, som inte omfattas av första stycket, men som använder en arbetsutrustning enligt 13 § på ett gemensamt arbetsställe, ska ha motsvarande dokumentation tillgänglig på arbetsstället.

Underhåll och kontroll av arbetsutrustning

15 § Så länge en arbetsutrustning används, ska arbetsgivaren säkerställa att utrustningen underhålls, så att den uppfyller kraven i dessa föreskrifter. När det finns en underhållsjournal till arbetsutrustningen, ska den hållas aktuell.

16 § Om säkerheten beror på hur installationen har utförts ska arbetsgivaren säkerställa att arbetsutrustningen kontrolleras efter installation, men innan den tas i bruk första gången, för att säkerställa att den är korrekt installerad och fungerar väl. Detsamma gäller när utrustningen har flyttats och monterats på en ny plats.

17 § Arbetsgivaren ska se till att en arbetsutrustning som slits, åldras eller utsätts för annan negativ påverkan som kan leda till farliga situationer, genomgår regelbundna kontroller och vid behov regelbundna prov.

18 § Arbetsgivaren ska se till att extra kontroller görs av säkerheten hos en arbetsutrustning efter
 1. ombyggnad,
 2. olycka,
 3. olika naturfenomen,
 4. långa stilleståndsperioder, eller
 5. varje gång något annat ovanligt har inträffat, som kan påverka säkerheten hos en arbetsutrustning negativt.

19 § Resultaten av kontroller enligt 16–18 §§ ska dokumenteras av arbetsgivaren och en bedömning ska göras, av vilka åtgärder som behöver vidtas. När en arbetsutrustning används utanför företaget, ska den åtföljas av ett bevis på när den senaste kontrollen utfördes.";

        /// <summary>
        /// The chapter 2 checklist: one header with an empty id, the subheader "afs2023Header", and
        /// six sections grouped by paragraph range (4–6, 7–10, 11, 12, 13–14, 15–19). Section
        /// descriptions are string.Empty. Entries created with false as the third argument are
        /// lead-in lines ending in ":" whose "- …" sub-points follow as separate answerable
        /// entries. For example, "afs2023_12.1" introduces "afs2023_12.1.1" to "afs2023_12.1.4".
        /// </summary>
        private static AfsHeader[] GetAfsDefinition()
        {
            // A new array tree is returned on every call. The AfsSchema field initialiser calls it
            // while the type is initialised.
            return new[]
            {
                new AfsHeader(string.Empty,
                    string.Empty,
                    new[]
                    {
                        new AfsSubHeader("afs2023Header",
                            "2 kap. 4-19 § - Användning av arbetsutrustning (Arbetsgivarens ansvar)",
                            new[]
                            {
                                new AfsSection("afs2023_4_6",
                                    "4-6 § - Krav på den arbetsutrustning som används",
                                    string.Empty,
                                    new[]
                                    {
                                        new AfsQuestion("afs2023_4_6.1",
                                            "1. Undersöks och riskbedöms\u00A0att valet av arbetsutrustning är lämplig för det arbete som ska utföras eller om arbetsutrustning anpassats på lämpligt sätt så att den kan användas med betryggande säkerhet?"
                                        ),
                                        new AfsQuestion("afs2023_4_6.2",
                                            @"2. Undersöks och riskbedöms de moment som föreligger på grund av användning av arbetsutrustning?"
                                        ),
                                        new AfsQuestion("afs2023_4_6.3",
                                            @"3. Säkerställs att arbetsutrustningen efterlever de krav på utformning och information om användning, som finns i gällande föreskrifter eller produktförordningar när den släpptes ut på marknaden eller togs i drift?"
                                        ),
                                    }
                                ),
                                new AfsSection(
                                    "afs2023_7_10",
                                    "7-10 § - Krav vid användning av arbetsutrustning",
                                    string.Empty,
                                    new[]
                                    {
                                        new AfsQuestion("afs2023_7_10.1",
                                            @"1. Förvaras, installeras, placeras och används arbetsutrustningen på ett betryggande sätt med avsikt att förhindra ohälsa eller olycka?"
                                        ),
                                        new AfsQuestion("afs2023_7_10.2",
                                            @"2. Används arbetsutrustningen endast för det ändamål och under de förutsättningar den är avsedd eller lämpad för?"
                                        ),
                                        new AfsQuestion("afs2023_7_10.3",
                                            @"3. Uppfylls kraven i Bilaga 2 – Organisatoriska krav för användning av arbetsutrustning?"
                                        ),
                                        new AfsQuestion("afs2023_7_10.7",
                                            @"4. Kontrolleras fortlöpande att instruktionerna om användning av arbetsutrustningen följs?"
                                        ),
                                    }
                                ),
                                new AfsSection(
                                    "afs2023_11",
                                    "11 § - Ergonomi",
                                    string.Empty,
                                    new[]
                                    {
                                        new AfsQuestion("afs2023_11.1",
                                            @"1. Säkerställs att arbetsutrustningen används med lämpliga arbetsställningar, arbetsrörelser och i övrigt på ett ergonomiskt lämpligt sätt?"
                                        ),
                                    }
                                ),
                                new AfsSection(
                                    "afs2023_12",
                                    "12 § - Information och instruktioner",
                                    string.Empty,
                                    new[]
                                    {
                                        new AfsQuestion("afs2023_12.1",
                                            @"1. Får alla arbetstagare nödvändiga instruktioner och information om:",
                                            false
                                        ),
                                        new AfsQuestion("afs2023_12.1.1",
                                            @"- Hur arbetsutrustningen ska användas?"
                                        ),
                                        new AfsQuestion("afs2023_12.1.2",
                                            @"- Onormala situationer som kan förutses vid användning?"
                                        ),
                                        new AfsQuestion("afs2023_12.1.3",
                                            @"- Eventuella tidigare erfarenheter från användning av arbetsutrustningen?"
                                        ),
                                        new AfsQuestion("afs2023_12.1.4",
                                            @"- Personlig skyddsutrustning som vid behov ska användas?"
                                        ),
                                        new AfsQuestion("afs2023_12.2",
                                            @"2. Tillhandahålls instruktioner som medföljer arbetsutrustningen vid leverans tillgänglig för berörda arbetstagare?"
                                        ),
                                        new AfsQuestion("afs2023_12.3",
                                            @"3. Kompletteras instruktioner skriftligt eller muntligt vid behov?"
                                        ),
                                        new AfsQuestion("afs2023_12.4",
                                            @"4. Är information och instruktioner begripliga för de arbetstagare som berörs?"
                                        ),
                                    }
                                ),
                                new AfsSection(
                                    "afs2023_13_14",
                                    "13-14 § - Arbetsutrustning med särskilda risker",
                                    string.Empty,
                                    new[]
                                    {
                                        new AfsQuestion("afs2023_13_14.1",
                                            "1. Om en arbetsutrustning kan medföra särskild risk för ohälsa eller olycksfall,\u00A0säkerställs det att:",
                                            false
                                        ),
                                        new AfsQuestion("afs2023_13_14.1.1",
                                            @"- Endast de som har till uppgift att använda utrustningen, får göra detta?"
                                        ),
                                        new AfsQuestion("afs2023_13_14.1.2",
                                            @"- De som sköter kontroll, reparation, ändring, service, rengöring och underhåll, är särskilt utsedda?"
                                        ),
                                        new AfsQuestion("afs2023_13_14.2",
                                            @"2. Finns dokumentation som visar arbetstagarens praktiska och teoretiska kunskaper för säker användning av arbetsutrustningen?"
                                        ),
                                        new AfsQuestion("afs2023_13_14.3",
                                            @"3. Finns dokumentation tillgänglig på arbetsstället som visar andra arbetstagare, som inhyrd personal, praktiska och teoretiska kunskaper för säker användning av arbetsutrustningen?"
                                        ),
                                    }
                                ),
                                new AfsSection(
                                    "afs2023_15_19",
                                    "15-19 § - Underhåll och kontroll av arbetsutrustning",
                                    string.Empty,
                                    new[]
                                    {
                                        new AfsQuestion("afs2023_15_19.1",
                                            @"1. Säkerställs att arbetsutrustningen underhålls löpande för att uppfylla föreskrifternas krav under hela användningstiden?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.2",
                                            @"2. Hålls underhållsjournalen för arbetsutrustningen uppdaterad när en sådan journal finns?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.3",
                                            @"3. Om säkerheten beror på installationen, säkerställs det att arbetsutrustningen kontrolleras efter installation innan den tas i bruk första gången, för att bekräfta att den är korrekt installerad och fungerar väl?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.4",
                                            @"4. Säkerställs att arbetsutrustningen kontrolleras på nytt när den har flyttats och installerats på en ny plats?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.5",
                                            "5. Genomgår arbetsutrustning som slits, åldras eller utsätts för annan negativ påverkan som kan leda till farliga situationer regelbundna \u00A0kontroller och vid behov regelbundna prov?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.6",
                                            @"6. Utförs extra kontroller av säkerheten hos en arbetsutrustning efter:",
                                            false
                                        ),
                                        new AfsQuestion("afs2023_15_19.6.1",
                                            @"- Ombyggnad?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.6.2",
                                            @"- Olycka?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.6.3",
                                            @"- Olika naturfenomen?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.6.4",
                                            @"- Långa stilleståndsperioder?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.6.5",
                                            @"- Något ovanligt har inträffat som kan påverka säkerheten negativt?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.7",
                                            @"7. Dokumenteras, bedöms och ev. åtgärdas kontroller enligt 16-18 §?"
                                        ),
                                        new AfsQuestion("afs2023_15_19.8",
                                            @"8. Om en arbetsutrustning används utanför företaget, åtföljs den av ett bevis på när den senaste kontrollen utfördes?"
                                        ),
                                    }
                                ),
                            }
                        ),
                    }
                ),
            };
        }

        /// <summary>
        /// The top level of a definition tree. An empty Id tells the schema constructor to skip
        /// this level and make the subheaders roots. Record equality compares the SubHeaders array
        /// by reference, not by contents.
        /// </summary>
        private sealed record AfsHeader(string Id, string Text, AfsSubHeader[] SubHeaders);

        /// <summary>
        /// The middle level of a definition tree. Its Id is also looked up in OptionalSubheaders to
        /// decide whether the subheader is Optional.
        /// </summary>
        private sealed record AfsSubHeader(string Id, string Text, AfsSection[] Sections);

        /// <summary>
        /// One checklist section. Its Id becomes both a header id and the item's Number, its
        /// Description becomes the item description, and Questions holds the lines shown under it.
        /// Description is a regular string literal in the annex definitions, so "\n" there is a
        /// real newline and quotes are escaped with a backslash, unlike the @"" literals used for
        /// most question texts.
        /// </summary>
        private sealed record AfsSection(string Id, string Text, string Description, AfsQuestion[] Questions);

        /// <summary>
        /// The Annex 2 checklist: an empty header, the subheader "afsA2", and sections "2" to "6".
        /// Each section starts with a bold lead-in entry, written as "[b]…[/b]" and marked with
        /// false. Each lead-in is followed by the answerable questions for that subpoint, so
        /// section "2" has five lead-ins and nine questions ("2.1" to "2.9"). Descriptions are long
        /// "Beakta:" notes written as regular literals with "\n" line breaks.
        /// </summary>
        private static AfsHeader[] GetOrganizationalRequirements() =>
            new[]
            {
                new AfsHeader(string.Empty,
                    string.Empty,
                    new[]
                    {
                        new AfsSubHeader("afsA2",
                            "Bilaga 2 Organisatoriska krav för användning av arbetsutrustning",
                            new[]
                            {
                                new AfsSection("2",
                                    "Allmänna krav",
                                    "Beakta:\nBra planering och förberedelser minskar riskerna.\nHa företagets verksamhet som utgångspunkt, \nanalysera alla riskkällor. Beakta särskilt oväntade händelser där service och underhållspersonal kan utsättas för risker.\nInstruktioner skall finnas som underlättar arbetet särskilt om flera aktörer finns.\nStäll krav på underlaget från underleverantörer.\nAnsvarsfördelningen där flera aktörer samarbetar.\nRutiner för och kontroll av att energitillförseln är bruten.\nKontrollera ackumulerad energi så att avlastning skett eller kan ske säkert.\nOm hela eller delar av maskin måste vara igång vid service/underhåll måste de speciella förhållande som då råder beaktas.\nTydlig skyltning som visar vad som pågår.\nAtt utrustningen är säkert stoppad, ingen oavsiktlig start kan ske, inga felfunktioner i styrsystemet. \nAnvänd \"Bryt och lås\"-rutiner.\nGör en riskbedömning på de skyddsanordningar som finns. Ger de tillräckligt skydd för att säkert kunna arbeta tillfälligt i riskområdet?\nViktiga delar i riskbedömningen:\n-fastställ riskområdet\n-fastställ alla risker\n-kontrollera styrsystemets säkerhet\n-finns risk för oväntad start\n-beakta risker med olika personalgrupper som kan vistas \ni riskområdet\n-bekräfta att alla risker förebyggts\n-kontrollera att \"säkra stopp\" tekniken fungerar\nSäkerheten måste finnas även när arbete måste ske\n med skydd avaktiverade.",
                                    new[]
                                    {
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("2subheader1",
                                            @"[b]2.1 Montering, installation, demontering, service, underhåll, rengöring och besiktning[/b]",
                                            false
                                        ),
                                        new AfsQuestion("2.1",
                                            @"1. Finns rutiner för planering och förberedelser samt instruktioner för hur arbetet skall utföras?"
                                        ),
                                        new AfsQuestion("2.2",
                                            @"2. Finns ansvarig för samordning av säkerheten utsedd?"
                                        ),
                                        new AfsQuestion("2.3",
                                            @"3. Finns rutiner att kontrollera att energitillförseln är frånkopplad och låst om så måste ske?"
                                        ),
                                        new AfsQuestion("2.4",
                                            @"4. Finns rutiner för att avlasta ackumulerad energi?"
                                        ),
                                        new AfsQuestion("2.5",
                                            @"5. Finns rutiner för skyltning i samband servicearbete (då så krävs)?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("2subheader2",
                                            @"[b]2.2 Inställning av skyddsanordningar m.m.[/b]",
                                            false
                                        ),
                                        new AfsQuestion("2.6",
                                            @"6. Finns rutiner att kontroller att ställbara skydd och skyddsanordningar är rätt inställda och fastsatta?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("2subheader3",
                                            @"[b]2.3 Driftstörningar[/b]",
                                            false
                                        ),
                                        new AfsQuestion("2.7",
                                            @"7. Finns rutiner för att säkert avhjälpa driftstörningar?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("2subheader4",
                                            @"[b]2.4 Avaktiverade skyddsanordningar[/b]",
                                            false
                                        ),
                                        new AfsQuestion("2.8",
                                            @"8. Undviks risker vid avaktivering av skyddsanordningar?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("2subheader5",
                                            @"[b]2.5 Blixtnedslag[/b]",
                                            false
                                        ),
                                        new AfsQuestion("2.9",
                                            @"9. Undviks risker i samband med blixtnedslag?"
                                        ),
                                    }
                                ),
                                new AfsSection("3",
                                    "Ytterligare krav vid användning av mobila arbetsutrustningar",
                                    "Beakta: \nArbete i slänt, åkbar utrustning inte välter och att specialmaskiner för gräsklippning används där lutningen är över 50 %. \nLuftkudde klippare inte skall användas i slänt eller kuperad terräng, halkrisker.\nYttre förhållanden såsom vind, halka, siktproblem.",
                                    new[]
                                    {
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3subheader1",
                                            @"[b]3.1 Förare[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1",
                                            @"1. Har föraren tillräckliga kunskaper för att använda utrustningen?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3subheader2",
                                            @"[b]3.2 Trafikregler[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.2",
                                            @"2. Finns och följs fastställda trafikregler för arbetsområdet?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3subheader3",
                                            @"[b]3.3 Arbetande till fots[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.3",
                                            @"3. Undviks risker för arbetstagare till fots?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3subheader4",
                                            @"[b]3.4 Persontransporter[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.4",
                                            @"4. Undviks risker vid persontransporter?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3subheader5",
                                            @"[b]3.5 Luftväxling[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.5",
                                            @"5. Undviks risker vid användning av förbränningsmotorer?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3subheader6",
                                            @"[b]3.6 Yttre faktorer[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.6",
                                            @"6. Undviks risker förorsakade av yttre omständigheter?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3subheader7",
                                            @"[b]3.7 Säkring mot oavsiktlig rörelse[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.7",
                                            @"7. Undviks risker för oavsiktliga rörelser vid färd eller när föraren lämnar operatörsplatsen?"
                                        ),
                                        new AfsQuestion("3.8",
                                            @"8. Stoppas arbetsutrustningen så att den inte kan starta oavsiktligt?"
                                        ),
                                    }
                                ),
                                new AfsSection("4",
                                    "Ytterligare krav vid användning av arbetsutrustningar avsedda för tillfälligt arbete på nivåer över mark- eller golvplan eller annat höjdarbete",
                                    "Beakta: \nDe stora hälsorisker arbetstagare kan utsättas för vid arbete ovan mark och golvplan. Särskilda föreskrifter finns för byggnads och anläggningsarbete. Dessa säger att om det finns risk för fall till lägre nivå med nivåskillnad över två meter skall en arbetsmiljöplan finnas innan arbetsplatsen etableras.\nVal av arbetsutrustning.\nUtrustningen används korrekt.\nErforderlig utbildning.\nAndra regler från Arbetsmiljöverket.\nReparbete = Välj och använd utrustning för det specifika tillfället se till att erforderlig utbildning för användning och skötsel genomförs.\nRådande vädersituation, vind, värme, kyla, regn, snö, åska.\nFölj leverantörens anvisningar, uppfyll kraven i standarder.",
                                    new[]
                                    {
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("4subheader1",
                                            @"[b]4.1.1 Val av arbetsutrustning[/b]",
                                            false
                                        ),
                                        new AfsQuestion("4.1.1",
                                            @"1. Undviks risker genom val av säker arbetsutrustning?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("4subheader3",
                                            @"[b]4.1.2 Åtgärder för att minimera risker[/b]",
                                            false
                                        ),
                                        new AfsQuestion("4.1.2",
                                            @"2. Undviks risker genom de vidtagna åtgärderna (ex genom bromsar hindra fall)?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("4subheader4",
                                            @"[b]4.1.3 Tillfälliga åtgärder[/b]",
                                            false
                                        ),
                                        new AfsQuestion("4.1.3",
                                            @"3. Undviks risker när tillfälliga åtgärder vidtagits (ex tillfällig borttagning av säkerhetsanordning)?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("4subheader5",
                                            @"[b]4.1.4 Väderförhållande[/b]",
                                            false
                                        ),
                                        new AfsQuestion("4.1.4",
                                            @"4. Undviks risk genom att arbetet bara utförs när vädersituationen så tillåter?"
                                        ),
                                    }
                                ),
                                new AfsSection("5",
                                    "Ytterligare krav vid användning av slipmaskiner",
                                    "Beakta: \nSäker placering bakom sprängskydd vid provkörning.",
                                    new[]
                                    {
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("5subheader1",
                                            @"[b]5.1 Provkörning[/b]",
                                            false
                                        ),
                                        new AfsQuestion("5.1",
                                            @"1. Undviks risker genom att utföra provkörningar under säkra förhållanden?"
                                        ),
                                    }
                                ),
                                new AfsSection("6",
                                    "Ytterligare krav vid arbete med hjul och däck",
                                    "Beakta: \nDäcksprängning vid större däck.",
                                    new[]
                                    {
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("6subheader1",
                                            @"[b]6.1 Pumpning[/b]",
                                            false
                                        ),
                                        new AfsQuestion("6.1",
                                            @"1. Undviks risk genom att använda en lämplig plats och ett för ändamålet lämpligt skydd?"
                                        ),
                                    }
                                ),
                            }
                        ),
                    }
                ),
            };

        /// <summary>
        /// One line in a section. IsAnswerable defaults to true, so only lead-ins need to pass
        /// false explicitly. In the data these lead-ins are either bold "[b]…[/b]" subpoint titles
        /// or sentences ending in ":" or "," that the following entries complete, for example
        /// "3.1subheader9" with "Om nej på punkt 9," before "3.1.10" and "3.1.11".
        /// </summary>
        private sealed record AfsQuestion(string Id, string Text, bool IsAnswerable = true);

        /// <summary>
        /// The legal caption and text for Annex 2, used only by AfsSchemaA2. It is a verbatim
        /// literal, so its paragraph breaks and the leading spaces before some headings are part of
        /// the stored text.
        /// </summary>
        private const string LEGAL_AFS_A2 =
            @"Bilaga 2 Organisatoriska krav för användning av arbetsutrustning

1. Allmänt

Kraven i bilagan gäller bara när respektive risk finns, när arbetsutrustningen används.
 2. Allmänna krav på arbetsutrustningar
 2.1 Montering, installation, demontering, service, underhåll, rengöring och besiktning

Monterings-, installations-, demonterings-, service-, underhålls- och rengöringsarbeten samt besiktning ska utföras på ett säkert sätt. Särskild hänsyn ska tas till anvisningar från tillverkaren.

Arbetet ska planeras och förberedas och om det behövs ska
 1. en skriftlig instruktion för arbetet upprättas, och
 2. någon utses, som ansvarar för att samordna arbetet och som har ett övergripande ansvar för säkerheten.

Vid service-, underhålls- och rengöringsarbeten ska ingående energitillförsel normalt kopplas från och om det inte är uppenbart onödigt, ska frånkopplingsdonet låsas. Åtgärder ska vidtas, så att eventuell ackumulerad energi inne i arbetsutrustningen inte kan orsaka oförutsedda rörelser eller andra farliga händelser.

Det ska finnas skyltar med upplysning om att service-, underhålls-, rengörings- eller besiktningsarbete pågår, om det inte är uppenbart omotiverat.

2.2 Inställning av skyddsanordningar m.m.

Ställbara skyddsanordningar och andra anordningar med skyddsfunktion, där skyddsfunktionen är beroende av inställningen, ska vara rätt inställda och ordentligt fastsatta.

2.3 Driftstörningar

En arbetsutrustning ska vara säkert stoppad eller på annat sätt säkrad, när driftstörningar avhjälps eller vid annat tillfälligt arbete i utrustningens riskområde.

2.4 Avaktiverade skyddsanordningar

Vid ett arbete som kräver att en skyddsanordning tillfälligt sätts ur funktion eller tas bort, ska åtgärder vidtas så att det ändå går att utföra arbetet säkert. 

Anordningen ska genast återställas, när arbetet är avslutat.

2.5 Blixtnedslag

En arbetsutrustning som kan drabbas av blixtnedslag när den används, ska vara försedd med en lämplig anordning, som skyddar mot effekterna av ett blixtnedslag, så att inte någon kommer till skada.
 3. Ytterligare krav vid användning av mobila arbetsutrustningar
 3.1 Förare

En självgående arbetsutrustning får bara framföras av en person, som har tillräckliga kunskaper för att framföra den säkert.

3.2 Trafikregler

När mobila arbetsutrustningar rör sig inom ett arbetsområde, ska trafikregler fastställas och följas.

3.3 Arbete till fots

Åtgärder ska vidtas så att arbetstagare som rör sig till fots inte kan komma in på ett område där självgående arbetsutrustningar är igång.

Om det krävs att arbetstagare till fots är närvarande, för att ett arbete ska bli fullgott, ska lämpliga åtgärder vidtas, för att förhindra att de skadas av utrustningen.

3.4 Persontransporter

Personer får bara transporteras på mobila maskindrivna arbetsutrustningar, om lämpliga skyddsåtgärder vidtagits. Om arbete måste utföras under färden, ska hastigheten vid behov anpassas till detta.

3.5 Luftväxling

En mobil arbetsutrustning med förbränningsmotor får inte användas på arbetsområden, om luftväxlingen inte är tillräcklig för att garantera hälsa och säkerhet.

3.6 Yttre faktorer

Ett arbete med mobila arbetsutrustningar ska planeras med hänsyn till de särskilda risker som terräng, väderlek och det aktuella arbetet kan medföra.

3.7 Säkring mot oavsiktlig rörelse

Maskindelar ska vara säkrade, om det finns risk för farliga oavsiktliga rörelser vid färd eller när föraren lämnat förar- eller operatörsplatsen.

En arbetsutrustning som stoppats, ska vara säkrad mot oavsiktlig rörelse, så att den bara kan sättas i rörelse avsiktligt.

4. Ytterligare krav vid användning av arbetsutrustningar avsedda för tillfälligt arbete på nivåer över mark- eller  golvplan eller annat höjdarbete

4.1 Allmänt

4.1.1 Val av arbetsutrustning

Om ett tillfälligt arbete på nivåer över mark- eller golvplan eller annat höjdarbete inte kan utföras säkert, från ett lämpligt underlag och under ergonomiskt lämpliga förhållanden, ska den arbetsutrustning väljas, som bäst garanterar och upprätthåller säkra arbetsförhållanden.

Gemensamma skyddsåtgärder ska prioriteras före användning av personlig skyddsutrustning.

Arbetsutrustningen ska vara dimensionerad och utformad för det arbete som ska utföras och för de belastningar, som går att förutse. Arbetsutrustningen ska också göra det möjligt att förflytta sig riskfritt.

Det lämpligaste sättet för tillträde till en tillfällig arbetsplats vid höjdarbete ska väljas med hänsyn till antalet förflyttningar, höjden och hur länge arbetet ska pågå. Det ska också gå att utrymma arbetsplatsen i en nödsituation. Förflyttning mellan utrustning för tillträde och en plattform, ett ställningslag eller en landgång får inte innebära någon ytterligare fallrisk.

4.1.2 Åtgärder för att minimera risker

Beroende på vilken sorts arbetsutrustning som valts på grundval av ovannämnda punkter, ska lämpliga åtgärder vidtas för att minimera de risker för ohälsa och olycksfall, som är förenade med denna typ av utrustning.

Om det behövs, ska anordningar för skydd mot fall installeras. De ska vara utförda på ett sådant sätt och ha en sådan hållfasthet, att de förhindrar eller bromsar fall, för att så långt som möjligt förhindra att någon skadas. Gemensamma skyddsanordningar mot fall får bara utelämnas vid platser för tillträde till stegar eller trappor.

4.1.3 Tillfälliga åtgärder

När det är nödvändigt att tillfälligt ta bort en gemensam skyddsanordning mot fall, för att utföra ett arbete, ska andra effektiva skyddsåtgärder mot fall vidtas. Arbetet får inte utföras, innan dessa åtgärder har vidtagits. När arbetet är slut eller avslutats tillfälligt, ska de gemensamma skyddsanordningarna mot fall återställas.

4.1.4 Väderförhållanden

Ett tillfälligt arbete på nivåer över mark- eller golvplan, eller annat höjdarbete, får bara utföras när väderförhållandena inte innebär någon risk för ohälsa eller olycksfall.
Om ljusförhållandena är otillräckliga, ska lämplig belysning användas.

5. Ytterligare krav vid användning av slipmaskiner

5.1 Provkörning

När ett slipverktyg monterats i en slipmaskin, ska maskinen provköras med det högsta varvtal som den kommer att köras med under arbetet. Provkörningen ska genomföras på ett sådant sätt, att det inte uppstår någon risk för personskador.

6. Ytterligare krav vid arbete med hjul och däck

6.1 Pumpning

Vid risk för personskador ska ett däck pumpas på en plats eller i en skyddsanordning, som är utformad och dimensionerad så, att den motstår eller avleder tryckvågen vid en däcksprängning och fångar upp utslungade hjuldelar. Skyddsanordningen ska vara utförd och placerad så, att den som pumpar, eller någon annan som befinner sig i närheten, inte skadas vid en däcksprängning. Vid lufttrycksjustering gäller kraven ovan bara om lufttrycket varit så lågt, att det är risk för att däcket skadats.

En pumpning och därmed sammanhängande däcktömning ska kunna skötas från en skyddad plats.

Under en pågående pumpning, får ingen uppehålla sig i riskområdet för en däcksprängning.";

        /// <summary>
        /// The legal text for Annex 1, used only by AfsSchemaA1. It is a verbatim literal, so a
        /// line break inside a sentence, such as the one in section 2.6, is stored exactly as
        /// written.
        /// </summary>
        private const string LEGAL_AFS_A1 =
            @"Bilaga 1 Tekniska krav för användning av arbetsutrustning

1. Allmänt

Kraven i denna bilaga gäller bara när respektive risk finns, när arbetsutrustningen används.

För en arbetsutrustning som ska uppfylla kraven i denna bilaga, krävs inte nödvändigtvis samma åtgärder, som för att uppfylla de grundläggande kraven på en arbetsutrustning, som omfattas av 5 §.

2. Allmänna krav på arbetsutrustningar
2.1 Hållfasthet och stabilitet

En arbetsutrustning ska ha betryggande hållfasthet och stabilitet.

2.2 Belastningsergonomi

En arbetsutrustning ska vara beskaffad så att arbetet kan utföras i lämpliga arbetsställningar och med lämpliga arbetsrörelser.

2.3 Manöveranordningar och styrsystem

Manöveranordningar på arbetsutrustning ska, om de kan påverka säkerheten, vara klart synliga och identifierbara och där så är nödvändigt, vara märkta på ett ändamålsenligt sätt.

Om det är möjligt, ska manöveranordningarna vara placerade utanför riskområden. De ska också vara placerade så att det inte medför några risker vid handhavandet. De får inte ge upphov till risker på grund av en oavsiktlig manöver.

Om säkerheten kräver att manövrer utförs i en viss ordning, ska det finnas blockeringar (förreglingar) som hindrar att de utförs i fel ordning, eller på annat sätt vara säkerställt, att de inte går att utföra i fel ordning.

Om det behövs, ska operatören från huvudmanöverplatsen kunna förvissa sig om, att det inte finns någon inom riskområdena. Om det inte går, ska det finnas ett säkert varningssystem, som före varje start automatiskt avger en ljud- och/eller ljussignal. Den som helt eller delvis befinner sig inom riskområdet, ska ha tid och möjlighet att snabbt undgå risker, som beror på att arbetsutrustningen startar eller stoppar.

Styrsystem ska vara säkra och utförda med tanke på de fel, störningar och påfrestningar som kan förutses.

Om en enhet i en arbetsutrustning kan startas och stoppas separat, ska styrsystem och skyddsanordningar vara utförda så att detta kan ske under säkra förhållanden.

2.4 Val av styrsätt

Om en arbetsutrustning kan betjänas såväl manuellt som maskinellt, ska det finnas skyddsanordningar för båda arbetssätten. Vid omställning till manuellt operatörsarbete, ska relevanta skyddsanordningar aktiveras automatiskt.

2.5 Start
En arbetsutrustning får bara gå att starta genom en medveten manöver och med ett manöverdon som är avsett för detta.

Detsamma gäller
 1. vid återstart, oavsett anledningen till stoppet, och
 2. vid styrning av en betydande förändring av arbetsfunktionen (till exempel hastighet, tryck etc.), utom när en återstart eller ändring inte utsätter den som arbetar för någon risk.

Kravet gäller inte, om återstarten eller ändringen i arbetsfunktionen ingår i det normala arbetsförloppet i en automatisk utrustning.

2.6 Stopp

Alla arbetsutrustningar ska ha ett manöverdon, som gör det möjligt att stoppa dem helt, och under säkra förhållanden.

Varje arbetsplats ska ha ett manöverdon, som gör det möjligt att stoppa hela eller delar av arbetsutrustningen, beroende på typen av risk, så att den är i ett 
säkert tillstånd. Stoppdonet ska ha prioritet över startanordningen. När arbetsutrustningen eller dess farliga delar har bringats till stopp, ska energitillförseln till de aktuella drivanordningarna normalt brytas.

Stopp av en arbetsutrustning eller någon särskild funktion i den får inte medföra risk för ohälsa eller olycksfall, eller bryta energitillförseln till styr- och drivanordningar, om det kan medföra risk eller försvåra räddning vid en olycka.

2.7 Nödstopp

Med hänsyn till riskerna vid användning av en arbetsutrustning och dess normala stopptid ska den, om det är befogat, ha en nödstoppsanordning.

Nödstoppsanordningen ska snabbt stoppa funktioner, som kan innebära risk för ohälsa och olycksfall. Återstart efter nödstopp får inte kunna ske automatiskt eller genom att ett eller flera nödstoppsdon återställs. Återstart får bara kunna ske med ett manöverdon, som är avsett för detta.

Nödstopp får inte innebära fara för någon. Det får inte heller bryta energitillförseln till utrustning, som måste fungera under nödförhållanden.

Nödstoppsdon ska efter påverkan stanna i påverkat läge. Det får inte gå att återstarta, förrän donet har återställts manuellt.

Nödstoppsdon ska vara utförda, märkta och placerade så att de lätt och snabbt kan lokaliseras och nås av en operatör eller någon annan.

2.8 Inställning och programmering

Om en arbetsutrustning måste ställas in eller programmeras medan den är i gång, ska det kunna utföras under säkra förhållanden. Om ordinarie skyddsanordningar måste kopplas bort vid arbetet, får utrustningen inte kunna återgå i produktion, förrän skyddsanordningarna har kopplats in igen.

2.9 Fallande föremål och utkast

En arbetsutrustning, som medför risk på grund av fallande föremål eller något som kastas ut, ska ha lämpliga skyddsanordningar som är anpassade efter riskerna.

2.10 Utsug och inneslutning

En arbetsutrustning, som medför risk på grund av utsläpp av gas, ånga eller vätska, eller spridning av damm, ska ha lämplig inneslutning eller vara försedd med lämpliga utsugningsanordningar nära spridningskällorna.

2.11 Fastspänning och stabilisering

En arbetsutrustning och delar i en sådan ska, när det behövs för säkerhet och hälsa, vara fastspända eller stabiliserade på annat sätt.

2.12 Materialbrott

Lämpliga skyddsåtgärder ska finnas, när det finns risk för att en arbetsutrustning ska sprängas, eller för brott på dess delar, och det kan medföra risker för säkerhet och hälsa.

2.13 Skydd och skyddsanordningar

En arbetsutrustning ska ha skydd eller skyddsanordningar, om det finns någon olycksrisk vid kontakt med rörliga eller på annat sätt farliga delar. De ska hindra tillträde till riskområdena eller stoppa farliga funktioner innan någon når riskområdena.

Ett avskärmningsskydd, som utan svårighet kan öppnas eller tas bort utan verktyg ska, om särskilda skäl inte talar däremot, ha förreglingar så att
 1. en farlig maskinfunktion hindras från att starta eller fortsätta, om skyddet inte är i skyddsläge, och
 2. återstart inte sker automatiskt, genom att skyddet stängs.

Skydd och skyddsanordningar
 1. ska vara av robust konstruktion,
 2. får inte medföra nya risker,
 3. får inte vara lätta att avlägsna eller sättas ur funktion,
 4. ska vara placerade på tillräckligt avstånd från riskområdet,
 5. får inte skymma uppsikten över utrustningens operationer mer än nödvändigt, och
 6. ska möjliggöra nödvändiga ingrepp för att montera eller byta ut delar och för underhållsarbete. Under sådant arbete får tillträde bara vara möjligt till det område, där ingreppet ska utföras, och om möjligt, utan att skyddet eller skyddsanordningen behöver avlägsnas.

En tvåhandsmanöveranordning för att manövrera en farlig funktion hos en maskin, ska vara utförd och ordnad så att funktionen
 1. bara kan starta, om båda manöverdonen påverkas,
 2. stoppar eller blir ofarlig, om något av donen släpps, och
 3. inte kan starta igen, förrän båda donen släppts och åter påverkas.

2.14 Inställbara skydd

Om ett maskinverktyg av arbetstekniska skäl inte kan hållas oåtkomligt när det används, ska det finnas skydd som är utförda och kan ställas in så att olycksrisken motverkas.

2.15 Förreglande skydd med startfunktion

Om det går att starta en arbetsutrustning genom att stänga ett skydd, får det inte gå att ha någon kroppsdel innanför skyddet, när det är stängt.

2.16 Beröringsfria skyddsanordningar

En beröringsfri skyddsanordning ska vara utförd och ordnad så att
 1. farliga funktioner avbryts och hindras från att starta, när en kroppsdel påverkar skyddsfältet,
 2. skyddsfunktionen kvarstår vid fel på en komponent i styrsystemets säkerhetsrelaterade delar, och då hindrar ny start, och
 3. arbetsutrustningen sedan den stoppats med skyddsanordningen, bara kan återstartas efter manuell påverkan av särskilt återställningsdon.

Om det går att starta en arbetsutrustning genom att en beröringsfri skyddsanordning upphör att påverkas, så får det inte gå att ha någon kroppsdel innanför skyddsfältet, när det är opåverkat.

2.17 Valsingrepp

Vid risk för olycksfall i samband med att material ska träs eller stickas in i ett valsingrepp, ska lämpliga skyddsåtgärder vidtas.

2.18 Belysning

Belysningen på områden och ställen för arbete med eller underhåll av en arbetsutrustning, ska vara väl anpassad till arbetet.

2.19 Hög eller låg temperatur

Om det behövs, ska delar av en arbetsutrustning med hög eller mycket låg temperatur vara skyddade, så att ingen kan komma i beröring med eller för nära dem.

2.20 Varningssystem

Ett varningssystem på en arbetsutrustning ska vara entydigt och lätt att upptäcka och förstå.

2.21 Underhåll

Underhållsarbeten ska i första hand kunna utföras, när en arbetsutrustning är avstängd. Om det inte är möjligt, ska det gå att vidta lämpliga skyddsåtgärder eller förlägga arbetet utanför riskområden, så att säkerheten blir betryggande.

2.22 Frånkoppling av energitillförsel

Varje arbetsutrustning ska ha lätt identifierbara och entydiga anordningar för att frånkoppla all energitillförsel.

Energitillförseln ska gå att koppla från och till utan risk.

En frånkopplingsutrustning för energitillförsel ska, om det inte är uppenbart obehövligt, kunna låsas eller på annat sätt säkras mot obehörig återinkoppling.

2.23 Märkning, skyltar och varningsanordningar

En arbetsutrustning ska ha den märkning, de skyltar och de varningsanordningar som krävs för säkerheten. Skylttexten ska vara på svenska.

2.24 Tillträdesvägar och arbetsområden

Det ska finnas säkra tillträdesvägar till alla områden, där närvaro krävs för produktions-, justerings- eller underhållsarbete. Det ska även gå att uppehålla sig säkert inom dessa områden.

De delar av en arbetsutrustning där personer står eller förflyttar sig, ska vara utförda så att man inte riskerar att halka, snubbla eller falla därifrån.

En del av en arbetsutrustning som behöver vara upplyft eller uppfälld vid rengörings-, justerings- eller underhållsarbete, ska kunna spärras eller på annat lämpligt sätt säkras i upplyft läge.

2.25 Brandrisk och utsläpp

En arbetsutrustning ska vara utförd så, att man skyddas mot risken att den fattar eld eller överhettas. Dessutom ska den vara utförd för att skydda mot utsläpp av gas, damm, vätska, ånga eller andra ämnen, som produceras av arbetsutrustningen, används vid drift eller lagras i den.

2.26 Explosionsrisk

En arbetsutrustning ska vara utförd så att risken för explosion förebyggs. Det gäller både själva arbetsutrustningen och ämnen som produceras av den, används vid drift eller lagras i den.

2.27 Elektriska risker

En arbetsutrustning ska vara konstruerad så, att de som helt eller delvis befinner sig inom riskområdet, skyddas från risken för direkt eller indirekt kontakt med elektricitet.
 3. Ytterligare krav för särskilda arbetsutrustningar
 3.1 Mobila arbetsutrustningar, både självgående och icke självgående
 3.1.1 Åkande arbetstagare

En arbetsutrustning med åkande arbetstagare ska vara utrustad så att riskerna för dem begränsas under förflyttningen.

Här ingår eventuella risker för att komma i kontakt med eller fastna i hjul eller band.

3.1.2 Personer i omedelbar närhet av mobila arbetsutrustningar

Om en mobil arbetsutrustning är avsedd att förflyttas, när personer befinner sig i dess omedelbara närhet, ska den vara utrustad så att riskerna för dem begränsas.

3.1.3 Förarhytt

En hytt för skydd mot kyla eller värme ska vara försedd med en anordning för god luftväxling och en anordning som kan hålla en lämplig temperatur. Luftintagen ska placeras så, att avgaser från fordonet inte leds in i hytten.

3.1.4 Draganordning

En draganordning ska vara försedd med spärr eller annan anordning, som hindrar att det som dras lossnar oavsiktligt.

3.1.5 Kraftbegränsning

En arbetsutrustning, som kopplas till eller bogseras av en mobil arbetsutrustning, ska vara utrustad eller anordnad så att den överförda kraften bryts eller begränsas, vid fastkörning eller blockering som kan medföra risker.

När det inte går att undvika sådan fastkörning eller blockering, ska varje tänkbar åtgärd vidtas, för att förhindra att någon kommer till skada.

3.1.6 Kraftöverföringsaxel

En kraftöverföringsaxel ska vara dimensionerad för den belastning, de varvtal, de vinklar och de längder den används för. Den ska kunna låsas säkert på kraftuttag och kraftintag.

Om en kraftöverföringsaxel mellan olika enheter av mobila arbetsutrustningar kan smutsas ned eller skadas av att släpa i marken, ska det finnas anordningar, så att den kan hängas upp och förankras.

En kraftöverföringsaxel med kardanknutar mellan en självgående maskin eller traktor och en driven maskin ska vara försedd med skydd över axelns hela längd, anslutna kardanknutar och axeltappar. Skyddet får inte kunna rotera med kraftöverföringsaxeln.

En kraftöverföringsaxel och dess skydd ska vara avpassade till varandra.

3.1.7 Tippning

En mobil arbetsutrustning med en eller flera åkande ska vara utformad så, att riskerna för personskador begränsas, om den slår runt
 1. genom en skyddande konstruktion, som hindrar den från att tippa mer än ett kvarts varv,
 2. genom en konstruktion som ger tillräckligt med fritt utrymme runt de åkande, om den kan tippa mer än ett kvarts varv, eller
 3. genom någon annan anordning, som ger samma resultat.

Den skyddande konstruktionen får vara en integrerad del av arbetsutrustningen. En sådan konstruktion är inte nödvändig, om arbetsutrustningen är stabiliserad när den används eller är konstruerad så, att den inte kan slå runt vid normal användning. När det finns risk för att en åkande kan komma i kläm mellan arbetsutrustningen och marken om den skulle slå runt, ska det finnas en anordning så att de åkande kan spänna fast sig.

3.1.8 Självgående arbetsutrustningar

En självgående arbetsutrustning, som kan innebära risker för personer när den är i rörelse, ska uppfylla följande krav:
 1. Den ska ha anordningar, som gör det möjligt att hindra att den obehörigen sätts igång.
 2. Den ska ha anordningar, som begränsar följderna av en eventuell kollision, när flera spårbundna arbetsutrustningar är i rörelse samtidigt.
 3. Det ska finnas broms- och stoppanordningar. När säkerheten så kräver, ska det finnas nödstoppsanordningar med lätt åtkomliga manöverdon eller automatiska system, för att bromsa och stoppa utrustningen, om de anordningar som normalt används, slutar att fungera.
 4. När förarens direkta sikt är otillräcklig från säkerhetssynpunkt, ska det finnas lämplig hjälputrustning så att sikten förbättras. 5. Om den är konstruerad för att användas på natten, eller där belysningen är dålig, ska den ha belysning, som är lämplig för arbetet och ger tillräcklig säkerhet för de arbetande.
 6. Om utrustningen kan medföra brandrisk, på grund av att själva utrustningen eller det som bogseras eller bärs av den kan fatta eld, ska den vara försedd med lämplig släckutrustning om det inte finns någon sådan i närheten av den plats, där utrustningen används.
 7. Om den är fjärrstyrd, ska den stanna automatiskt, om den kommer utanför fjärrstyrningens räckvidd. 8. En fjärrstyrd utrustning, som under normala förhållanden kan medföra en risk för påkörning eller klämning, ska vara försedd med anordningar, som skyddar mot denna risk, om det inte finns lämpliga anordningar på platsen, som förebygger risken för påkörning.
 9. En utrustning som stoppats, ska vara säkrad mot oavsiktlig rörelse. Den ska bara kunna sättas i rörelse genom avsiktlig påverkan av föraren.
 10. En utrustning med en åkande förare ska ha en signalanordning, så att föraren lätt kan påkalla uppmärksamhet.";

        /// <summary>
        /// The Annex 1 checklist. It is the only definition here with a non-empty top-level header
        /// id ("afsA1"), so its two subheaders hang under a real root. "afsA1Header_2" holds
        /// sections "2.1" to "2.27", each with one or more questions. "afsA1Header_3", the Optional
        /// subheader, holds "3.1" (mobile equipment, with bold lead-ins and 23 questions) and "3.2"
        /// (two questions). Sections "2.1" and "2.15" have "" as their description; most others
        /// carry a "Beakta:" note.
        /// </summary>
        private static AfsHeader[] GetTechnicalRequirementDefinition()
        {
            // Like the other definition methods, this builds a fresh tree on each call. The
            // AfsSchemaA1 field initialiser calls it during type initialisation.
            return new[]
            {
                new AfsHeader("afsA1",
                    "Bilaga 1 Tekniska krav för användning av arbetsutrustning",
                    new[]
                    {
                        new AfsSubHeader("afsA1Header_2",
                            "2 Allmänna krav",
                            new[]
                            {
                                new AfsSection("2.1",
                                    "Hållfasthet och stabilitet",
                                    "",
                                    new[]
                                    {
                                        new AfsQuestion("2.1.1",
                                            "Undviks att brister i hållfasthet och stabilitet kan leda till risker?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.2",
                                    "Belastningsergonomi",
                                    "Beakta: \nSärskilda regler för belastningsergonomi, se AFS 2023:11.\nUtformning av handtag, spakar, manöverdon, teckenfönster.\nUtformning av manöverplatser.\nEventuella tidsrestriktioner (arbetsrotation).",
                                    new[]
                                    {
                                        new AfsQuestion("2.2.1",
                                            "1. Undviks oergonomiska arbetsställningar och rörelser?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.3",
                                    "Manöveranordningar och styrsystem",
                                    "Beakta:\nOavsiktlig start pga. stötar, vibrationer, elektromagnetiska fält, nätspänningsvariationer.\nOmkoppling mellan driftsätt.\nSäkerhetsnivå i förhållande till risken (kategori?)\nStopp av separata enheter, tillträde till arbetsområde som inte är stoppade.\nMänniskans förmåga att uppfatta och förstå information.\nLogisk koppling mellan manöveranordningens rörelse och resulterande effekt.",
                                    new[]
                                    {
                                        new AfsQuestion("2.3.1",
                                            "1. Är manöveranordningarna identifierbara och märkta på ett ändamålsenligt sätt?"
                                        ),
                                        new AfsQuestion("2.3.2",
                                            "2. Är väsentliga manöveranordningar placerade utanför riskområdet?"
                                        ),
                                        new AfsQuestion("2.3.3",
                                            "3. Är manöveranordningarna skyddade mot oavsiktlig påverkan?"
                                        ),
                                        new AfsQuestion("2.3.4",
                                            "4. Undviks att fel manöverordning leder till risker?"
                                        ),
                                        new AfsQuestion("2.3.5",
                                            "5. Kan operatör från den huvudsakliga manöverplatsen se att inga personer befinner sig i riskområde?"
                                        ),
                                        new AfsQuestion("2.3.6",
                                            "6.    Om nej på fråga 5, finns i detta fall optiska eller akustiska varningssignaler?"
                                        ),
                                        new AfsQuestion("2.3.7",
                                            "7. Är styrsystemet säkert och har det valts med hänsyn till de fel, störningar och påkänningar som kan förutses?"
                                        ),
                                        new AfsQuestion("2.3.8",
                                            "8. Undviks risker vid start och stopp av separata enheter i en arbetsutrustning?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.4",
                                    "Val av styrsätt",
                                    "Beakta:\nVid både manuellt och automatiskt körsätt ska lämpliga skyddssystem automatiskt kopplas in. Det ska alltså inte kunna \"glömmas av \" att koppla in t.ex. en ljusbom.",
                                    new[]
                                    {
                                        new AfsQuestion("2.4.1",
                                            "1. Undviks risker där utrustningen kan betjänas både manuellt och maskinellt (automatiskt)?"
                                        ),
                                        new AfsQuestion("2.4.2",
                                            "2. Aktiveras skyddsanordningar automatiskt vid manuellkörning?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.5",
                                    "Start",
                                    "Beakta: \nÅterstart oavsett anledning (t.ex. påverkade inre givare).\nAutomatisk utrustning (t.ex. robotcell).",
                                    new[]
                                    {
                                        new AfsQuestion("2.5.1",
                                            "1. Kan start endast ske genom avsiktlig påverkan på ett för ändamålet avsett manöverdon?"
                                        ),
                                        new AfsQuestion("2.5.2",
                                            "2. Undviks oavsiktlig återstart efter stopp (oavsett orsaken därtill eller vid avsevärd förändring av driftsförhållandena, hastighet, tryck etc.)?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.6",
                                    "Stopp",
                                    "Beakta: \nAckumulerad energi.\nUtrullningstider.\nAnvändning av broms vid stopp.",
                                    new[]
                                    {
                                        new AfsQuestion("2.6.1",
                                            "1. Finns ett manöverdon vid varje arbetsplats som gör att utrustningen stoppas på ett säkert sätt?"
                                        ),
                                        new AfsQuestion("2.6.2",
                                            "2. Har stoppanordningen prioritet över startanordningen?"
                                        ),
                                        new AfsQuestion("2.6.3",
                                            "3. Har kraftförsörjningen till drivorganen för de farliga delarna brutits när dessa stoppats (spänning till elmotorer, oljetryck till hydraulmotorer etc.)?"
                                        ),
                                        new AfsQuestion("2.6.4",
                                            "4. Undviks att stopp eller brott i energitillförseln till styr- och drivanordningar kan leda till olycka/ohälsa eller försvåra räddningsaktioner?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.7",
                                    "Nödstopp",
                                    "Beakta: \nFärgmärkning, bakgrund, text.\nTydlighet i ev. nödstoppsindelning etc.",
                                    new[]
                                    {
                                        new AfsQuestion("2.7.1",
                                            "1. Finns nödstopp (ta hänsyn till stopptid och felfunktioner)?"
                                        ),
                                        new AfsQuestion("2.7.2",
                                            "2. Nödstoppas utrustningen så snabbt som möjligt utan att innebära ytterligare risker?"
                                        ),
                                        new AfsQuestion("2.7.3",
                                            "3. Undviks att nödstoppet bryter energitillförseln till utrustningar som måste fungera under nödförhållanden?"
                                        ),
                                        new AfsQuestion("2.7.4",
                                            "4. Vid påverkat nödstopp, förblir manöverdonet inkopplat tills det att det avsiktligt återställs?"
                                        ),
                                        new AfsQuestion("2.7.5",
                                            "5. Undviks att återställning tillåter återstart (medveten återstartshandling krävs)?"
                                        ),
                                        new AfsQuestion("2.7.6",
                                            "6. Är nödstoppsanordningar identifierbara, klart synliga och lättåtkomliga?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.8",
                                    "Inställning och programmering",
                                    "Beakta: \nSäkra arbete genom att använda t.ex.. Hålldon.\nAtt det inte går att styra utrustningen från mer än en \nstyrenhet.\nAnvänd reducerad hastighet om nödvändigt.",
                                    new[]
                                    {
                                        new AfsQuestion("2.8.1",
                                            "1. Undviks risker vid inställning eller programmering under drift?"
                                        ),
                                        new AfsQuestion("2.8.2",
                                            "2. Undviks risker vid bortkoppling av skyddsanordning (Produktion får inte starta innan skyddsanordningen återinkopplats)?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.9",
                                    "Fallande föremål och utkast",
                                    "Beakta: \nSpeciellt för sågar, slipmaskiner.",
                                    new[]
                                    {
                                        new AfsQuestion("2.9.1",
                                            "Undviks att maskindelar, material eller verktyg faller eller kastas ut?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.10",
                                    "Utsug och inneslutning",
                                    "Beakta:\nTänk på placering och dimensionering av utsug, spåntransportörer etc. \nAlternativt inneslutning eller utsug nära källan.",
                                    new[]
                                    {
                                        new AfsQuestion("2.10.1",
                                            "Undviks risker för utsläpp av gas, ånga, vätskor eller damm (förväntade utsläpp såsom spånor, färger, kylvätskor etc.)?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.11",
                                    "Fastspänning och stabilisering",
                                    "Beakta:\nÄven fastspänning av arbetsstycke.",
                                    new[]
                                    {
                                        new AfsQuestion("2.11.1",
                                            "Undviks risk för instabilitet hos maskin, verktyg eller redskap?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.12",
                                    "Materialbrott",
                                    "Beakta: \nTryckledningars placering, fastsättning, slitage, korrosion o.s.v.\nSprängskydd till slipmaskiner.",
                                    new[]
                                    {
                                        new AfsQuestion("2.12.1",
                                            "Undviks fara för brott eller sprängning hos utrustningen eller dess delar?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.13",
                                    "Skydd och skyddsanordningar",
                                    "Beakta: \nSkall skyddet vara fast eller öppningsbart? Hur är det fastsatt, hur öppnas det o.s.v.?\nHur ofta ska skyddet passeras? \nBehöver skyddet en förregling?\nKraven som ställs på säkerhetsrelaterade styrsystem och dess komponenter. Tillträde för service och underhåll.\nBehövs kompletterande skydd vid större riskområden?",
                                    new[]
                                    {
                                        new AfsQuestion("2.13.1",
                                            "1. Undviks risk för kontakt med rörliga, eller andra farliga delar?"
                                        ),
                                        new AfsQuestion("2.13.2",
                                            "2. Har avskärmningsskydden förregling (när skydden kan avlägsnas utan verktyg)?"
                                        ),
                                        new AfsQuestion("2.13.3",
                                            "3. Är skydd robust utformade med tillräckligt avstånd från riskkällan?"
                                        ),
                                        new AfsQuestion("2.13.4",
                                            "4. Är skydd och skyddsanordningar tillräckligt svåra att kringgå eller sätta ur spel?"
                                        ),
                                        new AfsQuestion("2.13.5",
                                            "5. Undviks att skydd och skyddsanordningar kan framkalla ytterligare risker?"
                                        ),
                                        new AfsQuestion("2.13.6",
                                            "6. Undviks att skydd onödigt begränsar överblicken över processen?"
                                        ),
                                        new AfsQuestion("2.13.7",
                                            "7. Tillåts nödvändiga ingrepp för (FU) förebyggande underhåll, montering och byte av delar, om möjligt utan att skyddsanordningar måste demonteras?"
                                        ),
                                        new AfsQuestion("2.13.8",
                                            "8. Vid tvåhandsmanövrering hos farlig utrustning. Kan utrustningen endast startas om båda knapparna påverkas samtidigt, och förhindras återstart tills båda knapparna släppts och åter påverkats?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.14",
                                    "Inställbara skydd",
                                    "Beakta: \nHandhållna och manuellt matade maskiner.\nSkyddsanordningar som kan ställas in så att maskinen blir säker?\nAtt de är enkla att ställa in.\nSträva efter automatiskt inställbara skydd.",
                                    new[]
                                    {
                                        new AfsQuestion("2.14.1",
                                            "Undviks att maskinverktyg kan nås under drift?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.15",
                                    "Förreglande skydd med startfunktion",
                                    "",
                                    new[]
                                    {
                                        new AfsQuestion("2.15.1",
                                            "Undviks risk för kroppsskada genom att inga kroppsdelar finns innanför skyddet vid start?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.16",
                                    "Beröringsfria skyddsanordningar",
                                    "Beakta:\nLjusbom, ljusridå, skanner etc.",
                                    new[]
                                    {
                                        new AfsQuestion("2.16.1",
                                            "1. Är beröringsfria skyddsanordningar utformade på ett sätt som bryter farliga funktioner (och hindrar start) när de påverkas?"
                                        ),
                                        new AfsQuestion("2.16.2",
                                            "2. Kvarstår skyddsfunktionen vid fel på komponent i skyddssystemet (övervakning)?"
                                        ),
                                        new AfsQuestion("2.16.3",
                                            "3. Tillåts endast återstart genom en medveten påverkan på ett särskilt återställningsdon?"
                                        ),
                                        new AfsQuestion("2.16.4",
                                            "4. Om beröringsfritt skydd är avsett att starta en funktion, omöjliggörs då samtidigt tillträde av kroppsdel i riskområde?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.17",
                                    "Valsingrepp",
                                    "Beakta: \nVal av lämpliga skyddsåtgärder såsom mekanisering, avskärmning, låg hastighet.",
                                    new[]
                                    {
                                        new AfsQuestion("2.17.1",
                                            "Undviks risker i samband med valsning, t.ex. vid trädning, instickning?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.18",
                                    "Belysning",
                                    "Beakta:\nSkuggade områden, belysning kväll/natt.\nBländande sol etc.",
                                    new[]
                                    {
                                        new AfsQuestion("2.18.1",
                                            "Är belysningen tillräcklig för alla arbeten i utrustningen?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.19",
                                    "Hög eller låg temperatur",
                                    "Beakta:\nHeta rör, speciellt där det inte kan förväntas.",
                                    new[]
                                    {
                                        new AfsQuestion("2.19.1",
                                            "Är alla varma och kalla ytor skyddade för åtkomst?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.20",
                                    "Varningssystem",
                                    "Beakta:\nOm flera varningssystem finns ska de ej enkelt kunna förväxlas. Undvik att skapa förvirring och irritationer pga. av överdrivna varningsanordningar som stör andra än de som ska varnas.",
                                    new[]
                                    {
                                        new AfsQuestion("2.20.1",
                                            "Om varningssystem finns, är de då lätta att upptäcka och förstå?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.21",
                                    "Underhåll",
                                    "Beakta:\nFörebyggande underhåll (FU) ska utföras organiserat och strukturerat.\nKontrollera att maskinen i sitt aktuella utförande finns med i \"FU-rutinen\".",
                                    new[]
                                    {
                                        new AfsQuestion("2.21.1",
                                            "1. Kan utrustningen underhållas på ett säkert sätt?"
                                        ),
                                        new AfsQuestion("2.21.2",
                                            "2. Kan underhåll göras på avstängd maskin?"
                                        ),
                                        new AfsQuestion("2.21.3",
                                            "3. Kan underhåll utföras säkert via andra skyddsåtgärder eller utanför riskområde då det krävs att maskinen är igång?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.22",
                                    "Frånkoppling av energitillförsel",
                                    "Beakta: \nAtt om möjligt sammanföra all energitillförsel till en punkt för att undvika att någon glöms.",
                                    new[]
                                    {
                                        new AfsQuestion("2.22.1",
                                            "1. Är det enkelt att hantera och identifiera utrustning för energifrånkoppling?"
                                        ),
                                        new AfsQuestion("2.22.2",
                                            "2. Kan från- och återinkoppling ske utan fara?"
                                        ),
                                        new AfsQuestion("2.22.3",
                                            "3. Kan alla energifrånkopplingar låsas där så krävs för säker frånkoppling?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.23",
                                    "Märkning, skyltar och varningsanordningar",
                                    "Beakta: \nMärkning, skyltar, varningsanordningar för att undvika felanvändning.\nMaxlast, varvtal, kapacitet.\nFår endast användas till.\nPersonlig skyddsutrustning.\nBuller, vibrationer se AFS 2005:16, AFS 2005:15.\nExponeringstider.",
                                    new[]
                                    {
                                        new AfsQuestion("2.23.1",
                                            "Är maskinen försedd med märkning, skyltar och nödvändiga varningsanordningar och är de på svenska?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.24",
                                    "Tillträdesvägar och arbetsområden",
                                    "Beakta: \nDe stora risker som finns genom att man halkar, snubblar eller faller.\nÄndamålsenligt utformade tillträdesvägar.\nVikten av underhåll på gammal utrustning.\nByt ut utslitna halkband, åldrade utslitna gummi och plastmattor.",
                                    new[]
                                    {
                                        new AfsQuestion("2.24.1",
                                            "1. Finns säkra tillträdesvägar till alla ställen  där detta fordras för att köra, justera eller underhålla utrustningen på ett säkert sätt (ex. trappor, stegar etc.)?"
                                        ),
                                        new AfsQuestion("2.24.2",
                                            "2. Undviks risk för att halka snubbla eller falla?"
                                        ),
                                        new AfsQuestion("2.24.3",
                                            "3. Kan delar som fälls upp vid rengöring, justering och underhåll spärras eller reglas?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.25",
                                    "Brandrisk och utsläpp",
                                    "Beakta: \nLed bort avgaser från friskluftsintag och oskyddade arbetstagare.\nHydraulvätskors brandegenskaper.\nHygieniska gränsvärden se AFS 2011:18.",
                                    new[]
                                    {
                                        new AfsQuestion("2.25.1",
                                            "1. Undviks risk för brand eller överhettning?"
                                        ),
                                        new AfsQuestion("2.25.2",
                                            "2. Undviks risk för utsläpp, lagring av t.ex. gas, damm, vätska, ånga som produceras av arbetsutrustningen?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.26",
                                    "Explosionsrisk",
                                    "Beakta:\nKravet på framtagande av ett sk \"explosionsskyddsdokument\" i AFS 2003:3.",
                                    new[]
                                    {
                                        new AfsQuestion("2.26.1",
                                            "Undviks explosionsrisk i utrustningen (p.g.a. ämnen som framställs, används vid drift eller som lagras i den)?"
                                        ),
                                    }
                                ),
                                new AfsSection("2.27",
                                    "Elektriska risker",
                                    "Beakta:\nSS EN 60204-1.",
                                    new[]
                                    {
                                        new AfsQuestion("2.27.1",
                                            "Undviks risk för direkt eller indirekt kontakt med elektricitet?"
                                        ),
                                    }
                                ),
                            }
                        ),
                        new AfsSubHeader("afsA1Header_3",
                            "3 Ytterligare krav för särskilda arbetsutrustningar",
                            new[]
                            {
                                new AfsSection("3.1",
                                    "Mobila arbetsutrustningar, både självgående och icke självgående",
                                    "Beakta: \nAllmänt:\nSjälvgående = utrustning med maskinell framdrivning av åkrörelsen. Det kan finnas specifika föreskrifter för utrustning med risker utöver de som finns i dessa föreskrifter t.ex. mobilkranar, truckar, mobila arbetsplattformar.\nKraftöverföringsaxeln:\nDimensionering, fastlåsning, upphängning vid risk för nedsmutsning, om kardanknutar används skall dessa vara skyddade inklusive hela axeln och skyddet får inte kunna rotera med axeln och skydden skall vara anpassade till varandra.\nTippning:\nSkyddet får vara en integrerad del av utrustningen. Detta behövs bara när inte utrustningen är stabiliserad så att den inte kan slå runt vid normal användning. Finns risk för klämning mellan mark och arbetsutrustning vid tippning skall den åkande kunna spänna fast sig.\nSjälvgående arbetsutrustning:\nParkeringsbroms är lämpligt att använda.\nPallställ:\nT.ex. hyllställ, grenställ, djupstaplingsställ ingår också.\nRiskerna för instabilitet, är totalhöjden fyra gånger högre än djupet eller om det finns utdragsenhet eller ryggstag.",
                                    new[]
                                    {
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader2",
                                            "[b]3.1.1 Åkande arbetande[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1.1",
                                            "1. Kan den åkandes säkerhet garanteras under förflyttning?"
                                        ),
                                        new AfsQuestion("3.1.2",
                                            "2. Finns risk för att fastna i hjul eller band?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader3",
                                            "[b]3.1.2 Personer i omedelbar närhet av mobila arbetsutrustningar[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1.3",
                                            "3. Undviks risk för utsatta personer vid förflyttning?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader4",
                                            "[b]3.1.3 Förarhytt[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1.4",
                                            "4. Undviks risk förorsakad av värme eller kyla (god luftväxling)?"
                                        ),
                                        new AfsQuestion("3.1.5",
                                            "5. Undviks risk från avgaser?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader5",
                                            "[b]3.1.4 Draganordningar[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1.6",
                                            "6. Undviks risk för att det som anslutits till dragkroken lossnar oavsiktligt?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader6",
                                            "[b]3.1.5 Kraftbegränsningar[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1.7",
                                            "7. Undviks risker från överförd kraft mellan arbetsutrustningar vid fastkörning eller blockering?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader7",
                                            "[b]3.1.6 Kraftöverföringsaxeln[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1.8",
                                            "8. Undviks risker vid användning av kraftöverföringsaxlar?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader8",
                                            "[b]3.1.7 Tippning[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1.9",
                                            "9. Finns skydd som förhindrar tippning mer än ett kvarts varv?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader9",
                                            "Om nej på punkt 9,",
                                            false
                                        ),
                                        new AfsQuestion("3.1.10",
                                            "10.    finns det ett skyddat utrymme runt den åkande? Eller,"
                                        ),
                                        new AfsQuestion("3.1.11",
                                            "11.    finns det en annan anordning som ger samma resultat?"
                                        ),
                                        // Subsection Id changed due to duplicate ids
                                        new AfsQuestion("3.1subheader10",
                                            "[b]3.1.8 Självgående arbetsutrustning[/b]",
                                            false
                                        ),
                                        new AfsQuestion("3.1.12",
                                            "12. Undviks risker för självgående arbetsutrustning som är i rörelse?"
                                        ),
                                        new AfsQuestion("3.1.13",
                                            "13. Undviks att den obehörigen sätts igång?"
                                        ),
                                        new AfsQuestion("3.1.14",
                                            "14. Begränsas följderna vid en kollision mellan flera spårbundna utrustningar som är i rörelse?"
                                        ),
                                        new AfsQuestion("3.1.15",
                                            "15. Finns broms och stoppanordningar?"
                                        ),
                                        new AfsQuestion("3.1.16",
                                            "16. Undviks risker när den normala broms eller stoppanordningen slutar fungera? (nödstoppsanordning)"
                                        ),
                                        new AfsQuestion("3.1.17",
                                            "17. Är sikten tillräcklig?"
                                        ),
                                        new AfsQuestion("3.1.18",
                                            "18. Är belysning tillräcklig?"
                                        ),
                                        new AfsQuestion("3.1.19",
                                            "19. Finns släckutrustning lättillgängligt (vid brandfara)?"
                                        ),
                                        new AfsQuestion("3.1.20",
                                            "20. Stannar fjärrstyrd utrustning när den kommer utanför räckvidden?"
                                        ),
                                        new AfsQuestion("3.1.21",
                                            "21. Undviks risk för påkörning vid fjärmanövrerad utrustning (påkörningsskydd)?"
                                        ),
                                        new AfsQuestion("3.1.22",
                                            "22. Kan stoppad utrustning endast starta genom avsiktlig påverkan på ett för ändamålet avsett manöverdon?"
                                        ),
                                        new AfsQuestion("3.1.23",
                                            "23. Finns signalanordning för åkande förare?"
                                        ),
                                    }
                                ),
                                new AfsSection("3.2",
                                    "Transportörer",
                                    "",
                                    new[]
                                    {
                                        new AfsQuestion("3.2.1",
                                            "1. Är lutningen rätt med avseende på oavsiktlig glidning?"
                                        ),
                                        new AfsQuestion("3.2.2",
                                            "2. Är transportören försedd med broms eller backspärr om drivkraften upphör?"
                                        ),
                                    }
                                ),
                            }
                        ),
                    }
                ),
            };
        }

        #endregion Schema Definition
    }
}
