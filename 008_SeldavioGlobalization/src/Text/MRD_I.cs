using Seldavio.Toolbox.WorkInProgress;


namespace Seldavio.Globalization.Text {
    /// <summary>
    /// Values follow the same "text¤§key" shape as in MRD_Article, with the prefix "MRD_I". For
    /// example, "1. Finns nödstopp när så är befogat?¤§MRD_I:2.4.1" splits into that question and
    /// the key "MRD_I:2.4.1": section 2.4, question 1.
    /// </summary>
    [Reuse((string)null)]
    public static class MRD_I {

        /// <summary>
        ///     Belysning¤§MRD_I:2.9 title
        /// </summary>  
        public const string MRD_I_2_9_title_Lighting = "Belysning¤§MRD_I:2.9 title";

        /// <summary>
        ///     Start¤§MRD_I:2.2 title
        /// </summary>  
        public const string MRD_I_2_2_title_Starting = "Start¤§MRD_I:2.2 title";

        /// <summary>
        ///     1. Kan start endast ske genom avsiktlig påverkan på ett för ändamålet avsett manöver…
        /// </summary>
        public const string MRD_I_2_2_1_1_Can_start_up_only_take_place_throug = "1. Kan start endast ske genom avsiktlig påverkan på ett för ändamålet avsett manöverdon?¤§MRD_I:2.2.1";

        /// <summary>
        ///     Stopp¤§MRD_I:2.3 title
        /// </summary>  
        public const string MRD_I_2_3_title_Stopping = "Stopp¤§MRD_I:2.3 title";

        /// <summary>
        ///     Nödstopp¤§MRD_I:2.4 title
        /// </summary>  
        public const string MRD_I_2_4_title_Emergency_stop = "Nödstopp¤§MRD_I:2.4 title";

        /// <summary>
        ///     Underhåll¤§MRD_I:2.13 title
        /// </summary>  
        public const string MRD_I_2_13_title_MAINTENANCE = "Underhåll¤§MRD_I:2.13 title";

        /// <summary>
        ///     Manöveranordningar och styrsystem¤§MRD_I:2.1 title
        /// </summary>  
        public const string MRD_I_2_1_title_Manoveranordningar_och_styrsystem = "Manöveranordningar och styrsystem¤§MRD_I:2.1 title";

        /// <summary>
        ///     1. Är manöveranordningarna identifierbara och märkta på ett ändamålsenligt sätt?¤§MRD…
        /// </summary>
        public const string MRD_I_2_1_1_1_Ar_manoveranordningarna_identifierb = "1. Är manöveranordningarna identifierbara och märkta på ett ändamålsenligt sätt?¤§MRD_I:2.1.1";

        /// <summary>
        ///     3. Är manöveranordningarna skyddade mot oavsiktlig påverkan?¤§MRD_I:2.1.3
        /// </summary>  
        public const string MRD_I_2_1_3_3_Ar_manoveranordningarna_skyddade_mo = "3. Är manöveranordningarna skyddade mot oavsiktlig påverkan?¤§MRD_I:2.1.3";

        /// <summary>
        ///     2. Undviks oavsiktlig återstart efter stopp (oavsett orsaken därtill eller vid avsevä…
        /// </summary>
        public const string MRD_I_2_2_2_2_Undviks_oavsiktlig_aterstart_efter = "2. Undviks oavsiktlig återstart efter stopp (oavsett orsaken därtill eller vid avsevärd förändring av driftsförhållandena, hastighet, tryck etc.)?¤§MRD_I:2.2.2";

        /// <summary>
        ///     1. Finns ett manöverdon vid varje arbetsplats som gör att utrustningen stoppas på ett…
        /// </summary>
        public const string MRD_I_2_3_1_1_Finns_ett_manoverdon_vid_varje_arbe = "1. Finns ett manöverdon vid varje arbetsplats som gör att utrustningen stoppas på ett säkert sätt?¤§MRD_I:2.3.1";

        /// <summary>
        ///     2. Har stoppanordningen prioritet över startanordningen?¤§MRD_I:2.3.2
        /// </summary>  
        public const string MRD_I_2_3_2_2_Har_stoppanordningen_prioritet_over = "2. Har stoppanordningen prioritet över startanordningen?¤§MRD_I:2.3.2";

        /// <summary>
        ///     3. Har kraftförsörjningen till drivorganen för de farliga delarna brutits när dessa s…
        /// </summary>
        public const string MRD_I_2_3_3_3_Har_kraftforsorjningen_till_drivorg = "3. Har kraftförsörjningen till drivorganen för de farliga delarna brutits när dessa stoppats (spänning till elmotorer, oljetryck till hydraulmotorer etc.)?¤§MRD_I:2.3.3";

