/*
 * Supplies the Swedish source text for the application's interface, printouts and messages as
 * members of one static class that callers read by name. Nearly every member is a const string
 * ending in the ¤ marker. Some entries carry a short note after the marker, and some hold [ARGn]
 * slots for values supplied elsewhere. Three members are static readonly instead: a TString
 * assembled from marked and unmarked pieces, and two directive labels. The static constructor
 * picks those two labels once, using an optional override date from the runtime configuration or
 * else the local clock. Const values are compiled into each caller, so editing one only takes
 * effect in code that is rebuilt.
 */
using System;
using System.Linq;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.WorkInProgress;
using static Seldavio.Toolbox.TStringExtensions;

namespace Seldavio.Globalization.Text;

/// <summary>
/// The attribute only attaches its text to the class as metadata, and nothing in this class reads
/// it. The embedded \r\n sequences and runs of spaces are part of the stored attribute value, so
/// any tool that reads it gets them verbatim.
/// </summary>
[Reuse(
    "Finns mycket textmassa att återanvända här. Jag skulle rekommendera att TString- och ITranslator-\r\n " +
    "            mekanismerna återanvänds, om inte annat för att det just finns så mycket textmassa som följer\r\n " +
    "            det mönstret och redan har översättningar"
)]
public static class AppLang
{
    /// <summary>
    /// Each value pairs display text with a trailing ¤ marker, and the surrounding parentheses have
    /// no effect on the constant. Because these are const, the compiler copies the literal into
    /// every call site, including call sites in other assemblies, so an edited text only reaches a
    /// caller once that caller is recompiled. Renaming a constant breaks every reference at compile
    /// time, while changing only its value compiles silently.
    /// </summary>
    public const string Find = ("Sök¤");
    public const string SIS_Subscription = ("SIS Abonnemang¤");
    public const string SIS_Standards = ("SIS Standarder¤");
    public const string MAINTENANCE = ("Underhåll¤");
    public const string INFORMATION = ("Information¤");
    public const string File_name = ("Filnamn¤");
    public const string Tab = ("Flik¤");
    public const string Licensee = ("Licenstagare¤");
    /// <summary>
    /// Text after the ¤ marker is a note describing the entry; here it says the word names one
    /// specific printout. That note separates this noun from Print further down, whose note
    /// describes the act of printing on paper, so choose between them by meaning rather than by the
    /// identifier.
    /// </summary>
    public const string Print_out = ("Utskrift¤namnet på en specifik utskrift");
    /// <summary>
    /// The cited standard and its edition are fixed in the literal.
    /// In_accordance_with_the_standard_for_risk_assessmen quotes the same standard, so updating the
    /// reference means editing both literals by hand, because nothing links them.
    /// </summary>
    public const string Risk_assessment_prepared_in_accordance_with_EN_ISO = ("Riskbedömningen upprättad enligt EN ISO 12100:2010¤");
    public const string Specifications_of_Technical_Documentation = ("Sammanställning av teknisk dokumentation¤");
    /// <summary>
    /// The value has no leading number despite the identifier's prefix. It also differs from both
    /// Specifications_of_Technical_Documentation and Technical_Documentation, and only the literal
    /// is ever shown, so choose among these three by their text.
    /// </summary>
    public const string _1_Technical_documentation = ("Teknisk dokumentation¤");
    public const string Risk_assessment = ("Riskbedömning¤");
    public const string Measures = ("Åtgärdsplan¤");
    public const string Type_of_machinery = ("Maskintyp¤");
    public const string Machinery = ("Maskin¤");
    public const string No_of_machinery = ("Maskinnr¤");
    /// <summary>
    /// This heading goes with the life-phase labels that follow, Manufacturing through
    /// Decommissioning. A second set with a phase suffix near the end of the class, Cleaning_phase
    /// and the rest, holds longer forms of mostly the same phases, so a change in wording in one
    /// set may need a matching change in the other.
    /// </summary>
    public const string Life_phases_to_consider_in_the_risk_assessment = ("Livsfaser att beakta vid riskbedömning¤");
    public const string Limits_of_machinery = ("Maskinens begränsningar¤");
    public const string Issuer = ("Utfärdare¤");
    public const string Participants = ("Deltagare¤");
    public const string History = ("Historik¤");
    public const string Doc_id = ("Dok. id.¤");
    /// <summary>
    /// Date_Revision is one combined label joined by a slash, while Date and Revision hold the two
    /// halves separately, so the same words exist in both forms.
    /// </summary>
    public const string Date_Revision = ("Datum/Revisionsnr¤");
    public const string Date = ("Datum¤");
    public const string Revision = ("Revisionsnr¤");
    public const string Other_information = ("Övriga upplysningar¤");
    public const string Manufacturing = ("Tillverkning¤");
    public const string Transport_assembly_installation = ("Transport/montering/installation¤");
    public const string Commissioning = ("Idrifttagning¤");
    public const string Setting_programming_testing = ("Inställning/programmering/provning¤");
    public const string Use_all_modes_of_operation = ("Användning/samtliga driftsätt¤");
    public const string Cleaning = ("Rengöring¤");
    public const string Fault_finding = ("Felsökning¤");
    public const string Decommissioning = ("Urdrifttagning/skrotning¤");
    public const string Technical_Documentation = ("Dokumentation/konstruktionsunderlag¤");
    public const string Document = ("Dokument¤");
    public const string Responsible = ("Ansvarig¤");
    public const string Implement = ("Implementera¤");
    public const string Signature = ("Signatur¤");
    public const string Appendix_archive_comment = ("Bilaga/arkivplats/kommentar¤");
    public const string Designation_no = ("Beteckning/nr¤");
    public const string To_customer = ("Till kund¤");
    public const string Drawings = ("Ritningar¤");
    public const string Complete_drawing = ("Helhetsritning¤");
    public const string Circuit_diagram_electrical = ("Kretsschema el.¤");
    public const string Circuit_diagram_pneumatic = ("Kretsschema pneumatik¤");
    public const string Circuit_diagram_hydraulic = ("Kretsschema hydraulik¤");
    public const string Other_drawings = ("Övriga ritningar¤");
    public const string Reports = ("Rapporter¤");
    public const string Technical_test_calculation = ("Teknisk provn./beräkning¤");
    /// <summary>
    /// The identifier and the value do not match word for word; the text is a short phrase for a
    /// third-party report. As throughout this class, only the value reaches users, and identifiers
    /// serve only as lookup keys.
    /// </summary>
    public const string Note_Competent_body_annex_IV = ("Rapport tredje part¤");
    public const string Others = ("Övrigt¤");
    public const string Standards = ("Standarder¤");
    public const string Instructions = ("Anvisningar¤");
    public const string Noise_test_record = ("Bullerprovning/protokoll¤");
    public const string Product_sheet = ("Produktblad¤");
    public const string Quality_assurance_mass_production = ("Kvalitetssäkring (vid serietillverkning)¤");
    public const string Manufacturing_specs = ("Tillverkningsspec.¤");
    public const string Parts_list = ("Stycklistor¤");
    public const string Process_instructions = ("Processinstruktioner¤");
    public const string Process_reports = ("Processrapporter¤");
    public const string Mount_instructions = ("Monteringsanvisningar¤");
    public const string Testing_instructions = ("Provningsinstruktioner¤");
    public const string Test_reports = ("Provningsrapporter¤");
    public const string Control_instructions = ("Kontrollinstruktioner¤");
    /// <summary>
    /// Other_directive and Other_directives differ by one letter in name but hold different text
    /// ("other directives" versus "remaining directives"). A slip between them still compiles and
    /// shows the other label.
    /// </summary>
    public const string Other_directive = ("Andra direktiv¤");
    public const string EMC_constr_basic_material = ("EMC konstr. underlag¤");
    public const string LVD_constr_basic_material = ("LVD konstr. underlag¤");
    public const string PED_constr_basic_material = ("PED konstr. underlag¤");
    public const string ATEX_constr_basic_mtrl = ("ATEX konstr. underlag¤");
    public const string Other_directives = ("Övriga direktiv¤");
    public const string Protocol = ("Protokoll¤");
    public const string Control_reports = ("Kontrollrapporter¤");
    public const string CE_Responsible_Certificate = ("CE-ansvarig (Intyg)¤");
    public const string Name_in_block_letters = ("Signaturförtydligande¤");
    public const string Requirements_for_incoming_parts_of_machinery_devic = ("Krav på ingående delmaskiner/apparater¤");
    public const string Part_device_installation = ("Maskindel/apparat/installation¤");
    public const string Year_of_manufact = ("Tillv. år¤");
    public const string Int_ID = ("ID-nr¤");
    public const string Supplier_sub_supplier_Installation_contractor = ("Leverantör/underleverantör/installatör¤");
    public const string Requirements_for_supplier_sub_suppl_install = ("Krav på leverantör/underleverantör/installatör¤");
    public const string Approved = ("Godk.¤");
    public const string Risk_assessment_options = ("Riskbedömningsalternativ¤");
    public const string Generate_reports_certificates = ("Generera rapporter/intyg¤");
    /// <summary>
    /// The II 1A and II 1B labels follow the older directive's annex numbering, while the Annex V
    /// Section A and B labels follow the regulation. Each side has a short form and a long form
    /// carrying the declaration title, so a new declaration kind would need both forms.
    /// </summary>
    public const string EC_Declaration = ("EG - Försäkran¤");
    public const string II_1A_EC_Declaration_of_conformity_of_the_machiner = ("II 1A EG-Försäkran om maskinens överensstämmelse¤");
    public const string Annex_V_Section_A_DeclarationOfConformity = ("Bilaga V - Avsnitt A - EU-försäkran om överensstämmelse för maskiner och relaterade produkter¤");
    public const string Annex_V_Section_A = ("Bilaga V - Avsnitt A¤");
    public const string Annex_V_Section_B = ("Bilaga V - Avsnitt B¤");
    public const string II_1B_Declaration_of_incorporation_of_partly_compl = ("II 1B Försäkran för inbyggnad av en delvis fullbordad maskin¤");
    public const string Annex_V_Section_B_DeclarationOfConformity = ("Bilaga V - Avsnitt B - EU-försäkran om inbyggnad av en delvis fullbordad maskin¤");
    public const string CE_sign_machinery_sign = ("CE-skylt/maskinskylt, layoutförslag¤");
    public const string Control_report = ("Kontrollrapport¤");
    public const string Verified_directives = ("Verifierade direktiv¤");
    public const string Verified_harmonized_standards = ("Verifierade harmoniserade standarder¤");
    public const string Verified_non_harmonized_standards_and_specificatio = ("Verifierade icke-harmoniserade standarder och specifikationer¤");
    /// <summary>
    /// Manufacturer_and_where_appropriate_his_authorised_1 further down repeats the first sentence
    /// of this value but ends with a colon in place of the second sentence. Its _1 suffix exists
    /// only because identifiers within one class must be unique.
    /// </summary>
    public const string Manufacturer_and_where_appropriate_his_authorised = ("Tillverkare (och i förekommande fall dennes befullmäktigade representant). Ansvarig för försäkran.¤");
    public const string Name = ("Namn¤");
    public const string FirstName = ("Förnamn¤");
    public const string LastName = ("Efternamn¤");
    public const string Email = ("Epost¤");
    public const string CountryCode = ("Landskod¤");
    public const string Back = ("Tillbaka¤");
    public const string Phone_number = ("Telefonnummer¤");
    public const string Position = ("Befattning¤");
    public const string Manufacturer = ("Tillverkare¤");
    public const string Representative_with_authority = ("Bemyndigad representant¤");
    public const string Object_of_declaration = ("Föremål för försäkran (maskin eller produkt)¤");
    public const string Lifting_machine = ("Lyftande maskin¤");
    /// <summary>
    /// Long sentences like this are stored as a single literal with no \n inside, so any line
    /// wrapping is left to wherever the text is laid out.
    /// </summary>
    public const string ForLiftingMachinesThatAreIntendedForPermanent = ("För lyftande maskiner som är avsedda att installeras permanent i en byggnad eller en anordning och som inte kan monteras ihop i tillverkarens lokaler men som endast kan monteras ihop på användningsstället, adressen till denna plats¤");
    public const string AddressOfInstallation = ("Adress för installation¤");
    public const string ObjectOfDeclarationAlsoConformesToTheFolloingEU = ("Föremål för försäkran överensstämmer även med följande unionslagstiftning om harmonisering¤");
    public const string HarmonizedStandardsAndSpecifictationsInApplication = ("Harmoniserade standarder och specifikationer tillämpade¤");
    public const string OtherStandardsAndSpecifictationsInApplication = ("Andra standarder och specifikationer tillämpade¤");
    public const string Name_slash_number = ("Namn / nummer¤");
    public const string Type_Certificate_Issued = ("Utfärdat typintyg¤");
    /// <summary>
    /// The module letters A, C, G and H exist only inside the text of these four labels; nothing in
    /// the class maps them to separate codes.
    /// </summary>
    public const string Internal_control_module_A = ("Intern tillverkningskontroll (Modul A)¤");
    public const string Internal_control_module_C = ("Intern tillverkningskontroll (Modul C)¤");
    public const string Control_of_individual_samples = ("Kontroll av enskilda exemplar (Modul G)¤");
    public const string Complete_quality_assurence = ("Fullständig kvalitetssäkring (Modul H)¤");
    public const string Compliance_according_to = ("Överensstämmelse enligt¤");
    public const string This_declaration_of_conformity_is_issued_on_the_manufacturer = ("Denna försäkran om överensstämmelse utfärdas på tillverkarens eget ansvar.¤");
    public const string This_declaration_of_conformity_is_issued_on_the_manufacturer_Annex_B = ("Denna försäkran om inbyggnad utfärdas på tillverkarens eget ansvar, samt att denne åtar sig att på motiverad begäran av nationella myndigheter överlämna relevant information om den delvis fullbordade maskinen, på ett sätt som inte medför skadlig inverkan på tillverkarens immateriella rättigheter enligt följande:¤");
    public const string Partially_completed_machines_may_not_be_put_into_service_until_the_complete = ("Delvis fullbordade maskiner får ej tas i bruk förrän de fullständiga maskiner de ska byggas in i har förklarats överensstämma med (EU) 2023/1230.¤");
    public const string Representative = ("Representant¤");
    /// <summary>
    /// Migrate_to_2023 is the short label, Migrate_to_2023_description a one-line explanation, and
    /// Migrate_to_2023_question the full confirmation text that follows.
    /// </summary>
    public const string Migrate_to_2023 = ("Migrera till EU 2023/1230¤");
    public const string Migrate_to_2023_description = ("Migrera existerande 2006/42/EG riskbedömning till att efterleva EU 2023/1230¤");
    /// <summary>
    /// The four pieces are joined with + at compile time, because adding string literals yields a
    /// constant expression; that is why a multi-line value can still be const. Paragraphs are
    /// separated by \n\n inside the pieces, and only the last piece ends with the ¤ marker, so the
    /// marker appears once, at the very end of the joined text.
    /// </summary>
    public const string Migrate_to_2023_question = ("SELDAVIO kommer nu att migrera vald riskbedömning i syfte att efterleva (EU) 2023/1230.\n\n" +
                             "Riskbedömningen bibehåller tidigare ställningstaganden till frågeställningar i den mån dessa bedöms oförändrade eller ha samma innebörd.\n\n" +
                             "Syftet med denna funktion är att reducera extra arbetsmoment samt tillhandahålla kontext där nya ställningstaganden krävs. Du rekommenderas att alltid granska det nya innehållet.\n\n" +
                             "Operationen skapar en ny dokumentfil (den ursprungliga filen ändras inte).¤");
    public const string I_understand = ("Jag förstår¤");
    public const string Company = ("Företag¤");
    public const string Address = ("Adress¤");
    public const string Substantial_modification = ("Väsentlig modifikation¤");
    /// <summary>
    /// The dash before the annex reference is an en dash character, not a hyphen, so searching for
    /// this text with a plain hyphen will not match.
    /// </summary>
    public const string Meets_requirements_for_compilation_of_technical_documentation_according_to_EU_2023_1230 = ("Uppfyller krav på sammanställning av teknisk dokumentation enligt (EU) 2023/1230 – Bilaga IV avsnitt B, samt följande tillämpliga delar av Bilaga III¤");
    public const string Page = ("Sida¤");
    /// <summary>
    /// The note after the marker, which mentions technical documentation, separates this entry from
    /// Authorized_to_compile_the_technical_file. That entry's visible text is nearly identical,
    /// ending with a colon, but its note refers to a declaration. Notes are part of the constant
    /// value, so the two values never compare equal.
    /// </summary>
    public const string Competent_person_responsible_for_compiling_technic = ("Behörig att sammanställa teknisk dokumentation¤vid teknisk dokumentation");
    public const string Also_for_machinery_manufactured_1995_2009_verified = ("Även för maskiner tillverkade 1995-2009 verifierade mot 98/37/EG¤");
    public const string Yes = ("Ja¤");
    public const string Document_save_wizard_docs = ("Dokumentera och spara modifikation¤");
    public const string Do_nothing_close_guide = ("Gör inget och avsluta guiden¤");
    public const string No = ("Nej¤");
    /// <summary>
    /// N_A and N_A_desc give a short and a long form of "not applicable". N_A_1 holds the
    /// Latin-letter form N/A, and Not_applicable uses yet another word, so several distinct
    /// not-applicable texts exist.
    /// </summary>
    public const string N_A = ("Ej akt¤");
    public const string N_A_desc = ("Ej aktuell¤");
    /// <summary>
    /// The note marks this as an abbreviation of category; the full word is held by Category
    /// further down.
    /// </summary>
    public const string Cat = ("Kat.¤förkortning av kategori");
    public const string Type = ("Typ¤");
    /// <summary>
    /// The note narrows the word to the place where a risk was identified; Zones later holds the
    /// plural.
    /// </summary>
    public const string Zone = ("Område¤plats där risk har identifierats");
    public const string Hazard = ("Riskkälla¤");
    public const string Cause = ("Orsak¤");
    public const string Harm = ("Skada¤");
    public const string Comment_Proposed_measure = ("Kommentar/Åtgärdsförslag¤");
    public const string Decided_measure = ("Beslutad åtgärd¤");
    public const string Decision = ("Beslut¤");
    public const string Sign = ("Sign.¤");
    public const string Risk_estimation = ("Riskuppskattning¤");
    public const string Reference_material = ("Referensmaterial¤");
    /// <summary>
    /// The embedded \n splits the text into a first line that cites the base standard and a second
    /// that lists further standards. All editions are fixed in the literal and have to be edited
    /// here if they change.
    /// </summary>
    public const string In_accordance_with_the_standard_for_risk_assessmen = ("I enlighet med standarden för riskbedömningar EN ISO 12100:2010. \nÄven följande standarder har beaktats vid utformningen av riskuppskattningen: ISO/TR 14121-2:2012, EN ISO 13849-1:2023, EN 954-1, EN 62061:2021.¤");
    public const string First_estimate_the_b_severity_b_of_possible_har = ("Värdera först skadans [b]allvarlighet[/b]\\n" +
                         "Vad blir konsekvensen om det värsta inträffar?¤");
    public const string Then_estimate_the_b_probability_b_of_occurrence = ("Värdera sedan [b]sannolikheten[/b] för att en skada ska uppstå¤");
    /// <summary>
    /// The [b] and [/b] pairs are ordinary characters in the value, in the style of BBCode bold
    /// tags. Whatever renders the text has to interpret them, or they appear literally. The \n
    /// breaks and leading hyphens build a bullet-like list inside one string.
    /// </summary>
    public const string _b_Exposure_b_of_persons_to_hazards_br_br_Need = ("Personers [b]exponering[/b] för riskkällan\n\n" +
                            "-Behov av tillträde (drift, tekniskt fel, underhåll, reparation)\n" +
                            "-Typ av tillträde (t ex. manuell matning av material)\n" +
                            "-Exponeringstid\n-Antal besök i området\n-Frekvens för åtkomst¤");
    public const string _b_Occurrence_b_of_hazardous_events_br_br_Re = ("[b]Förekomst[/b] av riskfyllda händelser\n\n" +
                        "- Tillförlitlighet, statistiska data\n" +
                        "- Olyckshistorik\n" +
                        "- Tillbudshistorik\n" +
                        "- Riskjämförelse¤");
    /// <summary>
    /// Here some list items start with \n at the head of the next piece rather than at the end of
    /// the previous one. The joined value is the same either way, because the concatenation is
    /// folded before anything reads it.
    /// </summary>
    public const string Possibilities_of_b_avoiding_b_or_b_limiting_b = ("Möjligheter att [b]undvika[/b] eller [b]begränsa[/b] skada (hinna undan)\n\n" +
                          "-Utbildade eller outbildade personer?\n-Riskfylld situation uppstår, plötsligt, snabbt eller långsamt?" +
                          "\n-Riskmedvetenhet (info, direkt observation, skyltning/signaler)?" +
                          "\n-Är det möjligt att undvika/begränsa skada (reflexer)?" +
                          "\n-Finns praktisk erfarenhet och kunskap (om maskinen, liknande maskiner)?¤");
    public const string Show_AssessmentHelp = ("Visa riskuppskattningshjälp¤");
    /// <summary>
    /// The letters in parentheses are Swedish initials: the severity label shows A and the
    /// probability label shows S. The English letters in the identifiers are therefore not what
    /// users see.
    /// </summary>
    public const string Severity_S = ("Allvarlighet (A)¤");
    public const string Probability_P = ("Sannolikhet (S)¤");
    /// <summary>
    /// The formula spells probability as the sum of the exposure (e), occurrence (f) and avoidance
    /// (u) letters shown by Exposure_e, Probability_of_b_occurrence_o_b and
    /// Possibility_of_b_avoidance_b_of_hazard_b_a. Using the scales below, e = 4, f = 3 and u = 3
    /// would read as S = 10. The arithmetic itself is not done in this class.
    /// </summary>
    public const string Probability_P_formula = ("Sannolikhet (S) = e + f + u¤");
    public const string Exposure_e = ("Exponering (e)¤");
    /// <summary>
    /// The PLr-prefixed labels name the exposure and avoidance factors of the PLr method, which are
    /// kept apart from the exposure and avoidance labels of the numeric scale around them.
    /// </summary>
    public const string PLr_Exposure = ("PLr-exponering¤");
    public const string PLr_avoidance = ("PLr-undvika skada¤");
    /// <summary>
    /// [ARG0] is a positional slot in the text. Notes on other entries, such as Parameter_Arg0,
    /// describe what goes into such slots. Nothing in this class replaces them, so the token stays
    /// in the value until something else substitutes it.
    /// </summary>
    public const string ValueMissing_ARG0 = ("Värde saknas - [ARG0]¤");
    public const string Probability_of_b_occurrence_o_b = ("[b]Förekomst (f)[/b]¤");
    public const string Possibility_of_b_avoidance_b_of_hazard_b_a = ("Möjlighet att [b]undvika skada (u)[/b]¤");
    /// <summary>
    /// Severity runs from 4 down to 1, with the number written into each label and listed highest
    /// first. The top two are both permanent-harm levels that differ in their second word (death
    /// versus disability).
    /// </summary>
    public const string _4_Irreversible_injury_death = ("4. Bestående men, död¤");
    public const string _3_Permanent_injury_disability = ("3. Bestående men, invaliditet¤");
    public const string _2_Reversible_injury_medical_care = ("2. Läkbar, medicinsk vård¤");
    public const string _1_Reversible_injury_scratches_bruises = ("1. Läkbar, skrapsår, blåmärken¤");

