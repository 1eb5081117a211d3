using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Globalization.Text
{
	/// <summary>
	/// Definition of all translatable strings
	/// </summary>
	[Reuse]
	public static class EU2023Text
	{ 
		/// <summary>
		/// This is the one key that is the bare prefix "EU2023", with no colon and no section path.
		/// Every other constant's key extends it with ":" and a path. So the part after "¤§" here
		/// names the whole set of entries rather than a section or a question, and the visible text
		/// before the separator is the appendix label.
		/// </summary>
		public const string APPENDIX_III = "Bilaga III¤§EU2023";
	
		#region Grundläggande hälso- och säkerhetskrav
		/// <summary>
		/// Opens part 1. Part headers use a single digit and the suffix ".header" (parts 1 to 6 in
		/// this class). Section titles use ".title", explanations use ".desc", lead-ins use ".qh"
		/// plus a number, and questions end in a bare item number. These are const fields, so the
		/// compiler copies each value into every assembly that references it; an edited text or key
		/// reaches those assemblies only when they are rebuilt.
		/// </summary>
		public const string T1_header = "Grundläggande hälso- och säkerhetskrav¤§EU2023:1.header";
		public const string T1_1_title = "Allmänt¤§EU2023:1.1.title";
		#region Tillämpning
		/// <summary>
		/// Subsection 1.1.1 has a title and nothing else. No description or question constant
		/// shares the path 1.1.1, so this title stands without items beneath it.
		/// </summary>
		public const string T1_1_1_title = "Tillämpning¤§EU2023:1.1.1.title";
		#endregion
		#region Principer för integration av säkerheten
		/// <summary>
		/// Where a section has both a description and a title, the description is declared first,
		/// as here. The declaration order of const fields has no effect on their values, so the
		/// order only helps people reading the list against the numbered sections.
		/// </summary>
		public const string T1_1_2_desc = "Förutsättningar för genomförande av riskbedömningen.¤§EU2023:1.1.2.desc";
		public const string T1_1_2_title = "Principer för integration av säkerheten¤§EU2023:1.1.2.title";
		public const string T1_1_2_1 = "1. Beaktas risker under hela livscykeln (inkl. underhåll, transport, montering m.m)?¤§EU2023:1.1.2.1";
		/// <summary>
		/// The markers (i), (ii) and (iii) are part of one question's text. They are not separate
		/// constants, so the three-step priority order is answered as a single item, 1.1.2.2.
		/// </summary>
		public const string T1_1_2_2 = "2. Prioriteras lösningar i följande ordning: (i) undanröja/minimera risker vid konstruktion, (ii) tillämpa skyddsåtgärder, (iii) informera om kvarstående risker?¤§EU2023:1.1.2.2";
		public const string T1_1_2_3 = "3. Beaktas både avsedd användning och förutsebar felanvändning?¤§EU2023:1.1.2.3";
		public const string T1_1_2_4 = "4. Tas det hänyn till operatörens begränsningar som orsakas av användadet av personlig skyddsutrustning?¤§EU2023:1.1.2.4";
		/// <summary>
		/// Items 5 to 7 of 1.1.2 cover special equipment, user testing of protective functions and
		/// a description for testing safety functions. Each is its own constant with its own key,
		/// so wording can change per item without touching the others.
		/// </summary>
		public const string T1_1_2_5 = "5. Medföljer nödvändig speciell utrustning samt förfaranden för test, justering, underhåll och användning?¤§EU2023:1.1.2.5";
		public const string T1_1_2_6 = "6. Är det möjligt för användaren att testa skyddsfunktioner?¤§EU2023:1.1.2.6";
		public const string T1_1_2_7 = "7. Medföljer en beskrivning för funktionsutprovning av säkerhetsfunktionerna?¤§EU2023:1.1.2.7";
		#endregion
		#region Material och produkter
		/// <summary>
		/// Section 1.1.3 has the common shape: one description, one title, then questions numbered
		/// from 1 (three here: hazardous substances in manufacture, in products used or made, and
		/// in filling and emptying liquids).
		/// </summary>
		public const string T1_1_3_desc = "Ta hänsyn till risker i samband med påfyllning, användning, uppsamling, tömning, t.ex. kontakt med eller inandning av asbest, freon, kadmium, hydraulolja, m.m.¤§EU2023:1.1.3.desc";
		public const string T1_1_3_title = "Material och produkter¤§EU2023:1.1.3.title";
		public const string T1_1_3_1 = "1. Undviks farliga ämnen vid tillverkning av maskinen?¤§EU2023:1.1.3.1";
		public const string T1_1_3_2 = "2. Undviks farliga ämnen från produkter som används eller framställs av maskinen?¤§EU2023:1.1.3.2";
		public const string T1_1_3_3 = "3. Undviks risker vid påfyllning, användning, uppsamling och tömning av vätskor?¤§EU2023:1.1.3.3";
		#endregion
		#region Belysning
		/// <summary>
		/// Section 1.1.4 on lighting has a description and three questions. Item 3 narrows the
		/// topic to inner parts that need regular adjustment or maintenance.
		/// </summary>
		public const string T1_1_4_desc = "Där omgivande belysning ej är tillräcklig skall tillverkaren förse maskinen med erforderlig belysning.¤§EU2023:1.1.4.desc";
		public const string T1_1_4_title = "Belysning¤§EU2023:1.1.4.title";
		public const string T1_1_4_1 = "1. Är maskinen försedd med inbyggd belysning, där avsaknaden annars skulle inneburit en risk?¤§EU2023:1.1.4.1";
		public const string T1_1_4_2 = "2. Undviks att belysningen orsakar besvärande/farliga skuggor, bländ- eller stroboskopiska effekter?¤§EU2023:1.1.4.2";
		public const string T1_1_4_3 = "3. Är invändiga delar och områden som kräver regelbundna justeringar/underhåll/kontroller försedda med lämplig belysning?¤§EU2023:1.1.4.3";
		#endregion
		#region Konstruktion av en maskin i syfte att underlätta hanteringen
		/// <summary>
		/// The description of 1.1.5 holds several sentences in one string. A description carries
		/// explanatory text for its section rather than a question, which is why it has no ordinal
		/// and ends its key in ".desc".
		/// </summary>
		public const string T1_1_5_desc = "Handtag måste inte finnas om lyft kan ske lätt och säkert. Lyftögla och handtag m.m. skall anbringas (eller förberedas för) på maskinen, och på komponenter som är ohanterliga. Redogör för ev. förankring av lyftstroppar.¤§EU2023:1.1.5.desc";
		public const string T1_1_5_title = "Konstruktion av en maskin i syfte att underlätta hanteringen¤§EU2023:1.1.5.title";
		public const string T1_1_5_1 = "1. Kan maskinen eller dess delar hanteras och transporteras säkert?  Beakta plötsliga rörelser och instabilitet.¤§EU2023:1.1.5.1";
		public const string T1_1_5_2 = "2. Kan maskinen eller dess delar förvaras utan risk för att ta skada?¤§EU2023:1.1.5.2";
		/// <summary>
		/// Items 3 and 4 cover opposite cases: a machine that cannot be moved by hand and one that
		/// can. The split exists only in the wording; the two constants are independent, and
		/// nothing here links one answer to the other.
		/// </summary>
		public const string T1_1_5_3 = "3. Om maskin inte kan flyttas för hand, finns då fästanordning för lyftutrustning antingen öglor, förberedd med gängade hål eller kan lyftutrustning av standardtyp användas (truck, lyftstroppar)?¤§EU2023:1.1.5.3";
		public const string T1_1_5_4 = "4. Om maskin/maskindel kan flyttas för hand, finns säkra lyftställen (handtag etc.)?¤§EU2023:1.1.5.4";
		#endregion
		#region Ergonomi
		/// <summary>
		/// Section 1.1.6 on ergonomics has a description and seven questions, numbered 1 to 7 in
		/// both the text and the keys.
		/// </summary>
		public const string T1_1_6_desc = "Beakta felaktig arbetsställning, repetitiva eller stora belastningar.¤§EU2023:1.1.6.desc";
		public const string T1_1_6_title = "Ergonomi¤§EU2023:1.1.6.title";
		public const string T1_1_6_1 = "1. Tas hänsyn till personers olika fysiska förutsättningar (beakta kroppsbyggnad, styrka och uthållighet)?¤§EU2023:1.1.6.1";
		public const string T1_1_6_2 = "2. Undviks krävande arbetsställning/rörelse/fysisk ansträngning?¤§EU2023:1.1.6.2";
		public const string T1_1_6_3 = "3. Får operatören tillräckligt utrymme för rörelse av hela kroppen?¤§EU2023:1.1.6.3";
		public const string T1_1_6_4 = "4. Beaktas att operatören själv ska sätta arbetstempot, inte maskinen?¤§EU2023:1.1.6.4";
		public const string T1_1_6_5 = "5. Undviks övervakningar som kräver lång koncentration?¤§EU2023:1.1.6.5";
		public const string T1_1_6_6 = "6. Är gränsnittet anpassat efter operatörernas förutsebara egenskaper?¤§EU2023:1.1.6.6";
		public const string T1_1_6_7 = "7. Om maskinen är avsedd för helt eller delvis självutvecklat beteende (autonomi), är den då anpassad för att reagera på och informera personer på lämplig och begripligt sätt?¤§EU2023:1.1.6.7";
		#endregion
		#region Arbetsstationer
		/// <summary>
		/// Section 1.1.7 on workstations has a description and three questions. Item 3 combines a
		/// cab, quick evacuation and a separate emergency exit in a single entry.
		/// </summary>
		public const string T1_1_7_desc = "Om arbetsstationen är placerad i riskfylld miljö t.ex. vid heta gjuteriarbeten, arbete i silo etc. ska det säkerställas att operatören är skyddad.¤§EU2023:1.1.7.desc";
		public const string T1_1_7_title = "Arbetsstationer¤§EU2023:1.1.7.title";
		public const string T1_1_7_1 = "1. Undviks risker orskade av avgaser eller syrebrist?¤§EU2023:1.1.7.1";
		public const string T1_1_7_2 = "2. Vid användning i riskfylld miljö, är arbetsförhållandena goda och skyddas operatören mot riskkällor?¤§EU2023:1.1.7.2";
		public const string T1_1_7_3 = "3. Är arbetsstationen utrustad med lämplig hytt där det finns möjlighet till snabb evakuering och om tillämpligt en separat nödutgång i annan riktning?¤§EU2023:1.1.7.3";
		#endregion
		#region Säten
		/// <summary>
		/// Section 1.1.8 on seats has a description and four questions. The description narrows the
		/// section to workstations that form an integrated part of the machine.
		/// </summary>
		public const string T1_1_8_desc = "Om arbetsstationen utgör en integrerad del av maskinen t.ex. entreprenadmaskin.¤§EU2023:1.1.8.desc";
		public const string T1_1_8_title = "Säten¤§EU2023:1.1.8.title";
		public const string T1_1_8_1 = "1. Har maskinen tillräckliga säten för operatören (då det krävs)?¤§EU2023:1.1.8.1";
		public const string T1_1_8_2 = "2. Kan operatören sitta stadigt och anpassa sätet/avståndet till manöverdonen?¤§EU2023:1.1.8.2";
		public const string T1_1_8_3 = "3. Om maskinen utsätts för vibrationer, dämpar sätet vibrationerna som överförs till operatören?¤§EU2023:1.1.8.3";
		public const string T1_1_8_4 = "4. Om golv saknas under operatörens fötter, finns det då tillgång till fotstöd med halkskydd?¤§EU2023:1.1.8.4";
		#endregion
		/// <summary>
		/// Section 1.1.9 has a title and six questions but no description and no #region of its
		/// own. Regions only fold lines in the editor, so how they are placed has no effect on any
		/// value.
		/// </summary>
		public const string T1_1_9_title = "Skydd mot förvanskning¤§EU2023:1.1.9.title";
		public const string T1_1_9_1 = "1. Undviks risker vid anslutning till andra anordningar?¤§EU2023:1.1.9.1";
		public const string T1_1_9_2 = "2. Undviks att maskinvarukomponenter oavsiktligt eller avsiktligt förvanskar signal eller data?¤§EU2023:1.1.9.2";
		/// <summary>
		/// Items 3 and 6 of 1.1.9 are parallel: one asks for evidence of interventions in hardware
		/// components, the other in software and its configuration. They are separate keys, so a
		/// change to one wording does not carry over to the other.
		/// </summary>
		public const string T1_1_9_3 = "3. Sparas bevis på legitima och illegitima ingrepp samt ändringar i maskinvarukomponenter?¤§EU2023:1.1.9.3";
		public const string T1_1_9_4 = "4. Är programvara som är avgörande för överensstämmelse med grundläggande hälso och säkerhetskrav skyddade mot oavsiktlig eller avsiktlig förvanskning?¤§EU2023:1.1.9.4";
		public const string T1_1_9_5 = "5. Identifierar maskinen installerad programvara (som krävs för säker funktionalitet) och tillhandahålls denna information lättillgängligt?¤§EU2023:1.1.9.5";
		public const string T1_1_9_6 = "6. Sparas bevis på legitima och illegitima ingrepp i programvara och dess konfiguration?¤§EU2023:1.1.9.6";
		#endregion
		#region Styrsystem
		public const string T1_2_title = "Styrsystem¤§EU2023:1.2.title";
		#region Ett styrsystems säkerhet och tillförlitlighet
		/// <summary>
		/// Holds several explanatory sentences in one constant. The whole value up to "¤§" is one
		/// block of text with no internal structure that the class defines.
		/// </summary>
		public const string T1_2_1_desc = "Använd styrsystem med en allmänt vedertagen säkerhetsnivå och ta hänsyn till miljön, t.ex. fuktig, varm/kall, dammig, EMC etc.Styrsystemets programvara innefattar inbyggd programvara (embedded software eller operativsystem). Med styrsystemets logik menas applikationsprogrammet t.ex. PLC-program.(8) Stopp efter redan givet stoppkommando kan t.ex. vara att stanna maskinen efter inträdesbegäran. (10) Programmering av styrsystem får inte förhindra att automatiska eller manuella stopp kan utföras.¤§EU2023:1.2.1.desc";
		public const string T1_2_1_title = "Ett styrsystems säkerhet och tillförlitlighet¤§EU2023:1.2.1.title";
		public const string T1_2_1_1 = "1. Är styrsystemet konstruerat och tillverkat så att riskfyllda situationer inte uppstår?¤§EU2023:1.2.1.1";
		public const string T1_2_1_2 = "2. Tål styrsystemet normal användning i avsedd miljö (inkl. rimligen förutsebara illvilliga försök till påverkan)?¤§EU2023:1.2.1.2";
		public const string T1_2_1_3 = "3. Undviks att fel i maskin- eller programvara leder till farliga situationer?¤§EU2023:1.2.1.3";
		public const string T1_2_1_4 = "4. Undviks att fel i logik leder till farliga situationer?¤§EU2023:1.2.1.4";
		public const string T1_2_1_5 = "5. Är styrningsräckvidden för skyddsfunktionerna fastställda?¤§EU2023:1.2.1.5";
		public const string T1_2_1_6 = "6. Säkerställs det att skyddsfunktionerna inte får ändras av maskinen eller operatören ifall detta kan leda till riskfyllda situationer?¤§EU2023:1.2.1.6";
		public const string T1_2_1_7 = "7. Undviks att rimliga förutsebara mänskliga misstag leder till farliga situationer?¤§EU2023:1.2.1.7";
		/// <summary>
		/// The retention periods in the questions (five years here, one year in item 11) exist only
		/// inside the Swedish text. No separate constant holds them, so changing a period means
		/// editing the string itself, while the key stays as it is.
		/// </summary>
		public const string T1_2_1_8 = "8. Sparas journal med uppgifter från ingrepp i skyddsfunktionen och ändring av säkerhetsprogramvara i fem år efter senaste förändring (uteslutande för myndighetsgranskning)?¤§EU2023:1.2.1.8";
		/// <summary>
		/// Item 9 asks whether the machine has self-developing behaviour or logic. Items 10 and 15
		/// then speak of autonomous control and a learning phase, but this link exists only in the
		/// wording.
		/// </summary>
		public const string T1_2_1_9 = "9. Innehåller maskinen eller dess relaterade produkter helt eller delvis självutvecklande beteende eller logik?¤§EU2023:1.2.1.9";
		public const string T1_2_1_10 = "10. Säkerställs att helt eller delvis autonomt styrd maskin ej utför åtgärder utanför arbetsuppgiften och rörelseutrymmet?¤§EU2023:1.2.1.10";
		public const string T1_2_1_11 = "11. Sparas data avseende den säkerhetsrelaterade beslutsprocessen och lagras i ett år?¤§EU2023:1.2.1.11";
		public const string T1_2_1_12 = "12. Finns det alltid möljighet att korrigera maskinen eller relaterad produkt för att behålla säkerheten?¤§EU2023:1.2.1.12";
		/// <summary>
		/// Items 13, 17 and 19 have close counterparts in 1.2.6 (items 1, 4 and 5), where power
		/// failure replaces control-system failure. Each wording lives in its own constant, so
		/// editing one does not change the other.
		/// </summary>
		public const string T1_2_1_13 = "13. Undviks att maskinen startar oväntat?¤§EU2023:1.2.1.13";
		public const string T1_2_1_14 = "14. Undviks att maskinens parametrar ändras okontrollerat?¤§EU2023:1.2.1.14";
		public const string T1_2_1_15 = "15. Förhindras ändringar av inställningar och regler om det kan generera en riskfylld situation, även under maskinens inlärningsfas?¤§EU2023:1.2.1.15";
		public const string T1_2_1_16 = "16. Tillåts att maskinen kan stannas (omedelbart) även efter redan givet stoppkommando?¤§EU2023:1.2.1.16";
		public const string T1_2_1_17 = "17. Undviks att rörlig del eller del som hålls av maskinen faller eller kastas ut vid fel i styrsystem?¤§EU2023:1.2.1.17";
		public const string T1_2_1_18 = "18. Tillåts att automatiska eller manuella stopp av rörliga delar sker obehindrat?¤§EU2023:1.2.1.18";
		public const string T1_2_1_19 = "19. Kan skyddsanordningarna förbli fullständigt effektiva eller utlösa ett stoppkommando vid fel i styrsystem?¤§EU2023:1.2.1.19";
		public const string T1_2_1_20 = "20. Är de säkerhetsrelaterade delarna i ett styrsystem samordnade (sammansatta maskiner/maskingrupper)?¤§EU2023:1.2.1.20";
		/// <summary>
		/// The last question of 1.2.1 covers wireless control and failure of communication or
		/// connection. Any item added after it would take the ordinal and key 22.
		/// </summary>
		public const string T1_2_1_21 = "21. Vid trådlösa styrningar, säkerställs det att fel i kommunikationen eller anslutningen inte leder till en riskfylld situation?¤§EU2023:1.2.1.21";
		#endregion
		#region Manöverdon
		/// <summary>
		/// The description of 1.2.2 uses escaped quotation marks inside the literal; each \"
		/// becomes a literal quote character in the value. The text also explains, with examples,
		/// the terms used by the sixteen questions that follow.
		/// </summary>
		public const string T1_2_2_desc = "Manöverdon ska vara märkta på ett sätt som gör att de inte kan förväxlas, t.ex.: start- och stoppanordningar. Manöverdon skall vara ergonomiskt utformade med logisk funktion, t.ex. om en spak dras åt vänster skall även maskindelen gå åt vänster. Manöverdon skall kunna tåla de belastningar de utsätts för vid eventuell \"\"panikbelastning\"\", såväl som de skall vara utformade så att de inte innebär några skaderisker för operatören vid betjäning av maskinen.Manöverdon med fler funktioner kan t.ex. vara en touch-panel.¤§EU2023:1.2.2.desc";
		public const string T1_2_2_title = "Manöverdon¤§EU2023:1.2.2.title";
		public const string T1_2_2_1 = "1. Är manöverdon klart synliga och identifierbara samt märkta på ett bra sätt?¤§EU2023:1.2.2.1";
		public const string T1_2_2_2 = "2. Kan manöverdon användas utan tveksamhet, tidsspillan eller risk för missförstånd?¤§EU2023:1.2.2.2";
		public const string T1_2_2_3 = "3. Överrensstämmer manöverdonets rörelse med dess verkan?¤§EU2023:1.2.2.3";
		public const string T1_2_2_4 = "4. Är manöverdon placerade utanför riskområde (undantaget nödstopp och programmeringsenheter)?¤§EU2023:1.2.2.4";
		public const string T1_2_2_5 = "5. Är manöverdon placerade så att användning inte ger upphov till ytterligare risker?¤§EU2023:1.2.2.5";
		public const string T1_2_2_6 = "6. Undviks att manöverdon oavsiktligt påverkas?¤§EU2023:1.2.2.6";
		public const string T1_2_2_7 = "7. Tål manöverdonen den påfrestning de kan tänkas utsättas för (beakta särskilt nödstoppsdon)?¤§EU2023:1.2.2.7";
		public const string T1_2_2_8 = "8. Om manöverdonet har flera funktioner, visas den begärda funktionen tydligt och kräver den (vid behov) bekräftelse?¤§EU2023:1.2.2.8";
		public const string T1_2_2_9 = "9. Är manöverdon ergonomiskt placerade och i övrigt anpassade (ta hänsyn till begränsningar, ex. skyddsutrustning såsom handskar, skor etc.)?¤§EU2023:1.2.2.9";
		public const string T1_2_2_10 = "10. Finns tillräckliga indikeringsanordningar för säkert användande (visarinstrument, signaler etc.)?¤§EU2023:1.2.2.10";
		public const string T1_2_2_11 = "11. Kan indikeringsanordningarna avläsas från manöverplatsen?¤§EU2023:1.2.2.11";
		public const string T1_2_2_12 = "12. Kan operatören försäkra sig om att riskområden är fria från personer, alternativt är styrsystemet konstruerat så att maskinen ej startar om så inte är fallet?¤§EU2023:1.2.2.12";
		/// <summary>
		/// The opening "Om NEJ till ovanstående fråga" (if NO to the question above) makes item 13
		/// apply only when item 12 is answered no. This kind of dependency appears in several later
		/// sections. It is carried only by the wording: no constant or key records it, so
		/// reordering items 12 and 13 would silently break the reference.
		/// </summary>
		public const string T1_2_2_13 = "13. Om NEJ till ovanstående fråga, finns det ljud- och/eller visuell varningssignal som ger utsatta personer tid att lämna riskområdet eller tid att förhindra starten?¤§EU2023:1.2.2.13";
		public const string T1_2_2_14 = "14. Om nödvändigt (t.ex. vid flyttbara manöverdon), finns då anordningar som gör att maskinen bara kan startas från speciella (överblickbara) platser?¤§EU2023:1.2.2.14";
		/// <summary>
		/// Item 15 excludes emergency stop and stop from the ban on simultaneous use of several
		/// control positions. The exception sits in the text of the one constant.
		/// </summary>
		public const string T1_2_2_15 = "15. Utesluts samtidig användning från flera manöverplatser, undantaget stopp och nödstopp?¤§EU2023:1.2.2.15";
		public const string T1_2_2_16 = "16. Har alla manöverplatser alla nödvändiga manöverdon?¤§EU2023:1.2.2.16";
		#endregion
		#region Start
		/// <summary>
		/// Section 1.2.3 on start has a description and four questions. Item 3 concerns restart in
		/// automatic operation, which the description says may follow from an automatic cycle.
		/// </summary>
		public const string T1_2_3_desc = "Start skall endast kunna ske avsiktligt på ett säkert sätt. Återstart får ske till följd av en automatisk cykel. Om flera manöverdon (flera platser) för start används ska åtgärder göras för att minimera risker.¤§EU2023:1.2.3.desc";
		public const string T1_2_3_title = "Start¤§EU2023:1.2.3.title";
		public const string T1_2_3_1 = "1. Kan start endast ske genom avsiktlig påverkan på ett för ändamålet avsett manöverdon?¤§EU2023:1.2.3.1";
		public const string T1_2_3_2 = "2. Undviks oavsiktlig återstart efter stopp (oavsett orsaken därtill eller vid avsevärd förändring av driftsförhållandena, hastighet, tryck, oavsiktligt påverkade givare etc.)?¤§EU2023:1.2.3.2";
		public const string T1_2_3_3 = "3. Sker återstart i automatdrift på ett enkelt och säkert sätt?¤§EU2023:1.2.3.3";
		public const string T1_2_3_4 = "4. Sker start när flera startanordningar finns, på ett säkert sätt?¤§EU2023:1.2.3.4";
		#endregion
		#region Stopp
		public const string T1_2_4_title = "Stopp¤§EU2023:1.2.4.title";
		#region Normalt stopp
		public const string T1_2_4_1_desc = "Produktionsstopp (normalt stopp)  skall vara märkt med annan färg och ej kunna förväxlas med nödstopp. Normalt stopp får ej ske mjukvarumässigt (gäller ej säkerhetsrelaterad mjukvara) så länge farligt rörliga delar kan nås.¤§EU2023:1.2.4.1.desc";
		public const string T1_2_4_1_title = "Normalt stopp¤§EU2023:1.2.4.1.title";
		public const string T1_2_4_1_1 = "1. Finns ett manöverdon som stoppar maskinen fullständigt (normal stoppfunktion)?¤§EU2023:1.2.4.1.1";
		public const string T1_2_4_1_2 = "2. Finns det vid varje arbetsstation, beroende på risktyp möjlighet att stoppa några eller samtliga delar så att maskinen blir säker?¤§EU2023:1.2.4.1.2";
		public const string T1_2_4_1_3 = "3. Är maskinens stoppdon (stoppfunktion) överordnad dess startdon (startfunktion)?¤§EU2023:1.2.4.1.3";
		public const string T1_2_4_1_4 = "4. Är kraftförsörjningen till drivorganen för de farliga delarna brutna när dessa stoppats (spänning till elmotorer, oljetryck till hydraulmotorer etc.)?¤§EU2023:1.2.4.1.4";
		#endregion
		#region Stopp under driften
		public const string T1_2_4_2_desc = "Stopptillståndet ska övervakas och upprätthållas till t.ex. servodrifter.¤§EU2023:1.2.4.2.desc";
		public const string T1_2_4_2_title = "Stopp under driften¤§EU2023:1.2.4.2.title";
		public const string T1_2_4_2_1 = "1. Övervakas och upprätthålls stopptillståndet när kraftförsörjningen till drivorganen inte  bryts?¤§EU2023:1.2.4.2.1";
		#endregion
		#region Nödstopp
		public const string T1_2_4_3_desc = "Nödstopp skall vara prioriterat och skall ej jämföras med produktionsstopp. Nödstopp skall vara röd, svampformad och om möjligt med gul bakgrund.¤§EU2023:1.2.4.3.desc";
		public const string T1_2_4_3_title = "Nödstopp¤§EU2023:1.2.4.3.title";
		public const string T1_2_4_3_1 = "1. Finns nödstopp?¤§EU2023:1.2.4.3.1";
		/// <summary>
		/// Item 2 asks for a reason to omit the emergency stop and cites hand-held machines as an
		/// example. Those machines have their own section, 2.2, but nothing in the class links the
		/// two entries.
		/// </summary>
		public const string T1_2_4_3_2 = "2. Finns motivering för att inte använda nödstopp (t.ex. bärbara handhållna eller handstyrda maskiner)?¤§EU2023:1.2.4.3.2";
		public const string T1_2_4_3_3 = "3. Är nödstoppsanordningar identifierbara, klart synliga och lättåtkomliga?¤§EU2023:1.2.4.3.3";
		public const string T1_2_4_3_4 = "4. Stoppas det farliga förloppet så snabbt som möjligt utan att ge upphov till ytterligare risker (t.ex. säker inbromsning)?¤§EU2023:1.2.4.3.4";
		public const string T1_2_4_3_5 = "5. Vid behov, möjliggörs utlösning av vissa rörelser av skyddskaraktär?¤§EU2023:1.2.4.3.5";
		/// <summary>
		/// Item 6 contains a parenthesised clause that is part of the same question. It is one
		/// constant and one key, not a sub-item.
		/// </summary>
		public const string T1_2_4_3_6 = "6. Vid påverkat nödstopp, förblir manöverdonet inkopplat tills det att det avsiktligt återställs (det får inte vara möjligt att inkoppla manöverdonet utan att utlösa ett stoppkommando)?¤§EU2023:1.2.4.3.6";
		public const string T1_2_4_3_7 = "7. Undviks att återställning tillåter återstart (medveten återstartshandling krävs)?¤§EU2023:1.2.4.3.7";
		public const string T1_2_4_3_8 = "8. Är nödstoppsfunktionen alltid tillgänglig oavsett driftsätt?¤§EU2023:1.2.4.3.8";
		public const string T1_2_4_3_9 = "9. Är nödstoppsanordningen ett komplement och inte en ersättning för andra skyddsåtgärder?¤§EU2023:1.2.4.3.9";
		#endregion
		#region Sammansatta maskiner
		public const string T1_2_4_4_desc = "Grupper av farliga maskiner (t.ex. robotcell) ska konstrueras med gemensamma stoppkretsar.¤§EU2023:1.2.4.4.desc";
		public const string T1_2_4_4_title = "Sammansatta maskiner¤§EU2023:1.2.4.4.title";
		public const string T1_2_4_4_1 = "1. Stoppas maskinen med tillhörande ansluten utrustning med stoppanordning inklusive nödstopp på ett säkert sätt (beakta alltså maskinlinje)?¤§EU2023:1.2.4.4.1";
		public const string T1_2_4_4_2 = "2. Om maskinkombinationer indelats i nödstoppsgrupper är de då lätta att identifiera? Se även EN ISO 13850.¤§EU2023:1.2.4.4.2";
		#endregion
		#endregion
		#region Val av styr- och funktionssätt
		/// <summary>
		/// Section 1.2.5 on choosing control and operating modes has nine questions, two lead-in
		/// constants and one description.
		/// </summary>
		public const string T1_2_5_desc = "Olika styrsätt kan vara, t.ex. automatdrift, manuellkörning, inställning, krypfart etc. Skyddsanordning satta ur spel kan vara t.ex. öppen grind till robotcell.¤§EU2023:1.2.5.desc";
		public const string T1_2_5_title = "Val av styr- och funktionssätt¤§EU2023:1.2.5.title";
		public const string T1_2_5_1 = "1. Är det styrsätt som valts överordnat alla andra styrsätt förutom nödstoppet (auto, inställning, hand)?¤§EU2023:1.2.5.1";
		public const string T1_2_5_2 = "2. Om väljare finns för olika säkerhetsnivåer, kan den då låsas i de olika lägena?¤§EU2023:1.2.5.2";
		public const string T1_2_5_3 = "3. Motsvarar varje val endast ett drifts eller styrsätt?¤§EU2023:1.2.5.3";
		/// <summary>
		/// A qh constant is a lead-in sentence for the questions after it and has no ordinal.
		/// Numbering runs straight across it: items 1 to 3 come before qh1 and items 4 to 7 after.
		/// Questions under a lead-in begin with "- " after their ordinal, so they read as
		/// continuations of the lead-in text.
		/// </summary>
		public const string T1_2_5_qh1 = "Om maskin måste köras med skyddsanordningarna satta ur spel:¤§EU2023:1.2.5.qh1";
		public const string T1_2_5_4 = "4. - omöjliggörs automatiskt styrsätt?¤§EU2023:1.2.5.4";
		public const string T1_2_5_5 = "5. - tillåts endast rörelser genom hålldonsmanöver?¤§EU2023:1.2.5.5";
		public const string T1_2_5_6 = "6. - tillåts drift av farliga delar endast under skärpta säkerhetsförhållanden (sänkt hastighet, reducerad kraft etc.)?¤§EU2023:1.2.5.6";
		public const string T1_2_5_7 = "7. - förhindras rörelse av inre delar som kan innebära en risk, om givare oavsiktligt kan påverkas?¤§EU2023:1.2.5.7";
		/// <summary>
		/// The second lead-in names items 4 to 7 by number inside its text. Renumbering those items
		/// would leave this sentence pointing at the wrong questions. Items 8 and 9 after it have
		/// no "- " prefix, so they read as independent questions.
		/// </summary>
		public const string T1_2_5_qh2 = "Om villkor 4-7 inte är uppfyllda samtidigt:¤§EU2023:1.2.5.qh2";
		public const string T1_2_5_8 = "8. Aktiverar väljaren av styr- eller funktionssätt istället andra skyddsåtgärder för att garantera säkert arbetsområde?¤§EU2023:1.2.5.8";
		public const string T1_2_5_9 = "9. Kan operatören styra driften från det ställe han eller hon arbetar på?¤§EU2023:1.2.5.9";
		#endregion
		#region Fel i energiförsörjning
		/// <summary>
		/// Section 1.2.6 on power-supply failure has a description and five questions. The curly
		/// quotation marks in the description are ordinary characters and need no escaping in a C#
		/// literal.
		/// </summary>
		public const string T1_2_6_desc = "Maskinen bör ha ”nollspänningsutlösning”, elektrisk broms skall vid kraftbortfall automatiskt bromsa.¤§EU2023:1.2.6.desc";
		public const string T1_2_6_title = "Fel i energiförsörjning¤§EU2023:1.2.6.title";
		public const string T1_2_6_1 = "1. Undviks att maskinen startar oväntat efter avbrott eller variation i kraftförsörjningen?¤§EU2023:1.2.6.1";
		public const string T1_2_6_2 = "2. Undviks risker p.g.a. okontrollerade ändringar i parameterinställningar vid fel i kraftförsörjningen?¤§EU2023:1.2.6.2";
		public const string T1_2_6_3 = "3. Kan maskinen stoppas säkert vid fel i kraftförsörjningen, oavsett driftsätt?¤§EU2023:1.2.6.3";
		public const string T1_2_6_4 = "4. Undviks att rörlig del eller del som hålls av maskinen faller eller kastas ut vid fel i kraftförsörjningen?¤§EU2023:1.2.6.4";
		public const string T1_2_6_5 = "5. Kan skyddsanordningarna förbli fullständigt effektiva vid kraftbortfall?¤§EU2023:1.2.6.5";
		#endregion
		#endregion
		#region Skydd mot mekaniska risker
		/// <summary>
		/// Part 1.3 on mechanical hazards holds sections 1.3.1 to 1.3.9. Most of them have a
		/// description, a title and one to ten questions.
		/// </summary>
		public const string T1_3_title = "Skydd mot mekaniska risker¤§EU2023:1.3.title";
		#region Risk för förlust av stabilitet
		/// <summary>
		/// Section 1.3.1 on stability has two questions. Item 2 joins anchoring devices and their
		/// description in the instructions into one entry.
		/// </summary>
		public const string T1_3_1_desc = "Instabila maskiner skall förankras. Vältskydd, ändläge etc., monteras om tillämpligt.¤§EU2023:1.3.1.desc";
		public const string T1_3_1_title = "Risk för förlust av stabilitet¤§EU2023:1.3.1.title";
		public const string T1_3_1_1 = "1. Undviks att maskin/maskindelar faller, tippar eller kommer i oväntad rörelse (hög/låg tyngdpunkt)? Gäller även transport, montering, demontering o.s.v.¤§EU2023:1.3.1.1";
		public const string T1_3_1_2 = "2. Undviks stabilitetsrisker med hjälp av förankringsanordningar och är de beskrivna i  bruksanvisningen?¤§EU2023:1.3.1.2";
		#endregion
		#region Risk för brott under drift
		public const string T1_3_2_desc = "Samtliga delar som utsätts för slitage/frätning skall vara anpassad för dess funktion, t.ex. bromsband, glidlager, remmar, vajrar samt spakar och rattar, axlar och delar som utsätts för vibrationer, samt delar som utsätts för frätande vätskor.Tänk på  PED (direktivet för tryckbärande anordningar).¤§EU2023:1.3.2.desc";
		public const string T1_3_2_title = "Risk för brott under drift¤§EU2023:1.3.2.title";
		public const string T1_3_2_1 = "1. Tål maskinen de påfrestningar som kan förutses (påfrestning på maskinkonstruktionen)¤§EU2023:1.3.2.1";
		public const string T1_3_2_2 = "2. Är de ingående materialens hållbarhet tillräcklig med tanke på utmattning, korrosion, nötning etc.?¤§EU2023:1.3.2.2";
		public const string T1_3_2_3 = "3. Innehåller bruksanvisningen typ av och intervall för kontroll och underhåll samt kriterier för utbyte av slitagedelar?¤§EU2023:1.3.2.3";
		public const string T1_3_2_4 = "4. Undviks risker för sönderfall eller brott (ex. slipskivor), och undviks att brottstycken sprids?¤§EU2023:1.3.2.4";
		/// <summary>
		/// Items 5 to 8 of 1.3.2 each ask about both flexible and rigid pipes for fluids and gases,
		/// covering strength, fastening, external impact and whiplash or high-pressure jets in
		/// turn.
		/// </summary>
		public const string T1_3_2_5 = "5. Tål såväl böjliga som styva rör som leder vätskor och gaser yttre och inre påfrestningar?¤§EU2023:1.3.2.5";
		public const string T1_3_2_6 = "6. Är såväl böjliga som styva rör fästade på ett korrekt sätt?¤§EU2023:1.3.2.6";
		public const string T1_3_2_7 = "7. Är såväl böjliga som styva rör skyddade mot yttre påfrestning och påkörning?¤§EU2023:1.3.2.7";
		public const string T1_3_2_8 = "8. Är såväl böjliga som styva rör placerade och skyddade så att inte pisksnärtseffekt och högtrycksstråle kan medföra personskada?¤§EU2023:1.3.2.8";
		/// <summary>
		/// Items 9 and 10 both begin with the same condition, automatic feeding of material to the
		/// tool. Each repeats it in full because every question constant is read on its own.
		/// </summary>
		public const string T1_3_2_9 = "9. Om material automatiskt matas fram till verktyget, har verktyget då uppnått normala driftsförhållanden när det når arbetsstycket?¤§EU2023:1.3.2.9";
		public const string T1_3_2_10 = "10. Om material automatiskt matas fram till verktyget, är då matnings- och verktygets rörelser samordnade?¤§EU2023:1.3.2.10";
		#endregion
		#region Risker orsakade av fallande eller utkastade föremål
		/// <summary>
		/// Sections 1.3.3 to 1.3.6 each have a description, a title and exactly one question, so
		/// each has a single item key ending in ".1".
		/// </summary>
		public const string T1_3_3_desc = "Skydd mot fallande/utkastade föremål, t.ex. arbetsstycken, verktyg, spån, brottstycken, avfall mm.¤§EU2023:1.3.3.desc";
		public const string T1_3_3_title = "Risker orsakade av fallande eller utkastade föremål¤§EU2023:1.3.3.title";
		public const string T1_3_3_1 = "1. Undviks risker p.g.a. att föremål faller eller kastas ut?¤§EU2023:1.3.3.1";
		#endregion
		#region Risker i samband med ytor, kanter eller vinklar
		public const string T1_3_4_desc = "Maskinens yttre och inre beröringsbara delar skall vara så utformade att de inte orsakar personskador på grund av vassa kanter och utstående hörn.¤§EU2023:1.3.4.desc";
		public const string T1_3_4_title = "Risker i samband med ytor, kanter eller vinklar¤§EU2023:1.3.4.title";
		public const string T1_3_4_1 = "1. Undviks risker från vassa kanter, skarpa vinklar, ojämna ytor?¤§EU2023:1.3.4.1";
		#endregion
		#region Risker med en kombinerad maskin
		public const string T1_3_5_desc = "Maskiner skall kunna köras oberoende av varandra, t.ex. när operatören flyttar en detalj manuellt mellan en stansmaskin och en borrmaskin skall dessa kunna startas och stoppas var för sig.¤§EU2023:1.3.5.desc";
		public const string T1_3_5_title = "Risker med en kombinerad maskin¤§EU2023:1.3.5.title";
		public const string T1_3_5_1 = "1. Undviks risker från maskiner som utför flera operationer där arbetsstycket flyttas manuellt mellan de olika operationerna? (genom att de olika delarna kan startas/stoppas var för sig)¤§EU2023:1.3.5.1";
		#endregion
		#region Risker i samband med varianter i funktionssätt
		public const string T1_3_6_desc = "Ändring av rotationshastighet eller energitillförsel skall kunna ske utan risk.¤§EU2023:1.3.6.desc";
		public const string T1_3_6_title = "Risker i samband med varianter i funktionssätt¤§EU2023:1.3.6.title";
		public const string T1_3_6_1 = "1. Kan maskinens olika användningsförhållande väljas och ställas in på ett säkert sätt?¤§EU2023:1.3.6.1";
		#endregion
		#region Risker i samband med rörliga delar
		/// <summary>
		/// Section 1.3.7 on moving parts has a description and four questions. Item 4 extends the
		/// topic to interaction between people and machines in a shared space.
		/// </summary>
		public const string T1_3_7_desc = "Rörliga delar som kan blockeras av främmande föremål eller arbetsstycke skall vara så konstruerade att blockeringen kan hävas utan risk för personskada.¤§EU2023:1.3.7.desc";
		public const string T1_3_7_title = "Risker i samband med rörliga delar¤§EU2023:1.3.7.title";
		public const string T1_3_7_1 = "1. Är maskinens rörliga delar sådana att risker vid kontakt elimineras, alternativt är delarna försedda med skydd?¤§EU2023:1.3.7.1";
		public const string T1_3_7_2 = "2. Om det finns risk för att de rörliga delarna blockeras, finns det då särskild skyddsanordning och utrustning för att häva blockeringen?¤§EU2023:1.3.7.2";
		public const string T1_3_7_3 = "3. Anges de särskilda skyddsanordningarna och hur dessa ska användas både på maskinen och i tillhörande bruksanvisning?¤§EU2023:1.3.7.3";
		public const string T1_3_7_4 = "4. Förebyggs risker (inkl. psykisk stress) orsakad av interaktion mellan människa och maskin?  (beakta sammarbete mellan dessa (t.ex. cobot) och delat utrymme)¤§EU2023:1.3.7.4";
		#endregion
		#region Val av skyddsåtgärd mot risker som orsakas av rörliga delar
		public const string T1_3_8_desc = "I första hand bör fasta skydd väljas. Är skydden öppningsbara skall konstruktionen vara sådan att när skydden öppnas stannar de rörliga delarna. Skydden skall förhindra och omöjliggöra att operatören eller exponerad person kommer i kontakt med maskinens farligt rörliga delar.¤§EU2023:1.3.8.desc";
		public const string T1_3_8_title = "Val av skyddsåtgärd mot risker som orsakas av rörliga delar¤§EU2023:1.3.8.title";
		public const string T1_3_8_1 = "1. Är skydden valda med utgångspunkt från riskens karaktär (t.ex. tillräcklig hållbarhet)?¤§EU2023:1.3.8.1";
		#region Rörliga transmissionsdelar
		public const string T1_3_8_1_desc = "Skydd avsedda för transmissionsdelar.¤§EU2023:1.3.8.1.desc";
		public const string T1_3_8_1_title = "Rörliga transmissionsdelar¤§EU2023:1.3.8.1.title";
		public const string T1_3_8_1_1 = "1. Är transmissionsdelar skyddade med fasta skydd där tillträde sällan behövs? Se 1.4.2.1¤§EU2023:1.3.8.1.1";
		public const string T1_3_8_1_2 = "2. Är transmissionsdelar skyddade med öppningsbara skydd där tillträde ofta behövs? Se 1.4.2.2¤§EU2023:1.3.8.1.2";
		#endregion
		#region Rörliga delar som ingår i själva användningen
		public const string T1_3_8_2_desc = "Skydd avsedda för andra rörliga delar än transmission.¤§EU2023:1.3.8.2.desc";
		public const string T1_3_8_2_title = "Rörliga delar som ingår i själva användningen¤§EU2023:1.3.8.2.title";
		public const string T1_3_8_2_1 = "1. Är rörliga delar skyddade med fasta skydd? Se 1.4.2.1¤§EU2023:1.3.8.2.1";
		public const string T1_3_8_2_2 = "2. Är rörliga delar skyddade med förreglande öppningsbara skydd? Se 1.4.2.2¤§EU2023:1.3.8.2.2";
		public const string T1_3_8_2_3 = "3. Är rörliga delar skyddade med annan skyddsanordning och integrerade i styrsystemet? Se 1.4.3¤§EU2023:1.3.8.2.3";
		public const string T1_3_8_2_4 = "4. Är rörliga delar skyddade med kombinationer av ovanstående?¤§EU2023:1.3.8.2.4";
		public const string T1_3_8_2_5 = "5. Har hänsyn tagits till de rörliga delar som inte går att göras oåtkomliga under drift pga. att dom kräver operatörens ingrepp?¤§EU2023:1.3.8.2.5";
		public const string T1_3_8_2_6 = "6. Är rörliga delar som ingår i själva användningen skyddade mot tillträde (antingen genom fasta, öppningsbara eller inställbara skydd)?¤§EU2023:1.3.8.2.6";
		#endregion
		#endregion
		#region Risk för okontrollerade rörelser
		/// <summary>
		/// Section 1.3.9 has a description, a title and one question on unexpected movement of a
		/// stopped machine.
		/// </summary>
		public const string T1_3_9_desc = "T.ex. stoppad maskin kan starta genom oavsiktlig sensorpåverkan.¤§EU2023:1.3.9.desc";
		public const string T1_3_9_title = "Risk för okontrollerade rörelser¤§EU2023:1.3.9.title";
		public const string T1_3_9_1 = "1. Förhindras okontrollerad farlig rörelse i stoppad maskin av annat skäl än påverkan på manöverdon?¤§EU2023:1.3.9.1";
		#endregion
		#region Krav på egenskaper hos skydd och skyddsanordningar
		/// <summary>
		/// Part 1.4 on guards and protective devices holds 1.4.1, 1.4.2 (with three subsections)
		/// and 1.4.3.
		/// </summary>
		public const string T1_4_title = "Krav på egenskaper hos skydd och skyddsanordningar¤§EU2023:1.4.title";
		#region Allmänna krav
		public const string T1_4_1_desc = "Skydd ska inte lätt kunna kringgås t.ex. för lågt staket eller för stor öppning in till robotcell.¤§EU2023:1.4.1.desc";
		public const string T1_4_1_title = "Allmänna krav¤§EU2023:1.4.1.title";
		/// <summary>
		/// This lead-in covers all nine questions of 1.4.1, which begin with "- " and continue its
		/// sentence. No undashed question follows it in the section.
		/// </summary>
		public const string T1_4_1_qh1 = "Är skydd och skyddsanordningar konstruerade så att:¤§EU2023:1.4.1.qh1";
		public const string T1_4_1_1 = "1. - de är av robust konstruktion?¤§EU2023:1.4.1.1";
		public const string T1_4_1_2 = "2. - de sitter stadigt på plats?¤§EU2023:1.4.1.2";
		public const string T1_4_1_3 = "3. - de inte ger upphov till ytterligare risker?¤§EU2023:1.4.1.3";
		public const string T1_4_1_4 = "4. - de inte lätt kan kringgås eller sättas ur funktion?¤§EU2023:1.4.1.4";
		public const string T1_4_1_5 = "5. - de är placerade med tillräckligt avstånd från riskområdet?¤§EU2023:1.4.1.5";
		public const string T1_4_1_6 = "6. - produktionsprocessen kan överblickas (transparenta skydd)?¤§EU2023:1.4.1.6";
		public const string T1_4_1_7 = "7. - endast de delar kan nås som erfordras för att underhåll ska kunna ske säkert?¤§EU2023:1.4.1.7";
		public const string T1_4_1_8 = "8. - nödvändiga arbeten kan utföras utan risk vid installation, produktion och underhåll?¤§EU2023:1.4.1.8";
		/// <summary>
		/// Item 9 refers to 1.5.13 in its text. That section's constants are T1_5_13_*, and the
		/// reference is not tied to them in any way beyond the digits.
		/// </summary>
		public const string T1_4_1_9 = "9. - inget material eller föremål kastas ut eller faller (även maskinalstrade utsläpp, se även 1.5.13)?¤§EU2023:1.4.1.9";
		#endregion
		#region Speciella krav för skydd
		/// <summary>
		/// Section 1.4.2 has a title only. Its three subsections, fixed guards, interlocking
		/// movable guards and adjustable guards, hold the questions.
		/// </summary>
		public const string T1_4_2_title = "Speciella krav för skydd¤§EU2023:1.4.2.title";
		#region Fasta skydd
		public const string T1_4_2_1_desc = "Krav på att fasta skydd endast får kunna öppnas med verktyg. Skruvmejsel är ett verktyg och får användas.¤§EU2023:1.4.2.1.desc";
		public const string T1_4_2_1_title = "Fasta skydd¤§EU2023:1.4.2.1.title";
		public const string T1_4_2_1_1 = "1. Kan fasta skydd endast öppnas eller avlägsnas med hjälp av verktyg?¤§EU2023:1.4.2.1.1";
		public const string T1_4_2_1_2 = "2. Förblir fästanordningarna kvar på skydden eller maskinen då skydden avlägsnas?¤§EU2023:1.4.2.1.2";
		public const string T1_4_2_1_3 = "3. Undviks om möjligt att skydd förblir på plats utan att vara fästade?¤§EU2023:1.4.2.1.3";
		#endregion
		#region Förreglande öppningsbara skydd
		public const string T1_4_2_2_desc = "Det är viktigt att beakta val av låsanordning för ett öppningsbart skydd om det riskerar stängas oavsiktligt eller av sig självt. Kontrollera om det finns anledning att konstruera med en låst förregling och i så fall hur länge ska den hållas låst och ska tillträdesbegäran konstrueras. Om låst förregling konstrueras, beakta kravet på att den ev. ska låsa upp vid kraftbortfall.¤§EU2023:1.4.2.2.desc";
		public const string T1_4_2_2_title = "Förreglande öppningsbara skydd¤§EU2023:1.4.2.2.title";
		public const string T1_4_2_2_1 = "1. Förblir de öppningsbara skydden fästade på maskinen när de är öppna?¤§EU2023:1.4.2.2.1";
		public const string T1_4_2_2_2 = "2. Kan skydden endast ställas in genom avsiktlig påverkan?¤§EU2023:1.4.2.2.2";
		public const string T1_4_2_2_3 = "3. Är skyddet försett med en förreglingsanordning?¤§EU2023:1.4.2.2.3";
		public const string T1_4_2_2_4 = "4. Förhindras att rörliga delar kan starta när skyddet inte är stängt?¤§EU2023:1.4.2.2.4";
		public const string T1_4_2_2_5 = "5. Ges stoppkommando när skyddet inte är stängt?¤§EU2023:1.4.2.2.5";
		public const string T1_4_2_2_6 = "6. Är förreglande öppningsbara skydd försedda med låsanordning?¤§EU2023:1.4.2.2.6";
		public const string T1_4_2_2_7 = "7. Förhindras start och åtkomst till riskfyllda funktioner genom låsanordningen?¤§EU2023:1.4.2.2.7";
		/// <summary>
		/// Item 8 has a counterpart in 1.4.3 item 3 (a missing or faulty component stops or
		/// prevents start). The wordings are kept separately, so they can drift apart if only one
		/// is edited.
		/// </summary>
		public const string T1_4_2_2_8 = "8. Stoppas eller förhindras start av rörliga delar vid avsaknad av eller fel på komponent i skyddsanordningar t.ex. gaffel till grindbrytare eller kabelbrott?¤§EU2023:1.4.2.2.8";
		#endregion
		#region Inställbara skydd som begränsar åtkomlighet
		public const string T1_4_2_3_desc = "Inställbara skydd skall enkelt kunna ställas in utan verktyg.¤§EU2023:1.4.2.3.desc";
		public const string T1_4_2_3_title = "Inställbara skydd som begränsar åtkomlighet¤§EU2023:1.4.2.3.title";
		public const string T1_4_2_3_1 = "1. Är de inställbara skydden anpassade för arbetsmomenten (manuell eller automatisk inställning)?¤§EU2023:1.4.2.3.1";
		public const string T1_4_2_3_2 = "2. Kan de inställbara skydden ställas in och justeras utan verktyg? (eftersträva enkel justering)?¤§EU2023:1.4.2.3.2";
		#endregion
		#endregion
		#region Speciella krav för skyddsanordningar
		/// <summary>
		/// The description of 1.4.3 names sections 1.4.2 and 1.4.3 by number to contrast physical
		/// guards with protective devices. Both numbers match keys in this class.
		/// </summary>
		public const string T1_4_3_desc = "Kraven i avsnitt 1.4.2 avser olika typer av skydd medan avsnitt 1.4.3 behandlar kraven på en skyddsanordning dvs. skyddsanordningar som inte utgör ett fysiskt hinder.¤§EU2023:1.4.3.desc";
		public const string T1_4_3_title = "Speciella krav för skyddsanordningar¤§EU2023:1.4.3.title";
		/// <summary>
		/// This lead-in introduces the four dashed questions of 1.4.3, which are all the items the
		/// section has.
		/// </summary>
		public const string T1_4_3_qh1 = "Är skyddsanordningar konstruerade och integrerade i systemet så att:¤§EU2023:1.4.3.qh1";
		public const string T1_4_3_1 = "1. - rörliga delar inte kan starta när de kan nås av operatören?¤§EU2023:1.4.3.1";
		public const string T1_4_3_2 = "2. - utsatta personer inte kan nå rörliga delar när dessa har startat?¤§EU2023:1.4.3.2";
		public const string T1_4_3_3 = "3. - avsaknad av, eller fel på komponent stoppar eller förhindrar start av rörliga delar, t.ex. kabelbrott till ljusridå, scanner etc.?¤§EU2023:1.4.3.3";
		public const string T1_4_3_4 = "4. - de endast kan ställas in genom avsiktlig påverkan?¤§EU2023:1.4.3.4";
		#endregion
		#endregion
		#region Risker på grund av andra orsaker
		/// <summary>
		/// Part 1.5 on other hazards holds sixteen sections, 1.5.1 to 1.5.16, each with a
		/// description and a title and one to three questions.
		/// </summary>
		public const string T1_5_title = "Risker på grund av andra orsaker¤§EU2023:1.5.title";
		#region Elektrisk matning
		/// <summary>
		/// Section 1.5.1 on electrical supply has a description and two questions. Any directive or
		/// standard named in the text is only text; no constant or key refers to it.
		/// </summary>
		public const string T1_5_1_desc = "Ta hänsyn till ackumulerad energi som kvarstår (t.ex. kondensatorer, filter) samt direkt kontakt med el. Se lågspänningsdirektivet 2014/35/EU och EN 60204-1.¤§EU2023:1.5.1.desc";
		public const string T1_5_1_title = "Elektrisk matning¤§EU2023:1.5.1.title";
		public const string T1_5_1_1 = "1. Är alla risker av elektrisk natur förebyggda?¤§EU2023:1.5.1.1";
		public const string T1_5_1_2 = "2. Följs lågspänningsdirektivet?¤§EU2023:1.5.1.2";
		#endregion
		#region Statisk elektricitet
		/// <summary>
		/// Section 1.5.2 on static electricity has two questions. Item 2 asks only whether a
		/// discharge system exists.
		/// </summary>
		public const string T1_5_2_desc = "Maskinen får inte förorsaka elektrostatiska urladdningar som direkt eller indirekt kan påverka operatören eller utgör en explosionsrisk.¤§EU2023:1.5.2.desc";
		public const string T1_5_2_title = "Statisk elektricitet¤§EU2023:1.5.2.title";
		public const string T1_5_2_1 = "1. Förhindras eller begränsas risken för elektrostatiska urladdningar?¤§EU2023:1.5.2.1";
		public const string T1_5_2_2 = "2. Finns urladdningssystem?¤§EU2023:1.5.2.2";
		#endregion
		#region Energiförsörjning med annat än elektricitet
		/// <summary>
		/// Section 1.5.3 covers energy supply other than electricity with a single question. Its
		/// examples of pneumatics, hydraulics and thermal energy sit in parentheses in the text.
		/// </summary>
		public const string T1_5_3_desc = "Maskiner och styrsystem som arbetar med hydraulik eller pneumatik har som regel höga arbetstryck, vilket kräver hög säkerhet för ledningsdragning och kopplingar. Tänk på  PED (direktivet för tryckbärande anordningar).¤§EU2023:1.5.3.desc";
		public const string T1_5_3_title = "Energiförsörjning med annat än elektricitet¤§EU2023:1.5.3.title";
		public const string T1_5_3_1 = "1. Undviks risker med maskiner som har annan kraft än elektricitet (t.ex. pneumatik, hydraulik, termisk energi)?¤§EU2023:1.5.3.1";
		#endregion
		#region Monteringsfel
		/// <summary>
		/// Section 1.5.4 on assembly errors has one question, whose text lists several kinds of
		/// connection after "Till exempel av:".
		/// </summary>
		public const string T1_5_4_desc = "Instruktioner och/eller varningar skall klart framgå av instruktions- eller verkstadshandbok förutom på delarna själva. Märkning av elektriska, pneumatiska och hydrauliska anslutningar. Han- och honkopplingar, färgmärkning, rotationsriktning på motorer.¤§EU2023:1.5.4.desc";
		public const string T1_5_4_title = "Monteringsfel¤§EU2023:1.5.4.title";
		public const string T1_5_4_1 = "1. Undviks risk för fel vid montering/återmontering? Till exempel av: Maskindelar, skydd, anslutningar av el, pneumatik, hydraulik, övriga gränssnitt.¤§EU2023:1.5.4.1";
		#endregion
		#region Extrema temperaturer
		/// <summary>
		/// Section 1.5.5 on extreme temperatures has two questions: contact with hot or cold parts,
		/// and ejection of hot or cold material.
		/// </summary>
		public const string T1_5_5_desc = "Isolera delar eller material som har extrema temperaturer, varma eller kalla.¤§EU2023:1.5.5.desc";
		public const string T1_5_5_title = "Extrema temperaturer¤§EU2023:1.5.5.title";
		public const string T1_5_5_1 = "1. Undviks risker orsakade av maskindelar/produkt/material med hög eller låg temperatur?¤§EU2023:1.5.5.1";
		public const string T1_5_5_2 = "2. Undviks att material med hög eller låg temperatur kastas ut från maskinen?¤§EU2023:1.5.5.2";
		#endregion
		#region Brand
		/// <summary>
		/// Sections 1.5.6 and 1.5.7 cover fire and explosion. Item 2 of 1.5.7 asks about explosive
		/// atmospheres, a topic that 1.7.3 item 5 takes up again for marking.
		/// </summary>
		public const string T1_5_6_desc = "Brandfarligt material skall avledas från brandfarliga platser. Beakta särskilt om material kan självantända.¤§EU2023:1.5.6.desc";
		public const string T1_5_6_title = "Brand¤§EU2023:1.5.6.title";
		public const string T1_5_6_1 = "1. Undviks att brand eller överhettning kan uppkomma i maskinen?¤§EU2023:1.5.6.1";
		#endregion
		#region Explosioner
		public const string T1_5_7_desc = "Batterifel, gaser, vätskor under tryck, utkastade delar etc. Beakta speciellt ATEX-direktivet.¤§EU2023:1.5.7.desc";
		public const string T1_5_7_title = "Explosioner¤§EU2023:1.5.7.title";
		public const string T1_5_7_1 = "1. Undviks explosionsrisk i maskinen?¤§EU2023:1.5.7.1";
		public const string T1_5_7_2 = "2. Om maskinen befinner sig i en potentiellt explosiv atmosfär, uppfyller den då kraven från ATEX-direktivet?¤§EU2023:1.5.7.2";
		#endregion
		#region Buller
		public const string T1_5_8_desc = "Åtgärda bullret vid dess källa. Om bullernivån understiger nivån som anges i punkt 1.7.4 skall detta anges i anvisningen.Bulleremissionsnivån kan bedömas med hänvisning till jämförbara emissionsdata för liknande maskiner.¤§EU2023:1.5.8.desc";
		public const string T1_5_8_title = "Buller¤§EU2023:1.5.8.title";
		public const string T1_5_8_1 = "1. Undviks risk för skadligt eller irriterande buller genom att minimera detta till lägsta nivå?¤§EU2023:1.5.8.1";
		#endregion
		#region Vibrationer
		public const string T1_5_9_desc = "Uppnådda tekniska och praktiskt genomförbara lösningar för att bekämpa vibrationer skall tillvaratas vid konstruktion och tillverkning av maskiner.Vibrationsnivån kan bedömas med hänvisning till jämförbara data för liknande maskiner.T.ex. Handhållna maskiner.¤§EU2023:1.5.9.desc";
		public const string T1_5_9_title = "Vibrationer¤§EU2023:1.5.9.title";
		public const string T1_5_9_1 = "1. Undviks risk för vibrationer genom att de reduceras till lägsta möjliga nivå?¤§EU2023:1.5.9.1";
		#endregion
		#region Strålning
		/// <summary>
		/// The description starts with "Emission:", and that of 1.5.11 starts with "Immunitet:".
		/// The pair divides outgoing radiation from external disturbance across two sections with
		/// separate keys.
		/// </summary>
		public const string T1_5_10_desc = "Emission:Område där röntgenkontroll av komponenter utföres, t.ex. av sprickbildning skall vara avspärrade för obehörig personal. Kan t.ex. även vara kontroll av svetsfogar och användning av högfrekvent ljud samt EMC. Beakta känslig utrustning såsom pacemaker etc.¤§EU2023:1.5.10.desc";
		public const string T1_5_10_title = "Strålning¤§EU2023:1.5.10.title";
		public const string T1_5_10_1 = "1. Undviks att maskinen avger farlig strålning (lågfrekvent, radiofrekvent och mikrovågor, infrarött ljus, ultraviolett ljus, röntgen- och gammastrålning)¤§EU2023:1.5.10.1";
		#endregion
		#region Yttre strålning
		public const string T1_5_11_desc = "Immunitet:Elektromagnetiska störningar som kan påverka maskinens styrsystem skall elimineras och lösningen verifieras. Redogör för hur EMC-direktivet har behandlats.¤§EU2023:1.5.11.desc";
		public const string T1_5_11_title = "Yttre strålning¤§EU2023:1.5.11.title";
		public const string T1_5_11_1 = "1. Undviks att yttre störning kan störa driften på maskinen genom att den minskats till en godtagbar nivå enligt EMC-direktivet?¤§EU2023:1.5.11.1";
		#endregion
		#region Laserstrålning
		/// <summary>
		/// Section 1.5.12 on laser radiation has a description and two questions. The laser classes
		/// in the description are text only.
		/// </summary>
		public const string T1_5_12_desc = "När laserutrustning infogas i en maskin skall all direkt och indirekt strålning elimineras, ex. laser-, skär-, röntgen- och svetsstrålning. Kontrollera laserklass 1-4.¤§EU2023:1.5.12.desc";
		public const string T1_5_12_title = "Laserstrålning¤§EU2023:1.5.12.title";
		public const string T1_5_12_1 = "1. Är laserutrustning konstruerad eller skyddad så att strålning (direkt, reflekterad, sekundär eller liknande) inte skadar hälsan?¤§EU2023:1.5.12.1";
		public const string T1_5_12_2 = "2. Kan optisk utrustning för observation anslutas eller inställning av laserutrustning ske utan risk?¤§EU2023:1.5.12.2";
		#endregion
		#region Utsläpp av riskfyllda material och ämnen
		/// <summary>
		/// Section 1.5.13 has a long description and three questions, which are linked by their
		/// wording.
		/// </summary>
		public const string T1_5_13_desc = "Risker för inandning, inmundigande, kontakt med hud, ögon och slemhinnor samt inträngning genom huden av riskfyllda material och ämnen som maskinen framställer ska undvikas.Utrustningen skall förses med väl anpassade och dimensionerade utsugningsanordningar. T.ex. utsug till svetsutrustningar, sliputrustningar, komprimeringsmaskiner, förbränningsmotorer.¤§EU2023:1.5.13.desc";
		public const string T1_5_13_title = "Utsläpp av riskfyllda material och ämnen¤§EU2023:1.5.13.title";
		public const string T1_5_13_1 = "1. Undviks risker för utsläpp av damm, gaser, ånga, vätskor eller andra avfallsmaterial som maskinen framställer?¤§EU2023:1.5.13.1";
		/// <summary>
		/// "Om NEJ på fråga 1" (if NO to question 1) makes item 2 apply only when item 1 is
		/// answered no. As elsewhere, the dependency lives only in the text and names item 1 by
		/// number.
		/// </summary>
		public const string T1_5_13_2 = "2. Om NEJ på fråga 1: Samlas, avlägsnas eller på annat sätt behandlas det riskfyllda materialet om riskkällan ej kan helt elimineras?¤§EU2023:1.5.13.2";
		public const string T1_5_13_3 = "3. Är samling/filtrering/bortforsling placerad för maximal effekt (då processen ej är sluten vid normal drift)?¤§EU2023:1.5.13.3";
		#endregion
		#region Risk för att bli instängd i en maskin
		public const string T1_5_14_desc = "Om risk finns att bli instängd skall det varnas för att jobba ensam. Självlåsande dörrar skall undvikas om de inte kan öppnas enkelt och säkert.¤§EU2023:1.5.14.desc";
		public const string T1_5_14_title = "Risk för att bli instängd i en maskin¤§EU2023:1.5.14.title";
		/// <summary>
		/// Section 1.5.14 repeats the same pattern with two questions: item 2 asks about calling
		/// for help only for a no on item 1.
		/// </summary>
		public const string T1_5_14_1 = "1. Undviks risker för att person kan bli instängd/innesluten i maskinen?¤§EU2023:1.5.14.1";
		public const string T1_5_14_2 = "2. Om NEJ på fråga 1: Finns möjlighet att på ett säkert sätt tillkalla hjälp?¤§EU2023:1.5.14.2";
		#endregion
		#region Risk för att halka, snubbla eller falla
		public const string T1_5_15_desc = "Där så är lämpligt ska handtag eller ledstänger förhindra att personer faller på eller från det ställe där han/hon arbetar.Transportörer, bearbetningsmaskiner och alla typer av högtryckssystem som kan läcka vätska, t.ex. hydraulik eller annat som kan ge upphov till halkrisk. Ta hänsyn till miljöförhållanden, fukt, risk för isbildning etc.¤§EU2023:1.5.15.desc";
		public const string T1_5_15_title = "Risk för att halka, snubbla eller falla¤§EU2023:1.5.15.title";
		/// <summary>
		/// Section 1.5.15 also has item 2 depending on a no to item 1: fixed handrails or handles
		/// are asked for only when slip, trip or fall risks remain.
		/// </summary>
		public const string T1_5_15_1 = "1. Undviks risker för att halka, snubbla eller falla vid maskinen?¤§EU2023:1.5.15.1";
		public const string T1_5_15_2 = "2. Om NEJ på fråga 1: Finns fasta ledstänger eller handtag?¤§EU2023:1.5.15.2";
		#endregion
		#region Blixtnedslag
		/// <summary>
		/// Section 1.5.16 on lightning has one question, and the description and the question state
		/// the same measure, leading the charge to earth.
		/// </summary>
		public const string T1_5_16_desc = "Om en maskin är i behov av skydd mot blixtnedslag ska den elektriska laddningen ledas till jord.¤§EU2023:1.5.16.desc";
		public const string T1_5_16_title = "Blixtnedslag¤§EU2023:1.5.16.title";
		public const string T1_5_16_1 = "1. Undviks risk från blixtnedslag, genom att leda den elektriska laddningen till jord?¤§EU2023:1.5.16.1";
		#endregion
		#endregion
		#region Underhåll
		/// <summary>
		/// Part 1.6 on maintenance holds sections 1.6.1 to 1.6.5, each with a description and a
		/// title.
		/// </summary>
		public const string T1_6_title = "Underhåll¤§EU2023:1.6.title";
		#region Underhåll av maskiner
		public const string T1_6_1_desc = "Utbyte av slitagedelar, justeringar och serviceåtgärder skall kunna ske på ett säkert sätt som fastställs av maskintillverkaren. Varna för risker i samband med dessa åtgärder.¤§EU2023:1.6.1.desc";
		public const string T1_6_1_title = "Underhåll av maskiner¤§EU2023:1.6.1.title";
		public const string T1_6_1_1 = "1. Är inställnings-, smörjnings- och underhållsställen placerade utanför riskområdet?¤§EU2023:1.6.1.1";
		public const string T1_6_1_2 = "2. Finns möjlighet att ställa in och underhålla utrustningen när denna står still?¤§EU2023:1.6.1.2";
		/// <summary>
		/// Item 3 depends on items 1 and 2 ("if at least one of the above does not hold") and
		/// refers by number to section 1.2.5, whose constants are T1_2_5_*. Both links are textual
		/// only.
		/// </summary>
		public const string T1_6_1_3 = "3. Om minst ett av ovanstånde inte stämmer, vidtas åtgärder enl. 1.2.5 för att säkerställa säkra arbetsmoment?¤§EU2023:1.6.1.3";
		public const string T1_6_1_4 = "4. Om maskinen är automatiserad (eller vid behov) finns det anslutningspunkter för diagnostisk felsökningsutrustning?¤§EU2023:1.6.1.4";
		public const string T1_6_1_5 = "5. Kan byte av maskindelar, verktyg och arbetsstycken ske lätt under säkra förhållanden?¤§EU2023:1.6.1.5";
		public const string T1_6_1_6 = "6. Finns intervaller och underhållstyper beskrivna i anvisningarna?¤§EU2023:1.6.1.6";
		#endregion
		#region Tillträde till arbetsstationer och serviceställen som används för underhåll
		/// <summary>
		/// Section 1.6.2 has two questions. Item 2 covers machines that people enter, with space
		/// for rescue equipment.
		/// </summary>
		public const string T1_6_2_desc = "Tänk på att operatörer säkert ska kunna ta sig till alla drifts och underhållsställen.¤§EU2023:1.6.2.desc";
		public const string T1_6_2_title = "Tillträde till arbetsstationer och serviceställen som används för underhåll¤§EU2023:1.6.2.title";
		public const string T1_6_2_1 = "1. Finns tillträdesvägar (trappor, stegar, bryggor o.s.v.) för tillträde vid produktion, inställning och underhåll?¤§EU2023:1.6.2.1";
		public const string T1_6_2_2 = "2. Om maskinen är konstruerad för att personer ska gå in i den för drift, justering, underhåll eller rengöring, är utrymmet då tillräckligt stort och anpassat för användning av räddningsutrustning vid en akut situation?¤§EU2023:1.6.2.2";
		#endregion
		#region Frånkoppling av energikällor
		/// <summary>
		/// Section 1.6.3 on isolating energy sources has six questions. The description adds that a
		/// plug counts as an acceptable means of isolating electricity.
		/// </summary>
		public const string T1_6_3_desc = "Alla kraftkällor skall kunna brytas och avlastas på ett säkert sätt, t.ex. El, pneumatik, hydraulik. Stickpropp anses tillräcklig som frånkoppling av el.¤§EU2023:1.6.3.desc";
		public const string T1_6_3_title = "Frånkoppling av energikällor¤§EU2023:1.6.3.title";
		public const string T1_6_3_1 = "1. Finns anordningar för frånkoppling av alla kraftkällor (t.ex. el, pneumatik, hydraulik)?¤§EU2023:1.6.3.1";
		public const string T1_6_3_2 = "2. Är dessa anordningar klart identifierbara?¤§EU2023:1.6.3.2";
		public const string T1_6_3_3 = "3. Är dessa anordningar låsbara, alternativt utförd som stickkontakt och under kontroll av operatören (när återinkoppling kan innebära fara)?¤§EU2023:1.6.3.3";
		public const string T1_6_3_4 = "4. Kan kvarstående energier avlastas efter att kraften brutits?¤§EU2023:1.6.3.4";
		public const string T1_6_3_5 = "5. Finns undantagna kretsar som upprätthåller säkerheten (t.ex. för att skydda information eller lysa upp speciella områden)?¤§EU2023:1.6.3.5";
		/// <summary>
		/// Unlike the "Om NEJ" items elsewhere, this one depends on a yes ("Om JA på fråga 5") to
		/// item 5. So the condition can go either way, and only the wording says which.
		/// </summary>
		public const string T1_6_3_6 = "6. Om JA på fråga 5: Har åtgärder vidtagits för att garantera operatörens säkerhet?¤§EU2023:1.6.3.6";
		#endregion
		#region Operatörsingripande
		/// <summary>
		/// Section 1.6.4 on operator intervention has a description and a single question.
		/// </summary>
		public const string T1_6_4_desc = "Arbetsstycke, material eller annat föremål som fastnat eller blockerar maskinen skall kunna avlägsnas utan risk, t.ex. blockerat (stoppat) arbetsstycke.¤§EU2023:1.6.4.desc";
		public const string T1_6_4_title = "Operatörsingripande¤§EU2023:1.6.4.title";
		public const string T1_6_4_1 = "1. Undviks ingrepp/moment som kan vara farliga?¤§EU2023:1.6.4.1";
		#endregion
		#region Rengöring av inre delar
		public const string T1_6_5_desc = "Ta hänsyn till allt ifrån kemikalier till smörjmedel.¤§EU2023:1.6.5.desc";
		public const string T1_6_5_title = "Rengöring av inre delar¤§EU2023:1.6.5.title";
		public const string T1_6_5_1 = "1. Undviks farliga ämnen i inre delar?¤§EU2023:1.6.5.1";
		/// <summary>
		/// Items 2 and 3 both depend on a no to item 1. Each states the condition in full, so both
		/// keep the same reference if item 1 moves.
		/// </summary>
		public const string T1_6_5_2 = "2. Om NEJ på fråga 1: Kan rengöring utföras utifrån utan att gå in i maskinen?¤§EU2023:1.6.5.2";
		public const string T1_6_5_3 = "3. Om NEJ på fråga 1: Kan blockering upphävas och rengöring utföras säkert (t.ex. genom ventilering, övervakning , eventuellt personlig skyddsutrustning etc)?¤§EU2023:1.6.5.3";
		#endregion
		#endregion
		#region Information
		public const string T1_7_title = "Information¤§EU2023:1.7.title";
		#region Information och varningar på maskinen
		public const string T1_7_1_desc = "Skyltar och info. som krävs för att förstå hur maskinen skall köras.Alla upplysningar och varningar ska vara på det språk där maskinen tas i drift.¤§EU2023:1.7.1.desc";
		public const string T1_7_1_title = "Information och varningar på maskinen¤§EU2023:1.7.1.title";
		/// <summary>
		/// T1_7_1_1 and T1_7_1_2 are questions 1 and 2 of section 1.7.1, while T1_7_1_1_desc and
		/// T1_7_1_2_desc open subsections with the same paths. Only the ".desc", ".title" or
		/// further digit in the key tells question and subsection apart.
		/// </summary>
		public const string T1_7_1_1 = "1. Finns det nödvändig information och varningar givna som lättförståeliga symboler och piktogram på maskinen?¤§EU2023:1.7.1.1";
		public const string T1_7_1_2 = "2. Är all skriftlig eller muntlig information/varning utförd på ett språk som lätt förstås av användarna och som är fastställd av det berörda EU-landet?¤§EU2023:1.7.1.2";
		#region Information och informationsanordningar
		public const string T1_7_1_1_desc = "Informationen får inte vara så omfattande att den överlastar operatören. Obs! Glöm ej att beakta kraven på användarvänlighet vid utformning av program och dess användargränssnitt.¤§EU2023:1.7.1.1.desc";
		public const string T1_7_1_1_title = "Information och informationsanordningar¤§EU2023:1.7.1.1.title";
		public const string T1_7_1_1_1 = "1. Är informationen entydig och lättbegriplig samt inte överbelastar operatören?¤§EU2023:1.7.1.1.1";
		public const string T1_7_1_1_2 = "2. Är dataskärmar (HMI) och andra interaktiva kommunikationsmedel lättförståeliga och  användarvänliga?¤§EU2023:1.7.1.1.2";
		#endregion
		#region Varningsanordningar
		public const string T1_7_1_2_desc = "Oövervakad maskin som arbetar i cykler skall före igångsättning avge varningssignal. Ljud eller ljussignal skall klart kunna identifieras av operatören så att denne kan vidta lämpliga åtgärder. Produktions- och varningssignaler skall vara lätta att särskilja.¤§EU2023:1.7.1.2.desc";
		public const string T1_7_1_2_title = "Varningsanordningar¤§EU2023:1.7.1.2.title";
		public const string T1_7_1_2_1 = "1. Om maskinen arbetar utan tillsyn och funktionsfel kan innebära personfara, finns det då en lämplig varnande ljud-eller ljussignal?¤§EU2023:1.7.1.2.1";
		public const string T1_7_1_2_2 = "2. Är maskinens varningsanordningar lättförståeliga och är det möjligt att kontrollera om de fungerar?¤§EU2023:1.7.1.2.2";
		public const string T1_7_1_2_3 = "3. Uppfylls färgmärkningskraven (t.ex. EN 60204-1)?¤§EU2023:1.7.1.2.3";
		#endregion
		#endregion
		#region Varning för kvarstående risker
		/// <summary>
		/// Section 1.7.2 on residual risks has a description and one question.
		/// </summary>
		public const string T1_7_2_desc = "Varna i bruksanvisningen för icke uppenbara risker, dessa skall ägnas särskild uppmärksamhet. I första hand skall varningsskyltar med vedertagna symboler användas.¤§EU2023:1.7.2.desc";
		public const string T1_7_2_title = "Varning för kvarstående risker¤§EU2023:1.7.2.title";
		public const string T1_7_2_1 = "1. Om risker kvarstår trots gjorda konstruktionsåtgärder, skyddsåtgärder och kompletterade skyddsåtgärderåtgärder, finns det då nödvändiga varningar om detta?¤§EU2023:1.7.2.1";
		#endregion
		#region Märkning av maskiner
		/// <summary>
		/// Section 1.7.3 on marking has six questions. The description's examples (maximum speed,
		/// diameter, weight) return as item 4.
		/// </summary>
		public const string T1_7_3_desc = "Se över maskinskylten och redovisa viktiga parametrar såsom max varvtal på roterande delar, max diameter, vikt o.s.v.Det är inte tillåtet att antedatera eller postdatera maskinen då CE-märkningen anbringas.¤§EU2023:1.7.3.desc";
		public const string T1_7_3_title = "Märkning av maskiner¤§EU2023:1.7.3.title";
		public const string T1_7_3_1 = "1. Är märkningen fullt synlig, läsbar och varaktig märkt?¤§EU2023:1.7.3.1";
		/// <summary>
		/// Items 2 and 3 list nearly the same marking details, one for a complete machine or
		/// related product and one for a partly completed machine. They are two constants, so a
		/// change to the shared details has to be made in both.
		/// </summary>
		public const string T1_7_3_2 = "2. För maskinen eller relaterad produkt: Innehåller märkningen CE-märke, maskinens beteckning, serie eller typbeteckning, tillverkningsår, tillverkarens namn och adress, samt webbplats och e-post adress om det finns?¤§EU2023:1.7.3.2";
		public const string T1_7_3_3 = "3. För delvis fullbordad maskin: Innehåller märkningen, modell, serie eller typbeteckning, tillverkningsår, tillverkarens namn och adress, samt webbplats och e-post adress om det finns?¤§EU2023:1.7.3.3";
		public const string T1_7_3_4 = "4. Har samtliga uppgifter relevanta för maskintypen presenterats på maskinskylten, ex: max hastighet på roterande delar, max diameter på verktyg som får monteras o.s.v.?¤§EU2023:1.7.3.4";
		public const string T1_7_3_5 = "5. Då maskinen är placerad i en explosionsfarlig atmosfär, finns tydlig märkning på maskinen (ATEX)?¤§EU2023:1.7.3.5";
		public const string T1_7_3_6 = "6. Finns maskindelar som måste hanteras med lyftutrustning och anges då vikten på delarna?¤§EU2023:1.7.3.6";
		#endregion
		#region Bruksanvisning
		public const string T1_7_4_desc = "Beteckningen ”Bruksanvisning i original” ska anges på de språkversioner tillverkaren är ansvarig för.¤§EU2023:1.7.4.desc";
		public const string T1_7_4_title = "Bruksanvisning¤§EU2023:1.7.4.title";
		public const string T1_7_4_1 = "1. Finns ”Bruksanvisning i original” eller ”Översättning av bruksanvisning i original” och är dessa på ett språk som lätt förstås av användarna och som är fastställd av det berörda EU-landet?¤§EU2023:1.7.4.1";
		/// <summary>
		/// Items 2, 3 and 5 each start with the condition that the instructions are supplied
		/// digitally. Each restates it, because no lead-in groups them.
		/// </summary>
		public const string T1_7_4_2 = "2. Om bruksanvisning levereras digitalt, finns då en tydlig hänvisning till hur den kan hittas?¤§EU2023:1.7.4.2";
		public const string T1_7_4_3 = "3. Om bruksanvisning levereras digitalt, kan den laddas ned för senare åtkomst, sparas och skrivas ut?¤§EU2023:1.7.4.3";
		public const string T1_7_4_4 = "4. Är underhållsinstruktioner utförda på ett språk som lätt förstås av användarna och som är fastställd av det berörda EU-landet? (Underhållsinstruktioner avsedda för tillverkaren eller dennes representant kan vara utförda på ett annat språk)¤§EU2023:1.7.4.4";
		public const string T1_7_4_5 = "5. Om bruksanvisningen levereras digitalt, finns säkerhetsinformation i pappersform, där så är nödvändig för att maskinen skall tas i bruk och användas på ett säkert sätt?¤§EU2023:1.7.4.5";
		#region Allmänna principer för utformning av bruksanvisningar
		public const string T1_7_4_1_desc = "Beakta felanvändning.¤§EU2023:1.7.4.1.desc";
		public const string T1_7_4_1_title = "Allmänna principer för utformning av bruksanvisningar¤§EU2023:1.7.4.1.title";
		public const string T1_7_4_1_1 = "1. Innehåller bruksanvisningen avsedd användning och rimlig förutsebar felanvändning?¤§EU2023:1.7.4.1.1";
		public const string T1_7_4_1_2 = "2. Är anvisningarna anpassade till tänkta operatörer?¤§EU2023:1.7.4.1.2";
		#endregion
		#region Bruksanvisningens innehåll
		/// <summary>
		/// The limits in the description (70 dB (A) and 63 Pa) are part of the text and are given
		/// as examples of values under the limits. No other constant holds them, so editing them
		/// touches only this string.
		/// </summary>
		public const string T1_7_4_2_desc = "Utforma bruksanvisningen och glöm ej bullernivån. Om denna nivå understiger gränsvärdena skall detta anges,  t.ex. understiger 70 dB (A) och 63 Pa.Punkten 1.7.4 avser kraven på en maskin enligt bilaga 5 A. För en delvis fullbordad maskin ska en  monteringsanvisning upprättas.¤§EU2023:1.7.4.2.desc";
		public const string T1_7_4_2_title = "Bruksanvisningens innehåll¤§EU2023:1.7.4.2.title";
		/// <summary>
		/// This lead-in introduces 26 dashed questions, keys 1.7.4.2.1 to 1.7.4.2.26, the most
		/// items of any section in the class.
		/// </summary>
		public const string T1_7_4_2_qh1 = "Innehåller bruksanvisningen följande:¤§EU2023:1.7.4.2.qh1";
		public const string T1_7_4_2_1 = "1. - tillverkarens företagsnamn, fullständiga address och representant (om sådan existerar)?¤§EU2023:1.7.4.2.1";
		public const string T1_7_4_2_2 = "2. - maskinens beteckning, samma som står på maskinskylten?¤§EU2023:1.7.4.2.2";
		public const string T1_7_4_2_3 = "3. - innehållet i EU-försäkran eller internetadress till digital version?¤§EU2023:1.7.4.2.3";
		public const string T1_7_4_2_4 = "4. - en allmän beskrivning av maskinen?¤§EU2023:1.7.4.2.4";
		public const string T1_7_4_2_5 = "5. - ritningar, diagram, beskrivningar och förklaringar nödvändiga för säker användning (drift, underhåll och reperation)?¤§EU2023:1.7.4.2.5";
		public const string T1_7_4_2_6 = "6. - beskrivning av arbetsstationer sannolikt bemannade av operatörer?¤§EU2023:1.7.4.2.6";
		public const string T1_7_4_2_7 = "7. - beskrivning av hur maskinen eller den relaterade produkten är tänkt att användas?¤§EU2023:1.7.4.2.7";
		public const string T1_7_4_2_8 = "8. - varningar för hur maskinen eller den relaterade produkten inte får användas, men som erfarenhet visar kan förekomma?¤§EU2023:1.7.4.2.8";
		public const string T1_7_4_2_9 = "9. - monterings-, installations- och anslutningsanvisningar och i förekommande fall uppgifter om den anläggning/chassi maskinen ska monteras på?¤§EU2023:1.7.4.2.9";
		public const string T1_7_4_2_10 = "10. - anvisning för hur buller och vibrationer kan minskas i samband med installation?¤§EU2023:1.7.4.2.10";
		public const string T1_7_4_2_11 = "11. - anvisningar för idrifttagande och användning  och om nödvändigt, instruktioner för utbildning av operatörer?¤§EU2023:1.7.4.2.11";
		public const string T1_7_4_2_12 = "12. - information om möjliga kvarstående risker trots skyddsåtgärderna?¤§EU2023:1.7.4.2.12";
		public const string T1_7_4_2_13 = "13. - grundläggande egenskaper hos verktyg som får monteras i maskinen?¤§EU2023:1.7.4.2.13";
		public const string T1_7_4_2_14 = "14. - anvisning avseende stabilitetskraven vid användning, transport, montering, demontering, idrifttagande, testning och förutsebart haveri?¤§EU2023:1.7.4.2.14";
		public const string T1_7_4_2_15 = "15. - anvisningar för att säkerställa säker transport, hantering och lagring?¤§EU2023:1.7.4.2.15";
		public const string T1_7_4_2_16 = "16. - vilken arbetsmetod som skall användas vid missöde eller haveri (inkl. blockering)?¤§EU2023:1.7.4.2.16";
		public const string T1_7_4_2_17 = "17. - beskrivning av inställningar, underhåll och förebyggande underhållsåtgärder som bör utföras samt hur dessa skall utföras säkert?¤§EU2023:1.7.4.2.17";
		public const string T1_7_4_2_18 = "18. - specifikationer om vilka reservdelar som skall användas om dessa kan påverka operatörens hälsa och säkerhet?¤§EU2023:1.7.4.2.18";
		/// <summary>
		/// Items 19 to 21 concern noise and connect in content to section 1.5.8 and the limits in
		/// this subsection's description. The link is only in the wording.
		/// </summary>
		public const string T1_7_4_2_19 = "19. - information om luftburet buller?¤§EU2023:1.7.4.2.19";
		public const string T1_7_4_2_20 = "20. - vilka mätmetoder som användes för bullermätningar och osäkerheten hos dessa värden?¤§EU2023:1.7.4.2.20";
		public const string T1_7_4_2_21 = "21. - hur utrustningen ska monteras/installeras korrekt när det gäller bullerreducerande maskiner?¤§EU2023:1.7.4.2.21";
		/// <summary>
		/// Items 22 to 26 continue the lead-in's list with rescue, radiation and emissions. Items
		/// 25 and 26 go into collection, filtering and emptying equipment.
		/// </summary>
		public const string T1_7_4_2_22 = "22. - information om nödvändiga försiktighetsåtgärder, anordningar och hjälpmedel vid räddning av person?¤§EU2023:1.7.4.2.22";
		public const string T1_7_4_2_23 = "23. - upplysningar om potentiellt farlig strålning?¤§EU2023:1.7.4.2.23";
		public const string T1_7_4_2_24 = "24. - information/varning om att maskinen har farliga utsläpp?¤§EU2023:1.7.4.2.24";
		public const string T1_7_4_2_25 = "25. - egenskaper hos uppsamlings-, filtrerings- och/eller tömningsanordningen (om anordningen inte levereras med maskinen)?¤§EU2023:1.7.4.2.25";
		public const string T1_7_4_2_26 = "26. - information om antingen flödeshastighet eller koncentration för maskinens farliga utsläpp alt. uppsamlings-/filtreringsanordningarnas effektivitet?¤§EU2023:1.7.4.2.26";
		#endregion
		#endregion
		#region Säljstödsmaterial
		/// <summary>
		/// Section 1.7.5 has a title and two questions but no description. Item 2 asks sales
		/// material to match the manual on emissions.
		/// </summary>
		public const string T1_7_5_title = "Säljstödsmaterial¤§EU2023:1.7.5.title";
		public const string T1_7_5_1 = "1. Undviks att säljstödsmaterialet innehåller uppgifter som strider mot bruksanvisningen i fråga om hälso- och säkerhetsaspekter?¤§EU2023:1.7.5.1";
		public const string T1_7_5_2 = "2. Uppger säljstödsmaterial som innehåller beskrivning av prestanda, samma information gällande utsläpp som bruksanvisningen?¤§EU2023:1.7.5.2";
		#endregion
		#endregion
		#endregion
		#region Ytterligare grundläggande hälso- och säkerhetskrav för vissa kategorier av maskiner
		/// <summary>
		/// Opens part 2 on further requirements for particular categories of machine, sections 2.1
		/// to 2.4.
		/// </summary>
		public const string T2_header = "Ytterligare grundläggande hälso- och säkerhetskrav för vissa kategorier av maskiner¤§EU2023:2.header";
		#region Maskiner för livsmedel, kosmetiska och hygieniska produkter eller läkemedel
		/// <summary>
		/// Section 2.1 has a title, then subsections 2.1.1 and 2.1.2 declared straight after it
		/// without regions of their own.
		/// </summary>
		public const string T2_1_title = "Maskiner för livsmedel, kosmetiska och hygieniska produkter eller läkemedel¤§EU2023:2.1.title";
		public const string T2_1_1_desc = "Undvik skarvar och fickor som är svåra att rengöra.¤§EU2023:2.1.1.desc";
		public const string T2_1_1_title = "Allmänt¤§EU2023:2.1.1.title";
		/// <summary>
		/// Item 1 is a gate: item 2 begins "Om JA till ovanstående" (if YES to the above), and
		/// later items assume the answer was yes. The escaped \" marks become literal quote
		/// characters around a word that items 3, 8 and 10 quote back.
		/// </summary>
		public const string T2_1_1_1 = "1. Hanteras eller behandlas livsmedel (inkl. dricksvatten), kosmetiska, hygieniska produkter eller läkemedel i maskinen nedan kallade \"produkter\"?¤§EU2023:2.1.1.1";
		public const string T2_1_1_2 = "2. Om JA till ovanstående, är maskinen konstruerad för att förhindra risker för infektion, sjukdom och smitta?¤§EU2023:2.1.1.2";
		public const string T2_1_1_3 = "3. Uppfyller materialet som kommer i kontakt med ovanstående \"produkter\" andra tillämpliga direktiv eller förordningar?¤§EU2023:2.1.1.3";
		public const string T2_1_1_4 = "4. Är maskinen tillverkad så att den enkelt kan rengöras efter varje användningstillfälle?¤§EU2023:2.1.1.4";
		public const string T2_1_1_5 = "5. Är alla ytor fria från upphöjningar, fogar och sprickor där organiskt material kan fastna?¤§EU2023:2.1.1.5";
		public const string T2_1_1_6 = "6. Är maskinen konstruerad så att utstående delar, kanter och försänkningar är så få som möjligt?¤§EU2023:2.1.1.6";
		public const string T2_1_1_7 = "7. Är alla ytor lätta att rengöra och desinficeras (inkl. inre ytor)?¤§EU2023:2.1.1.7";
		public const string T2_1_1_8 = "8. Kan maskinen tömmas på vätskor från \"produkter\" och eventuell rengöringsvätskor?¤§EU2023:2.1.1.8";
		public const string T2_1_1_9 = "9. Undviks att substanser eller levande varelser (t.ex. insekter) tränger in i maskinen eller organiska material ansamlas på ställen som ej kan rengöras?¤§EU2023:2.1.1.9";
		public const string T2_1_1_10 = "10. Är maskinen konstruerad så att inga bisubstanser (smörjmedel el dyl.) kan komma i kontakt med \"produkterna\"?¤§EU2023:2.1.1.10";
		public const string T2_1_1_11 = "11. Finns möjlighet att kolla att inte bisubstanser tränger in, när så krävs?¤§EU2023:2.1.1.11";
		/// <summary>
		/// Subsection 2.1.2 on instructions has a description and one question that repeats the
		/// description's point as a yes/no item.
		/// </summary>
		public const string T2_1_2_desc = "Bruksanvisningen ska ange vilka produkter och metoder för rengöring, desinfektion och sköljning som rekommenderas även för områden till vilka åtkomst är omöjlig eller olämplig.¤§EU2023:2.1.2.desc";
		public const string T2_1_2_title = "Bruksanvisning¤§EU2023:2.1.2.title";
		public const string T2_1_2_1 = "1. Innehåller bruksanvisningen rekommenderade produkter och metoder för rengöring, desinfektion och sköljning (beakta även svåråtkomliga ytor och områden)?¤§EU2023:2.1.2.1";
		#endregion
		#region Bärbara handhållna eller handstyrda maskiner
		/// <summary>
		/// Section 2.2 on portable hand-held machines has a title and two subsections, 2.2.1 and
		/// 2.2.2. Each of them has its own instructions subsection below it.
		/// </summary>
		public const string T2_2_title = "Bärbara handhållna eller handstyrda maskiner¤§EU2023:2.2.title";
		#region Allmänt
		/// <summary>
		/// Subsection 2.2.1 has a short description and six questions on stability, start and stop
		/// controls, and emissions.
		/// </summary>
		public const string T2_2_1_desc = "T.ex. borrmaskin, vinkelslip.¤§EU2023:2.2.1.desc";
		public const string T2_2_1_title = "Allmänt¤§EU2023:2.2.1.title";
		public const string T2_2_1_1 = "1. Finns stödytor, handtag o.s.v. som säkerställer maskinens stabilitet?¤§EU2023:2.2.1.1";
		public const string T2_2_1_2 = "2. Är start och stoppdon utformade och placerade så att operatören enkelt kan manövrera utan att släppa handtagen?¤§EU2023:2.2.1.2";
		public const string T2_2_1_3 = "3. Undviks oavsiktlig start?¤§EU2023:2.2.1.3";
		public const string T2_2_1_4 = "4. Tillåts visuell kontroll av riskområdet?¤§EU2023:2.2.1.4";
		/// <summary>
		/// Item 5 leaves out certain equipment and combustion engines from its question through a
		/// parenthesised clause. The clause is part of the same constant.
		/// </summary>
		public const string T2_2_1_5 = "5. Har maskinen anordning (t.ex. avgassystem) som fångar upp eller minskar utsläpp av farliga ämnen (gäller inte appliceringsutrustningar och förbränningsmotorer)?¤§EU2023:2.2.1.5";
		public const string T2_2_1_6 = "6. Möjliggör handtagen enkelt start och stopp av maskinen?¤§EU2023:2.2.1.6";
		#region Bruksanvisning
		public const string T2_2_1_1_desc = "Bruksanvisningen ska innefatta information om vibrationer som överförsav bärbara handhållna och handstyrda maskiner.¤§EU2023:2.2.1.1.desc";
		public const string T2_2_1_1_title = "Bruksanvisning¤§EU2023:2.2.1.1.title";
		public const string T2_2_1_1_1 = "1. Finns det angivet det totala vibrationsvärdet från kontinuerliga vibrationer (m/s2) samt angiven osäkerhet och angivet driftförhållande under utförd mätning?¤§EU2023:2.2.1.1.1";
		public const string T2_2_1_1_2 = "2. Finns det angivet medelvärdet av toppamplituden för acceleration från upprepade stötvibrationer (m/s2) samt angiven osäkerhet och angivet driftförhållande under utförd mätning?¤§EU2023:2.2.1.1.2";
		#endregion
		#endregion
		#region Bärbara maskiner för fastsättning och andra slagmaskiner
		public const string T2_2_2_title = "Bärbara maskiner för fastsättning och andra slagmaskiner¤§EU2023:2.2.2.title";
		#region Allmänt
		public const string T2_2_2_1_title = "Allmänt¤§EU2023:2.2.2.1.title";
		public const string T2_2_2_1_1 = "1. Överförs kraften på ett säkert sätt?¤§EU2023:2.2.2.1.1";
		public const string T2_2_2_1_2 = "2. Finns aktiveringsanordning som förhindrar slag då maskinen ej är i rätt läge (rätt tryck mot underlag)?¤§EU2023:2.2.2.1.2";
		public const string T2_2_2_1_3 = "3. Förhindras oavsiktlig utlösning?¤§EU2023:2.2.2.1.3";
		public const string T2_2_2_1_4 = "4. Finns splitterskydd när så är nödvändigt? (Tillhandahålls av tillverkaren).¤§EU2023:2.2.2.1.4";
		public const string T2_2_2_1_5 = "5. Kan laddning och tömning utföras enkelt och säkert?¤§EU2023:2.2.2.1.5";
		#region Bruksanvisning
		public const string T2_2_2_2_desc = "Drivladdning till t.ex. Bultpistol.¤§EU2023:2.2.2.2.desc";
		public const string T2_2_2_2_title = "Bruksanvisning¤§EU2023:2.2.2.2.title";
		public const string T2_2_2_2_1 = "1. Finns tillbehör och utbytbar utrustning beskriven?¤§EU2023:2.2.2.2.1";
		public const string T2_2_2_2_2 = "2. Finns fastsättnings- eller andra påverkande anordningar beskrivna?¤§EU2023:2.2.2.2.2";
		public const string T2_2_2_2_3 = "3. Finns drivladdningar beskrivna?¤§EU2023:2.2.2.2.3";
		#endregion
		#endregion
		#endregion
		#endregion
		#region Maskiner för bearbetning av trä och material med liknanade fysiska egenskaper
		/// <summary>
		/// Section 2.3 puts its description, title and questions straight on the two-segment path,
		/// so its question keys run from "EU2023:2.3.1" to "EU2023:2.3.5" with no subsection level.
		/// </summary>
		public const string T2_3_desc = "Utkastningsskydd och bromsade motorer.¤§EU2023:2.3.desc";
		public const string T2_3_title = "Maskiner för bearbetning av trä och material med liknanade fysiska egenskaper¤§EU2023:2.3.title";
		public const string T2_3_1 = "1. Kan det bearbetande arbetsstycket placeras och styras på ett säkert sätt?¤§EU2023:2.3.1";
		public const string T2_3_2 = "2. Om arbetsstycket hålls för hand, är arbetsbänken då tillräckligt stabil under hela arbetsprocessen samt undviks att arbetsbänken hindrar arbetsstyckets rörelse?¤§EU2023:2.3.2";
		public const string T2_3_3 = "3. Förhindras utkast av arbetsstycken alt. innebär åtminstone ett utkast ingen risk för omgivande person (inkl. operatör)?¤§EU2023:2.3.3";
		/// <summary>
		/// Item 4 compares braking time with the time to reach the danger zone. The comparison is
		/// stated only in the text, with no figures attached.
		/// </summary>
		public const string T2_3_4 = "4. Finns en automatisk broms som stoppar verktyget på en tid kortare än det tar att nå riskområdet?¤§EU2023:2.3.4";
		public const string T2_3_5 = "5. Är icke helt automatiserade maskiner konstruerade så att verktyg är tillräckligt skyddade?¤§EU2023:2.3.5";
		#endregion
		#region Maskiner för applicering av växtskyddsmedel
		/// <summary>
		/// Section 2.4 on machines for applying plant protection products has sections 2.4.1 to
		/// 2.4.10. Some have nested subsections and some have neither a description nor a region.
		/// </summary>
		public const string T2_4_title = "Maskiner för applicering av växtskyddsmedel¤§EU2023:2.4.title";
		#region Definition
		/// <summary>
		/// Subsection 2.4.1 has a description and a title and no questions, like the definition
		/// titles in 3.1.1 and 4.1.1.
		/// </summary>
		public const string T2_4_1_desc = "Maskiner som är särskilt avsedda för appliceringav växtskyddsmedel.¤§EU2023:2.4.1.desc";
		public const string T2_4_1_title = "Definition¤§EU2023:2.4.1.title";
		#endregion
		#region Allmänt
		public const string T2_4_2_title = "Allmänt¤§EU2023:2.4.2.title";
		/// <summary>
		/// Subsection 2.4.2 has a title and three questions on unintended release into the
		/// environment, with no description.
		/// </summary>
		public const string T2_4_2_1 = "1. Finns en riskbedömning ifall miljön oavsiktligt utsätts för växtskyddsmedel?¤§EU2023:2.4.2.1";
		public const string T2_4_2_2 = "2. Beaktas att maskinen skall kunna manövreras, regleras och underhållas utan att miljön oavsiktligt utsätts för växtskyddsmedel?¤§EU2023:2.4.2.2";
		public const string T2_4_2_3 = "3. Förhindras risk för läckage i samtliga situationer?¤§EU2023:2.4.2.3";
		#endregion
		#region Styrfunktioner och övervakning
		public const string T2_4_3_title = "Styrfunktioner och övervakning¤§EU2023:2.4.3.title";
		/// <summary>
		/// Subsections 2.4.3 and 2.4.4 each have a title and two or three questions on control and
		/// filling, with no descriptions.
		/// </summary>
		public const string T2_4_3_1 = "1. Är det enkelt att styra och övervaka appliceringen från manöverplatserna?¤§EU2023:2.4.3.1";
		public const string T2_4_3_2 = "2. Är det enkelt att omedelbart stoppa appliceringen från manöverplatserna?¤§EU2023:2.4.3.2";
		#endregion
		#region Påfyllning och tömning
		public const string T2_4_4_title = "Påfyllning och tömning¤§EU2023:2.4.4.title";
		public const string T2_4_4_1 = "1. Är maskinen avpassad för säker fyllning?¤§EU2023:2.4.4.1";
		public const string T2_4_4_2 = "2. Säkerställs enkel och fullständig tömning?¤§EU2023:2.4.4.2";
		public const string T2_4_4_3 = "3. Förhindras spill vid arbetsmoment?¤§EU2023:2.4.4.3";
		#endregion
		#region Applicering av växtskyddsmedel
		public const string T2_4_5_title = "Applicering av växtskyddsmedel¤§EU2023:2.4.5.title";
		#region Utmatningshastighet
		public const string T2_4_5_1_title = "Utmatningshastighet¤§EU2023:2.4.5.1.title";
		public const string T2_4_5_1_1 = "1. Har maskinen funktioner som tillåter enkel, noggrann och säker reglering av utmatningshastigheten?¤§EU2023:2.4.5.1.1";
		#endregion
		#region Fördelning, avsättning och avdrift av växtskyddsmedel
		public const string T2_4_5_2_desc = "I förekommande fall ska en jämn fördelning och avsättning av bekämpningsmedel säkerställas.¤§EU2023:2.4.5.2.desc";
		public const string T2_4_5_2_title = "Fördelning, avsättning och avdrift av växtskyddsmedel¤§EU2023:2.4.5.2.title";
		public const string T2_4_5_2_1 = "1. Förhindras att växtskyddsmedel utsätts utanför målområdet?¤§EU2023:2.4.5.2.1";
		public const string T2_4_5_2_2 = "2. Säkerställs jämn fördelning av appliceringen?¤§EU2023:2.4.5.2.2";
		#endregion
		#region Provningar
		public const string T2_4_5_3_title = "Provningar¤§EU2023:2.4.5.3.title";
		public const string T2_4_5_3_1 = "1. Genomförs provningar och kontroller för att säkerställa utmatningshastighet, fördelning, avsättning och avdrift av växtskyddsmedel?¤§EU2023:2.4.5.3.1";
		#endregion
		#region Förluster under stopp
		public const string T2_4_5_4_title = "Förluster under stopp¤§EU2023:2.4.5.4.title";
		public const string T2_4_5_4_1 = "1. Förhindras förluster när appliceringsfunktionen är avstängd?¤§EU2023:2.4.5.4.1";
		#endregion
		#endregion
		#region Underhåll
		/// <summary>
		/// Subsection 2.4.6 has a title and two subsections, cleaning and servicing, each with one
		/// question.
		/// </summary>
		public const string T2_4_6_title = "Underhåll¤§EU2023:2.4.6.title";
		#region Rengöring
		public const string T2_4_6_1_title = "Rengöring¤§EU2023:2.4.6.1.title";
		public const string T2_4_6_1_1 = "1. Kan maskinen enkelt och noggrannt rengöras utan att förorena miljön?¤§EU2023:2.4.6.1.1";
		#endregion
		#region Service
		public const string T2_4_6_2_title = "Service¤§EU2023:2.4.6.2.title";
		public const string T2_4_6_2_1 = "1. Kan utbyte av maskinens slitna delar göras enkelt och utan att förorena miljön?¤§EU2023:2.4.6.2.1";
		#endregion
		#endregion
		/// <summary>
		/// Subsections 2.4.7 and 2.4.8 are declared without regions. The measuring-instrument topic
		/// of 2.4.7 item 1 returns as item 11 of the instructions list in 2.4.10.
		/// </summary>
		public const string T2_4_7_desc = "För att kontrollera funktionen.¤§EU2023:2.4.7.desc";
		public const string T2_4_7_title = "Kontroller¤§EU2023:2.4.7.title";
		public const string T2_4_7_1 = "1. Är det möjligt att enkelt ansluta nödvändigt mätinstrument för att säkerställa att maskinen fungerar korrekt?¤§EU2023:2.4.7.1";
		/// <summary>
		/// The marking of nozzles, strainers and filters asked about here matches items 3 and 4 of
		/// 2.4.10, which ask the instructions to name those parts and their replacement.
		/// </summary>
		public const string T2_4_8_title = "Märkning av munstycken, silar och filter¤§EU2023:2.4.8.title";
		public const string T2_4_8_1 = "1. Är munstycken, silar och filter märkta så att typ och storlek enkelt kan urskiljas?¤§EU2023:2.4.8.1";
		#region Angivelse av växtskyddsmedel som används
		public const string T2_4_9_title = "Angivelse av växtskyddsmedel som används¤§EU2023:2.4.9.title";
		/// <summary>
		/// Item 1 of 2.4.9 opens with "Om lämpligt" (if appropriate). It pairs in content with
		/// 2.4.10 item 7, which covers when the operator should update that information.
		/// </summary>
		public const string T2_4_9_1 = "1. Om lämpligt, har maskinen en särskild anordning där namn på växtskyddsmedlet som används kan betecknas?¤§EU2023:2.4.9.1";
		#endregion
		#region Bruksanvisning
		public const string T2_4_10_title = "Bruksanvisning¤§EU2023:2.4.10.title";
		public const string T2_4_10_qh1 = "Innehåller bruksanvisningen uppgifter om:¤§EU2023:2.4.10.qh1";
		public const string T2_4_10_1 = "1. - försiktighetsåtgärder som ska vidtas vid blandning, påfyllning, applicering, tömning, rengöring, service och transport, för att undvika förorening av miljön?¤§EU2023:2.4.10.1";
		public const string T2_4_10_2 = "2. - detaljerade krav för användning i olika miljöer?¤§EU2023:2.4.10.2";
		public const string T2_4_10_3 = "3. - typer och storlekar på munstycken, silar och filter som kan användas med maskinen?¤§EU2023:2.4.10.3";
		public const string T2_4_10_4 = "4. - kontrollintervall somt kriterier och metod för byte av slitagedelar t.ex. munstycken, silar och filter?¤§EU2023:2.4.10.4";
		public const string T2_4_10_5 = "5. - uppgifter om kalibrering, dagligt underhåll, vinterförberedelser och andra kontroller nödvändiga för korrekt körning av maskinen?¤§EU2023:2.4.10.5";
		public const string T2_4_10_6 = "6. - typer av växtskyddsmedel som kan leda till att maskinen inte fungerar korrekt?¤§EU2023:2.4.10.6";
		public const string T2_4_10_7 = "7. - när operatör ska uppdatera information om aktuellt växtskyddsmedel¤§EU2023:2.4.10.7";
		public const string T2_4_10_8 = "8. - särskilda utrustningar och tillbehör?¤§EU2023:2.4.10.8";
		public const string T2_4_10_9 = "9. - att maskinen kan omfattas av nationella krav på regelbundna kontroller som utförs av utsedda organ?¤§EU2023:2.4.10.9";
		public const string T2_4_10_10 = "10. - de funktioner och egenskaper som måste kontrolleras för att säkerställa att maskinen kan köras korrekt?¤§EU2023:2.4.10.10";
		public const string T2_4_10_11 = "11. - anvisningar om anslutning av nödvändiga mätinstrument?¤§EU2023:2.4.10.11";
		#endregion
		#endregion
		#endregion
		#region Maskiners mobilitet
		/// <summary>
		/// Opens part 3 on machine mobility, sections 3.1 to 3.6.
		/// </summary>
		public const string T3_header = "Maskiners mobilitet¤§EU2023:3.header";
		#region Allmänt
		/// <summary>
		/// Section 3.1 and its subsection 3.1.1 have titles only. No question or description
		/// constant uses either path.
		/// </summary>
		public const string T3_1_title = "Allmänt¤§EU2023:3.1.title";
		public const string T3_1_1_title = "Definitioner¤§EU2023:3.1.1.title";
		#endregion
		#region Arbetsstationer
		/// <summary>
		/// Section 3.2 on workstations has a title and four subsections, 3.2.1 to 3.2.4, none with
		/// a description.
		/// </summary>
		public const string T3_2_title = "Arbetsstationer¤§EU2023:3.2.title";
		#region Förarplats
		public const string T3_2_1_title = "Förarplats¤§EU2023:3.2.1.title";
		/// <summary>
		/// Subsection 3.2.1 has four questions. Item 2 applies only when direct visibility from
		/// item 1 falls short, and item 4 depends on space allowing a cab.
		/// </summary>
		public const string T3_2_1_1 = "1. Har föraren fullständig sikt från förarplatsen för att säkert kunna manövrera maskinen och tillhörande redskap?¤§EU2023:3.2.1.1";
		public const string T3_2_1_2 = "2. Om den direkta sikten är otillräcklig, finns det särskild anordning som hindrar risker?¤§EU2023:3.2.1.2";
		public const string T3_2_1_3 = "3. Elimineras risker från att föraren oavsiktligt kommer i kontakt med hjul eller band från förarplatsen?¤§EU2023:3.2.1.3";
		public const string T3_2_1_4 = "4. Om utrymmet tillåter och det inte medför ökad risk, är maskinen försedd med förarhytt?¤§EU2023:3.2.1.4";
		#endregion
		#region Säten
		public const string T3_2_2_title = "Säten¤§EU2023:3.2.2.title";
		/// <summary>
		/// Subsection 3.2.2 has three questions on restraint systems. Item 1 asks that the machine
		/// cannot move when they are not used.
		/// </summary>
		public const string T3_2_2_1 = "1. Om fasthållningsanordningar inte används, omöjligörs att maskinen kan röra sig?¤§EU2023:3.2.2.1";
		public const string T3_2_2_2 = "2. Kan fasthållningsanordningarna monteras enligt ergonomiska principer utan ökad risk?¤§EU2023:3.2.2.2";
		public const string T3_2_2_3 = "3. Finns ljud- och visuella varningssignaler om föraren sitter i sätet utan att använda fasthållningsanordningen?¤§EU2023:3.2.2.3";
		#endregion
		#region Platser för övriga personer
		public const string T3_2_3_title = "Platser för övriga personer¤§EU2023:3.2.3.title";
		/// <summary>
		/// Subsections 3.2.3 and 3.2.4 cover other persons carried and autonomous machines with a
		/// supervision function, with one and two questions.
		/// </summary>
		public const string T3_2_3_1 = "1. Om andra personer, både tillfälligt eller regelbundet, transporteras eller arbetar på maskinen, finns då säkra platser för dem med samma krav som för föraren?¤§EU2023:3.2.3.1";
		#endregion
		#region Övervakningsfunktion
		public const string T3_2_4_title = "Övervakningsfunktion¤§EU2023:3.2.4.title";
		public const string T3_2_4_1 = "1. Om maskinen är autonom med övervakningsfunktion, har övervakningsansvarig då en fullständig och korrekt bild av maskinens funktion och arbetsområde?¤§EU2023:3.2.4.1";
		public const string T3_2_4_2 = "2. Säkerställs att utebliven övervakningsfunktion förhindrat att maskinen körs?¤§EU2023:3.2.4.2";
		#endregion
		#endregion
		#region Styrsystem
		public const string T3_3_title = "Styrsystem¤§EU2023:3.3.title";
		public const string T3_3_1 = "1. Undviks risk för obehörig användning av manöverdon?¤§EU2023:3.3.1";
		public const string T3_3_2 = "2. Anges det vid varje manöverenhet vilken maskin i fråga som styrs av manöverdonet (gäller fjärrstyrda maskiner)?¤§EU2023:3.3.2";
		public const string T3_3_3 = "3. Påverkar manöverdon endast avsedd maskin och funktion (gäller även fjärrstyrd maskin)?¤§EU2023:3.3.3";
		/// <summary>
		/// Item 4 applies items 1 to 3 to autonomous mobile machines by the words "ovanstående
		/// krav" (the requirements above). This is another reference that rests on position.
		/// </summary>
		public const string T3_3_4 = "4. Om maskinen är autonom och mobil, efterföljs ovanstående krav av maskinen själv, även när den styrs av fjärrövervakning?¤§EU2023:3.3.4";
		#region Manöverdon
		public const string T3_3_1_title = "Manöverdon¤§EU2023:3.3.1.title";
		/// <summary>
		/// Subsection 3.3.1 on controls has six questions, from operating all functions at the
		/// driving position to a warning when reversing.
		/// </summary>
		public const string T3_3_1_1 = "1. Kan föraren manövrera alla funktioner från förarplatsen?¤§EU2023:3.3.1.1";
		public const string T3_3_1_2 = "2. Är fotpedaler konstruerade för att undvika felmanövrering (t.ex. genom placering, utformning, halkskydd)¤§EU2023:3.3.1.2";
		public const string T3_3_1_3 = "3. Återgår manöverdon till neutralt läge när operatör släpper, om manövreringen annars kan utgöra riskkällor?¤§EU2023:3.3.1.3";
		public const string T3_3_1_4 = "4. Reduceras kraften från stötar mot styrhjulen (t.ex. vid plötsliga rattrörelser)?¤§EU2023:3.3.1.4";
		public const string T3_3_1_5 = "5. Tillåts frigörande av differentiallås även då maskinen är i rörelse?¤§EU2023:3.3.1.5";
		public const string T3_3_1_6 = "6. Finns det ljud- och/eller visuell varningssignal vid backning?¤§EU2023:3.3.1.6";
		#endregion
		#region Start och förflyttning
		public const string T3_3_2_title = "Start och förflyttning¤§EU2023:3.3.2.title";
		/// <summary>
		/// Subsection 3.3.2 has four questions. Item 3 has exactly the same text, apart from its
		/// key, as 3.3.4 item 2. The two are independent constants, so editing one leaves the other
		/// as it was.
		/// </summary>
		public const string T3_3_2_1 = "1. Om maskinen är självgående och har medåkande förare, kan maskinen då endast köras när föraren befinner sig vid reglagen?¤§EU2023:3.3.2.1";
		public const string T3_3_2_2 = "2. Kan föraren på ett enkelt sätt kontrollera att maskinens utrustning är i säkert läge, alternativt att rörelse förhindras innan utrustningen är i säkert (ev. även låst) läge?¤§EU2023:3.3.2.2";
		public const string T3_3_2_3 = "3. Undviks att maskinen förflyttar sig oavsiktligt i samband med start av motor?¤§EU2023:3.3.2.3";
		public const string T3_3_2_4 = "4. Beaktas risker i hela det området som en autonom mobil maskin är avsedd att användas inom?¤§EU2023:3.3.2.4";
		#endregion
		#region Förflyttningsfunktion
		public const string T3_3_3_title = "Förflyttningsfunktion¤§EU2023:3.3.3.title";
		/// <summary>
		/// Subsection 3.3.3 on travel has six questions. Items 4 and 5 cover remote-controlled and
		/// autonomous mobile machines.
		/// </summary>
		public const string T3_3_3_1 = "1. Uppfyller den självgående maskinen (och tillhörande släpfordon) kraven om fartminskning, stopp, bromsning och uppställning i alla tillåtna arbets-, lastnings-, hastighets-, mark- och lutningsförhållande utan att motsätta gällande vägtrafikregler?¤§EU2023:3.3.3.1";
		public const string T3_3_3_2 = "2. Kan föraren genom en oberoende nödstoppsanordning sakta ned och stanna den självgående maskinen (t.ex. då huvudreglaget är sönder eller då det saknas tillräckligt energi för att aktivera huvudreglaget)?¤§EU2023:3.3.3.2";
		public const string T3_3_3_3 = "3. Finns det en helt mekanisk parkeringsanordning (broms)?¤§EU2023:3.3.3.3";
		/// <summary>
		/// Item 4 lists four stop conditions in one sentence (lost contact, a stop signal, a fault
		/// in safety-related parts, a missing control signal). They are answered together under a
		/// single key.
		/// </summary>
		public const string T3_3_3_4 = "4. Om maskinen är fjärrstyrd, stannar den automatiskt och omedelbart då föraren förlorar kontakten, när den mottar stoppsignal, vid fel i säkerhetsrelatrerade delar eller när kontrollsignalen uteblir inom angiven tid?¤§EU2023:3.3.3.4";
		public const string T3_3_3_5 = "5. Om maskinen är autonom och mobil, rör den sig i ett slutet område med perifert skyddsystem och/eller är den utrustad med anordning för att upptäcka människor, husdjur eller övriga hinder?¤§EU2023:3.3.3.5";
		public const string T3_3_3_6 = "6. Minimeras risker orsakade av maskiner (inkl. autonoma, mobila) som är kopplade till släpfordon eller dragna utrustningar?¤§EU2023:3.3.3.6";
		#endregion
		#region Förflyttning av självgående maskiner för gående förare
		public const string T3_3_4_title = "Förflyttning av självgående maskiner för gående förare¤§EU2023:3.3.4.title";
		/// <summary>
		/// Subsection 3.3.4 covers pedestrian-controlled self-propelled machines with five
		/// questions. Item 2 is the duplicate wording noted at 3.3.2.
		/// </summary>
		public const string T3_3_4_1 = "1. Förflyttas den självgående maskinen för gående förare endast då föraren påverkar manöverdonet (hålldon)?¤§EU2023:3.3.4.1";
		public const string T3_3_4_2 = "2. Undviks att maskinen förflyttar sig oavsiktligt i samband med start av motor?¤§EU2023:3.3.4.2";
		public const string T3_3_4_3 = "3. Minimeras risker som kan uppkomma om maskinen kommer i rörelse mot föraren?¤§EU2023:3.3.4.3";
		public const string T3_3_4_4 = "4. Är maskinens hastighet anpassat efter förarens gånghastighet?¤§EU2023:3.3.4.4";
		public const string T3_3_4_5 = "5. Förhindras aktivering av roterande verktyg när backfunktion är aktiv?¤§EU2023:3.3.4.5";
		#endregion
		#region Fel i styrkrets
		public const string T3_3_5_title = "Fel i styrkrets¤§EU2023:3.3.5.title";
		/// <summary>
		/// Subsection 3.3.5 has two questions on failures in power steering and in the control
		/// system.
		/// </summary>
		public const string T3_3_5_1 = "1. Hindras att fel i servostyrningens energiförsörjning leder till att maskinen inte kan styras under tiden som krävs för att stoppa den?¤§EU2023:3.3.5.1";
		public const string T3_3_5_2 = "2. Förhindras att fel i styrsystemet påverkar den automobila maskinens säkerhet?¤§EU2023:3.3.5.2";
		#endregion
		#endregion
		#region Skydd mot mekaniska risker
		/// <summary>
		/// Section 3.4 on mechanical hazards for mobile machines has seven subsections, 3.4.1 to
		/// 3.4.7, with titles and questions but no descriptions.
		/// </summary>
		public const string T3_4_title = "Skydd mot mekaniska risker¤§EU2023:3.4.title";
		#region Okontrollerade rörelser
		public const string T3_4_1_title = "Okontrollerade rörelser¤§EU2023:3.4.1.title";
		public const string T3_4_1_1 = "1. Undviks stabilitetsrisker vid okontrollerade svängningar av tyngdpunkten under förflyttning?¤§EU2023:3.4.1.1";
		#endregion
		#region Rörliga transmissionsdelar
		public const string T3_4_2_title = "Rörliga transmissionsdelar¤§EU2023:3.4.2.title";
		/// <summary>
		/// Subsection 3.4.2 has a single question about opening guards in the engine compartment.
		/// The question ends with a period instead of a question mark, which makes no difference to
		/// its key.
		/// </summary>
		public const string T3_4_2_1 = "1. Kan öppningsbara skydd till rörliga delar i motorrum enbart öppnas med antingen verktyg, nyckel eller manöverdon från förarplats (förutsatt sluten och låst hytt).¤§EU2023:3.4.2.1";
		#endregion
		#region Överrullning och vältning
		public const string T3_4_3_title = "Överrullning och vältning¤§EU2023:3.4.3.title";
		/// <summary>
		/// Items 2 and 3 of 3.4.3 depend on a yes to item 1. Subsection 3.4.4 repeats both texts
		/// word for word under its own keys, so the same wording lives in two places.
		/// </summary>
		public const string T3_4_3_1 = "1. Är den självgående maskinen (med åkande förare eller övriga personer) utrustad med lämpligt skydd om det finns risk att den skulle välta?¤§EU2023:3.4.3.1";
		public const string T3_4_3_2 = "2. Om JA på fråga 1: Skyddas förare och andra personer genom skydd med tillfredsställande deformationssäkert utrymme?¤§EU2023:3.4.3.2";
		public const string T3_4_3_3 = "3. Om JA på fråga 1: Finns utförda och dokumenterade och säkerställande provningar av deformationssäkert utrymme?¤§EU2023:3.4.3.3";
		#endregion
		#region Fallande föremål
		public const string T3_4_4_title = "Fallande föremål¤§EU2023:3.4.4.title";
		/// <summary>
		/// Item 1 of 3.4.4 asks whether a risk exists, and its follow-ups 2 and 3 depend on a yes.
		/// That reverses the usual pattern, where item 1 asks whether a risk is avoided.
		/// </summary>
		public const string T3_4_4_1 = "1. Finns risk mot nedfallande föremål / material på förare eller andra personer?¤§EU2023:3.4.4.1";
		public const string T3_4_4_2 = "2. Om JA på fråga 1: Skyddas förare och andra personer genom skydd med tillfredsställande deformationssäkert utrymme?¤§EU2023:3.4.4.2";
		public const string T3_4_4_3 = "3. Om JA på fråga 1: Finns utförda och dokumenterade och säkerställande provningar av deformationssäkert utrymme?¤§EU2023:3.4.4.3";
		#endregion
		#region Tillträdesvägar
		public const string T3_4_5_title = "Tillträdesvägar¤§EU2023:3.4.5.title";
		/// <summary>
		/// Subsection 3.4.5 has one question on handholds and steps, and 3.4.6 has four questions
		/// on towing devices.
		/// </summary>
		public const string T3_4_5_1 = "1. Är handtag och fotsteg utförda och placerade så operatören instiktivt och säkert använder sig av dom (och inte t.ex. manöverdon etc)?¤§EU2023:3.4.5.1";
		#endregion
		#region Bogseringsanordningar
		public const string T3_4_6_title = "Bogseringsanordningar¤§EU2023:3.4.6.title";
		public const string T3_4_6_1 = "1. Är alla maskiner för bogsering, eller som ska bogseras, utrustade med bogserings- eller kopplingsanordningar?¤§EU2023:3.4.6.1";
		public const string T3_4_6_2 = "2. Är dessa anordningar utformade och placerade för att säkertställa enkel och säker till- och frånkoppling?¤§EU2023:3.4.6.2";
		public const string T3_4_6_3 = "3. Undviks att ovanstående anordningar oavsiktligt avkopplas under användning?¤§EU2023:3.4.6.3";
		public const string T3_4_6_4 = "4. Har maskinen ett stöd med bäryta om belastningen på dragstången kräver det?¤§EU2023:3.4.6.4";
		#endregion
		#region Kraftöverföring mellan en självgående maskin (eller traktor) och en driven maskin
		public const string T3_4_7_title = "Kraftöverföring mellan en självgående maskin (eller traktor) och en driven maskin¤§EU2023:3.4.7.title";
		public const string T3_4_7_1 = "1. Skyddas rörliga delar av en kraftöverföringsanordning i hela sin längd?¤§EU2023:3.4.7.1";
		public const string T3_4_7_2 = "2. Är kraftuttaget som kraftöverföringsanordningen är kopplat till skyddat av en skyddsanordning (t.ex. en skärm)?¤§EU2023:3.4.7.2";
		public const string T3_4_7_3 = "3. Är skyddet över kardanaxeln utformat med tillräckligt utrymme för att inte bli skadat av axeln då maskinen är i rörelse?¤§EU2023:3.4.7.3";
		public const string T3_4_7_4 = "4. Skyddas den ingående axeln på den drivna maskinen av ett omslutande skydd monterat på maskinen?¤§EU2023:3.4.7.4";
		public const string T3_4_7_5 = "5. Om en momentbegränsare eller ett frihjul är anslutet till kraftöverföringsanordningen med kardanknut, är anslutning endast gjord i ändan vänd mot den drivna maskinen och är kraftöverföringsanordningen märkt i enlighet härmed?¤§EU2023:3.4.7.5";
		public const string T3_4_7_6 = "6. Har den drivna maskinen ett fästsystem så att kraftöverföringsanordningen och dess skydd inte tar skada när maskinen inte är ansluten (t.ex. genom beröring av annan maskindel eller av marken)?¤§EU2023:3.4.7.6";
		public const string T3_4_7_7 = "7. Undviks att skyddets yttre delar roterar med kraftöverföringsanordningen?¤§EU2023:3.4.7.7";
		/// <summary>
		/// Item 8 uses escaped quotes around a word. The value contains ordinary quote characters
		/// there, and the escapes only serve the C# literal.
		/// </summary>
		public const string T3_4_7_8 = "8. Täcker skyddet kraftöverföringsanordningen till ändarna på de inre gafflarna, när det gäller enkla kardanknutar och minst hälften av den yttre knuten, när det gäller \"vidvinkel\"-kardanknutar?¤§EU2023:3.4.7.8";
		public const string T3_4_7_9 = "9. Kan skydden till kraftöverföringsanordningen endast användas som fotsteg om den explicit även är tillverkad för detta?¤§EU2023:3.4.7.9";
		#endregion
		#endregion
		#region Skydd mot övriga risker
		/// <summary>
		/// Section 3.5 has four subsections, 3.5.1 to 3.5.4. Batteries has three questions and the
		/// rest have one each.
		/// </summary>
		public const string T3_5_title = "Skydd mot övriga risker¤§EU2023:3.5.title";
		#region Batterier
		public const string T3_5_1_title = "Batterier¤§EU2023:3.5.1.title";
		public const string T3_5_1_1 = "1. Förhindras att elektrolyt stänker på operatören (t.ex. om maskinen välter) eller att ånga samlas vid operatörens plats?¤§EU2023:3.5.1.1";
		public const string T3_5_1_2 = "2. Kan batteriet kopplas bort med lättillgänglig anordning?¤§EU2023:3.5.1.2";
		public const string T3_5_1_3 = "3. Undviks risk om mobil maskin rör sig autonomt mot laddstation?¤§EU2023:3.5.1.3";
		#endregion
		#region Brand
		public const string T3_5_2_title = "Brand¤§EU2023:3.5.2.title";
		public const string T3_5_2_1 = "1. Om tillämpligt, minimeras risker vid brand genom brandsläckare eller släckningssystem?¤§EU2023:3.5.2.1";
		#endregion
		#region Utsläpp av farliga ämnen
		public const string T3_5_3_title = "Utsläpp av farliga ämnen¤§EU2023:3.5.3.title";
		public const string T3_5_3_1 = "1. Om maskinens huvudsakliga tillämpning är att applicera farliga ämnen skyddas operatören från att exponeras från dessa farliga ämnen och är maskinen försedd med filtrerad hytt eller likvärdig säkerhetsåtgärd?¤§EU2023:3.5.3.1";
		#endregion
		#region Risk för kontakt med strömförande luftledningar
		public const string T3_5_4_title = "Risk för kontakt med strömförande luftledningar¤§EU2023:3.5.4.title";
		public const string T3_5_4_1 = "1. Förhindras risken för kontakt med spänningssatt luftledning och att ljusbåge skapas mellan maskin/operatör och spänningssatt luftledning?¤§EU2023:3.5.4.1";
		#endregion
		#endregion
		#region Information och indikationer
		/// <summary>
		/// Section 3.6 on information has three subsections. The last, 3.6.3, has a title only and
		/// three nested subsections of its own.
		/// </summary>
		public const string T3_6_title = "Information och indikationer¤§EU2023:3.6.title";
		#region Skyltar, signal- och varningsanordningar
		public const string T3_6_1_title = "Skyltar, signal- och varningsanordningar¤§EU2023:3.6.1.title";
		/// <summary>
		/// Subsection 3.6.1 has six questions on signs and on acoustic, light and movement
		/// warnings. Item 3 carries an exception in parentheses.
		/// </summary>
		public const string T3_6_1_1 = "1. Är maskinen försedd med (tydliga och oförstörbara) skyltar och/eller plåtar som instruerar om användning, justering och underhåll nödvändig för säker hantering?¤§EU2023:3.6.1.1";
		public const string T3_6_1_2 = "2. Är maskinen försedd med en akustist signalanordning (som inte strider mot gällande vägtrafikregler)?¤§EU2023:3.6.1.2";
		public const string T3_6_1_3 = "3. Är maskinen försedd med ljussignaler lämpliga för avsett användningsområde (krävs ej om den är avsedd att användas under jord och inte är eldriven)?¤§EU2023:3.6.1.3";
		public const string T3_6_1_4 = "4. Finns anslutningssystem mellan maskinen och släp eller relaterad produkt (där så är nödvändigt)?¤§EU2023:3.6.1.4";
		public const string T3_6_1_5 = "5. Är maskinen utrustad med lämpliga anordningar för att varna om rörelse (om maskinen är fjärrstyrd eller föraren har svårt att direkt se området bakom maskinen)?¤§EU2023:3.6.1.5";
		public const string T3_6_1_6 = "6. Är maskinen försedd med skyltar (som går att läsa på tillräckligt långt avstånd) som varnar om att inte närma sig maskinen när den är i rörelse, om dessa rörelser anses vara särskillt riskfyllda?¤§EU2023:3.6.1.6";
		#endregion
		#region Märkning
		public const string T3_6_2_title = "Märkning¤§EU2023:3.6.2.title";
		/// <summary>
		/// The units kW, kg and N are written into the question text and are not held anywhere
		/// else.
		/// </summary>
		public const string T3_6_2_1 = "1. Är maskinen märkt (fullt läsbart och varaktigt) med maskinens märkeffekt (kW) och vanligaste maskinutförandets vikt (kg)?¤§EU2023:3.6.2.1";
		public const string T3_6_2_2 = "2. Om tillämpligt är maskinen märkt (fullt läsbart och varaktigt) med maximal dragkraft i dragstångens kopplingsanordning (N) och kopplingsanordningens maximala vertikala belastning (N)?¤§EU2023:3.6.2.2";
		#endregion
		#region Bruksanvisning
		public const string T3_6_3_title = "Bruksanvisning¤§EU2023:3.6.3.title";
		#region Vibrationer
		public const string T3_6_3_1_title = "Vibrationer¤§EU2023:3.6.3.1.title";
		public const string T3_6_3_1_1 = "1. Finns det angivet det totala vibrationsvärdet från kontinuerliga vibrationer som hand- och armsystemet utsätts för (m/s2)?¤§EU2023:3.6.3.1.1";
		public const string T3_6_3_1_2 = "2. Finns det angivet medelvärdet av toppamplituden för acceleration från upprepade stötvibrationer som hand- och armsystemet utsätts för (m/s2)?¤§EU2023:3.6.3.1.2";
		public const string T3_6_3_1_3 = "3. Finns det angivet högsta vägda effektivvärdet (rms) för accelerationen som hela kroppen utsätts för (m/s2)?¤§EU2023:3.6.3.1.3";
		public const string T3_6_3_1_4 = "4. Finns det angivet osäkerheten i ovanstående mätningar?¤§EU2023:3.6.3.1.4";
		public const string T3_6_3_1_5 = "5. Finns det information om maskinens driftförhållande samt använda mätmetoder för samtliga ovanstående mätningar?¤§EU2023:3.6.3.1.5";
		#endregion
		#region Flera användningsområden
		public const string T3_6_3_2_title = "Flera användningsområden¤§EU2023:3.6.3.2.title";
		public const string T3_6_3_2_1 = "1. Innehåller bruksanvisningen information om både basmaskinen och den utbytbara utrustningen som kan användas?¤§EU2023:3.6.3.2.1";
		#endregion
		#region Autonoma mobila maskiner eller relaterade produkter
		public const string T3_6_3_3_title = "Autonoma mobila maskiner eller relaterade produkter¤§EU2023:3.6.3.3.title";
		public const string T3_6_3_3_1 = "1. Innehåller bruksanvisningen (för autonoma mobila maskiner) uppgifter om avsedda förflyttningar samt arbets- och riskområden?¤§EU2023:3.6.3.3.1";
		#endregion
		#endregion
		#endregion
		#endregion
		#region Risker i samband med lyft
		/// <summary>
		/// Opens part 4 on lifting hazards, sections 4.1 to 4.4.
		/// </summary>
		public const string T4_header = "Risker i samband med lyft¤§EU2023:4.header";
		#region Allmänt
		/// <summary>
		/// Section 4.1 and its subsection 4.1.1 have titles without questions. The questions begin
		/// under 4.1.2.
		/// </summary>
		public const string T4_1_title = "Allmänt¤§EU2023:4.1.title";
		#region Definitioner
		public const string T4_1_1_title = "Definitioner¤§EU2023:4.1.1.title";
		#endregion
		#region Skydd mot mekaniska riskkällor
		public const string T4_1_2_title = "Skydd mot mekaniska riskkällor¤§EU2023:4.1.2.title";
		#region Risker på grund av bristande stabilitet
		public const string T4_1_2_1_title = "Risker på grund av bristande stabilitet¤§EU2023:4.1.2.1.title";
		/// <summary>
		/// Item 1 refers to point 1.3.1, the stability section whose constants are T1_3_1_*. The
		/// reference is plain text.
		/// </summary>
		public const string T4_1_2_1_1 = "1. Beaktas säkerheten utöver de punkter som tas upp i 1.3.1. (stabilitet) med hänsyn till stabilitet i både drift och i stillastående, inkl. alla stadier av transport, montering, demontering och förutsägbara komponentfel samt under de prov som görs enligt bruksanvisningen?¤§EU2023:4.1.2.1.1";
		public const string T4_1_2_1_2 = "2. Har tillfredsställande stabilitetsprov utförts och verifierats?¤§EU2023:4.1.2.1.2";
		#endregion
		#region Maskiner som rör sig längs gejdrar eller räls
		public const string T4_1_2_2_title = "Maskiner som rör sig längs gejdrar eller räls¤§EU2023:4.1.2.2.title";
		public const string T4_1_2_2_1 = "1. Förhindras urspårning i samband med gejdrar eller räls?¤§EU2023:4.1.2.2.1";
		public const string T4_1_2_2_2 = "2. Om risken för urspårning kvarstår, finns anordningar som förhindrar att utrustningen, komponenten eller lasten faller ned eller maskinen välter?¤§EU2023:4.1.2.2.2";
		#endregion
		#region Mekanisk hållfasthet
		/// <summary>
		/// The description gives test factors with comma decimals: 1,5 for manually operated
		/// machines and lifting accessories, 1,25 for other machines in static tests, and 1,1 in
		/// dynamic tests. Items 7 and 8 state the same figures in separate strings, so a change to
		/// any factor has to be made in the description and in the matching item.
		/// </summary>
		public const string T4_1_2_3_desc = "Säkerhetsfaktor/nyttjandegradStatiska prov:- Manuellt drivna maskiner och lyftredskap 1,5- Övriga maskiner 1,25Dynamiska prov:- I regel lika med 1,1¤§EU2023:4.1.2.3.desc";
		public const string T4_1_2_3_title = "Mekanisk hållfasthet¤§EU2023:4.1.2.3.title";
		public const string T4_1_2_3_1 = "1. Tål maskin, lyftredskap och borttagbara komponenter de påfrestningar de utsätts för, både under transport, montering, demontering, installation och användning?¤§EU2023:4.1.2.3.1";
		public const string T4_1_2_3_2 = "2. Tas det även hänsyn till inflytande från atmosfäriska faktorer (väder, vind etc.) och påverkan från personer?¤§EU2023:4.1.2.3.2";
		public const string T4_1_2_3_3 = "3. Förhindras fel till följd av materialutmattning och slitage, både under avsedd användning och förutsebar felaktiv användning?¤§EU2023:4.1.2.3.3";
		public const string T4_1_2_3_4 = "4. Beaktas materialets hållbarhet i avsedd användning med särskild hänsyn på korrision, nötning, slag, extrema temperaturer, materialutmattning, sprödhet, strålning och åldring?¤§EU2023:4.1.2.3.4";
		public const string T4_1_2_3_5 = "5. Tål maskinen och lyftredskapen överbelastning i de statiska proven utan att erhålla bestående deformation eller defekt?¤§EU2023:4.1.2.3.5";
		public const string T4_1_2_3_6 = "6. Har hållfasthetsberäkning gjorts?¤§EU2023:4.1.2.3.6";
		public const string T4_1_2_3_7 = "7. Är testfaktorn tillräckligt hög för statisk provning (vanligen 1,5 för manuellt drivna maskiner samt lyftredskap och 1,25 för övriga maskiner)?¤§EU2023:4.1.2.3.7";
		public const string T4_1_2_3_8 = "8. Är testfaktorn tillräckligt hög för dynamisk provning (vanligen 1,1)?¤§EU2023:4.1.2.3.8";
		public const string T4_1_2_3_9 = "9. Är de dynamiska proven utförda i nominell hastighet i maskinens minst gynsamma förhållande (t.ex. kombination av rörelser)?¤§EU2023:4.1.2.3.9";
		#endregion
		#region Brytskivor, trummor, hjul, linor, kedjor och kättingar
		/// <summary>
		/// The description gives working coefficients 5,0 for complete ropes and 4,0 for lifting
		/// chains. Items 4 and 5 repeat them as (5) and (4), and item 6 asks for tests covering
		/// both.
		/// </summary>
		public const string T4_1_2_4_desc = "Splitsar godtas vid installationer som med avseende på deras konstruktion är avsedda att regelbundet modifieras alltefter användningsbehov.Säkerhetsfaktor/nyttjandegrad: -Kompletta linor 5,0-Lyftkättingar 4,0¤§EU2023:4.1.2.4.desc";
		public const string T4_1_2_4_title = "Brytskivor, trummor, hjul, linor, kedjor och kättingar¤§EU2023:4.1.2.4.title";
		public const string T4_1_2_4_1 = "1. Har brytskivor, trummor och hjul passande diameter för de linor, kedjor eller kättingar som kan monteras?¤§EU2023:4.1.2.4.1";
		public const string T4_1_2_4_2 = "2. Kan de linor, kedjor och kättingar som trummor och hjul är utrustade med rullas upp utan att falla av?¤§EU2023:4.1.2.4.2";
		public const string T4_1_2_4_3 = "3. Undviks splitsar på linor (utom i ändarna)?¤§EU2023:4.1.2.4.3";
		public const string T4_1_2_4_4 = "4. Har rätt nyttjandefaktor för linor (5) använts?¤§EU2023:4.1.2.4.4";
		public const string T4_1_2_4_5 = "5. Har rätt nyttjandefaktor för kedjor och kättingar (4) använts?¤§EU2023:4.1.2.4.5";
		public const string T4_1_2_4_6 = "6. Har lämpligt prov genomförts för att säkerställa tillräcklig nyttjandefaktor för ovanstående komponenter?¤§EU2023:4.1.2.4.6";
		#endregion
		#region Lyftredsskap och deras komponenter
		/// <summary>
		/// The description lists four coefficients in order: 5,0 for wire rope with end fittings,
		/// 4,0 for welded-link chain, 7,0 for fibre slings and 4,0 for other metal components.
		/// Items 6 to 9 repeat them in the same order as 5, 4, 7 and 4.
		/// </summary>
		public const string T4_1_2_5_desc = "Komponenter som används för att bygga samman ett lyftredskap (sling, lastkrok med ögla, schacklar, ringar, lyftöglor etc.)Säkerhetsfaktor/nyttjandegrad: - Metallina/ändbeslag 5,0- Kätting med svetsade länkar 4,0 - Linor med sling av fibermaterial 7,0- Andra metallkomponenter som ingår i sling 4,0¤§EU2023:4.1.2.5.desc";
		public const string T4_1_2_5_title = "Lyftredsskap och deras komponenter¤§EU2023:4.1.2.5.title";
		public const string T4_1_2_5_1 = "1. Är lyftredskap dimensionerade för hela dess förväntade livslängd (materialutmattning, åldring)?¤§EU2023:4.1.2.5.1";
		public const string T4_1_2_5_2 = "2. Undviks att metallinor uppvisar splitsar och öglor annat än i ändarna?¤§EU2023:4.1.2.5.2";
		public const string T4_1_2_5_3 = "3. Om kedjor och kättingar med svetsade länkar används, är dessa av kortlänkstyp?¤§EU2023:4.1.2.5.3";
		public const string T4_1_2_5_4 = "4. Saknar linor, sling och vävband i fibermaterial andra knutar, skarvar eller splitsar än de i ändarna (förutom om det är ett ändlöst sling)?¤§EU2023:4.1.2.5.4";
		public const string T4_1_2_5_5 = "5. Är arbetslasten för flerpartigt sling satt utifrån den svagaste parten, antal parter och reduktionsfaktor?¤§EU2023:4.1.2.5.5";
		/// <summary>
		/// The lead-in sits between item 5 and item 6. Items 6 to 9 carry the "- " prefix, and item
		/// 10 after them has none but refers back to "ovanstående komponenter" (the components
		/// above).
		/// </summary>
		public const string T4_1_2_5_qh1 = "Beaktas en tillräcklig nyttjandefaktor för:¤§EU2023:4.1.2.5.qh1";
		public const string T4_1_2_5_6 = "6. - metallinor med ändbeslag (vanligen 5)?¤§EU2023:4.1.2.5.6";
		public const string T4_1_2_5_7 = "7. - kedjor och kättingar med svetsade länkar (vanligen 4)?¤§EU2023:4.1.2.5.7";
		public const string T4_1_2_5_8 = "8. - linor, sling och vävband i fibermaterial (vanligen 7 eller högre)?¤§EU2023:4.1.2.5.8";
		public const string T4_1_2_5_9 = "9. - alla metallkomponter som ingår eller används med sling (vanligen 4)?¤§EU2023:4.1.2.5.9";
		public const string T4_1_2_5_10 = "10. Har lämpligt prov genomförts för att säkerställa tillräcklig nyttjandefaktor för ovanstående komponenter?¤§EU2023:4.1.2.5.10";
		#endregion
		#region Styrning av rörelser
		public const string T4_1_2_6_title = "Styrning av rörelser¤§EU2023:4.1.2.6.title";
		public const string T4_1_2_6_1 = "1. Har maskinen anordning som garanterar att dess komponenters rörelser håller sig inom anvisat område?¤§EU2023:4.1.2.6.1";
		public const string T4_1_2_6_2 = "2. Om JA på fråga 1: Ges varningssignal innan sådan anordning aktiveras?¤§EU2023:4.1.2.6.2";
		public const string T4_1_2_6_3 = "3. Undviks kollision när flera maskiner betjänar ett och samma område?¤§EU2023:4.1.2.6.3";
		public const string T4_1_2_6_4 = "4. Undviks att last faller eller börjar krypa oväntat (även vid kraftbortfall)?¤§EU2023:4.1.2.6.4";
		public const string T4_1_2_6_5 = "5. Undviks att endast friktionsbroms används för att sänka en last (undantaget de utrustningar som måste arbeta med enbart friktionsbroms)?¤§EU2023:4.1.2.6.5";
		public const string T4_1_2_6_6 = "6. Undviks att fasthållningsdon oavsiktligt tappar lasten?¤§EU2023:4.1.2.6.6";
		#endregion
		#region Rörelser hos laster under hantering
		public const string T4_1_2_7_title = "Rörelser hos laster under hantering¤§EU2023:4.1.2.7.title";
		public const string T4_1_2_7_1 = "1. Är manöverplatsen placerad för bästa möjliga överblick (för att undvika kollision)?¤§EU2023:4.1.2.7.1";
		public const string T4_1_2_7_2 = "2. Förhindras att personer skadas av maskinens last, lastbärare eller eventuella motvikter?¤§EU2023:4.1.2.7.2";
		#endregion
		#region Maskiner som betjänar fasta stannplan
		public const string T4_1_2_8_title = "Maskiner som betjänar fasta stannplan¤§EU2023:4.1.2.8.title";
		#region Lastbärarens rörelser
		public const string T4_1_2_8_1_title = "Lastbärarens rörelser¤§EU2023:4.1.2.8.1.title";
		public const string T4_1_2_8_1_1 = "1. Är maskinen försedd med fast styrning till och vid stannplanen?¤§EU2023:4.1.2.8.1.1";
		#endregion
		#region Tillträde till lastbäraren
		public const string T4_1_2_8_2_title = "Tillträde till lastbäraren¤§EU2023:4.1.2.8.2.title";
		/// <summary>
		/// Subsections 4.1.2.8.1 to 4.1.2.8.4 have one to four questions each and no descriptions,
		/// and their keys run to six segments.
		/// </summary>
		public const string T4_1_2_8_2_1 = "1. Säkerställs att maskinens lastbärare står still vid tillträde?¤§EU2023:4.1.2.8.2.1";
		public const string T4_1_2_8_2_2 = "2. Är maskinen utformad så att potentiell höjdskillnad mellan lastbärare och stannplan ej utgör snubbelrisk?¤§EU2023:4.1.2.8.2.2";
		#endregion
		#region Risker på grund av kontakt med lastbärare i rörelse
		public const string T4_1_2_8_3_title = "Risker på grund av kontakt med lastbärare i rörelse¤§EU2023:4.1.2.8.3.title";
		public const string T4_1_2_8_3_1 = "1. Är området där lastbäraren rör sig skyddat mot tillträde?¤§EU2023:4.1.2.8.3.1";
		public const string T4_1_2_8_3_2 = "2. Är säkerheten garanterad vid kontroll och UH? Klämrisk.¤§EU2023:4.1.2.8.3.2";
		public const string T4_1_2_8_3_3 = "3. Är det fria utrymmet tillräckligt?¤§EU2023:4.1.2.8.3.3";
		public const string T4_1_2_8_3_4 = "4. Är maskinen försedd med mekanisk stoppanordning?¤§EU2023:4.1.2.8.3.4";
		#endregion
		#region Risk för att last faller från lastbäraren
		public const string T4_1_2_8_4_title = "Risk för att last faller från lastbäraren¤§EU2023:4.1.2.8.4.title";
		public const string T4_1_2_8_4_1 = "1. Undviks risk för att last faller av lastbäraren?¤§EU2023:4.1.2.8.4.1";
		#endregion
		#region Stannplan
		public const string T4_1_2_8_5_title = "Stannplan¤§EU2023:4.1.2.8.5.title";
		/// <summary>
		/// Subsection 4.1.2.8.5 has two questions, then a lead-in beginning "Om JA till
		/// ovanstående" (if YES to the above). That lead-in makes dashed items 3 to 6 depend on a
		/// yes to item 2.
		/// </summary>
		public const string T4_1_2_8_5_1 = "1. Undviks risk för kontakt mellan personer på stannplan och lastbärare i rörelse?¤§EU2023:4.1.2.8.5.1";
		public const string T4_1_2_8_5_2 = "2. Finns det skydd som förebygger risker att någon faller ner på lastbärarens område när den inte står vid stannplanet?¤§EU2023:4.1.2.8.5.2";
		public const string T4_1_2_8_5_qh1 = "Om JA till ovanstående, gäller då att:¤§EU2023:4.1.2.8.5.qh1";
		public const string T4_1_2_8_5_3 = "3. - skyddet inte kan öppnas i riktningen mot lastbärarens område?¤§EU2023:4.1.2.8.5.3";
		public const string T4_1_2_8_5_4 = "4. - skyddet har en förreglande låsfunktion som styrs av lastbärarens läge?¤§EU2023:4.1.2.8.5.4";
		public const string T4_1_2_8_5_5 = "5. - lastbäraren ej rör sig riskfyllt innan skyddet är stängt och låst?¤§EU2023:4.1.2.8.5.5";
		public const string T4_1_2_8_5_6 = "6. - skyddet inte kan öppnas riskfyllt innan lastbäraren har stannat vid stannplanet?¤§EU2023:4.1.2.8.5.6";
		#endregion
		#endregion
		#region Funktionsduglighet
		public const string T4_1_3_title = "Funktionsduglighet¤§EU2023:4.1.3.title";
		/// <summary>
		/// Subsection 4.1.3 has two questions. Item 2 is referred to by number from 4.4.2 item 7,
		/// so renumbering it would break that reference.
		/// </summary>
		public const string T4_1_3_1 = "1. Säkerställs att lyftande maskiner och dess lyftredskap är redo för användning innan deras första bruk?¤§EU2023:4.1.3.1";
		public const string T4_1_3_2 = "2. Monteras maskinen av tillverkaren i dess lokaler alt. om detta inte är möjligt, vidtar tillverkaren nödvändiga åtgärder för att maskinen säkert skall kunna monteras på platsen där den skall användas?¤§EU2023:4.1.3.2";
		#endregion
		#endregion
		#region Krav för maskiner med annan kraftkälla än handkraft
		/// <summary>
		/// Section 4.2 for machines powered other than by hand has three subsections, each with a
		/// title and one or two questions.
		/// </summary>
		public const string T4_2_title = "Krav för maskiner med annan kraftkälla än handkraft¤§EU2023:4.2.title";
		#region Styrning av rörelser
		public const string T4_2_1_title = "Styrning av rörelser¤§EU2023:4.2.1.title";
		/// <summary>
		/// Item 1 uses escaped quotes around a term, and item 2 depends on a no to item 1.
		/// </summary>
		public const string T4_2_1_1 = "1. Kan utrustningen endast manövreras via \"hålldonsmanövrering\"?¤§EU2023:4.2.1.1";
		public const string T4_2_1_2 = "2. Om NEJ på fråga 1: Undviks att lasten kan kollidera med något under förflyttningen?¤§EU2023:4.2.1.2";
		#endregion
		#region Lastkontroll
		public const string T4_2_2_title = "Lastkontroll¤§EU2023:4.2.2.title";
		/// <summary>
		/// The thresholds 1000 kg and 40000 Nm sit inside the question text. A machine with a
		/// maximum load of 1200 kg falls under the question, and so does one with 800 kg and a
		/// tipping moment of 40000 Nm. Section 6.1.2 asks the same without any threshold.
		/// </summary>
		public const string T4_2_2_1 = "1. Vid maskin som har en maxlast som överstiger 1000kg eller ett tippmoment på minst 40000Nm, finns lastkontroll (överbelastning, maxmoment, tippmoment)?¤§EU2023:4.2.2.1";
		#endregion
		#region Linstyrd installation
		public const string T4_2_3_title = "Linstyrd installation¤§EU2023:4.2.3.title";
		/// <summary>
		/// Subsection 4.2.3 has two questions. Item 2 depends on a yes to item 1.
		/// </summary>
		public const string T4_2_3_1 = "1. Finns linstöd, draganordningar eller bärare av draganordningar?¤§EU2023:4.2.3.1";
		public const string T4_2_3_2 = "2. Om JA på fråga 1: Hålls dessa på plats med motvikter eller anordning som medger permanent styrning av linspänningen?¤§EU2023:4.2.3.2";
		#endregion
		#endregion
		#region Information och märkning
		/// <summary>
		/// Section 4.3 on information and marking has three subsections, 4.3.1 to 4.3.3.
		/// </summary>
		public const string T4_3_title = "Information och märkning¤§EU2023:4.3.title";
		#region Kedjor, kättingar, linor och vävband
		public const string T4_3_1_title = "Kedjor, kättingar, linor och vävband¤§EU2023:4.3.1.title";
		/// <summary>
		/// Subsection 4.3.1 has items 1 and 2, then a lead-in about the certificate named in item
		/// 2, then dashed items 3 to 6 that list what the certificate must contain.
		/// </summary>
		public const string T4_3_1_1 = "1. Är varje kedja, kätting-, lin- eller vävbandslängd som inte ingår som en del i en kombination försedd med märkning eller, om detta inte är möjligt, en bricka eller icke borttagbar ring ?¤§EU2023:4.3.1.1";
		public const string T4_3_1_2 = "2. Innehåller märkningen tillverkarens (eller dennes representant) namn och adress samt relevanta certifikatets identifikationsnummer?¤§EU2023:4.3.1.2";
		public const string T4_3_1_qh1 = "Innehåller certifikatet åtminstone följande information:¤§EU2023:4.3.1.qh1";
		public const string T4_3_1_3 = "3. - tillverkarens namn och adress?¤§EU2023:4.3.1.3";
		public const string T4_3_1_4 = "4. - beskrivning av kedjans / kättingens / linans nominella storlek, konstruktion, material och eventuell speciell metallurgisk behandling?¤§EU2023:4.3.1.4";
		public const string T4_3_1_5 = "5. - använd provmetod?¤§EU2023:4.3.1.5";
		public const string T4_3_1_6 = "6. - maximal last som kedjan / kättingen / linan får utsättas för (en skala av värden för specificerade användningar)?¤§EU2023:4.3.1.6";
		#endregion
		#region Lyftredskap
		/// <summary>
		/// Subsection 4.3.2 has a long description, then a lead-in with dashed items 1 and 2. Items
		/// 3 and 4 follow with no dash, and item 3 depends on the markings from items 1 and 2.
		/// </summary>
		public const string T4_3_2_desc = "När det gäller redskap inklusive komponenter såsom kablar eller linor, som rent fysiskt inte går att förse med märkning, skall uppgifterna anges på en skylt eller på något annat sätt och vara säkert anbringade på redskapet. Uppgifterna skall vara läsliga och placerade på ett ställe där de inte riskerar att försvinna under arbete med maskinen, genom slitage etc, eller där de äventyrar redskapets styrka.¤§EU2023:4.3.2.desc";
		public const string T4_3_2_title = "Lyftredskap¤§EU2023:4.3.2.title";
		public const string T4_3_2_qh1 = "Är lyftredskapet märkt med:¤§EU2023:4.3.2.qh1";
		public const string T4_3_2_1 = "1. - material, om nödvändigt för säker användning?¤§EU2023:4.3.2.1";
		public const string T4_3_2_2 = "2. - maximal last?¤§EU2023:4.3.2.2";
		public const string T4_3_2_3 = "3. Om ovanstående märkningar inte får plats på lyftredskapet, finns informationen på en skylt (eller likvärdig anordning) som säkert sitter fast på den?¤§EU2023:4.3.2.3";
		public const string T4_3_2_4 = "4. Är uppgifterna läsbara och placerade så att de varken riskerar att försvinna till följd av slitage eller äventyrar redskapets hållfasthet?¤§EU2023:4.3.2.4";
		#endregion
		#region Lyftande maskiner
		public const string T4_3_3_title = "Lyftande maskiner¤§EU2023:4.3.3.title";
		/// <summary>
		/// Subsection 4.3.3 has three questions on maximum load and warning signs. Item 2 applies
		/// only when the maximum load varies by configuration.
		/// </summary>
		public const string T4_3_3_1 = "1. Är maskinen försedd med uppgift om maxlasten (läsbar, outplånlig, i klartext)?¤§EU2023:4.3.3.1";
		public const string T4_3_3_2 = "2. Om den maximala lasten varierar beroende på maskinens konfiguration, är varje manöverplats då försedd med lastskylt (t.ex. diagram eller tabell) som anger maximal last för respektive konfiguration?¤§EU2023:4.3.3.2";
		public const string T4_3_3_3 = "3. Är maskiner som endast är avsedda för lyft av gods försedda med tydlig och outplånlig varningsskylt som förbjuder lyft av personer och synlig där tillträde är möjligt?¤§EU2023:4.3.3.3";
		#endregion
		#endregion
		#region Bruksanvisning
		/// <summary>
		/// Section 4.4 on instructions has two subsections, one for lifting accessories and one for
		/// lifting machines, each built as a lead-in followed by dashed items.
		/// </summary>
		public const string T4_4_title = "Bruksanvisning¤§EU2023:4.4.title";
		#region Lyftredskap
		public const string T4_4_1_title = "Lyftredskap¤§EU2023:4.4.1.title";
		public const string T4_4_1_qh1 = "Åtföljs lyftredskapet av en bruksanvisning innehållande minst följande:¤§EU2023:4.4.1.qh1";
		public const string T4_4_1_1 = "1. - avsedd användning?¤§EU2023:4.4.1.1";
		public const string T4_4_1_2 = "2. - användningsbegränsningar (särskilt för lastmagneter och vakuumlyftare)?¤§EU2023:4.4.1.2";
		public const string T4_4_1_3 = "3. - instruktioner för montering, användning och underhåll?¤§EU2023:4.4.1.3";
		public const string T4_4_1_4 = "4. - värdet på testfaktorn för statisk provning som använts?¤§EU2023:4.4.1.4";
		#endregion
		#region Lyftande maskiner
		public const string T4_4_2_title = "Lyftande maskiner¤§EU2023:4.4.2.title";
		/// <summary>
		/// The lead-in uses escaped quotes around a term and introduces seven dashed items. Item 7
		/// refers to "4.1.3 fråga 2" (4.1.3 question 2), which is the constant T4_1_3_2.
		/// </summary>
		public const string T4_4_2_qh1 = "Åtföljs \"lyftande maskin\" av en bruksanvisning innehållande följande:¤§EU2023:4.4.2.qh1";
		public const string T4_4_2_1 = "1. - den högsta lasten (maxlasten) och i förekommande fall en kopia av lastskylten eller lasttabeller?¤§EU2023:4.4.2.1";
		public const string T4_4_2_2 = "2. - stödens eller förankringarnas mottryck (samt om relevant spårens egenskap)?¤§EU2023:4.4.2.2";
		public const string T4_4_2_3 = "3. - (om relevant) hur man fastställer barlasten och hur montering skall ske?¤§EU2023:4.4.2.3";
		public const string T4_4_2_4 = "4. - innehållet i journalen (om denna ej medföljer)?¤§EU2023:4.4.2.4";
		public const string T4_4_2_5 = "5. - råd om användning (speciellt om operatörens uppsikt över lasten är begränsad)?¤§EU2023:4.4.2.5";
		public const string T4_4_2_6 = "6. - i förekommande fall en provningsrapport med uppgifter om de statiska och dynamiska provningar som har utförts av eller för tillverkaren?¤§EU2023:4.4.2.6";
		public const string T4_4_2_7 = "7. - nödvändiga instruktioner för att vidta åtgärder enligt 4.1.3 fråga 2 om maskinen ej monteras hos tillverkaren till konfigurationen för tänkt utförande?¤§EU2023:4.4.2.7";
		#endregion
		#endregion
		#endregion
		#region Underjordmaskiner
		/// <summary>
		/// Opens part 5 on underground machines. Sections 5.1 to 5.6 put titles and questions
		/// straight on two-segment paths, as 2.3 does, with no subsections.
		/// </summary>
		public const string T5_header = "Underjordmaskiner¤§EU2023:5.header";
		#region Risker på grund av bristande stabilitet
		public const string T5_1_title = "Risker på grund av bristande stabilitet¤§EU2023:5.1.title";
		/// <summary>
		/// Section 5.1 has three questions on powered roof supports, with keys "EU2023:5.1.1" to
		/// "EU2023:5.1.3".
		/// </summary>
		public const string T5_1_1 = "1. Behåller de motordrivna takstöden given riktning under förlyttning?¤§EU2023:5.1.1";
		public const string T5_1_2 = "2. Undviks att motordrivna takstöden glider (varken innan, under eller efter belastning)?¤§EU2023:5.1.2";
		public const string T5_1_3 = "3. Är de motordrivna takstöden försedda med förankringar för takplattorna till de enskilda hydrauliska stämparna?¤§EU2023:5.1.3";
		#endregion
		#region Förflyttning
		public const string T5_2_title = "Förflyttning¤§EU2023:5.2.title";
		/// <summary>
		/// Section 5.2 has one question. Section 5.3 has item 1, then a lead-in about roof-support
		/// controls, then dashed items 2 and 3.
		/// </summary>
		public const string T5_2_1 = "1. Vid motordrivna takstöd, kan personer röra sig obehindrat?¤§EU2023:5.2.1";
		#endregion
		#region Manöverdon
		public const string T5_3_title = "Manöverdon¤§EU2023:5.3.title";
		public const string T5_3_1 = "1. Är gas- och bromsreglagen för förflyttning av spårbunden maskin handmanövrerad (acceptdon kan vara fotmanövrerad)?¤§EU2023:5.3.1";
		public const string T5_3_qh1 = "Är manöverdonet till motordrivet takstöd konstruerat och placerat så att:¤§EU2023:5.3.qh1";
		public const string T5_3_2 = "2. - operatören under förflyttningen av stöden är skyddade av ett stöd på plats?¤§EU2023:5.3.2";
		public const string T5_3_3 = "3. - manöverdonet själv är skyddat mot oavsiktlig utlösning?¤§EU2023:5.3.3";
		#endregion
		#region Stopp
		public const string T5_4_title = "Stopp¤§EU2023:5.4.title";
		/// <summary>
		/// Sections 5.4 to 5.6 hold one or two questions each. Item 2 of 5.5 puts two conditions
		/// into a single question and answer.
		/// </summary>
		public const string T5_4_1 = "1. Är motordrivna spårbundna maskiner försedda med acceptdon?¤§EU2023:5.4.1";
		#endregion
		#region Brand
		public const string T5_5_title = "Brand¤§EU2023:5.5.title";
		public const string T5_5_1 = "1. Undviks att bromssystemet skapar gnistor eller orsakar brand?¤§EU2023:5.5.1";
		public const string T5_5_2 = "2. Drivs motor med sluten förbränning av bränsle med lågt ångtryck och är gnistbildning av elektriskt ursprung är uteslutet?¤§EU2023:5.5.2";
		#endregion
		#region Avgasutsläpp
		public const string T5_6_title = "Avgasutsläpp¤§EU2023:5.6.title";
		public const string T5_6_1 = "1. Undviks att avgasutsläpp från motorer med sluten förbränning leds uppåt?¤§EU2023:5.6.1";
		#endregion
		#endregion
		#region Personlyft
		/// <summary>
		/// Opens part 6 on lifting persons, sections 6.1 to 6.5.
		/// </summary>
		public const string T6_header = "Personlyft¤§EU2023:6.header";
		#region Allmänt
		public const string T6_1_title = "Allmänt¤§EU2023:6.1.title";
		#region Mekanisk hållfasthet
		public const string T6_1_1_title = "Mekanisk hållfasthet¤§EU2023:6.1.1.title";
		public const string T6_1_1_1 = "1. Beaktas att lastbäraren (inkl. ev. luckor i golvet) har tillräckligt uttrymme och hållfasthet i förhållande till maximala antal personer och maximal last?¤§EU2023:6.1.1.1";
		public const string T6_1_1_2 = "2. Baktas högre nyttjandefaktor (skall i regel dubbleras)? (Dom angivna nyttjandefaktorerna i 4.1.2.4-4.1.2.5 ej relevanta vid personlyft.)¤§EU2023:6.1.1.2";
		public const string T6_1_1_3 = "3. Är maskinens system för upphängning och uppbärande av lastbäraren konstruerat för att garantera tillräcklig säkerhetsnivå och för att förhindra att den riskerar att falla?¤§EU2023:6.1.1.3";
		/// <summary>
		/// Item 4 asks for at least two ropes or chains with independent anchorage. The count is
		/// part of the text only.
		/// </summary>
		public const string T6_1_1_4 = "4. Om lina/kedja/kätting används för upphängning av lastbäraren, används åtminstone två stycken och är de oberoende förankrade?¤§EU2023:6.1.1.4";
		#endregion
		#region Lastkontroll för maskiner med annan kraftkälla än handkraft
		/// <summary>
		/// Subsection 6.1.2 asks its one question regardless of maximum load and tipping moment.
		/// That differs from 4.2.2 item 1, which applies from 1000 kg or 40000 Nm.
		/// </summary>
		public const string T6_1_2_title = "Lastkontroll för maskiner med annan kraftkälla än handkraft¤§EU2023:6.1.2.title";
		public const string T6_1_2_1 = "1. Undviks risk för överbelastning eller vältning oavsett storlek på maxlast och tippningsmoment?¤§EU2023:6.1.2.1";
		#endregion
		#endregion
		#region Manöverdon
		/// <summary>
		/// Section 6.2 has two questions straight under it. Item 2 allows other kinds of control
		/// only under the conditions in its parentheses.
		/// </summary>
		public const string T6_2_title = "Manöverdon¤§EU2023:6.2.title";
		public const string T6_2_1 = "1. Kan personer på lastbäraren styra dess rörelse uppåt/nedåt med överordnat manöverdon (och om relevant även övriga rörelser)?¤§EU2023:6.2.1";
		public const string T6_2_2 = "2. Sker uteslutande manöver med hålldon (om lastbäraren är helt omsluten, och om det inte finns risk för kollision, fall eller andra risker kan manöverdon av annan typ användas)?¤§EU2023:6.2.2";
		#endregion
		#region Risk för personer i eller på lastbäraren
		/// <summary>
		/// Section 6.3 on risks for people in or on the carrier has three subsections, 6.3.1 to
		/// 6.3.3, with one to four questions each.
		/// </summary>
		public const string T6_3_title = "Risk för personer i eller på lastbäraren¤§EU2023:6.3.title";
		#region Risker till följd av lastbärarens rörelser
		public const string T6_3_1_title = "Risker till följd av lastbärarens rörelser¤§EU2023:6.3.1.title";
		public const string T6_3_1_1 = "1. Undviks risk från acceleration och inbromsning?¤§EU2023:6.3.1.1";
		#endregion
		#region Risker för att personer ska falla från lastbäraren
		public const string T6_3_2_title = "Risker för att personer ska falla från lastbäraren¤§EU2023:6.3.2.title";
		/// <summary>
		/// Subsection 6.3.2 has four questions on tilting, stability, anchorage points and hatches
		/// or doors opening the wrong way.
		/// </summary>
		public const string T6_3_2_1 = "1. Undviks att lastbäraren lutar så att åkande personer riskerar falla av (inkl. när lastbäraren är i rörelse)?¤§EU2023:6.3.2.1";
		public const string T6_3_2_2 = "2. Säkerställs tillräcklig stabilitet och förhindras farliga rörelser av lastbärare som är konstruerad som en arbetsstation?¤§EU2023:6.3.2.2";
		public const string T6_3_2_3 = "3. Finns det infästningspunkter för alla personer på lastbäraren, rätt dimensionerade för användning av personlig skyddsutrustning?¤§EU2023:6.3.2.3";
		public const string T6_3_2_4 = "4. Förhindras att luckor i golv, tak eller sidodörrar kan öppnas oavsiktligt eller i en riktning som kan utgöra en fallrisk?¤§EU2023:6.3.2.4";
		#endregion
		#region Risker till följd av att föremål faller ned på lastbäraren
		public const string T6_3_3_title = "Risker till följd av att föremål faller ned på lastbäraren¤§EU2023:6.3.3.title";
		public const string T6_3_3_1 = "1. Har lastbäraren tak om det finns risk för att föremål faller ned på den?¤§EU2023:6.3.3.1";
		#endregion
		#endregion
		#region Maskiner som betjänar fasta stannplan
		public const string T6_4_title = "Maskiner som betjänar fasta stannplan¤§EU2023:6.4.title";
		#region Risker för personer som befinner sig i eller på lastbäraren
		public const string T6_4_1_title = "Risker för personer som befinner sig i eller på lastbäraren¤§EU2023:6.4.1.title";
		public const string T6_4_1_1 = "1. Undviks klämrisker för personer som befinner sig i eller på lastbäraren?¤§EU2023:6.4.1.1";
		/// <summary>
		/// Item 2 depends on a no to item 1 and asks for a fully enclosed carrier whose doors lock
		/// between landings.
		/// </summary>
		public const string T6_4_1_2 = "2. Om NEJ på fråga 1, är lastbäraren fullständigt innesluten med låsanordning på dörrar när lastbäraren stannar mellan två stannplan och förhindrar farliga rörelser?¤§EU2023:6.4.1.2";
		public const string T6_4_1_3 = "3. Undviks att lastbäraren rör sig okontrollerat uppåt eller nedåt, även vid max last och hastighet och utan tillkommande risk för dom åkande?¤§EU2023:6.4.1.3";
		#endregion
		#region Manöverdon vid stannplan
		public const string T6_4_2_title = "Manöverdon vid stannplan¤§EU2023:6.4.2.title";
		/// <summary>
		/// Subsections 6.4.2 and 6.4.3 each have one question, on landing controls and on access to
		/// the carrier.
		/// </summary>
		public const string T6_4_2_1 = "1. Förhindras att manöverdon vid stannplan startar rörelser (förutom i nödsituationer), om lastbärarens manöverdon används eller lastbäraren inte befinner sig vid ett stannplan?¤§EU2023:6.4.2.1";
		#endregion
		#region Tillträde till lastbäraren
		public const string T6_4_3_title = "Tillträde till lastbäraren¤§EU2023:6.4.3.title";
		public const string T6_4_3_1 = "1. Undviks risk vid förflyttning till och från lastbäraren (personer, gods)?¤§EU2023:6.4.3.1";
		#endregion
		#endregion
		#region Märkning
		/// <summary>
		/// Section 6.5 has one question on marking the carrier, including maximum number of persons
		/// and maximum load. It is the last entry in the class, so any new section for part 6 would
		/// follow it with the next key number.
		/// </summary>
		public const string T6_5_title = "Märkning¤§EU2023:6.5.title";
		public const string T6_5_1 = "1. Är lastbäraren märkt med nödvändig information för säker användning (bl.a. max antal personer och maxlast)?¤§EU2023:6.5.1";
		#endregion
		#endregion
		#endregion
	}
} 