        /// <summary>
        ///     4. Undviks att stopp eller brott i energitillförseln till styr- och drivanordningar k…
        /// </summary>
        public const string MRD_I_2_3_4_4_Undviks_att_stopp_eller_brott_i_ene = "4. Undviks att stopp eller brott i energitillförseln till styr- och drivanordningar kan leda till olycka/ohälsa eller försvåra räddningsaktioner?¤§MRD_I:2.3.4";

        /// <summary>
        ///     2. Nödstoppas utrustningen så snabbt som möjligt utan att innebära ytterligare risker?…
        /// </summary>
        public const string MRD_I_2_4_2_2_Nodstoppas_utrustningen_sa_snabbt_s = "2. Nödstoppas utrustningen så snabbt som möjligt utan att innebära ytterligare risker?¤§MRD_I:2.4.2";

        /// <summary>
        ///     Fastspänning och stabilisering¤§MRD_I:2.6 title
        /// </summary>  
        public const string MRD_I_2_6_title_Fastspanning_och_stabilisering = "Fastspänning och stabilisering¤§MRD_I:2.6 title";

        /// <summary>
        ///     Materialbrott¤§MRD_I:2.7 title
        /// </summary>  
        public const string MRD_I_2_7_title_Materialbrott = "Materialbrott¤§MRD_I:2.7 title";

        /// <summary>
        ///     Skydd och skyddsanordningar¤§MRD_I:2.8 title
        /// </summary>  
        public const string MRD_I_2_8_title_Skydd_och_skyddsanordningar = "Skydd och skyddsanordningar¤§MRD_I:2.8 title";

        /// <summary>
        ///     1. Undviks risk för kontakt med rörliga, eller andra farliga delar?¤§MRD_I:2.8.1
        /// </summary>  
        public const string MRD_I_2_8_1_1_Undviks_risk_for_kontakt_med_rorlig = "1. Undviks risk för kontakt med rörliga, eller andra farliga delar?¤§MRD_I:2.8.1";

        /// <summary>
        ///     2. Har avskärmningsskydden förregling (när skydden kan avlägsnas utan verktyg)?¤§MRD…
        /// </summary>
        public const string MRD_I_2_8_2_2_Har_avskarmningsskydden_forregling = "2. Har avskärmningsskydden förregling (när skydden kan avlägsnas utan verktyg)?¤§MRD_I:2.8.2";

        /// <summary>
        ///     3. Är skydd robust utformade med tillräckligt avstånd från riskkällan?¤§MRD_I:2.8.3
        /// </summary>  
        public const string MRD_I_2_8_3_3_Ar_skydd_robust_utformade_med_tillr = "3. Är skydd robust utformade med tillräckligt avstånd från riskkällan?¤§MRD_I:2.8.3";

        /// <summary>
        ///     4. Är skydd och skyddsanordningar tillräckligt svåra att kringgå eller sätta ur spel?…
        /// </summary>
        public const string MRD_I_2_8_4_4_Ar_skydd_och_skyddsanordningar_till = "4. Är skydd och skyddsanordningar tillräckligt svåra att kringgå eller sätta ur spel?¤§MRD_I:2.8.4";

        /// <summary>
        ///     5. Undviks att skydd och skyddsanordningar kan framkalla ytterligare risker?¤§MRD_I:2…
        /// </summary>
        public const string MRD_I_2_8_5_5_Undviks_att_skydd_och_skyddsanordni = "5. Undviks att skydd och skyddsanordningar kan framkalla ytterligare risker?¤§MRD_I:2.8.5";

        /// <summary>
        ///     6. Undviks att skydd onödigt begränsar överblicken över processen?¤§MRD_I:2.8.6
        /// </summary>  
        public const string MRD_I_2_8_6_6_Undviks_att_skydd_onodigt_begransar = "6. Undviks att skydd onödigt begränsar överblicken över processen?¤§MRD_I:2.8.6";

        /// <summary>
        ///     Hög eller låg temperatur¤§MRD_I:2.10 title
        /// </summary>  
        public const string MRD_I_2_10_title_Hog_eller_lag_temperatur = "Hög eller låg temperatur¤§MRD_I:2.10 title";

        /// <summary>
        ///     Varningssystem¤§MRD_I:2.11 title
        /// </summary>  
        public const string MRD_I_2_11_title_Varningssystem = "Varningssystem¤§MRD_I:2.11 title";

        /// <summary>
        ///     1. Kan utrustningen underhållas på ett säkert sätt?¤§MRD_I:2.13.1
        /// </summary>  
        public const string MRD_I_2_13_1_1_Kan_utrustningen_underhallas_pa_et = "1. Kan utrustningen underhållas på ett säkert sätt?¤§MRD_I:2.13.1";

        /// <summary>
        ///     2. Kan underhåll göras på avstängd maskin?¤§MRD_I:2.13.2
        /// </summary>  
        public const string MRD_I_2_13_2_2_Kan_underhall_goras_pa_avstangd_ma = "2. Kan underhåll göras på avstängd maskin?¤§MRD_I:2.13.2";