    /// <summary>
    /// The exposure scale has five steps, each naming how often the hazard is approached. At least
    /// hourly is 5; less than hourly but at least daily is 4; less than daily but at least every
    /// two weeks is 3; and so on down to less than once a year at 1. A task done every other day,
    /// for example, falls under 3.
    /// </summary>
    public const string _5_Very_often_1h = ("5. Mycket ofta (≥ 1h)¤");
    public const string _4_Often_1h__1d = ("4. Ofta (< 1h - ≥ 1d)¤");
    public const string _3_Temporarily_1d__2w = ("3. Tillfälligtvis (< 1d - ≥ 2v)¤");
    public const string _2_Seldom_2w__1year = ("2. Sällan (< 2v - ≥ 1år)¤");
    public const string _1_Never_almost_never_1year = ("1. Aldrig, nästan aldrig (< 1år)¤");

    /// <summary>
    /// Occurrence uses the same five-step numbering as exposure, from very likely at 5 down to
    /// negligible at 1.
    /// </summary>
    public const string _5_Very_high = ("5. Mycket sannolik¤");
    public const string _4_Likely = ("4. Sannolik¤");
    public const string _3_Possible = ("3. Tänkbar¤");
    public const string _2_Rarely = ("2. Sällan¤");
    public const string _1_Negligible = ("1. Försumbart liten¤");

    /// <summary>
    /// Avoidance has only three steps, 5, 3 and 1, and no constants exist for 4 or 2, so a selector
    /// built from this set offers three choices. _3_Possible_1 carries its suffix because
    /// _3_Possible above already holds a different occurrence text.
    /// </summary>
    public const string _5_Impossible = ("5. Inte möjlig¤");
    public const string _3_Possible_1 = ("3. Möjlig¤");
    public const string _1_Likely = ("1. Trolig¤");

    public const string Time_of_exposure_per_operation_10_min = ("Exponeringstid per ingrepp < 10 min¤");

    /// <summary>
    /// The note says this word means making an assessment, which keeps it apart from the other
    /// estimate-related entries.
    /// </summary>
    public const string Assess = ("Uppskatta¤gör en bedömning");
    public const string Cancel = ("Avbryt¤");
    public const string Edit = ("Redigera¤");
    public const string Assessment_complete = ("Bedömning klar¤");
    public const string Category = ("Kategori¤");
    /// <summary>
    /// Risk_figure and Risk_figure_R differ only by the (R) letter, which is also the visible value
    /// of R below.
    /// </summary>
    public const string Risk_figure = ("Risktal¤");
    public const string Risk_figure_R = ("Risktal (R)¤");
    public const string Severity = ("Allvarlighet¤");
    public const string Probability = ("Sannolikhet¤");
    /// <summary>
    /// The values of the single-letter constants are S = A, P = S and R = R before the marker. Each
    /// shares the same note calling it a risk-assessment abbreviation, so the visible letters
    /// follow the Swedish initials used in Severity_S and Probability_P.
    /// </summary>
    public const string S = ("A¤förkortning riskbedömning");
    public const string P = ("S¤förkortning riskbedömning");
    public const string R = ("R¤förkortning riskbedömning");
    /// <summary>
    /// The three standard labels name the performance-level, category and SIL methods.
    /// CategoryIsObsolete further down describes the middle method as kept only for existing
    /// estimates.
    /// </summary>
    public const string PLr____EN_ISO_13849_1 = ("PLr (EN ISO 13849-1)¤");
    public const string Category_EN_954_1 = ("Kategori (EN 954-1)¤");
    public const string SIL____EN_62061 = ("SIL (EN 62061)¤");
    public const string Control_done_by = ("Kontroll utförd av¤");
    public const string Control_issues = ("Kontrollpunkter¤");
    public const string Issue_controlled_and_approved = ("Punkten är kontrollerad och godkänd¤");
    public const string Comment = ("Kommentar¤");
    public const string Machine_function = ("Maskinfunktion¤");
    public const string Safety_Circuits = ("Säkerhetskretsar¤");
    public const string Protective_guards = ("Skyddsutformning¤");
    public const string Power = ("Kraft¤");
    /// <summary>
    /// The checklist keeps its structure through \n line breaks and literal leading spaces: two
    /// spaces for lettered items and four for the numbered sub-items under c. A renderer that
    /// collapses whitespace would flatten that indentation. Items 1 to 10 live in separate
    /// constants, and item 11 sits much further down, so a complete list depends on callers
    /// arranging them in order.
    /// </summary>
    public const string _1_Test_run_machine_a_The_performance_complie = ("1. Provkör maskinen\n" +
                        "  a. Funktionen överensstämmer med instruktioner (start/stopp/drift).\n" +
                        "  b. Manöverdon- placering överblick, oavsiktlig påverkan.\n" +
                        "  c. Operatörens säkerhet/exponering\n" +
                        "    1. Ergonomi inkl. belysning, buller, vibrationer, lyft.\n" +
                        "    2. Fallande och utkastade föremål.\n" +
                        "    3. Kläm, kross-, indragningsrisker.\n" +
                        "    4. Halkning, snubbling, fall.\n" +
                        "    5. Farliga miljöer, ämnen.\n" +
                        "    6. Utsug, damm, ånga.\n" +
                        "    7. Stabilitet.\n" +
                        "    8. Elektriska risker (elchock).\n" +
                        "    9. Tillträde, utrymme, instängning.\n" +
                        "    10. Annan exponering (heta ytor, laser, etc.).¤");
    public const string _2_Control_method_selection_a_Manual_auto_an = ("2. Styrsättsval\n" +
                        "  a) Manuell- auto- och inställningsläge, etc.¤");
    public const string _3_Emergency_stop_a_Reset_restart_surveyable = ("3. Nödstopp\n" +
                       "  a. Återställning/återstart (överblickbart riskområde).\n" +
                       "  b. Nödstoppsindelning (tydliga zoner).\n" +
                       "  c. Avlastning/farlig återstart (el, " +
                       " pneumatik, hydraulik etc. T.ex. avluftning/mjukstart).¤");
    public const string _4_Retractable_interlocked_cover_a_Reset_Rest = ("4. Öppningsbara förreglade skydd\n" +
                       "  a. Återställning/återstart (överblickbart riskområde).¤");
    public const string _5_Touch_free_protective_devices_light_beam_lig = ("5. Beröringsfria skyddsanordningar (ljusbom, ljusridå, scanner etc.)\n" +
                       "  a. Återställning/återstart (överblickbart riskområde).¤");
    public const string _6_Software_a_Programmed_security_verified = ("6. Mjukvara\n" +
                        "  a. Programmerad säkerhet verifierad.¤");
    public const string _7_Protection_configuration_a_Not_easy_to_cir = ("7. Skyddsutformning\n" +
                        "  a. Ej enkelt att kringgå skydd och skyddsanordningar.\n" +
                        "  b. Skyddsavstånd på fasta, öppningsbara, och beröringsfria skydd.\n" +
                        "  c. Stabilitet.\n" +
                        "  d. Vassa kanter.\n" +
                        "  e. Räcken till arbetsplattformar och trappor.¤");
    public const string _8_Power_a_Identification_and_marking_of_disc = ("8. Kraft\n" +
                         "  a. Identifiering och märkning av frånkopplingsanordningar.\n" +
                         "  b. Frånkoppling av kraftkällor.\n" +
                         "  c. Avlastning av samtliga energislag.¤");
    public const string _9_Information_a_Documentation_manuals_safe = ("9. Information\n" +
                          "  a. Dokumentation, manualer, säkerhetsinstruktioner (språk).\n" +
                          "  b. Varning, varningsskyltar, varningssystem (språk).\n" +
                          "  c. Märkning, info, CE, media etc.¤");
    public const string _10_Training_a_Operators_operation_maintena = ("10. Utbildning\n" +
                                               "  a. Operatörer (drift, underhåll, lyft, mobil utrustning, höjdarbete etc.).¤");
    public const string Other_comments = ("Ytterligare kommentarer till punkterna ovan:¤");
    public const string Hereby_above_control_issues_are_declared_verified = ("Härmed intygas att ovan angivna punkter är kontrollerade¤");
    public const string Place_and_date = ("Ort/Datum¤");
    public const string Signature_1 = ("Underskrift¤");
    /// <summary>
    /// Name_1 and Name_in_block_letters both express a printed name clarification but with
    /// different words. Signature_1 likewise uses a different word from Signature, so the paired
    /// constants are not interchangeable.
    /// </summary>
    public const string Name_1 = ("Namnförtydligande¤");
    /// <summary>
    /// The declaration headings store their upper-case form in the value itself, so no casing
    /// change is needed to show them as titles. Two cover machinery and two cover partly completed
    /// machinery, one of each per legal framework.
    /// </summary>
    public const string EC_DECLARATION_OF_CONFORMITY_FOR_MACHINERY = ("EG-FÖRSÄKRAN OM MASKINENS ÖVERENSSTÄMMELSE¤");
    public const string EC_DECLARATION_OF_CONFORMITY_FOR_MACHINERY_RELATED_PRODUCTS = ("EU FÖRSÄKRAN OM ÖVERENSSTÄMMELSE FÖR MASKINER / RELATERADE PRODUKTER¤");
    public const string EC_DECLARATION_OF_CONFORMITY_FOR_PARTLY_COMPLETED_MACHINERY = ("EU FÖRSÄKRAN OM INBYGGNAD AV EN DELVIS FULLBORDAD MASKIN¤");
    public const string DECLARATION_OF_INCORPORATION_OF_PARTLY_COMPLETED_M = ("FÖRSÄKRAN FÖR INBYGGNAD AV EN DELVIS FULLBORDAD MASKIN¤");
    public const string Directive_2006_42_EC_Annex_II_1A = ("Direktiv 2006/42/EG, Bilaga II 1A¤");
    public const string Directive_2006_42_EC_Annex_II_1B = ("Direktiv 2006/42/EG, Bilaga II 1B¤");
    public const string Directive_EC_2023 = ("Förordning (EU) 2023/1230\u200B¤");