        /// <summary>
        ///     3. Kan underhåll utföras säkert via andra skyddsåtgärder eller utanför riskområde da…
        /// </summary>
        public const string MRD_I_2_13_3_3_Kan_underhall_utforas_sakert_via_a = "3. Kan underhåll utföras säkert via andra skyddsåtgärder eller utanför riskområde då det krävs att maskinen är igång?¤§MRD_I:2.13.3";

        /// <summary>
        ///     Frånkoppling av energitillförsel¤§MRD_I:2.14 title
        /// </summary>  
        public const string MRD_I_2_14_title_Frankoppling_av_energitillforsel = "Frånkoppling av energitillförsel¤§MRD_I:2.14 title";

        /// <summary>
        ///     1. Är det enkelt att hantera och identifiera utrustning för energifrånkoppling?¤§MRD_I…
        /// </summary>
        public const string MRD_I_2_14_1_1_Ar_det_enkelt_att_hantera_och_iden = "1. Är det enkelt att hantera och identifiera utrustning för energifrånkoppling?¤§MRD_I:2.14.1";

        /// <summary>
        ///     2. Kan från- och återinkoppling ske utan fara?¤§MRD_I:2.14.2
        /// </summary>  
        public const string MRD_I_2_14_2_2_Kan_fran_och_aterinkoppling_ske_u = "2. Kan från- och återinkoppling ske utan fara?¤§MRD_I:2.14.2";

        /// <summary>
        ///     3. Kan alla energifrånkopplingar låsas där så krävs för säker frånkoppling?¤§MRD_I:2…
        /// </summary>
        public const string MRD_I_2_14_3_3_Kan_alla_energifrankopplingar_lasa = "3. Kan alla energifrånkopplingar låsas där så krävs för säker frånkoppling?¤§MRD_I:2.14.3";

        /// <summary>
        ///     Märkning, skyltar och varningsanordningar¤§MRD_I:2.15 title
        /// </summary>  
        public const string MRD_I_2_15_title_Markning_skyltar_och_varningsano = "Märkning, skyltar och varningsanordningar¤§MRD_I:2.15 title";

        /// <summary>
        ///     Tillträdesvägar och arbetsområden¤§MRD_I:2.16 title
        /// </summary>  
        public const string MRD_I_2_16_title_Tilltradesvagar_och_arbetsomraden = "Tillträdesvägar och arbetsområden¤§MRD_I:2.16 title";

        /// <summary>
        ///     Brandrisk och utsläpp¤§MRD_I:2.17 title
        /// </summary>  
        public const string MRD_I_2_17_title_Brandrisk_och_utslapp = "Brandrisk och utsläpp¤§MRD_I:2.17 title";

        /// <summary>
        ///     1. Undviks risk för brand eller överhettning?¤§MRD_I:2.17.1
        /// </summary>  
        public const string MRD_I_2_17_1_1_Undviks_risk_for_brand_eller_overh = "1. Undviks risk för brand eller överhettning?¤§MRD_I:2.17.1";

        /// <summary>
        ///     2. Undviks risk för utsläpp, lagring av t.ex. gas, damm, vätska, ånga som produceras…
        /// </summary>
        public const string MRD_I_2_17_2_2_Undviks_risk_for_utslapp_lagring = "2. Undviks risk för utsläpp, lagring av t.ex. gas, damm, vätska, ånga som produceras av arbetsutrustningen?¤§MRD_I:2.17.2";

        /// <summary>
        ///     Explosionsrisk¤§MRD_I:2.18 title
        /// </summary>  
        public const string MRD_I_2_18_title_Explosionsrisk = "Explosionsrisk¤§MRD_I:2.18 title";

        /// <summary>
        ///     Elektriska risker¤§MRD_I:2.19 title
        /// </summary>  
        public const string MRD_I_2_19_title_Elektriska_risker = "Elektriska risker¤§MRD_I:2.19 title";

        /// <summary>
        ///     1. Kan den åkandes säkerhet garanteras under förflyttning?¤§MRD_I:3.1.1
        /// </summary>  
        public const string MRD_I_3_1_1_1_Kan_den_akandes_sakerhet_garanteras = "1. Kan den åkandes säkerhet garanteras under förflyttning?¤§MRD_I:3.1.1";

        /// <summary>
        ///     BILAGA I - MINIMIKRAV (Tekniska krav)¤§MRD_I:header
        /// </summary>  
        public const string MRD_I_header_ANNEX_I_MINIMUM_REQUIREMENTS_Techn = "BILAGA I - MINIMIKRAV (Tekniska krav)¤§MRD_I:header";

        /// <summary>
        ///     I 1. Allmänt¤§MRD_I:1 header
        /// </summary>  
        public const string MRD_I_1_header_I_1_General_comment = "I 1. Allmänt¤§MRD_I:1 header";

        /// <summary>
        ///     I 2. Allmänna minimikrav för arbetsutrustning¤§MRD_I:2 header
        /// </summary>  
        public const string MRD_I_2_header_I_2_General_minimum_requirements_a = "I 2. Allmänna minimikrav för arbetsutrustning¤§MRD_I:2 header";

        /// <summary>
        ///     2. Är manöveranordningar placerade utanför riskområdet?¤§MRD_I:2.1.2
        /// </summary>  
        public const string MRD_I_2_1_2_2_Are_control_devices_located_outside = "2. Är manöveranordningar placerade utanför riskområdet?¤§MRD_I:2.1.2";

        /// <summary>
        ///     4. Kan operatör från den huvudsakliga manöverplatsen se att inga personer befinner si…
        /// </summary>
        public const string MRD_I_2_1_4_4_Is_it_possible_for_the_operator_to = "4. Kan operatör från den huvudsakliga manöverplatsen se att inga personer befinner sig i riskområde?¤§MRD_I:2.1.4";

        /// <summary>
        ///     Om nej på fråga 4,¤§MRD_I:2.1 subheader1
        /// </summary>  
        public const string MRD_I_2_1_subheader1_If_no_to_question_4 = "Om nej på fråga 4,¤§MRD_I:2.1 subheader1";

        /// <summary>
        ///     5.    finns det ljud- eller ljussignaler som varnar?¤§MRD_I:2.1.5
        /// </summary>  
        public const string MRD_I_2_1_5_5__are_there_audible_or_visual_warn = "5.    finns det ljud- eller ljussignaler som varnar?¤§MRD_I:2.1.5";

        /// <summary>
        ///     6. Är styrsystemet säkert och har det valts med hänsyn till de fel, störningar och p…
        /// </summary>
        public const string MRD_I_2_1_6_6_Is_the_control_system_safe_and_has = "6. Är styrsystemet säkert och har det valts med hänsyn till de fel, störningar och påkänningar som kan förutses under de förhållanden arbetsutrustningen används?¤§MRD_I:2.1.6";

        /// <summary>
        ///     1. Finns nödstopp när så är befogat?¤§MRD_I:2.4.1
        /// </summary>  
        public const string MRD_I_2_4_1_1_Is_there_an_emergency_stop_where_ap = "1. Finns nödstopp när så är befogat?¤§MRD_I:2.4.1";

        /// <summary>
        ///     Fallande föremål, utkast och utsläpp av gas, vätska eller damm¤§MRD_I:2.5 title
        /// </summary>
        public const string MRD_I_2_5_title_Falling_objects_projections_and_e = "Fallande föremål, utkast och utsläpp av gas, vätska eller damm¤§MRD_I:2.5 title";

        /// <summary>
        ///     1. Undviks att maskindelar, material eller verktyg faller eller kastas ut?¤§MRD_I:2.5.1
        /// </summary>
        public const string MRD_I_2_5_1_1_Can_falls_or_projections_of_machine = "1. Undviks att maskindelar, material eller verktyg faller eller kastas ut?¤§MRD_I:2.5.1";

        /// <summary>
        ///     2. Undviks risker för utsläpp av gas, ånga, vätskor eller damm?¤§MRD_I:2.5.2
        /// </summary>  
        public const string MRD_I_2_5_2_2_Can_the_risks_of_emissions_of_gas = "2. Undviks risker för utsläpp av gas, ånga, vätskor eller damm?¤§MRD_I:2.5.2";

        /// <summary>
        ///     1. Undviks risk för instabilitet hos maskin, verktyg eller redskap?¤§MRD_I:2.6.1
        /// </summary>  
        public const string MRD_I_2_6_1_1_Can_the_risk_of_machinery_tools_or = "1. Undviks risk för instabilitet hos maskin, verktyg eller redskap?¤§MRD_I:2.6.1";

        /// <summary>
        ///     1. Undviks fara för brott eller sprängning hos utrustningen eller dess delar?¤§MRD_I:…
        /// </summary>
        public const string MRD_I_2_7_1_1_Can_the_risk_of_rupture_of_the_equi = "1. Undviks fara för brott eller sprängning hos utrustningen eller dess delar?¤§MRD_I:2.7.1";

        /// <summary>
        ///     7. Tillåts nödvändiga ingrepp för underhåll, montering och byte av delar, om möjligt …
        /// </summary>
        public const string MRD_I_2_8_7_7_Are_the_necessary_operations_allowe = "7. Tillåts nödvändiga ingrepp för underhåll, montering och byte av delar, om möjligt utan att skyddsanordningar måste demonteras?¤§MRD_I:2.8.7";

        /// <summary>
        ///     1. Är belysningen tillräcklig för alla arbeten i utrustningen?¤§MRD_I:2.9.1
        /// </summary>  
        public const string MRD_I_2_9_1_1_Is_the_lighting_adequate_for_all_wo = "1. Är belysningen tillräcklig för alla arbeten i utrustningen?¤§MRD_I:2.9.1";