    public const string Manufacturer_and_where_appropriate_his_authorised_1 = ("Tillverkare (och i förekommande fall dennes befullmäktigade representant):¤");
    public const string Hereby_declares_that = ("Försäkrar att¤");
    /// <summary>
    /// Two bold headings are combined in one value, separated by \n\n so that they form separate
    /// paragraphs.
    /// </summary>
    public const string _b_Complies_with_the_requirements_of_Machinery_Dir = ("[b]Överensstämmer med maskindirektivet 2006/42/EG.[/b]" +
                               "\n\n" +
                               "[b]Överensstämmer även med följande direktiv:[/b]¤");
    public const string Where_appropriate_notified_body_EC_type_examinat = ("I förekommande fall, anmält organ (EG-typkontroll eller fullständig kvalitetssäkring)¤");
    public const string Notified_body = ("Anmält organ¤");
    public const string The_following_harmonized_standards_have_been_appli = ("Följande harmoniserade standarder har tillämpats¤");
    public const string The_following_other_standards_and_specifications_h = ("Följande andra standarder och specifikationer har tillämpats¤");
    public const string Authorized_to_compile_the_technical_file = ("Behörig att sammanställa teknisk dokumentation:¤vid deklaration");
    public const string Hereby_declares_that_the_partly_completed_machiner = ("Försäkrar att den delvis fullbordade maskinen¤");
    /// <summary>
    /// Complies_also_with_applicable_requirements_of_the and AlsoCompliesWithTheFollowingDirectives
    /// hold identical values, so code that compares a text with one of them cannot tell which was
    /// meant. Risk_estimation and Risk_assessments, Year_of_manufacture and ManufacturedYear, and
    /// Summary_subtitle and UnchangedMachine_Period_subtitle are further identical pairs.
    /// </summary>
    public const string Complies_also_with_applicable_requirements_of_the = ("Överensstämmer även med följande direktiv:¤");
    public const string Complies_with_2006_42_ec = ("uppfyller alla tillämpliga bestämmelser enligt direktiv 2006/42/EG.¤");
    public const string AlsoCompliesWithTheFollowingDirectives = ("Överensstämmer även med följande direktiv:¤");
    public const string The_following_harmonized_standards_have_been_consi = ("Följande harmoniserade standarder har beaktats:¤");
    public const string Declares_also_if_applicable_that = ("Försäkrar dessutom (i tillämpliga fall) att:¤");
    public const string Authorized_to_compile_the_relevant_technical_docum = ("Behörig att sammanställa relevant teknisk dokumentation¤");
    public const string Fulfills_appropriate_parts_of_2006_42_EC_Appropri = ("Uppfyller tillämpliga delar av 2006/42/EG. Tillämpliga delar av direktivet preciseras i den tekniska dokumentationen som har sammanställts " +
                                   "enligt avsnitt B i bilaga 7 och kan mot motiverad anledning göras tillgänglig i digital form för behöriga myndigheter.¤");

    public const string This_partly_completed_machinery_must_not_be_put_in = ("Maskinen inte får tas i drift förrän de fullständiga maskiner den skall byggas in i " +
                                    "har förklarats överensstämma med bestämmelserna i Direktiv 2006/42/EG.¤");
    public const string Appropriate_parts = ("Tillämpliga delar¤");
    public const string CE_sign = ("CE-skylt¤");
    public const string Show_Logo = ("Visa logotyp¤");
    public const string CE_sign_design_proposal = ("Förslag till utformning på CE-skylt¤");
    public const string Year_of_manufacture = ("Tillverkningsår¤");
    public const string File = ("Arkiv¤");
    public const string New_document = ("Nytt dokument¤");
    public const string Open = ("Öppna¤");
    public const string Save = ("Spara¤");
    public const string Save_as = ("Spara som¤");
    /// <summary>
    /// The value consists of pipe-separated pairs of a label and a wildcard pattern, here PDF files
    /// first and then all files. The pipes and patterns are structural; only the labels are
    /// wording.
    /// </summary>
    public const string PdfFileFilter = ("Pdf-filer|*.pdf|Alla filer|*.*¤");
    public const string Print_current_tab = ("Skriv ut aktuell flik¤");
    public const string Print_all_tabs = ("Skriv ut alla flikar¤");
    public const string Print = ("Skriv ut¤åtgärd för att skriva ut på papper");
    public const string Preview = ("Förhandsgranska¤");
    public const string Quit = ("Avsluta¤");
    public const string View = ("Visa¤");
    public const string Show_images = ("Visa bilder¤");
    public const string Tools = ("Verktyg¤");
    public const string Print_images = ("Skriv ut bilder¤");
    public const string Print_images_color = ("Bildfärg¤vid utskrift");
    public const string Print_images_size = ("Bildstorlek¤vid utskrift");
    public const string Print_using_risk_assessment_view = ("Skriv ut med Bedömningsvy¤");
    public const string Print_using_detailed_view = ("Skriv ut med Detaljerade vy¤");
    public const string Help = ("Hjälp¤");
    public const string About_SELDAVIO = ("Om SELDAVIO¤");
    public const string Risk_item = ("Riskpunkt¤");
    /// <summary>
    /// PLr and SIL, like URL, the two AFS codes and Guide_edition_2_2, carry no ¤ marker, so their
    /// values are the bare text.
    /// </summary>
    public const string PLr = ("PLr");
    public const string SIL = ("SIL");
    public const string Proposed_measure = ("Åtgärdsförslag¤");
    public const string Proposition = ("Förslag¤");
    public const string NoProposedMeasures = ("Åtgärdsförslag saknas¤");
    public const string Decided_to_1 = ("Beslutad till¤");
    public const string Inspection_date_1 = ("Kontrollerad den¤");
    /// <summary>
    /// Each measure type exists twice: a long label that starts with the code and an en dash, and a
    /// bare code (C, DS, D, M and O below) whose note spells out the type. The codes shown to users
    /// are Swedish initials, so C holds K and O holds Ö, while the identifiers keep English
    /// letters.
    /// </summary>
    public const string C_Comment = ("K – Kommentar¤");
    public const string DS_Design_safeguard = ("KS – Konstruktion/skyddsåtgärd¤");
    public const string D_Documentation_measure = ("D – Dokumentationsåtgärd¤");
    public const string M_Marking = ("M – Märkning/skyltning¤");
    public const string O_Other = ("Ö – Övrigt¤");
    public const string C = ("K¤typ av åtgärd, kommentar");
    public const string DS = ("KS¤typ av åtgärd, konstruktion");
    public const string D = ("D¤typ av åtgärd, dokumentation");
    public const string M = ("M¤typ av åtgärd, märkning");
    public const string O = ("Ö¤typ av åtgärd, övrigt");
    /// <summary>
    /// Hazards, Zones, Causes and Harms are the plural headings matching the singular labels
    /// Hazard, Zone, Cause and Harm earlier; Harms uses a different noun from Harm.
    /// </summary>
    public const string Settings = ("Inställningar¤");
    public const string Lists = ("Listor¤");
    public const string Swedish = ("Svenska¤");
    public const string English = ("Engelska¤");
    public const string License = ("Licens¤");
    public const string Hazards = ("Riskkällor¤");
    public const string Zones = ("Områden¤");
    public const string Causes = ("Orsaker¤");
    public const string Harms = ("Skadehändelser¤");
    public const string Are_you_sure_that_you_want_to_remove_the_current_r = ("Är du säker på att du vill ta bort aktuell rad?¤");
    /// <summary>
    /// The value sets out the bands for reading a risk figure R: 8 to 5 is high, 4 is medium and 3
    /// to 1 is low. An R of 6 therefore reads as high and an R of 3 as low. Each band has an
    /// asterisk that the last line explains as the three-step method, and the runs of spaces after
    /// each range pad the shorter ranges to the width of the longer ones.
    /// </summary>
    public const string In_assessing_the_risk_figure_R_the_grayscale_mat = ("Vid bedömning av risktal (R) ska gråskalorna i matrisen tolkas enligt följande: " +
                                        "\n" +
                                        "8-5  Risken är hög (*)" +
                                        "\n" +
                                        "4     Risken är medelhög (*)" +
                                        "\n" +
                                        "3-1  Risken är låg (*)" +
                                        "\n" +
                                        "*Trestegsmetoden = 1. Konstruktionsåtgärder, 2. Skyddsåtgärder, 3. Information och varning¤");
    public const string Export_to_Excel = ("Exportera till Excel¤");
    public const string Excel = ("Excel¤");
    public const string MSWord = ("Word¤microsoft word application");
    public const string SELDAVIO_document = ("SELDAVIO-dokument¤");
    public const string Safety_distances_for_upper_and_lower_limbs = ("Skyddsavstånd för armar och ben¤");
    public const string Based_on_EN_ISO_13857_2019 = ("Baserad på EN ISO 13857:2019¤");
    public const string Height_of_protective_structure = ("Höjd på skyddande konstruktion¤");
    public const string Height_of_hazard_zone = ("Riskområdets höjd¤");
    public const string Horizontal_safety_distance_to_hazard_zone = ("Horisontellt avstånd till riskområde¤");
    /// <summary>
    /// The 1400 mm limit exists only as wording; nothing in this class compares a distance against
    /// it.
    /// </summary>
    public const string Additional_protective_measures_should_be_used_when = ("Extra skyddsåtgärder bör användas då b<1400 mm¤");
    public const string Protective_structures_lower_than_1_000_mm_in_heigh = ("Skyddande konstruktioner som är lägre än 1 000 mm skyddar inte tillräckligt mot kroppens rörelser¤");
    public const string Click_and_drag_the_warning_triangle_to_specify_the = ("Klicka och dra varningstriangeln för att ange avstånd.¤");
    public const string Links = ("Länkar¤");
    public const string Delete_image = ("Radera bild¤");
    public const string Sample = ("Exempel¤");
    public const string _superseded = ("(upphävd)¤");
    public const string User_aid = ("Användarstöd¤");
    public const string Update_risk_assessment_questions = ("Uppdatera frågelydelser i riskbedömningen¤");
    /// <summary>
    /// The quoted button names in this message, written with escaped quotes, repeat the visible
    /// text of Save_as and Cancel. They are copies rather than references, so changing either
    /// button's text also requires editing this message, or its instructions will name buttons that
    /// no longer exist.
    /// </summary>
    public const string Your_risk_assessment_file_was_created_in_an_earlie = ("Din riskbedömningsfil har skapats i en tidigare version av SELDAVIO. " +
                                             "Nedanstående frågor har fått en uppdaterad frågeställning. Kontrollera om ändringarna " +
                                             "påverkar din tidigare riskbedömning. För att arbeta vidare i den nya versionen måste " +
                                             "dokumentet sparas som en ny fil. Välj \"Spara som\" för att uppdatera, eller \"Avbryt\" " +
                                             "för att arbeta vidare med den gamla frågeställning.¤");
    public const string Language = ("Språk¤");
    public const string HandlingOfChanges = ("Hantering av ändringar¤");
    public const string ManualPersistance = ("Spara manuellt (via spara-knapp eller meny)¤");
    public const string AutomaticPersistance = ("Spara automatiskt direkt vid ändring¤");
    public const string Switch_to_previous_language = ("Växla till föregående språk¤");
    public const string Original = ("Original¤");
    public const string Measure_info_in_risk_tab = ("Åtgärdsinformation på riskfliken¤");
    public const string Measure_Title_only = ("Endast rubrik¤");
    public const string Measure_Full_details = ("Alla åtgärdsdetaljer¤");
    public const string Too_many_lines_in_the_hazard = ("För många rader i riskkällan¤");
    public const string Stop_Time_Calculation = ("Stopptidsberäkning¤");
    public const string _1_Sensor = ("1. Sensor¤");
    public const string _2_Logic = ("2. Logik¤");
    public const string _3_Stop_time = ("3. Stopptid¤");
    public const string Total_stop_time = ("Total stopptid¤");
    public const string Sensor = ("Sensor¤");
    public const string Detection_capability = ("Detekteringsförmåga¤");
    public const string mm_the_light_ray_density = ("mm (strålarnas täthet)¤");
    public const string Horizontal_distance_to_risk_zone = ("Horisontellt avstånd till riskområde¤");
    public const string Height_over_reference_plane = ("Höjd över referensplan¤");
    public const string Size_of_opening_before_the_stop_signal_is_generate = ("Öppningens storlek innan stoppsignal genereras¤");
    public const string Safety_distance = ("Skyddsavstånd¤");
    public const string Light_curtain = ("Ljusridå¤");
    public const string Light_beam = ("Ljusbom¤");
    public const string Number_of_beams = ("Antal strålar¤");
    public const string Height_of_the_upper_edge_of_the_detection_zone = ("Höjd på skyddsfältets yttre gräns¤");
    public const string _400_mm_can_only_be_used_when_the_risk_assessment = ("400 mm endast om riskbedömningen tillåter¤");
    public const string Height_of_hazard_zone_1 = ("Riskområdets höjd¤");
    public const string Placement_of_technical_protections_based_on_the_sp = ("Placering av tekniska skydd beroende på kroppsdelars hastigheter¤");
    public const string Based_on_EN_ISO_13855_2010 = ("Baserad på EN ISO 13855:2010¤");
    public const string Horizontal_safety_device = ("Horisontell skyddsanordning¤");
    public const string Vertical_safety_device = ("Vertikal skyddsanordning¤");
    public const string Safety_mat = ("Tryckavkännande matta¤");
    public const string Two_hand_control_devices = ("Tvåhandsmanöveranordning¤");
    public const string Interlocking_guards_without_guard_locking = ("Förreglande skydd utan låsfunktion¤");
    /// <summary>
    /// Language names are written in Swedish; Swedish and English appear earlier next to the
    /// settings entries, and the remaining languages are grouped here.
    /// </summary>
    public const string German = ("Tyska¤");
    public const string Norwegian = ("Norska¤");
    public const string Finnish = ("Finska¤");
    public const string Danish = ("Danska¤");
    public const string Spanish = ("Spanska¤");
    public const string French = ("Franska¤");
    public const string Polish = ("Polska¤");
    public const string Italian = ("Italienska¤");
    public const string Layout = ("Layout¤");
    public const string Copy = ("Kopiera¤");
    public const string Cut = ("Klipp ut¤");
    /// <summary>
    /// Copy is the editing action, Copy_2, whose note says "a copy of something", is the noun for
    /// the duplicate itself, and Create_copy is the action of making one.
    /// </summary>
    public const string Copy_2 = ("Kopia¤en kopia av något");
    public const string Create_copy = ("Skapa kopia¤");
    public const string Paste = ("Klistra in¤");
    public const string Select_all = ("Markera allt¤");
    /// <summary>
    /// The lifting-equipment test report labels run from here to Responsible_for_test.
    /// Testing_Company carries a note saying it names the company performing the test.
    /// </summary>
    public const string Test_report_for_lifting_equipment = ("Provningsprotokoll för lyftutrustning¤");
    public const string Test_equipment = ("Testutrustning¤");
    public const string Test_object_Type_no_material_field_of_applic = ("Testobjekt: (Typ, nr., material, användnings- område)¤");
    public const string Max_load = ("Maxlast¤");
    public const string Test_coefficient = ("Testfaktor¤");
    public const string Used_test_weight = ("Använd provningsvikt¤");
    public const string Visual_inspection_before_test = ("Okulärbesiktning före test¤");
    public const string Can_cracks_deformation_or_other_defects_be_detect = ("Kan sprickor, deformeringar eller andra defekter upptäckas?¤");
    public const string Visual_inspection_after_test = ("Okulärbesiktning efter test¤");
    public const string Other_notes = ("Övriga noteringar¤");
    public const string Testing_Company = ("Testföretag¤företag som utför testet");
    public const string TestProtocol = ("Testprotokoll¤");
    public const string Responsible_for_test = ("Ansvarig för test¤");
    public const string Body_part = ("Kroppsdel¤");
    public const string Illustration = ("Illustration¤");
    public const string Opening = ("Öppning¤");
    public const string Slot = ("Spaltformad¤");
    public const string Square = ("Kvadratisk¤");
    public const string Round = ("Rund¤");
    /// <summary>
    /// The upper-limb labels run from the smallest reach to the largest, fingertip to arm up to the
    /// shoulder. Toe_tip, Toe and the two leg ranges later follow the same pattern for lower limbs.
    /// </summary>
    public const string Fingertip = ("Fingertopp¤");
    public const string Finger_up_to_knuckle_joint = ("Finger upp till knogled¤");
    public const string Hand = ("Hand¤");
    public const string Arm_up_to_shoulder = ("Arm upp till axelled¤");
    public const string Reach_through_openings = ("Sträcka sig genom öppningar¤");
    public const string Upper_and_lower_limbs = ("Armar och ben¤");
    public const string CE_marking = ("CE-märkning¤");
    public const string Declaration = ("Försäkran¤");
    public const string Logo = ("Logo¤");
    public const string Reach_over = ("Sträcka sig över¤");
    public const string Can_reaching_over_be_excluded = ("Går översträckning att utesluta?¤");
    public const string Machinery_Directive = ("Maskindirektivet¤");
    public const string II_1A_New_machinery_CE = ("II 1A - Ny maskin CE¤");
    public const string Annex_V_Section_A_New_machinery = ("Bilaga V - Avsnitt A - Ny maskin och relaterade produkter¤");
    public const string II_1B_Partial_machinery = ("II 1B - Delmaskin¤");
    public const string Annex_V_Section_B_Partial = ("Bilaga V - Avsnitt B - Delvis fullbordad maskin¤");
    public const string Rebuilding = ("Mindre ombyggnad¤");
    public const string New_machinery_or_significant_rebuilding = ("Ny maskin, produkt eller väsentlig ändring¤");
    public const string Partly_completed_machinery = ("Delvis fullbordad maskin¤");
    public const string Rebuilding_addition_to_CE_marked_equipment = ("Mindre ombyggnad/tillbyggnad av CE-märkt utrustning.¤");
    public const string Appendix_I_Basic_health_and_safety_requirements = ("Bilaga I – Grundläggande hälso- och säkerhetskrav¤");
    public const string Appendix_III_Basic_health_and_safety_requirements = ("Bilaga III – Grundläggande hälso- och säkerhetskrav¤");
    public const string _1_Design_and_construction = ("Konstruktion och tillverkning¤");
    /// <summary>
    /// Each annex category has up to three texts: a heading, a _desc paragraph and, for category 2
    /// only, a shortened heading ending in an ellipsis. The category 2 _desc value is built from
    /// several literals joined at compile time. Each piece ends in a space so that words do not run
    /// together.
    /// </summary>
    public const string _2_Foodstuffs_cosmetic_hygiene_pharmaceuticals = ("Livsmedel, kosmetik/hygien, läkemedel. Handstyrda maskiner. Träbearbetningsmaskiner. Bekämpningsmedel.¤");
    public const string _2_Foodstuffs_cosmetic_hygiene_pharmaceuticals_desc = ("Maskiner och relaterade produkter för bearbetning och hantering av livsmedel, maskiner och relaterade produkter " +
                                                  "avsedda för kosmetiska och hygieniska produkter eller läkemedel, bärbara handhållna eller handstyrda " +
                                                  "maskiner och relaterade produkter, bultpistoler och andra bärbara slagmaskiner och relaterade produkter, " +
                                                  "maskiner och relaterade produkter för bearbetning av trä och material med liknande fysiska egenskaper " +
                                                  "samt maskiner och relaterade produkter för applicering av växtskyddsmedel, ska uppfylla ytterligare " +
                                                  "grundläggande hälso- och säkerhetskrav.¤");
    public const string _2_Foodstuffs_cosmetic = ("Livsmedel, kosmetik/hygien, läkemedel...¤");
    public const string _3_Machinery_mobility = ("Särskilda risker som uppstår på grund av mobilitet¤");
    public const string _3_Machinery_mobility_desc = ("Maskiner eller relaterade produkter som utgör risker på grund av mobilitet ska uppfylla ytterligare grundläggande " +
                                 "hälso- och säkerhetskrav.¤");
    public const string _4_Lifting_equipment = ("Risker i samband med lyft¤");
    public const string _4_Lifting_equipment_desc = ("Maskiner eller relaterade produkter som kan medföra risker på grund av lyft ska uppfylla ytterligare " +
                                    "grundläggande hälso- och säkerhetskrav.¤");
    public const string _5_Underground_machinery = ("Maskiner eller relaterade produkter avsedda för arbete under jord¤");
    public const string _5_Underground_machinery_desc = ("Maskiner eller relaterade produkter som är avsedda för arbete under jord ska uppfylla ytterligare grundläggande " +
                                    "hälso- och säkerhetskrav. ¤");
    public const string _6_Lifting_of_persons = ("Särskilda risker beroende på lyft av personer¤");
    public const string _6_Lifting_of_persons_desc = ("Maskiner eller relaterade produkter som medför särskilda risker beroende på lyft av personer ska uppfylla ytterligare " +
                                 "grundläggande hälso- och säkerhetskrav. ¤");
    public const string Existing_equipment = ("Befintlig utrustning¤");
    public const string Rebuilding_addition = ("Ombyggnad/tillbyggnad¤");
    public const string Additional_requirements_for_specific_machinery_cat = ("Ytterligare krav för vissa maskinkategorier:¤");
    public const string Chosen_Additional_requirements_for_specific_machinery_cat = ("Valda ytterligare krav för vissa maskinkategorier:¤");