        /// <summary>
        ///     1. Är alla varma och kalla ytor skyddade för åtkomst?¤§MRD_I:2.10.1
        /// </summary>  
        public const string MRD_I_2_10_1_1_Are_all_hot_and_cold_surfaces_prot = "1. Är alla varma och kalla ytor skyddade för åtkomst?¤§MRD_I:2.10.1";

        /// <summary>
        ///     1. Om varningssystem finns, är de då lätta att upptäcka och förstå?¤§MRD_I:2.11.1
        /// </summary>  
        public const string MRD_I_2_11_1_1_If_there_are_warning_devices_in_pl = "1. Om varningssystem finns, är de då lätta att upptäcka och förstå?¤§MRD_I:2.11.1";

        /// <summary>
        ///     Arbetsutrustningens ändamål¤§MRD_I:2.12 title
        /// </summary>  
        public const string MRD_I_2_12_title_Purpose_of_work_equipment = "Arbetsutrustningens ändamål¤§MRD_I:2.12 title";

        /// <summary>
        ///     1. Används arbetsutrustningen endast för det ändamål och under de förutsättningar den…
        /// </summary>
        public const string MRD_I_2_12_1_1_Is_the_work_equipment_used_only_fo = "1. Används arbetsutrustningen endast för det ändamål och under de förutsättningar den är lämpad för?¤§MRD_I:2.12.1";

        /// <summary>
        ///     4. Om det finns underhållsjournal hålls den aktuell?¤§MRD_I:2.13.4
        /// </summary>  
        public const string MRD_I_2_13_4_4_If_there_is_a_maintenance_log_is = "4. Om det finns underhållsjournal hålls den aktuell?¤§MRD_I:2.13.4";

        /// <summary>
        ///     Är maskinen försedd med märkning, skyltar och nödvändiga varningsanordningar?¤§MRD_I…
        /// </summary>  
        public const string MRD_I_2_15_1_Is_the_machine_equipped_with_markings = "Är maskinen försedd med märkning, skyltar och nödvändiga varningsanordningar?¤§MRD_I:2.15.1";

        /// <summary>
        ///     1. Finns säkra tillträdesvägar till alla ställen där detta fordras för att köra, just…
        /// </summary>
        public const string MRD_I_2_16_1_1_Are_there_secure_means_of_access_t = "1. Finns säkra tillträdesvägar till alla ställen där detta fordras för att köra, justera eller underhålla utrustningen på ett säkert sätt?¤§MRD_I:2.16.1";

        /// <summary>
        ///     1. Undviks explosionsrisk i utrustningen (p.g.a. ämnen som framställs, används vid dr…
        /// </summary>
        public const string MRD_I_2_18_1_1_Can_the_risk_of_explosion_in_the_e = "1. Undviks explosionsrisk i utrustningen (p.g.a. ämnen som framställs, används vid drift eller som lagras i den)?¤§MRD_I:2.18.1";

        /// <summary>
        ///     1. Undviks risk för direkt eller indirekt kontakt med elektricitet?¤§MRD_I:2.19.1
        /// </summary>  
        public const string MRD_I_2_19_1_1_Can_the_risk_of_direct_or_indirect = "1. Undviks risk för direkt eller indirekt kontakt med elektricitet?¤§MRD_I:2.19.1";

        /// <summary>
        ///     I 3. Ytterligare minimikrav för särskild arbetsutrustning¤§MRD_I:3 header
        /// </summary>  
        public const string MRD_I_3_header_I_3_Additional_minimum_requirement = "I 3. Ytterligare minimikrav för särskild arbetsutrustning¤§MRD_I:3 header";

        /// <summary>
        ///     Rörliga arbetsutrustningar, både självgående och icke självgående¤§MRD_I:3.1 title
        /// </summary>  
        public const string MRD_I_3_1_title_Mobile_work_equipment_whether_or = "Rörliga arbetsutrustningar, både självgående och icke självgående¤§MRD_I:3.1 title";

        /// <summary>
        ///     [b]3.1.1 Förflyttning av arbetstagare[/b]¤§MRD_I:3.1 subheader1
        /// </summary>  
        public const string MRD_I_3_1_subheader1_b_3_1_1_Moving_of_workers = "[b]3.1.1 Förflyttning av arbetstagare[/b]¤§MRD_I:3.1 subheader1";

        /// <summary>
        ///     2. Finns risk för att fastna i hjul eller transportband?¤§MRD_I:3.1.2
        /// </summary>  
        public const string MRD_I_3_1_2_2_Is_there_a_risk_of_being_trapped_by = "2. Finns risk för att fastna i hjul eller transportband?¤§MRD_I:3.1.2";

        /// <summary>
        ///     [b]3.1.2 Blockering i kraftöverföringen[/b]¤§MRD_I:3.1.subheader2
        /// </summary>  
        public const string MRD_I_3_1_subheader2_b_3_1_2_Seizure_of_the_drive = "[b]3.1.2 Blockering i kraftöverföringen[/b]¤§MRD_I:3.1.subheader2";

        /// <summary>
        ///     3. Undviks risker från överförd kraft mellan arbetsutrustningar vid fastkörning eller…
        /// </summary>
        public const string MRD_I_3_1_3_3_Can_the_risks_from_energy_transferr = "3. Undviks risker från överförd kraft mellan arbetsutrustningar vid fastkörning eller blockering?¤§MRD_I:3.1.3";

        /// <summary>
        ///     [b]3.1.3 Kraftöverföringaxel[/b]¤§MRD_I:3.1.subheader3
        /// </summary>  
        public const string MRD_I_3_1_subheader3_b_3_1_3_Transmission_shaft = "[b]3.1.3 Kraftöverföringaxel[/b]¤§MRD_I:3.1.subheader3";

        /// <summary>
        ///     4. Undviks risk med att kraftöverföringsaxlar släpar i marken?¤§MRD_I:3.1.4
        /// </summary>  
        public const string MRD_I_3_1_4_4_Can_the_risk_of_transmission_shafts = "4. Undviks risk med att kraftöverföringsaxlar släpar i marken?¤§MRD_I:3.1.4";

        /// <summary>
        ///     [b]3.1.4 Tippning[/b]¤§MRD_I:3.1.subheader4
        /// </summary>  
        public const string MRD_I_3_1_subheader4_b_3_1_4_Tilting_Roll_over_b = "[b]3.1.4 Tippning[/b]¤§MRD_I:3.1.subheader4";

        /// <summary>
        ///     5. Undviks risk genom skydd som förhindrar tippning mer än ett kvarts varv?¤§MRD_I:3…
        /// </summary>
        public const string MRD_I_3_1_5_5_Can_risk_be_avoided_by_a_protection = "5. Undviks risk genom skydd som förhindrar tippning mer än ett kvarts varv?¤§MRD_I:3.1.5";

        /// <summary>
        ///     Om nej på fråga 5,¤§MRD_I:3.1.subheader5
        /// </summary>  
        public const string MRD_I_3_1_subheader5_If_no_to_question_5 = "Om nej på fråga 5,¤§MRD_I:3.1.subheader5";

        /// <summary>
        ///     6.    finns det ett skyddat utrymme runt den åkande? Eller,¤§MRD_I:3.1.6
        /// </summary>  
        public const string MRD_I_3_1_6_6__is_there_a_protected_space_aroun = "6.    finns det ett skyddat utrymme runt den åkande? Eller,¤§MRD_I:3.1.6";

        /// <summary>
        ///     7.    finns det en annan anordning som ger samma resultat?¤§MRD_I:3.1.7
        /// </summary>  
        public const string MRD_I_3_1_7_7__is_there_another_device_that_has = "7.    finns det en annan anordning som ger samma resultat?¤§MRD_I:3.1.7";

        /// <summary>
        ///     [b]3.1.5 Gaffeltruckar[/b]¤§MRD_I:3.1.subheader6
        /// </summary>  
        public const string MRD_I_3_1_subheader6_b_3_1_5_Fork_lift_trucks_b = "[b]3.1.5 Gaffeltruckar[/b]¤§MRD_I:3.1.subheader6";

        /// <summary>
        ///     8. Undviks vältrisk?¤§MRD_I:3.1.8
        /// </summary>  
        public const string MRD_I_3_1_8_8_Can_the_risk_of_overturning_be_avoi = "8. Undviks vältrisk?¤§MRD_I:3.1.8";

        /// <summary>
        ///     Om nej på fråga 8,¤§MRD_I:3.1.subheader7
        /// </summary>  
        public const string MRD_I_3_1_subheader7_If_no_to_question_8 = "Om nej på fråga 8,¤§MRD_I:3.1.subheader7";

        /// <summary>
        ///     Om nej på fråga 8,¤§MRD_I:3.2 subheader5
        /// </summary>  
        public const string MRD_I_3_2_subheader5_If_no_to_question_8 = "Om nej på fråga 8,¤§MRD_I:3.2 subheader5";

        /// <summary>
        ///     9.    finns förarhytt?¤§MRD_I:3.1.9
        /// </summary>  
        public const string MRD_I_3_1_9_9__is_there_an_enclosure_for_the_dr = "9.    finns förarhytt?¤§MRD_I:3.1.9";

        /// <summary>
        ///     10.  finns annan anordning som förhindrar att arbetstagare kläms?¤§MRD_I:3.1.10
        /// </summary>  
        public const string MRD_I_3_1_10_10__is_there_any_other_structure_t = "10.  finns annan anordning som förhindrar att arbetstagare kläms?¤§MRD_I:3.1.10";