    /// <summary>
    /// Built at run time from three pieces by TString.Join with an empty separator. The spaces
    /// inside the dash pieces provide the gaps around the word, giving "--- Välj ---". Only the
    /// middle word has the ¤ marker and goes through ToTranslatable; the dashes go through
    /// DontTranslate as separate, unmarked pieces. A method call cannot appear in a constant
    /// expression, so the member is static readonly rather than const.
    /// </summary>
    public static readonly TString
        SELECT_WITH_MINUS_AROUND = TString.Join(string.Empty, "--- ".DontTranslate(), "Välj¤".ToTranslatable(), " ---".DontTranslate());

    public const string Templates = ("Mallar¤");
    public const string FullHeader = ("Detaljerat¤");
    public const string NoHeader = ("Inget¤");
    public const string OnlyLogo = ("Bara logotyp¤");
    public const string Language_change_beta = ("Var uppmärksam på att språket du valt nyligen är översatt och kan innehålla felaktigheter¤");
    public const string UseCurrentUILanguage = ("(använd applikationens klientspråk)¤");
    public const string Grayscale = ("Svartvitt/gråskala¤");
    public const string ColorImage = ("Färgbilder¤");
    /// <summary>
    /// The small and medium image sizes take the images-per-row count as [ARG0], while LargeImages
    /// has its count of one written into the text and needs no argument.
    /// </summary>
    public const string SmallImages_ARG0 = ("Små ([ARG0] bilder per rad)¤");
    public const string MediumImages_ARG0 = ("Medel ([ARG0] bilder per rad)¤");
    public const string LargeImages = ("Stora (1 bild per rad)¤");

    /// <summary>
    /// The notes tie Landscape and Portrait to paper orientation when printing.
    /// </summary>
    public const string Landscape = ("Liggande¤liggande papper vid utskrift");
    public const string Portrait = ("Stående¤stående papper vid utskrift");

    public const string PaperSize = ("Pappersstorlek¤");
    public const string FontSize = ("Storlek på teckensnitt¤");
    public const string PaperOrientation = ("Sidans riktning¤");
    public const string Page_header = ("Sidhuvud¤");
    public const string Page_footer = ("Sidfot¤");
    public const string Risk = ("Risk¤");
    public const string DoesNotApplyToThisRiskAssessment = ("Ämnesområdet bedömt som ej tillämpbart för denna riskbedömning¤");
    public const string CreatingPrintout = ("Skapar utskrift¤");
    public const string QuestionAtIssue = ("Frågeställning¤");
    public const string StandOnIssue = ("Ställningstagande¤");
    public const string Consequences = ("Konsekvenser¤");
    /// <summary>
    /// The four consequence levels run irreversible first and reversible last, and each label
    /// starts with that word and a colon.
    /// </summary>
    public const string Death_losing_an_eye_or_arm = ("Irreversibel: Dödsfall, förlust av ett öga eller en arm¤");
    public const string Permanent_injury_losing_fingers = ("Irreversibel: Brutna extremiteter, förlust av fingrar¤");
    public const string RiskFigureBefore = ("Risktal före¤");
    public const string RiskFigureAfter = ("Risktal efter¤");
    public const string Reversable_injury_medical_attention = ("Reversibel: Läkarvård nödvändigt¤");
    public const string Reversable_injury_first_aid = ("Reversibel: Första hjälpen nödvändigt¤");
    /// <summary>
    /// This second formula label uses upper-case E, F and U where Probability_P_formula uses
    /// lower-case e, f and u, so the two values differ beyond their wording.
    /// </summary>
    public const string Probability_Fr_plus_Pr_plus_Av = ("Sannolikhet S = E + F + U¤");
    /// <summary>
    /// The note gives the expansion of this two-letter abbreviation as "other measure", the long
    /// form held by OtherMeasure.
    /// </summary>
    public const string OM_OtherMeasure_Short = ("AÅ¤förkortning av 'annan åtgärd'");
    public const string OtherMeasure = ("Annan åtgärd¤");
    public const string NoSILorPLrequiered = ("Ingen SIL (eller PL) krävs¤");
    /// <summary>
    /// Starting with an empty literal and prefixing each piece with + is only layout; the whole
    /// expression is still folded into one constant at compile time. The first piece ends in a
    /// space, so the join reads as one sentence.
    /// </summary>
    public const string AnyMetricsInAboveFactorsArePurelyIndicativeAccording = ""
        + "Tänk på: Samtliga mätetal i faktorer ovan bör betraktas som vägledande enligt EN ISO 13849-1:2023 "
        + "och kan skilja sig mellan olika standarder och maskin/produkttypers användningsområde.¤";
    public const string P1ShouldOnlyBeSelectedIfThereIsARealisticPossibilityOfAvoidingHarm = ""
        + "Tänk på: P1 bör endast väljas om det finns en realistisk möjlighet att undvika skada, eller avsevärt reducera "
        + "dess omfattning. Annars bör P2 väljas.¤";
    public const string OverallScore = ("Helhetsbedömning¤");
    /// <summary>
    /// These four labels sort every combination of A, B and C answers into exactly one case: any C;
    /// no C and three or more B; no C and exactly two B; or no C and at most one B. For example,
    /// answers A, B, C, A land in the first case, and A, B, A, B land in the third. The letters are
    /// the same ones that end the answer texts further down, such as Skilled_person_A.
    /// </summary>
    public const string OneOrMore_C = ("Ett eller flera \"C\"¤");
    public const string No_C_ThreeOrMore_B = ("Inget \"C\", tre eller flera \"B\"¤");
    public const string No_C_two_B_theRest_A = ("Inget \"C\", två \"B\", resterande \"A\"¤");
    public const string No_C_OneOrNo_B_theRest_A = ("Inget \"C\", ett eller inget \"B\", resterande \"A\"¤");
    /// <summary>
    /// The note says the slot takes a parameter's name, and the escaped quotes around [ARG0] put
    /// that name in quotation marks in the result.
    /// </summary>
    public const string Parameter_Arg0 = ("Parameter \"[ARG0]\"¤arg0=namn på parameter");
    public const string DependingOnTheSpecificSituation = ("(beroende på aktuell situation)¤");
    public const string The_file_is_already_open_or_in_use_by_another_user = ("Filen används redan av en annan användare och kommer därför att öppnas i Read-Only-läge.¤");
    public const string This_document_was_created_with_a_newer_version_of = ("Det här dokumentet har skapats med en nyare version av Seldavio. Du behöver uppdatera din Seldavio-installation för att kunna öppna den.¤");
    public const string There_already_exists_another_file_with_the_same_na = ("Det finns redan en fil med samma namn som du valt. Var god välj ett unikt filnamn.¤");
    public const string Overview = ("Översikt¤");
    public const string Title = ("Titel¤");
    public const string URL = ("URL");
    public const string Are_you_sure_that_you_want_to_remove_the_link_and = ("Är du säker på att du vill radera länken och ta bort kopplingen till alla riskpunkter där den eventuellt används?¤");
    public const string Version = ("Version¤");
    public const string Include_page_header_footer_on_declaration_printout = ("Skriv ut försäkran med sidhuvud/sidfot¤");
    public const string Increase_font_size = ("Öka textstorlek¤");
    public const string Decrease_font_size = ("Minska textstorlek¤");
    public const string Show_image_dropzone = ("Visualiserad bildyta¤");
    public const string Minimum_distance = ("Minsta avstånd¤");
    public const string Body = ("Kropp¤");
    public const string Head = ("Huvud¤");
    public const string Leg = ("Ben¤");
    public const string Foot = ("Fot¤");
    public const string Toes = ("Tår¤");
    public const string Arm = ("Arm¤");
    /// <summary>
    /// Three words are joined with \n, so this single constant spans three lines (hand, wrist,
    /// fist).
    /// </summary>
    public const string Hand_br_Wrist_br_Fist = ("Hand" +
                              "\n" +
                              "Handled" +
                              "\n" +
                              "Knytnäve¤");
    public const string Finger = ("Finger¤");
    public const string Explanation = ("Förklaring¤");
    public const string Minimum_gaps_to_avoid_crushing_of_parts_of_the_hum = ("Minimiutrymmen för att undvika att kroppsdelar krossas¤");
    public const string Based_on_EN_ISO_13854_2019 = ("Baserad på EN ISO 13854:2019¤");
    public const string Part_of_lower_limb = ("Del av ben eller fot¤");
    public const string Square_or_round = ("Kvadratisk eller rund¤");
    public const string Toe_tip = ("Tåspets¤");
    public const string Toe = ("Tå¤");
    public const string Leg_toe_tip_to_knee = ("Ben (tåspets till knä)¤");
    public const string Leg_toe_tip_to_crotch = ("Ben (tåspets till gren)¤");
    public const string Not_allowed = ("Inte tillåten¤");
    public const string Verification = ("Verifiering¤");
    public const string Table = ("Tabell¤");
    public const string User_guide = ("Manual¤");
    /// <summary>
    /// Both F-level descriptions are split across literals mid-phrase, and the first piece ends in
    /// a space so that the joined text keeps its word gap.
    /// </summary>
    public const string Frequent_to_continuous_and_or_exposure_time_is_lon = ("Ofta till kontinuerlig och/eller " +
                             "lång exponeringstid¤");
    public const string Seldom_to_less_often_and_or_exposure_time_is_short = ("Sällan till mindre ofta och/eller " +
                            "kort exponeringstid¤");
    /// <summary>
    /// The text allows F1 when accumulated exposure is at most 1/20 of total operating time and
    /// visits happen no more often than once per 15 minutes. For an 8-hour run of 480 minutes, that
    /// means at most 24 minutes of exposure in total, with no more than one visit per quarter hour.
    /// This is wording only and is not computed here.
    /// </summary>
    public const string The_period_of_exposure_to_the_hazard_should_be_eva = ("Perioden för exponering för risker bör utvärderas på grundval av " +
                             "ett genomsnittligt värde. Det kan finnas olika motiveringar. Om ingen annan motivering " +
                             "finns, kan F1 väljas om den ackumulerade exponeringstiden inte överstiger 1/20 av den totala " +
                             "drifttiden och frekvensen inte är högre än en gång per 15 min.¤");
    public const string Reduce_PLr_level_motivate = ("Reducera PLr-nivå (motivera!)¤");
    /// <summary>
    /// Reduce_PLr_level_motivate, this rule and the P1 note that follows all concern lowering PLr
    /// by one level.
    /// </summary>
    public const string Where_the_probability_of_occurrence_of_a_hazardous = ("Där sannolikheten för förekomst av en riskfylld händelse kan motiveras som låg, kan PLr minskas med en nivå.¤");
    public const string NOTE_You_have_chosen_P1_Is_the_reduction_of_PLr = ("OBS: Du har valt P1. Är en reduktion av PLr berättigad?¤");
    public const string The_matrix_parameters_have_been_updated_to_harmoni = ("Matrisens parametrar har uppdaterats för att harmonisera med " +
                                      " EN ISO 13849-1:2023.¤");