        /// <summary>
        ///     [b]3.1.6 Självgående arbetsutrustning[/b]¤§MRD_I:3.1.subheader8
        /// </summary>  
        public const string MRD_I_3_1_subheader8_b_3_1_6_Self_propelled_work = "[b]3.1.6 Självgående arbetsutrustning[/b]¤§MRD_I:3.1.subheader8";

        /// <summary>
        ///     11. Undviks risker för självgående arbetsutrustning som är i rörelse?¤§MRD_I:3.1.11
        /// </summary>  
        public const string MRD_I_3_1_11_11_Can_the_risks_associated_with_sel = "11. Undviks risker för självgående arbetsutrustning som är i rörelse?¤§MRD_I:3.1.11";

        /// <summary>
        ///     12. Undviks att den obehörigen sätts igång?¤§MRD_I:3.1.12
        /// </summary>  
        public const string MRD_I_3_1_12_12_Can_unauthorised_start_up_be_avoi = "12. Undviks att den obehörigen sätts igång?¤§MRD_I:3.1.12";

        /// <summary>
        ///     13. Begränsas följderna vid en kollision mellan flera spårbundna utrustningar som är …
        /// </summary>
        public const string MRD_I_3_1_13_13_Are_the_consequences_of_a_collisi = "13. Begränsas följderna vid en kollision mellan flera spårbundna utrustningar som är i rörelse?¤§MRD_I:3.1.13";

        /// <summary>
        ///     14. Finns broms och stoppanordningar inklusive nödstopp när så krävs?¤§MRD_I:3.1.14
        /// </summary>  
        public const string MRD_I_3_1_14_14_Are_braking_and_stopping_devices = "14. Finns broms och stoppanordningar inklusive nödstopp när så krävs?¤§MRD_I:3.1.14";

        /// <summary>
        ///     15. Är sikten tillräcklig?¤§MRD_I:3.1.15
        /// </summary>  
        public const string MRD_I_3_1_15_15_Is_visibility_adequate = "15. Är sikten tillräcklig?¤§MRD_I:3.1.15";

        /// <summary>
        ///     16. Är belysning tillräcklig vid arbete i mörker?¤§MRD_I:3.1.16
        /// </summary>  
        public const string MRD_I_3_1_16_16_Is_lighting_adequate_when_working = "16. Är belysning tillräcklig vid arbete i mörker?¤§MRD_I:3.1.16";

        /// <summary>
        ///     17. Finns släckutrustning lättillgängligt (vid brandfara)?¤§MRD_I:3.1.17
        /// </summary>  
        public const string MRD_I_3_1_17_17_Are_fire_fighting_appliances_easi = "17. Finns släckutrustning lättillgängligt (vid brandfara)?¤§MRD_I:3.1.17";

        /// <summary>
        ///     18. Stannar fjärrstyrd utrustning när den kommer utanför kontrollområdet?¤§MRD_I:3.1.…
        /// </summary>
        public const string MRD_I_3_1_18_18_Does_remote_controlled_equipment = "18. Stannar fjärrstyrd utrustning när den kommer utanför kontrollområdet?¤§MRD_I:3.1.18";

        /// <summary>
        ///     19. Undviks risk för påkörning vid fjärrmanövrerad utrustning (påkörningsskydd)?¤§MR…
        /// </summary>
        public const string MRD_I_3_1_19_19_Can_the_risk_of_impact_with_remot = "19. Undviks risk för påkörning vid fjärrmanövrerad utrustning (påkörningsskydd)?¤§MRD_I:3.1.19";

        /// <summary>
        ///     Minimikrav för arbetsutrustning som används för lyft av last¤§MRD_I:3.2 title
        /// </summary>  
        public const string MRD_I_3_2_title_Minimum_requirements_for_work_equi = "Minimikrav för arbetsutrustning som används för lyft av last¤§MRD_I:3.2 title";

        /// <summary>
        ///     [b]3.2.1 Styrka och stabiliteten vid användning av utrustning[/b]¤§MRD_I:3.2 subheade…
        /// </summary>
        public const string MRD_I_3_2_subheader1_b_3_2_1_Strength_and_stabil = "[b]3.2.1 Styrka och stabiliteten vid användning av utrustning[/b]¤§MRD_I:3.2 subheader1";

        /// <summary>
        ///     1. Är styrkan och stabiliteten garanterad vid permanent installerad utrustning?¤§MRD_…
        /// </summary>
        public const string MRD_I_3_2_1_1_Are_the_strength_and_stability_ensu = "1. Är styrkan och stabiliteten garanterad vid permanent installerad utrustning?¤§MRD_I:3.2.1";