    public const string CategoryIsObsolete = ("Riskuppskattning enligt standarden \"Kategori (EN 954-1)\" har fasats ut. " +
                           "Stödet i SELDAVIO finns endast kvar för befintliga riskuppskattningar.¤");

    public const string Do_not_show_this_again = ("Visa inte detta igen.¤");
    /// <summary>
    /// Item 11 continues the checklist numbered 1 to 10 in the earlier _1_ to _10_ constants, using
    /// the same two-space indentation for its lettered items.
    /// </summary>
    public const string _11_Maintenance_a_Instructions_routines_for = ("11. Underhåll\n" +
                        "  a. Instruktioner (rutiner) för säkert underhåll.\n" +
                        "  b. Rutiner för bryt och lås (t.ex. LOTO, Lock Out & Tag Out).¤");
    public const string The_demo_period_has_expired_Please_order_the_full = ("Provperioden har löpt ut. Var god beställ en fullversion av SELDAVIO för att fortsätta använda programmet.¤");
    public const string Online_activation_caused_an_error = ("Ett fel inträffade vid webbaktivering:¤");
    public const string The_license_was_enabled_for_a_computer_or_network = ("Licensen aktiverades för en annan dator eller nätverkslicenssökväg än den nuvarande och är ej giltig.¤");
    public const string The_license_has_been_locked_because_the_computer_s = ("Licensen har låsts på grund av att datorns datuminställning ändrats.¤");
    public const string The_license_has_been_locked_due_to_unexpected_exte = ("Licensen har låsts på grund av oväntade externa förändringar.¤");
    public const string The_license_could_not_be_checked = ("Licensen kunde ej kontrolleras.¤");
    public const string Unknown_error_in_connection_with_checking_the_lice = ("Okänt fel i samband med licenskontroll.¤");
    public const string Could_not_open_license_file_For_network_licenses = ("Licensfilen kunde ej öppnas. Vid nätverkslicens var god kontrollera sökvägen.¤");
    public const string SELDAVIO_is_operating_in_restricted_mode = ("SELDAVIO arbetar i begränsat läge.¤");
    public const string SELDAVIO_License_Management = ("SELDAVIO licenshantering¤");
    public const string Licence_type = ("Licenstyp¤");
    public const string Licence_number = ("Licensnummer¤");
    public const string Licence_key = ("Licensnyckel¤");
    public const string Licence_key_update_failed = ("Uppdatering misslyckades¤");
    public const string Licence_key_not_accepted = ("Licensnyckeln godkändes inte¤");
    public const string The_license_has_been_locked_Contact_SELDAVIO_support = ("Licensen har låsts. Kontakta SELDAVIO-support.¤");
    public const string Only_used_when_changing_license_e_g_change_to_nu = ("Används endast vid ändring av licens (t.ex. ändring av antal användare).¤");
    public const string Update_license_data = ("Verkställ licensförändring¤");
    public const string Update_completed = ("Uppdatering slutförd.¤");
    public const string Licence_manager = ("Licenshanterare¤");
    public const string Close = ("Stäng¤");
    public const string N_A_1 = ("N/A¤");
    /// <summary>
    /// The value begins with a Unicode information symbol followed by a space, so the icon is part
    /// of the text and appears wherever the string does.
    /// </summary>
    public const string _The_license_file_could_not_be_read_The_informa = ("🛈 Licensfilen kunde ej läsas in. Informationen nedan är därför ofullständig.¤");
    public const string Activate_SELDAVIO = ("Aktivera SELDAVIO¤");
    public const string NOTE_Please_connect_your_computer_to_the_Internet = ("OBS! Var god anslut datorn till internet inom xx dagar för kontroll av licensens giltighet.¤");
    public const string Please_enter_your_serial_number_see_order_mail_fo = ("Var god ange ditt serienummer (se mejl):¤");
    public const string This_text_is_reproduced_from_QQQ_with_due_permissi = ("Denna text är återgiven från QQQ med vederbörligt tillstånd till Seldavio AB från SIS, Swedish Institute for Standards som är ägare till och upphovsrättsman till Standarden och säljer även den kompletta Standarden på www.sis.se, Tel 08-555 523 10.¤");
    public const string Your_previous_lists_will_be_deleted_and_replaced_b = ("Dina tidigare listor kommer att raderas och ersättas av dem i den valda filen. Är du säker på att du vill fortsätta?¤");
    public const string The_file_is_damaged_or_has_an_invalid_file_format = ("Filen är skadad eller har oglitigt filformat.¤");
    public const string Activate = ("Aktivera¤");
    public const string Guide_edition_2_2 = ("Guide, edition 2.2");
    public const string In_cooperation_with_SIS_an_agreement_has_been_made = ("I samarbete med SIS har avtalats om återgivande av delar i standarder¤");
    public const string Paste_before = ("Klistra in före¤");
    public const string My_lists = ("Mina listor¤");
    public const string Import = ("Importera¤");
    public const string Export = ("Exportera¤");
    public const string Browse = ("Bläddra¤");
    public const string File_path = ("Sökväg¤");
    public const string Use_of_work_equipment = ("Användning av arbetsutrustning¤");
    public const string Use_of_work_equipment_2023 = ("Användning av arbetsutrustning (2023:11)¤");
    /// <summary>
    /// _1_21 and _1_19 differ only in the upper bound of the section range, so choose between them
    /// by value.
    /// </summary>
    public const string _1_21 = ("§ 1-21¤");
    public const string _1_19 = ("§ 1-19¤");
    public const string Annex_A = ("Bilaga A¤");
    public const string Annex_B = ("Bilaga B¤");
    public const string Articles_3_10 = ("Artikel 3-10¤");
    public const string Annex_I = ("Bilaga I¤");
    public const string Annex_II = ("Bilaga II¤");
    public const string Annex_1 = ("Bilaga 1¤");
    public const string Annex_2 = ("Bilaga 2¤");
    public const string Original_EU_directive = ("EU-direktiv i original¤");
    public const string Employers_obligations = ("Arbetsgivarens skyldigheter¤");
    public const string Employers_obligations_ext = ("2 kap. Användning av arbetsutrustning - Arbetsgivarens skyldigheter¤");
    public const string Employers_obligations_desc = ("Dessa bestämmelser gäller användning av arbetsutrustning inklusive " +
                                "maskiner i arbetet. Bestämmelserna i dessa föreskrifter " +
                                "reglerar all verksamhet där arbetstagarna utför arbete för " +
                                "arbetsgivares räkning. Bestämmelserna gäller exempelvis ergonomi, " +
                                "information och instruktioner, underhåll och kontroll.¤");
    public const string Technical_requirements_minimum_requirements = ("Tekniska krav (minimikrav)¤");
    public const string Organisational_requirements = ("Organisatoriska krav¤");
    public const string Organisational_requirements_ext = ("Bilaga 2 - Organisatoriska krav för användning av arbetsutrustning¤");
    public const string Organisational_requirements_desc = ("Kraven i bilagan gäller bara när respektive risk finns, när arbetsutrustningen" +
                                 " används. Kraven gäller exempelvis hantering av driftstörningar, avaktiverade skyddsanordningar," +
                                 " blixtnedslag, rutiner för underhåll samt förutsättningar att kunna använda arbetsutrustning " +
                                 "säkert.¤");
    public const string Minimum_requirements = ("Minimikrav¤");
    /// <summary>
    /// _2009_104_EC is the bare directive code, and _2009_104_EC_ARG0 adds a dash and an [ARG0]
    /// slot after it.
    /// </summary>
    public const string _2009_104_EC = ("2009/104/EG¤");
    public const string _2009_104_EC_ARG0 = ("2009/104/EG - [ARG0]¤");
    public const string AFS_2006_4 = ("AFS 2006:4");
    public const string Repealed_20250101 = ("(upphävd 2025-01-01)¤");
    public const string AFS_2023_11 = ("AFS 2023:11");
    public const string _2023_1230_MF = ("Maskinförordningen EU 2023/1230¤");

    /// <summary>
    /// These two are static readonly rather than const because their text depends on a date known
    /// only at run time. They are assigned only in the static constructor. Because the runtime runs
    /// that constructor before any static field is read, readers never see the unassigned null.
    /// </summary>
    public static readonly string _2006_42_EC_MD;
    public static readonly string _2006_42_EC;

    public const string Reset_measure_text_warning = ("Du ändrar ett åtgärdsförslag som har redigerats.\n\nVill du skriva över befintlig redigering?¤");
    public const string Reset_risk_assessment = ("Nollställ risktal¤");
    public const string Reset_measure_plan = ("Nollställ åtgärdsplan¤");
    public const string Reset_risk_assessment_are_you_sure = ("Är du säker på att du vill nollställa samtliga satta risktal i detta dokument?¤");
    public const string Reset_measure_plan_are_you_sure = ("Är du säker på att du vill nollställa åtgärdsplanens alla åtgärder i detta dokument?¤");
    public const string SELDAVIO_evaluationperiod_limited_functionality = ("SELDAVIO körs i utvärderingsläge, viss funktionalitet är begränsad. För fullständig funktionalitet kontakta Seldavio.¤");
    public const string Clear_history = ("Rensa historik¤");
    public const string MoveTop = ("Flytta längst upp¤");
    public const string MoveUp = ("Flytta upp¤");
    public const string MoveDown = ("Flytta ner¤");
    public const string MoveBottom = ("Flytta längst ner¤");
    /// <summary>
    /// Two paragraphs and the closing question are separated by \n\n and joined into one value,
    /// with the marker only at the very end.
    /// </summary>
    public const string Clear_history_are_you_sure = ("För att rensa historiken behöver en ny kopia av detta dokument att skapas. Det nya dokumentet kommer att vara en ögonblicksbild av det nuvarande dokumentet och historik kommer inte att följa med.\n\n" +
                               "Det nya dokumentet kommer att öppnas efter genomförd operation och detta nuvarande dokument kommer inte att påverkas av denna operation.\n\nVill du fortsätta?¤");
    public const string Get_guidance = ("Få vägledning för bedömning av modifikation eller val av dokumentation¤");

    // Wizard
    public const string Are_you_sure_you_want_to_reset_the_wizard_data = ("Du lämnar nu flödet, information du angett går då förlorad, är du säker?¤");
    /// <summary>
    /// The size labels take the pixel dimension as [ARG0] and are ordered large, medium, small.
    /// </summary>
    public const string Large_Pixels_ARG = ("Stor ([ARG0])¤");
    public const string Medium_Pixels_ARG = ("Mellan ([ARG0])¤");
    public const string Small_Pixels_ARG = ("Liten ([ARG0])¤");
    public const string DescriptionMotivation = ("Beskrivning¤");
    public const string Summary_subtitle = ("Du har nu gått igenom samtliga steg i guiden. Nedan visas en sammanfattning av valen:¤");
    public const string NewRelatedProduct_ARG = ("Ny relaterad produkt: [ARG0]¤");
    public const string UnchangedMachine_before1995_WE_DIR_minimum_req = ("Före 1995. \"Minimikraven\" Direktiv 2009/104/EG, Bilaga I.¤");
    public const string UnchangedMachine_before1995_AFS_minimum_req = ("Före 1995. \"Minimikraven\" AFS 2023:11 - Bilaga 1 - Tekniska krav för användning av arbetsutrustning tillämpas.¤");
    public const string Choices_for_machine_own_use = ("Val för om maskinen eller relaterad produkt ska användas för eget bruk:¤");
    public const string TypeOfProduct_to_document = ("Vald typ av produkt som ska dokumenteras:¤");
    /// <summary>
    /// The asterisk-prefixed period labels form two pairs, one for unchanged and one for new
    /// machinery, each contrasting the directive with the regulation on either side of a cut-over
    /// stated in the text. UnchangedMachine_Between19952027_machine_regulation and
    /// NewMachine_Between19952027_machine_regulation hold identical values.
    /// </summary>
    public const string UnchangedMachine_Between19952027_machine_regulation = ("* 2027-01-20 eller senare. Maskinförordningen 2023/1230/EU tillämpas.¤");
    public const string UnchangedMachine_Between19952027_machine_directive = ("* Mellan 1995 och 2027-01-19. Maskindirektivet 2006/42/EG tillämpas.¤");
    public const string NewMachine_Between19952027_machine_directive = ("* 2027-01-19 eller tidigare. Maskindirektivet 2006/42/EG tillämpas.¤");
    public const string NewMachine_Between19952027_machine_regulation = ("* 2027-01-20 eller senare. Maskinförordningen 2023/1230/EU tillämpas.¤");
    public const string Machine_Period_subtitle = ("Vald period för när maskinen eller den relaterade produkten tas i bruk eller släppas ut på marknaden:¤");
    public const string UnchangedMachine_Period_subtitle = ("Du har nu gått igenom samtliga steg i guiden. Nedan visas en sammanfattning av valen:¤");
    public const string Machine_information = ("Information om maskinen¤");
    public const string Save_wizard_documentation_ext2 = ("Spara underlaget för bedömningen. Välj sedan stäng för att avsluta guiden.¤");
    public const string Save_wizard_documentation_ext = ("Spara underlaget för bedömningen. Välj sedan nästa för att gå vidare med en ny riskbedömning, eller avbryt för att avsluta guiden.¤");
    public const string Save_wizard_documentation = ("Spara dokumentationen¤");
    public const string ModificationDescription = ("Beskrivning av ombyggnation¤");
    public const string Designation = ("Benämning¤");
    public const string Assessment_basis = ("Bedömningsunderlag¤");
    public const string Risk_assessments = ("Riskuppskattning¤");
    public const string Description = ("Beskrivning¤");
    public const string Result = ("Resultat¤");
    public const string Summary = ("Sammanfattning¤");
    public const string Misc = ("Övrigt¤");
    public const string ModificationPurpose = ("Modifikationens syfte¤");
    public const string GeneralDescription = ("Allmän beskrivning¤");
    public const string ManufacturedYear = ("Tillverkningsår¤");
    public const string SerialNo = ("Serienummer¤");

    /// <summary>
    /// The two use-of-work-equipment headings differ only in which AFS code is named in
    /// parentheses.
    /// </summary>
    public const string _2006_42_EC_UoWE = ("Användning av arbetsutrustning (2009/104/EG, AFS 2006:4)¤");
    public const string _2006_42_EC_UoWE_AFS2023 = ("Användning av arbetsutrustning (2009/104/EG, AFS 2023:11)¤");

    public const string For_machines_or_parts_put_to_market_before_95 = ("För maskiner eller produkter som släppts på marknaden eller tagits i drift före 1995-01-01¤");
    public const string Existing_machinery = ("Befintlig maskin¤");
    public const string Existing_machinery_related_product = ("Befintlig maskin eller relaterad produkt¤");
    public const string Put_into_service_or_placed_on_the_market = ("Idrifttagen eller utsläppt på marknaden¤");
    public const string Rotate_left = ("Rotera åt vänster¤");
    public const string Rotate_right = ("Rotera åt höger¤");
    public const string Check_out_Check_in_license = ("Checkout/Checkin-licens¤");

    public const string _1_Use_of_the_machine_by = ("1. Användare av maskin¤");
    /// <summary>
    /// The user-of-machine parameter has only two answers, A and B, each ending with its letter
    /// after a dash.
    /// </summary>
    public const string Skilled_person_A = ("Utbildad person - A¤");
    public const string Unskilled_person_B = ("Outbildad person - B¤");

    public const string _2_Speed_of_the_part_of_the_machine_that_can_crea =
        ("2. Hastighet på den del av maskin som kan ge upphov till riskfylld "
         + "situation (beroende på den specifika maskinen samt tid att "
         + "undvika en riskfylld situation)¤");

    /// <summary>
    /// Each speed option puts its headline and example on separate lines with \n and ends with its
    /// letter grade. The speeds in mm/s and times in seconds are guidance in text only.
    /// </summary>
    public const string Low_or_very_low_speed_event_br_e_g_250_mm_s_ti =
        ("Låg hastighet eller väldigt långsamt händelseförlopp\n"
         + "t.ex. < 250 mm/s, tid till riskkälla ≥ 3 s och/eller tillräcklig tid att undkomma - A¤");

    public const string Medium_speed_event_br_e_g_251_mm_s_to_1_000_mm_s =
        ("Medelmåttlig hastighet eller händelseförlopp\n"
         + "t.ex. 251 mm/s till 1 000 mm/s, tid till riskkälla <3 s och/eller begränsad tid att undkomma - B¤");

    public const string High_speed_event_br_e_g_1_000_mm_s_time_to_haz =
        ("Hög hastighet eller händelseförlopp\n"
         + "t.ex. > 1 000 mm/s, tid till riskkälla <1 s och/eller ingen till för liten tid att undkomma - C¤");

    public const string _3_Spatial_possibility_to_escape_from_the_hazard = ("3. Utrymme/omgivnings inverkan på möjlighet att undkomma fara¤");

    /// <summary>
    /// Escape space is split at 50 %: if escape is possible in at least half of cases the answer is
    /// A, and in fewer it is B. A hazard escapable in 3 of 5 cases therefore reads as A, and
    /// Not_possible_C covers no chance at all.
    /// </summary>
    public const string Easily_possible_br_possible_in_50_of_the_cases =
        ("God möjlighet\n"
         + "möjligt i ≥ 50 % av fallen - A¤");

    public const string Occasionally_rarely_possible_br_possible_in_50 =
        ("Begränsad möjlighet\n"
         + "möjligt i < 50 % av fallen - B¤");

    public const string Not_possible_C = ("Ingen möjlighet - C¤");

    public const string _4_Possibility_of_recognition_awareness_of_the_ha =
        ("4. Möjlighet att upptäcka eller förutse fara\n(t.ex varma/kalla ytor, icke-joniserande strålning etc.)¤");

    /// <summary>
    /// Recognition uses the same 50 % split between A and B, with C when the hazard cannot be
    /// detected by human senses alone.
    /// </summary>
    public const string Easy_recognition_of_the_hazard_br_possible_in_50 =
        ("God möjlighet att upptäcka eller förutse fara\n"
         + "möjligt i ≥ 50 % av fallen - A¤");

    public const string Occasional_rare_recognition_of_the_hazard_br_possi =
        ("Begränsad möjlighet att upptäcka eller förutse fara\n"
         + "möjligt i < 50 % av fallen - B¤");

    public const string Not_possible_br_e_g_instrumentation_necessary_hu =
        ("Ingen möjlighet att upptäcka eller förutse fara\n"
         + "t.ex instrument för detektering nödvändigt, mänskliga sinnen kan inte upptäcka faran, miljöförhållanden omöjliggör upptäckt  - C¤");

    /// <summary>
    /// The constants that follow give complexity only A and B answers, so no C answer exists for
    /// this parameter. The A text merges the low and very-low complexity examples into one value.
    /// </summary>
    public const string _5_Complexity_of_the_operations_br_human_interac =
        ("5. Operationers komplexitet\n"
         + "(antal mänskliga interaktioner och/eller tidsbegränsning för interaktion)¤");

    public const string Low_complexity_br_e_g_adjust_the_workpiece_clamps =
        ("Låg komplexitet\n"
         + "t.ex. justera arbetsstyckets klammor\n"
         + "Mycket låg komplexitet/ingen interaktion\n"
         + "t.ex. mata in arbetsstycke i maskinen - A¤");

    public const string Medium_to_high_complexity_br_e_g_troubleshooting =
        ("Medium till hög komplexitet\n"
         + "t.ex. felsökning, användning av hålldon för " +
         "manövrering eller inställning av maskin - B¤");

    public const string Selection_of_parameter_P1_or_P2 = ("Val av parameter P1 eller P2¤");
    /// <summary>
    /// The note says [ARG0] is the thing being chosen, so the value reads as a prompt to select it.
    /// </summary>
    public const string Select_ARG0 = ("Välj [ARG0]¤arg0=det man väljer");
    public const string Guide = ("Guide¤");
    public const string Impossible = ("Inte möjlig¤");
    public const string Possible = ("Möjlig¤");
    public const string The_License_is_already_in_use = ("Licensen är upptagen¤");
    public const string No_information_available = ("Ingen tillgänglig information¤");
    public const string Missing = ("Saknas¤");
    public const string There_is_no_more_information_available_about_this = ("Det finns igen mer information tillgänglig om posten ([ARG0])¤");
    /// <summary>
    /// Undo and Redo each exist with and without an [ARG0] slot for the action's name, and
    /// _ARG0_was_undone and _ARG0_was_redone put that name in quotes.
    /// </summary>
    public const string Undo_ARG0 = ("Ångra - [ARG0]¤");
    public const string Undo = ("Ångra¤");
    public const string Redo_ARG0 = ("Gör om - [ARG0]¤");
    public const string Redo = ("Gör om¤");
    public const string Save_screenshot = ("Spara skärmdump¤");
    public const string _ARG0_was_undone = ("\"[ARG0]\" ångrades¤");
    public const string _ARG0_was_redone = ("\"[ARG0]\" gjordes om¤");
    public const string Cannot_find_the_requested_content = ("Kan inte hitta efterfrågat innehåll¤");
    public const string The_document_contains_pending_changes = ("Dokumentet innehåller osparade ändringar¤");
    /// <summary>
    /// [ARG0] comes before the verb and [ARG1] sits in parentheses at the end, so swapping the
    /// arguments swaps their places in the sentence.
    /// </summary>
    public const string _ARG0_just_made_changes_ARG1 = ("[ARG0] gjorde precis ändringar ([ARG1])¤");
    public const string Open_file_location = ("Öppna filens placering¤");
    public const string Opens_the_folder_where_the_file_is_located_using = ("Öppnar mappen där filen är placerad (i Windowsutforskaren)¤");
    public const string Import_document = ("Importera dokument¤");
    public const string Import_a_file_created_in_e_previous_version_of_CED = ("Importera en fil skapad i tidigare versioner av SELDAVIO¤");
    public const string Added_option_ARG0 = ("Tillagt alternativ \"[ARG0]\"¤");
    public const string Removed_option_ARG0 = ("Borttaget alternativ \"[ARG0]\"¤");
    public const string Added_options__ARG0 = ("Tillagda alternativ: \"[ARG0]\"¤");
    public const string Removed_options__ARG0 = ("Borttagna alternativ: \"[ARG0]\"¤");
    public const string Select_file_to_import = ("Välj fil för import¤");
    public const string SELDAVIO_3_4_file_ced_ced_All_files = ("SELDAVIO 3.4-fil (*.ced)|*.ced|Alla files (*.*)|*.*¤");
    public const string No_file_selected = ("Ingen fil är vald¤");
    public const string This_is_a_valid_SELDAVIO_file_no_need_to_import_Use = ("Det här är en giltig SELDAVIO-fil, behöver inte importeras. Använd \"Öppna\"\\-menyn för att se och redigera dokumentet.¤");
    public const string Unknown_file_type_cannot_import = ("Okänd filtyp, kan inte importera¤");
    public const string The_file_could_not_be_opened_Is_it_in_use_elsewhe = ("Filen kunden inte öppnas. Används den av någon annan?¤");
    public const string You_are_trying_to_open_a_file_from_an_older_versio = ("Du försöker öppna en fil från en äldre version av SELDAVIO. Filen måste konverteras. "
                                                                               + "Ingen data ändras eller förstörs, och du behåller originalfilen. I nästa steg får du välja vart du vill spara den nya filen. "
                                                                               + "Vill du fortsätta?¤");
    public const string Yes_create_a_new_file_and_keep_the_existing_data = ("Ja, skapa en ny fil och behåll befintlig data¤");
    public const string Where_do_you_want_to_create_your_migrated_SELDAVIO_do = ("Var vill du skapa ditt konverterade CEDCO-dokument?¤");
    public const string SELDAVIO_files_ARG0__ARG0_All_files = ("SELDAVIO-filer (*[ARG0])|*[ARG0]|Alla filer (*.*)|*.*¤"); // arg0 is file ending, for ex. .ced
    public const string Open_SELDAVIO_document_file = ("Öppna SELDAVIO-dokumentfil¤");
    public const string Where_do_you_want_to_create_your_new_SELDAVIO_documen = ("Var vill du placera ditt nya SELDAVIO-dokument?¤");
    public const string New_SELDAVIO_document = ("Nytt SELDAVIO-dokument¤");
    public const string The_file_ARG0_does_not_exist = ("Filen [ARG0] finns inte¤");
    public const string File_path_is_not_found = ("Filens sökväg går inte att hitta¤");
    public const string Could_not_resolve_type_of_file = ("Kunde inte bestämma filtyp¤");
    public const string File_not_found_ARG0 = ("Filen hittades inte [ARG0]¤");
    public const string Cannot_reach_data_folder_ARG0 = ("Kan inte nå data-mappen¤");
    /// <summary>
    /// These entries are written without parentheses, and a literal is a constant either way. The
    /// slot order is fixed: a file name or actual size first, then a message or expected size
    /// second.
    /// </summary>
    public const string Cannot_access_file_ARG0_message_ARG1 = "Ingen tillgång till filen [ARG0], meddelande:[ARG1]¤";
    public const string UnexpectedFileSize_ARG0_while_ARG1_was_expected = "Oväntad filstorlek [ARG0], förväntad filstorlek [ARG1]¤";
    public const string Exception_while_reading_file = "Ett oväntat fel inträffade vid läsning av filen [ARG0], meddelande: [ARG1]¤";
    public const string Yes_remove_the_row = "Ja, ta bort raden¤";
    public const string EditorSettings = "Redigering¤";
    public const string Removes_the_document_from_list_of_recent_documents = ("Tar bort dokumentet från listan med senaste dokument, men tar inte bort själva dokumentet¤");
    public const string _new_question = ("(ny fråga)¤");
    public const string Cannot_open_ARG0__The_file_format_is_not_rec = ("Kan inte öppna \"[ARG0]\". Okänt filformat.¤");
    public const string Cannot_find_image_provider_to_write_to = ("Finns ingen bild-hanterare att skriva till¤");
    /// <summary>
    /// [ARG0] is who holds the lock and [ARG1], in parentheses, where it is held from;
    /// CannotLockSharedFile uses a single slot.
    /// </summary>
    public const string File_is_locked_by_ARG0_from_ARG1 = ("Filen är låst av [ARG0] (från [ARG1])¤");
    public const string CannotLockSharedFile = ("Filen kan inte låsas eftersom andra personer använder den ([ARG0])¤");
    public const string For_machines_or_parts_put_to_market_from_20_Januar = ("För maskiner eller produkter som släpps på marknaden eller tas i drift från 2027-01-20¤");