        /// <summary>
        ///     [b]3.2.2 Märkning[/b]¤§MRD_I:3.2 subheader2
        /// </summary>  
        public const string MRD_I_3_2_subheader2_b_3_2_2_Markings_b = "[b]3.2.2 Märkning[/b]¤§MRD_I:3.2 subheader2";

        /// <summary>
        ///     2. Är lyftande maskin eller maskinens olika sammansättningar tydligt märkt med sin no…
        /// </summary>
        public const string MRD_I_3_2_2_2_Is_lifting_machinery_or_each_config = "2. Är lyftande maskin eller maskinens olika sammansättningar tydligt märkt med sin nominella belastning?¤§MRD_I:3.2.2";

        /// <summary>
        ///     3. Är lyfttillbehör märkta så att de kan användas på säkert sätt?¤§MRD_I:3.2.3
        /// </summary>  
        public const string MRD_I_3_2_3_3_Are_accessories_for_lifting_marked = "3. Är lyfttillbehör märkta så att de kan användas på säkert sätt?¤§MRD_I:3.2.3";

        /// <summary>
        ///     4. Är arbetsutrustning som inte är avsedd att användas för personlyft men som felakt…
        /// </summary>
        public const string MRD_I_3_2_4_4_Is_work_equipment_that_is_not_desig = "4. Är arbetsutrustning som inte är avsedd att användas för personlyft men som felaktigt kan användas för detta märkt med på lämpligt sätt?¤§MRD_I:3.2.4";

        /// <summary>
        ///     [b]3.2.3 Permanent installerad arbetsutrustning[/b]¤§MRD_I:3.2 subheader3
        /// </summary>  
        public const string MRD_I_3_2_subheader3_b_3_2_3_Permanently_installe = "[b]3.2.3 Permanent installerad arbetsutrustning[/b]¤§MRD_I:3.2 subheader3";

        /// <summary>
        ///     5.  Undviks att lasten kolliderar med arbetstagarna?¤§MRD_I:3.2.5
        /// </summary>  
        public const string MRD_I_3_2_5_5_Can_the_load_striking_the_workers = "5.  Undviks att lasten kolliderar med arbetstagarna?¤§MRD_I:3.2.5";

        /// <summary>
        ///     6. Undviks att lasten oavsiktligen kränger eller faller?¤§MRD_I:3.2.6
        /// </summary>  
        public const string MRD_I_3_2_6_6_Can_the_load_unintentionally_drifti = "6. Undviks att lasten oavsiktligen kränger eller faller?¤§MRD_I:3.2.6";

        /// <summary>
        ///     7. Undviks att lasten lossas oaviktligt?¤§MRD_I:3.2.7
        /// </summary>  
        public const string MRD_I_3_2_7_7_Can_the_unintentional_release_of_th = "7. Undviks att lasten lossas oaviktligt?¤§MRD_I:3.2.7";

        /// <summary>
        ///     [b]3.2.4 Arbetutrustning för lyft av eller flytt av arbetstagare[/b]¤§MRD_I:3.2 subhe…
        /// </summary>
        public const string MRD_I_3_2_subheader4_b_3_2_4_Work_equipment_for = "[b]3.2.4 Arbetutrustning för lyft av eller flytt av arbetstagare[/b]¤§MRD_I:3.2 subheader4";

        /// <summary>
        ///     8. Finns lämpliga anordningar som hindrar att en korg faller?¤§MRD_I:3.2.8
        /// </summary>  
        public const string MRD_I_3_2_8_8_Can_the_car_where_one_exists_be_p = "8. Finns lämpliga anordningar som hindrar att en korg faller?¤§MRD_I:3.2.8";

        /// <summary>
        ///     9.    finns lina med högre säkerhetskoefficient?¤§MRD_I:3.2.9
        /// </summary>  
        public const string MRD_I_3_2_9_9__is_there_a_suspension_rope_with = "9.    finns lina med högre säkerhetskoefficient?¤§MRD_I:3.2.9";

        /// <summary>
        ///     10. Undviks att användaren själv faller ur korgen?¤§MRD_I:3.2.10
        /// </summary>  
        public const string MRD_I_3_2_10_10_Can_the_risk_of_the_user_falling = "10. Undviks att användaren själv faller ur korgen?¤§MRD_I:3.2.10";

        /// <summary>
        ///     11. Undviks att användaren krossas, kläms eller körs på?¤§MRD_I:3.2.11
        /// </summary>  
        public const string MRD_I_3_2_11_11_Can_the_risk_of_the_user_being_cr = "11. Undviks att användaren krossas, kläms eller körs på?¤§MRD_I:3.2.11";

        /// <summary>
        ///     12. Undviks att användaren till följd av olyckshändelse blir instängd i korgen?¤§MRD…
        /// </summary>
        public const string MRD_I_3_2_12_12_Can_the_risk_of_the_user_being_tr = "12. Undviks att användaren till följd av olyckshändelse blir instängd i korgen?¤§MRD_I:3.2.12";
    }
}