    public const string Keep_current_version = ("Behåll nuvarande version¤");
    public const string Update = ("Ändra¤");
    public const string For_machines_or_parts_put_to_market_before_20_Janu = ("För maskiner eller produkter som släppts på marknaden eller tagits i drift från 1995-01-01 till 2027-01-19¤");
    public const string There_is_no_known_risk_item_schema_with_version_A = ("Det finns inget känt schema för riskpunkter med version [ARG0]¤");
    /// <summary>
    /// There are three slots: the changed item, then its old and new values, each of the last two
    /// wrapped in escaped quotes.
    /// </summary>
    public const string _ARG0_changed_from_ARG1_to_ARG2 = ("[ARG0] ändringar från \"[ARG1]\" till \"[ARG2]\"¤");
    public const string _ARG0_selected = ("\"[ARG0]\" vald¤");
    public const string _ARG0_unselected = ("\"[ARG0]\" bortvald¤");
    public const string Existing = ("Befintlig¤");
    public const string Removed = ("Borttagen¤");
    public const string Remove_link = ("Ta bort länk¤");
    public const string Element_in_ARG0_was_removed = ("Element i \"[ARG0]\" har tagits bort¤");
    public const string Ordinal_ARG0 = ("Ordning [ARG0]¤");
    public const string _ARG0_was_reordered_to_position_ARG1 = ("[ARG0] flyttades till position [ARG1]¤");
    public const string Added = ("Tillagd¤");
    public const string Element_in_ARG0_was_added = ("Element har lagts till i  \"[ARG0]\"¤");
    public const string Changes_to_collection_ARG0 = ("Ändringar i samligen  \"[ARG0]\"¤");
    public const string _ARG0_set_to_ARG1 = ("[ARG0] sattes till \"[ARG1]\"¤");
    public const string Export_a_copy_of_the_document_with_all_changes_up = ("Exportera en kopia av dokumentet med alla ändringar till och med denna¤");
    public const string Recent_changes_in_this_document = ("Senaste ändringarna i detta dokument¤");
    public const string Remove_from_recent_documents = ("Ta bort från senaste dokument¤");
    public const string OK = ("OK¤");
    public const string _ARG0_answered_with_ARG1 = ("\"[ARG0]\" besvarades med \"[ARG1]\"¤");
    /// <summary>
    /// Its text uses three slots, [ARG0] to [ARG2]. Answer_changed_from_ARG0_to_ARG1_on_qu below
    /// extends the same sentence with a fourth slot in parentheses.
    /// </summary>
    public const string Answer_changed_from_ARG0_to_ARG1_on = ("Svaret ändrades från \"[ARG0]\" till \"[ARG1]\" på \"[ARG2]\"¤");
    public const string _ARG0_in_ARG1 = ("\"[ARG0]\" i \"[ARG1]\"¤");
    public const string Risk_source_row_in_ARG0 = ("Rad med riskkälla i [ARG0]¤");
    public const string Risk_source_description_row_in_ARG0__ARG1 = ("Beskrivning av riskkälla i [ARG0] \"[ARG1]\"¤");
    public const string _ARG0_of_risk_source_in_ARG1 = ("\"[ARG0]\" i riskkälla på [ARG1]¤");
    public const string _ARG0_of_risk_source_description_row_in_ARG1 = ("\"[ARG0]\" i beskrivning av riskkälla på [ARG1] \"[ARG2]\"¤");
    public const string Image_on_risk_source_in_ARG0 = ("Bild på riskkälla på [ARG0]¤");
    public const string Image_on_risk_source_row_in_ARG0__ARG1 = ("Bild på riskkälla på [ARG0] \"[ARG1]\"¤");
    public const string _ARG0_on_risk_source_in_ARG1 = ("[ARG0] på riskkälla på [ARG1]¤");
    public const string Answer_ARG0_to_question_ARG1__ARG2 = ("Svar \"[ARG0]\" på frågan \"[ARG1]\" ([ARG2])¤");
    public const string Answer_changed_from_ARG0_to_ARG1_on_qu = ("Svaret ändrades från \"[ARG0]\" till \"[ARG1]\" på fråga \"[ARG2]\" ([ARG3])¤");
    public const string Question_ARG0__ARG1 = ("Fråga \"[ARG0]\" [ARG1]¤");
    public const string _ARG0_in_ARG1__ARG2 = ("\"[ARG0]\" i \"[ARG1]\" [ARG2]¤");
    public const string Not_set = ("Inte satt¤");
    public const string Images = ("Bilder¤");
    public const string Block_letter = ("Initialer¤");
    public const string Full_name = ("Hela namnet¤");
    public const string Create_new_document = ("Skapa nytt dokument¤");
    public const string Open_document = ("Öppna dokument¤");
    public const string Documents = ("Dokument¤plural");
    public const string Save_settings = ("Spara inställningar¤");
    /// <summary>
    /// Saved_ARG0 names one saved item in quotes, and Saved_TheDocument takes no argument.
    /// Saved_ARG0_Changes takes a count that its note limits to integers above 1. So three saved
    /// changes fit the last one with 3, while a single change fits one of the other two.
    /// </summary>
    public const string Saved_ARG0 = ("Sparade \"[ARG0]\"¤");
    public const string Saved_TheDocument = ("Sparade dokumentet¤");
    public const string Saved_ARG0_Changes = ("Sparade [ARG0] ändringar¤arg0=heltal större än 1");
    public const string There_are_unsaved_changes_do_you_want_to_save_the = ("Det finns osparade ändringar, vill du spara dem innan du lämnar sidan?¤");
    public const string DocumentContainsUnsavedChanges = ("Dokumentet innehåller osparade ändringar. Vill du spara innan du stänger?¤");
    public const string No_DontSave = ("Nej, spara inte¤");
    public const string Yes_save_the_changes = ("Ja, spara ändringarna¤");
    public const string Recent_documents = ("Nyligen öppnade dokument¤");
    public const string Last_changed_by_ARG0_at_ARG1 = ("Senast ändrad av [ARG0] vid [ARG1]¤");
    public const string Last_changed_at_ARG0 = ("Senast ändrad [ARG0]¤");
    public const string New = ("Nytt¤");
    public const string Start_page_navigation = ("Startside-navigation¤");
    /// <summary>
    /// The [ARG0] slot comes last, in parentheses, after two sentences joined by a literal that
    /// begins with a space.
    /// </summary>
    public const string Write_to_file_failed = ("En skrivning till filen misslyckades. Om du använder molnlagring, som OneDrive eller Google drive, kan detta bero på ett synkroniseringsproblem i den aktuella tjänsten." +
                         " Redigeringsfönstret kommer nu att stängas, kontrollera anslutningen och lös eventuella problem innan du fortsätter redigera dokumentet ([ARG0]).¤");

    public const string There_is_a_problem_with_your_connection_to_the_dat = ("Det finns ett problem med kopplingen till datakällan. Kopplingen kan inte återupprättas. Redigeringsfönstret kommer att stängas ([ARG0]).¤");

    /// <summary>
    /// RefactorNote attaches text to this one constant as metadata; nothing here reads it, and it
    /// does not change the value.
    /// </summary>
    [RefactorNote("'Datakälla' valdes som ett neutralt begrepp som skulle funka både för lokala filer och för molnet. " +
                  "Kanske ska byta till Fil överallt?")]
    public const string Data_source_is_online = ("Datakällan är online¤");

    public const string Migrating_project_from_ARG0_to_ARG1 = ("Migrerar projekt från [ARG0] till [ARG1]¤");
    public const string Original_phrasing__ARG0 = ("Ursprunglig formulering: \"[ARG0]\"¤");
    public const string Previous_answer_ARG0 = ("Tidigare svar: [ARG0]¤");

    public const string Select_an_image_from_your_file_system = ("Välj en bild från filsystemet¤");
    public const string Select_image_file = ("Välj bildfil¤");
    /// <summary>
    /// [ARG0] is the label text shown in parentheses and [ARG1] the pattern list after the first
    /// pipe, followed by a fixed all-files pair.
    /// </summary>
    public const string Image_files_ARG0_ARG1_All_files = ("Bildfiler ([ARG0])|[ARG1]|Alla filer (*.*)|*.*¤");
    public const string Cannot_load_image_data_from_file_AR0__ARG1 = ("Kunde inte ladda bilddata från filen \"[ARG0]\" ([ARG1])¤");
    public const string Rotate_image_90_degrees_left = ("Rotera bild 90 grader åt vänster¤");
    public const string Rotate_image_90_degrees_right = ("Rotera bild 90 grader åt höger¤");
    public const string Remove_image = ("Ta bort bild¤");
    public const string Not_applicable = ("Ej applicerbart¤");
    public const string Not_available_in_trial = ("Ej tillgänglig i utvärderingsversion¤");
    public const string _ARG0_hidden_elements = ("([ARG0] dolda poster)¤");
    public const string Table_of_contents = ("Innehållsförteckning¤");
    public const string Register_hazard_potential_risk_source = ("Ny risk¤");
    public const string Hazards_potential_risk_sources = ("Risker¤");
    public const string Notes = ("Noteringar¤");
    public const string Inspect_directive = ("Visa direktiv¤");
    public const string Add_link_to_document_or_web_site = ("Länka dokument eller hemsida¤");
    public const string Room_for_your_personal_documentation = ("Utrymme för egen dokumentation¤");
    /// <summary>
    /// The three progress texts cover every count: all handled, none of [ARG0] handled, and [ARG0]
    /// of [ARG1] handled, with notes saying the slots are integers. For 12 questions, 0 handled
    /// fits None_of_ARG0_questions_are_handled with 12, 5 handled fits
    /// _ARG0_of_ARG1_questions_are_handled with 5 and 12, and 12 handled fits this one.
    /// </summary>
    public const string All_questions_are_handled = ("Alla frågor är hanterade¤");
    public const string None_of_ARG0_questions_are_handled = ("Ingen av [ARG0] frågor är hanterade¤arg0=an integer");
    public const string _ARG0_of_ARG1_questions_are_handled = ("[ARG0] av [ARG1] frågor är hanterade¤arg0=integer, arg1=integer");
    public const string Add = ("Lägg till¤");
    public const string Change_type = ("Ändra typ¤");
    public const string Delete = ("Radera¤");
    public const string Insert_risk_source_before = ("Infoga riskkälla före¤");
    public const string Insert_risk_source_after = ("Infoga riskkälla efter¤");
    public const string Continuous_Release_Version_ARG0 = ("Kontinuerlig Release | Version [ARG0]¤");

    // Copyright & Prod.important
    public const string Copyright_2009_ARG0_Seldavio_AB_All_rights_are_rese = ("Copyright 2009-[ARG0] Seldavio AB – Alla rättigheter är reserverade Seldavio AB¤");
    public const string The_program_SELDAVIO_including_all_intellectual_prop = ("Programmet SELDAVIO och samtliga immateriella rättigheter som skyddar detta tillhör Seldavio AB." +
                                   " Otillåten användning eller kopiering utgör olovligt immaterialrättsligt intrång och " +
                                   "kan resultera i skadeståndsansvar.¤");
    public const string The_program_SELDAVIO_may_only_be_used_in_accordance_w = ("Användning av programmet SELDAVIO får endast ske i enlighet med de villkor som gäller för inköpt licens.¤");
    public const string Please_note_that_the_program_is_a_work_tool_Seldavio = ("Observera att programmet är ett arbetsverktyg. Seldavio AB tar inget ansvar för riskbedömningar gjorda i programmet. Det vilar helt på kompetens och utbildning hos den som använder programmet. För att erhålla lämplig kompetens kontakta Seldavio AB för utbildning.¤");
    public const string SELDAVIO_and_the_Seldavio_logotype_are_Seldavio_s_trade_mar = ("SELDAVIO och Seldavio-logotypen är Seldavio ABs varumärken." +
                                  " Användning av varumärkena får endast ske efter Cedocs godkännande och " +
                                  "efter sådant godkännande endast i enlighet med Seldavio ABs instruktioner.¤");
    public const string Reach_out_to_SELDAVIO_support = "Kontakta SELDAVIO support:¤";
    public const string This_software_uses_some_icons_provided_by_Google = ("Denna programvara använder delvis ikoner som tillhandahålls av Google, licensierade under Apache License 2.0.¤");
    public const string Cannot_handle_application_link_ARG0 = ("Applikationslänken kunde inte hanteras ([ARG0])¤");
    public const string Cannot_find_selected_content = ("Kan inte hitta valt innehåll¤");
    public const string Look_in_data_and_definitions = ("Titta i data och definitioner¤");
    public const string _ARG0_did_not_provide_any_search_result = ("\"[ARG0]\" gav inget sökresultat¤");
    public const string Layout_images = ("Layout-bilder¤");
    public const string Manufacturing_company_address = ("Tillverkande företags adress¤");
    public const string Manufacturing_company = ("Tillverkande företag¤");
    public const string Name_of_manufacturer = ("Namn på tillverkare¤");
    public const string Title_of_manufacturer = ("Tillverkarens titel¤");
    public const string Cleaning_phase = ("Rengöringsfas¤");
    public const string Commissioning_phase = ("Idrifttagningsfas¤");
    public const string Decommissioning_phase = ("Urdrifttagning-/skrotningsfas¤");
    public const string Troubleshooting_phase = ("Felsökningsfas¤");
    public const string Maintenance_phase = ("Underhållsfas¤");
    public const string Manufacturing_phase = ("Tillverkningsfas¤");
    public const string Transport_assembly_and_installation_phase = ("Transport-/montering-/installationsfas¤");
    public const string Phase_that_includes_usages_and_all_modes_of_operat = ("Fas som inkluderar alla driftsätt¤");
    public const string Reprasentative_company_address = ("Representants företagsadress¤");
    public const string Reprasentative_company = ("Representants företag¤");
    public const string Address_of_authorized_to_compile_the_technical_fil = ("Address till behörig att sammanställa teknisk dokumentation¤");
    public const string Directive_or_regulation = ("Direktiv eller förordning¤");
    public const string Application_of_directive_regulation = ("Tillämpning av direktiv/förordning¤");
    public const string Legal_framework_for_use_of_work_equipment = ("Ramverk för användning av arbetsutrustning¤");
    public const string Type_of_use_of_work_equipment = ("Typ av riskbedömning¤");
    public const string _ARG0_added_ARG1 = ("[ARG0], tillagda: [ARG1]¤");
    public const string _ARG0_removed_ARG1 = ("[ARG0], borttagna: [ARG1]¤");
    /// <summary>
    /// The control-report labels use a single backslash, written as \\ in the literal, to join the
    /// report name and the section. Each section has a plain entry and a comment entry. A lone
    /// backslash before a letter would start a different escape sequence or fail to compile.
    /// </summary>
    public const string Control_report_Power = ("Kontrollrapport\\Kraft¤");
    public const string Control_report_Power_comment = ("Kontrollrapport\\Kraft - kommentar¤");
    public const string Control_report_Documentation = ("Kontrollrapport\\Dokumentation¤");
    public const string Control_report_Documentation_comment = ("Kontrollrapport\\Dokumentation - kommentar¤");
    public const string Control_report_Emergancy_stop = ("Kontrollrapport\\Nödstopp¤");
    public const string Control_report_Emergancy_stop_comment = ("Kontrollrapport\\Nödstopp - kommentar¤");
    public const string Control_report_Interlocked_cover = ("Kontrollrapport\\Interlocked cover¤");
    public const string Control_report_Interlocked_cover_comment = ("Kontrollrapport\\Interlocked cover comment¤");
    public const string Control_report_Maintenance = ("Kontrollrapport\\Underhåll¤");
    public const string Control_report_Maintenance_comment = ("Kontrollrapport\\Underhåll - kommentar¤");
    public const string Control_report_Training = ("Kontrollrapport\\Utbildning¤");
    public const string Control_report_Training_comment = ("Kontrollrapport\\Utbildning - kommentar¤");
    public const string Control_report_signature_place_and_date = ("Kontrollrapport, underskrift plats och datum¤");
    public const string Control_report_Software = ("Kontrollrapport\\Programvara¤");
    public const string Control_report_Software_comment = ("Kontrollrapport\\Programvara - kommentar¤");
    public const string Control_report_Protective_guards = ("Kontrollrapport\\Protective guards¤");
    public const string Control_report_Protective_guards_comment = ("Kontrollrapport\\Protective guards comment¤");
    public const string Control_report_Control_method = ("Kontrollrapport\\Styrsätt¤");
    public const string Control_report_Control_method_comment = ("Kontrollrapport\\Styrsätt - kommentar¤");
    public const string Control_report_Touch_free_protective_devices = ("Kontrollrapport\\Beröringsfria skyddsanordningar¤");
    public const string Control_report_Touch_free_protective_devices_comm = ("Kontrollrapport\\Beröringsfria skyddsanordningar - kommentar¤");
    public const string Control_report_Machine_function = ("Kontrollrapport\\Maskinfunktion¤");
    public const string Control_report_Machine_function_comment = ("Kontrollrapport\\Maskinfunktion - kommentar¤");
    public const string Image_data = ("Bilddata¤");
    public const string Image_rotation = ("Bildrotation¤");
    public const string Image_changes_on_lifting_equipment_test_report = ("Ändringar av bilder på provningsrapport för lyftanordningar¤");
    public const string Image_on_lifting_equipment_test_report = ("Bild på provningsrapport för lyftanordningar¤");
    public const string Notes_on_ARG0 = ("Noteringar på [ARG0]¤");
    public const string _ARG0_risk_source_on_ARG1 = ("[ARG0], riskkälla på [ARG1]¤");
    public const string _ARG0_measure_on_ARG1 = ("[ARG0], åtgärd på [ARG1]¤");
    public const string Risk_assessment_parameter = ("Riskbedömningsparameter¤");
    public const string Changes_in_risk_assessment_parameter_s_on_ARG0 = ("Ändringar i riskbedömningsparametrar på on [ARG0]¤");
    public const string _ARG0_on_risk_source_row_in_ARG1__ARG2 = ("[ARG0] på rad för riskkälla på [ARG1] \"[ARG2]\"¤");
    public const string Measure_on_risk_source_in_ARG0 = ("Åtgärd för riskkälla på [ARG0]¤");
    public const string Measure_on_risk_source_row_in_ARG0__ARG1 = ("Åtgärd på rad för riskkälla på [ARG0] \"[ARG1]\"¤");
    public const string _ARG0_of_risk_source_measure_in_ARG1 = ("[ARG0] på åtgärd för riskkälla på [ARG1]¤");
    public const string _ARG0_of_risk_source_measure_in_ARG1__ARG2 = ("[ARG0] på åtgärd för riskkälla på [ARG1] \"[ARG2]\"¤");
    public const string No_leave_without_saving = ("Nej, lämna utan att spara¤");
    /// <summary>
    /// Unlike most notes, this one is in English; it describes the starting page.
    /// </summary>
    public const string Home = ("Hem¤Starting page");
    public const string What_is_new = ("Vad är nytt?¤");
    public const string Changelog = ("Ändringslogg¤");
    public const string MeasureResponsibleForImplementation = ("Ansvarig för implementation¤");
    public const string MeasureImplementedDate = ("Implementeras den¤");
    public const string MeasureResponsibleForVerification = ("Ansvarig för verifiering¤");
    public const string MeasureVerifiedDate = ("Verifierad den¤");
    /// <summary>
    /// Measure_is_decided and Measure_is_verified are field names with English notes, and their
    /// _yes and _no entries hold the display values for each state. Each _yes entry shows the same
    /// visible text as its field name, but the full values differ because of the notes.
    /// </summary>
    public const string Measure_is_decided = ("Beslutad¤field-name - whether to move forward with this measure or not");
    public const string Measure_is_verified = ("Verifierad¤whether the measure has been verified");
    public const string Measure_notes = ("Anteckningar¤");
    public const string Measure_is_decided_yes = ("Beslutad¤");
    public const string Measure_is_decided_no = ("Ej beslutad¤");
    public const string Measure_is_verified_yes = ("Verifierad¤");
    public const string Measure_is_verified_no = ("Ej verifierad¤");
    /// <summary>
    /// The notes say these two labels refer to the index of the measure and of the risk source.
    /// </summary>
    public const string Measure_index = ("Åtgärds-ID¤åtgärdens index");
    public const string Risk_source_index = ("Risk-ID¤riskkällans index");
    /// <summary>
    /// The Measure_type_ texts are the long type names without a code prefix, unlike C_Comment and
    /// its siblings, which start with the code and an en dash. Measure_type_unspecified uses a word
    /// of its own, distinct from the other-measure text.
    /// </summary>
    public const string Measure_type_other = ("Övrigt¤");
    public const string Measure_type_documentation = ("Dokumentationsåtgärd¤");
    public const string Measure_type_comment = ("Kommentar¤");
    public const string Measure_type_construction_safeguard = ("Konstruktion/skyddsåtgärd¤");
    public const string Measure_type_unspecified = ("Annan¤");
    public const string Measure_type_marking = ("Märkning/skyltning¤");
    /// <summary>
    /// The three notes separate the list heading for a risk source's measures, the heading for one
    /// proposed or decided measure, and the heading used once a measure's text differs from the
    /// proposed text.
    /// </summary>
    public const string ProposedMeasures = ("Föreslagna åtgärder¤rubrik för lista av åtgärder för viss riskkälla på åtgärdsplanen");
    public const string Measure = ("Åtgärd¤rubrik för föreslagen eller beslutad åtgärd");
    public const string MeasureEdited = ("Åtgärd (redigerad)¤rubrik för åtgärd vars åtgärdstext skiljer sig from det ursprungliga förslaget");
    public const string Measure_edit_text = ("Redigera åtgärdstext");
    public const string Measure_restore_original_proposal = ("Återställ texten till det ursprungliga förslaget¤");
    /// <summary>
    /// The short restore label differs in visible text from Measure_restore_original_proposal, and
    /// its English note says what gets restored.
    /// </summary>
    public const string Measure_restore_original_proposal_short = ("Återställ¤restore originally proposed measure text");
    public const string ContentCannotBeShownRightNow = ("Innehållet kan inte visas just nu¤");
    public const string SELDAVIO_now_works_in_limited_mode_No_valid_license = ("SELDAVIO arbetar i begränsat läge eftersom ingen giltig licens har hittats¤");
    public const string Feature_not_available_without_license = ("Den här funktionen är inte tillgänglig utan giltig licens. Kontakta Seldavio för att uppdatera din licensinformation.¤");
    public const string Show_comments = ("Visa kommentarer¤");
    public const string High_risk = ("Högt risktal¤");
    public const string Low_risk = ("Lågt risktal¤");

    public const string Unknown_error = ("Okänt fel har inträffat¤");
    public const string Continue = ("Fortsätt¤");
    public const string Send_error_report = ("Skicka felrapport¤");
    public const string FileMigrationFailed = ("Filuppdateringen misslyckades: ([ARG0])¤");

    // Diverse
    public const string Original_measure = "Åtgärdsförslag¤";
    public const string _Edited_ = "(redigerad)¤";

    public const string Activate_with_licensekey = ("Aktivera med licensnyckel¤");
    public const string Start_trial = ("Påbörja provperiod¤");
    public const string Activate_viewer = ("Aktivera Viewer-läge¤");
    public const string All_fields_are_required = ("Alla fält måste fyllas i korrekt¤");
    public const string Specify_key = ("Ange nyckel¤");
    public const string Viewer_mode = ("Viewer-läge¤");

    public const string Help_Me_Choose = ("Hjälp mig välja¤");
    public const string RiskCategoryNumber = ("Riskkategorinummer¤");
    public const string RiskCategory = ("Riskkategori¤");
    public const string Status = ("Status¤");
    public const string Active = ("Aktiv¤");
    public const string InActive = ("Upphört¤");
    /// <summary>
    /// [ARG0] is the number of days left, inside parentheses after the expiry word.
    /// </summary>
    public const string Expiring = ("Upphör snart (om [ARG0] dagar)¤");
    public const string ContactPerson = ("Kontaktperson¤");
    public const string Please_enter_your_serial_number_see_trial_mail = ("En licensnyckel har skickats till din angivna e-postadress. Vänligen kontrollera din inkorg och skräppostmapp.\n\n" +
                                       "Leveransen kan ta upp till en minut.\n\n" +
                                       "När du har fått nyckeln, ange den nedan för att slutföra aktiveringen:¤");

    /// <summary>
    /// The slot sits directly before a percent sign, so the value put there is a bare number; 42,
    /// for example, gives 42%.
    /// </summary>
    public const string Updating_ARG0 = ("Uppdaterar ... [ARG0]%¤");
    public const string New_version_available = ("Det finns en ny version tillgänglig!¤");
    public const string Update_now = ("Uppdatera nu¤");
    public const string Version_up_to_date = ("Du har senaste version!¤");
    public const string Search_for_update = ("Sök efter uppdateringar¤");
    public const string Update_applied_after_restart = ("Uppdatering appliceras vid nästa omstart av SELDAVIO¤");
    public const string Include_comments = ("Inkludera kommentarer¤");
    public const string Measure_type = ("Åtgärdstyp¤");
    public const string The_offline_license_has_been_locked = ("Var god anslut datorn till internet för att licensvalidering. Licensen har passerat tidsgräns för offlineläge.¤");
    public const string You_must_restart_seldavio = ("Du måste starta om SELDAVIO för att de nya inställningarna ska börja gälla¤");
    public const string Default = ("Standard¤");
    public const string Bright_color_theme = ("Ljust & hög kontrast¤");
    public const string Color_theme = ("Färgschema¤");
    public const string Zoom = ("Zoom¤");
    public const string Find_lost_file = ("Peka ut en annan sökväg till filen¤");
    public const string Open_file__navigate_to_link = ("Öppna fil/navigera till länk¤");
    public const string SIS_SwedishInstituteFor = ("SIS - Svenska institutet för standarder¤");
    public const string Create_new_document_from_temlate = ("Skapa nytt dokument från mall¤");
    public const string Select_template_file = ("Välj mallfil¤");
    public const string Remove_template = ("Ta bort mall från startsidan¤");
    public const string Document_could_not_be_created_from_template_ARG0 = ("Det gick inte att skapa dokument från mallen: [ARG0]¤");
    public const string Click_to_add_tempalate = ("Klicka för att lägga till en mall¤");
    public const string Template_file_ARG0_cannot_be_found = ("Mallfilen \"[ARG0]\" kunde inte hittas¤");
    public const string Sort_by = ("Sortera efter¤sort by");
    public const string Sort_by_none = ("Inget¤what field to sort by");
    public const string Ascending = ("Stigande¤");
    public const string Descending = ("Fallande¤");
    /// <summary>
    /// The note describes this as the year-month-day order used when sorting date strings.
    /// Year_month_day, Day_month_year and Month_day_year hold the three orders as text.
    /// </summary>
    public const string Sorting_date_format = ("datumformat¤what order of year-month-day to use when sorting date strings");
    public const string Older_file_version = ("Äldre filversion¤");
    public const string Unknown_file_version = ("(okänd version)¤");
    public const string Next = ("Nästa¤");
    public const string Previous = ("Föregående¤");
    public const string Finish = ("Slutför¤");
    public const string Are_you_sure_you_want_to_exit_wizard = ("Är du säker på att du vill avsluta guiden?¤");
    /// <summary>
    /// The English note names the red, orange and green markers on a risk source that this label
    /// refers to.
    /// </summary>
    public const string Risk_source_alert_flag_mask = ("Färgmarkering för riskkälla¤the red/orange/green markers for the risk source");
    public const string Year_month_day = "år-månad-dag¤";
    public const string Day_month_year = "dag-månad-år¤";
    public const string Month_day_year = "månad-dag-år¤";
    public const string Refresh_license_info = ("Uppdatera licensinformation¤");
    public const string Downgrade_license = ("Nedgradera till Viewer¤");
    public const string Include_original_measure = ("Inkludera ursprungliga förslag¤");
    public const string Original_formulation = ("Ursprunglig formulering¤");
    public const string Include_risk_matrix = ("Inkludera riskmatriser¤");
    public const string Include_alert_flags = ("Inkludera färgkoder¤");
    public const string Include = ("Inkludera¤");
    public const string All_documents = ("Alla dokument¤");
    public const string Failed_merge_pdfs = ("Utskrift misslyckades¤");
    public const string SIS_Discount = ("Ange kod SELDAVIO i kassan för 10% rabatt på standarder¤");
    public const string Yes_thus_applied = ("Ja, därav tillämpas:¤");
    public const string Max_allowed_image_size = ("Bildstorlek¤");
    /// <summary>
    /// The regulation name is not fixed in the text; it is supplied through [ARG0].
    /// </summary>
    public const string DocumentIsAlreadyMR2023 = ("Dokumentet är redan konfigurerat för [ARG0]¤");

    // Side navigation menu
    public const string News = ("Nyheter¤");
    public const string FAQ = ("FAQ¤");
    public const string VideoGuide = ("Videoguide¤");
    public const string UserGuide = ("Användarguide¤");

    /// <summary>
    /// Runs once per application domain, just before the first read of _2006_42_EC_MD, _2006_42_EC
    /// or SELECT_WITH_MINUS_AROUND. Reading a const never triggers it, because const values are
    /// compiled into the caller. Static field initializers, such as the one for
    /// SELECT_WITH_MINUS_AROUND, run before this body. If the configuration call throws, the type
    /// fails to initialize, and every later read of those fields throws
    /// TypeInitializationException.
    /// </summary>
    static AppLang()
    {
        // OverrideDate yields a nullable date. When it has a value, that date is used; otherwise
        // the local clock via DateTime.Now. Only the year is compared, so any day of the threshold
        // year counts as from that year on. An override dated in the year before the threshold
        // selects the older labels even if the clock shows a later year, and with no override the
        // choice follows the current year.
        bool isFrom2025 = RuntimeConfigurationManager.Instance.OverrideDate().GetValueOrDefault(DateTime.Now).Year >= 2025;
        // Both labels are chosen from the same flag, so they always name the same AFS code. The
        // flag is computed once, so a process that keeps running into a new year keeps the labels
        // it started with until restart.
        _2006_42_EC_MD = isFrom2025 ? "Maskindirektivet 2006/42/EG (AFS 2023:4)¤" : "Maskindirektivet 2006/42/EG (AFS 2008:3)¤";
        // Unlike every const entry, these two values are fixed for one process run but can differ
        // between runs, so a copy stored during one run may not equal the value in another.
        _2006_42_EC = isFrom2025 ? "2006/42/EG (AFS 2023:4)¤" : "2006/42/EG (AFS 2008:3)¤";
    }
}
