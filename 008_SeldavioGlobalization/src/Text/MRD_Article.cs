using Seldavio.Toolbox.WorkInProgress;


namespace Seldavio.Globalization.Text {
    /// <summary>
    /// Every value has the same shape: display text, then the separator "¤§", then a key of the
    /// form class name, colon, item number and role. For example, "2. Är hänsyn …
    /// arbetsplatsen?¤§MRD_A:3.2" splits into the Swedish question and the key "MRD_A:3.2", which
    /// is article 3, question 2.
    /// </summary>
    [Reuse((string)null)]
    public static class MRD_Article {

        /// <summary>
        ///     Information¤§MRD_A:8 subtitle
        /// </summary>  
        public const string MRD_A_8_subtitle_INFORMATION = "Information¤§MRD_A:8 subtitle";

        /// <summary>
        ///     Artiklar 3-10 – ARBETSGIVARENS SKYLDIGHETER¤§MRD_A:header
        /// </summary>  
        public const string MRD_A_header_ARTICLES_3_10_EMPLOYERS_OBLIGATION = "Artiklar 3-10 – ARBETSGIVARENS SKYLDIGHETER¤§MRD_A:header";

        /// <summary>
        ///     Artikel 3 - Allmänna skyldigheter¤§MRD_A:3 title
        /// </summary>  
        public const string MRD_A_3_title_Article_3_General_obligations = "Artikel 3 - Allmänna skyldigheter¤§MRD_A:3 title";

        /// <summary>
        ///     Val av arbetsutrustning¤§MRD_A:3 subtitle
        /// </summary>  
        public const string MRD_A_3_subtitle_Selection_of_work_equipment = "Val av arbetsutrustning¤§MRD_A:3 subtitle";

        /// <summary>
        ///     Arbetsutrustning definition:
        ///
        ///Varje maskin, apparat, verktyg eller installation, som används i arbetet.¤§MRD_A:3 description
        /// </summary>  
        public const string MRD_A_3_description_Definition_of_work_equipment = "Arbetsutrustning definition:\nVarje maskin, apparat, verktyg eller installation, som används i arbetet.¤§MRD_A:3 description";

        /// <summary>
        ///     1. Är valet av arbetsutrustning lämplig för det arbete som ska utföras?¤§MRD_A:3.1
        /// </summary>  
        public const string MRD_A_3_1_1_Is_the_work_equipment_selected_suitab = "1. Är valet av arbetsutrustning lämplig för det arbete som ska utföras?¤§MRD_A:3.1";

        /// <summary>
        ///     2. Är hänsyn tagen till förutsättningar och risker som finns på arbetsplatsen?¤§MRD_A…
        /// </summary>
        public const string MRD_A_3_2_2_Are_working_conditions_and_hazards_at = "2. Är hänsyn tagen till förutsättningar och risker som finns på arbetsplatsen?¤§MRD_A:3.2";

        /// <summary>
        ///     3. Är lämpliga åtgärder vidtagna för att minimera risker som inte går att undvika?¤§…
        /// </summary>
        public const string MRD_A_3_3_3_Have_appropriate_measures_been_taken = "3. Är lämpliga åtgärder vidtagna för att minimera risker som inte går att undvika?¤§MRD_A:3.3";

        /// <summary>
        ///     Artikel 4 - Regler om arbetsutrustning¤§MRD_A:4 title
        /// </summary>  
        public const string MRD_A_4_title_Article_4_Rules_concerning_work_eq = "Artikel 4 - Regler om arbetsutrustning¤§MRD_A:4 title";

        /// <summary>
        ///     Anskaffning och användning¤§MRD_A:4 subtitle
        /// </summary>  
        public const string MRD_A_4_subtitle_Acquisition_and_use = "Anskaffning och användning¤§MRD_A:4 subtitle";

        /// <summary>
        ///     Beakta:
        ///För viss arbetsutrustning t.ex. enkla tryckkärl, leksaker och elektrisk utrustning fanns direktiv före 1995. Om denna arbetsutrustning är tillverkad före 1995 ska den då uppfylla respektive direktiv i stället för bilaga I.
        ///För maskiner gäller krav på CE-märkning från 1 januari 1995.
        ///För rörlig arbetsutrustning (både självgående och icke självgående) eller arbetsutrustning som används för lyft av last gällde CE-märkningskrav vid tillverkning fr.o.m. 5 december 1998.¤§MRD_A:4 description
        /// </summary>  
        public const string MRD_A_4_description_Note_that_For_some_work_equi = "Beakta:\nFör viss arbetsutrustning t.ex. enkla tryckkärl, leksaker och elektrisk utrustning fanns direktiv före 1995. Om denna arbetsutrustning är tillverkad före 1995 ska den då uppfylla respektive direktiv i stället för bilaga I. \nFör maskiner gäller krav på CE-märkning från 1 januari 1995.\nFör rörlig arbetsutrustning (både självgående och icke självgående) eller arbetsutrustning som används för lyft av last gällde CE-märkningskrav vid tillverkning fr.o.m. 5 december 1998.¤§MRD_A:4 description";

        /// <summary>
        ///     1. Är arbetsutrustningen ställd till förfogande fr.o.m. 1 januari 1995?¤§MRD_A:4.1
        /// </summary>  
        public const string MRD_A_4_1_1_Was_the_work_equipment_made_available = "1. Är arbetsutrustningen ställd till förfogande fr.o.m. 1 januari 1995?¤§MRD_A:4.1";

        /// <summary>
        ///     Om Ja på fråga 1,¤§MRD_A:4 subheader1
        /// </summary>  
        public const string MRD_A_4_subheader1_If_yes_to_question_1 = "Om Ja på fråga 1,¤§MRD_A:4 subheader1";

        /// <summary>
        ///     2.    omfattas arbetsutrustningen av något direktiv som är utfärdat av europeiska gemens…
        /// </summary>
        public const string MRD_A_4_2_2__is_the_work_equipment_covered_by_a = "2.    omfattas arbetsutrustningen av något direktiv som är utfärdat av europeiska gemenskapen?¤§MRD_A:4.2";

        /// <summary>
        ///     Om ja på fråga 2 ska arbetsutrustningen uppfylla respektive direktiv.¤§MRD_A:4 subh…
        /// </summary>
        public const string MRD_A_4_subheader2_If_yes_to_question_2_the_work = "Om ja på fråga 2 ska arbetsutrustningen uppfylla respektive direktiv.¤§MRD_A:4 subheader2";

        /// <summary>
        ///     Om nej på fråga 1 eller fråga 2 ska arbetsutrustningen uppfylla bilaga I i detta direk…
        /// </summary>
        public const string MRD_A_4_subheader3_If_no_to_question_1_or_question = "Om nej på fråga 1 eller fråga 2 ska arbetsutrustningen uppfylla bilaga I i detta direktiv (2009/104/EG).¤§MRD_A:4 subheader3";

        /// <summary>
        ///     All arbetsutrustning ska när den används uppfylla bilaga II i detta direktiv (2009/10…
        /// </summary>
        public const string MRD_A_4_subheader4_When_in_use_all_work_equipment = "All arbetsutrustning ska när den används uppfylla bilaga II i detta direktiv (2009/104/EG).¤§MRD_A:4 subheader4";

        /// <summary>
        ///     3. Finns rutiner så att tillfredsställande underhåll görs så länge arbetsutrustninge…
        /// </summary>
        public const string MRD_A_4_3_3_Are_there_procedures_in_place_so_that = "3. Finns rutiner så att tillfredsställande underhåll görs så länge arbetsutrustningen används?¤§MRD_A:4.3";

        /// <summary>
        ///     Artikel 5 - Kontroll av arbetsutrustning¤§MRD_A:5 title
        /// </summary>  
        public const string MRD_A_5_title_Article_5_Inspection_of_work_equip = "Artikel 5 - Kontroll av arbetsutrustning¤§MRD_A:5 title";

        /// <summary>
        ///     Installation/Riggning¤§MRD_A:5 subtitle
        /// </summary>  
        public const string MRD_A_5_subtitle_Installation = "Installation/Riggning¤§MRD_A:5 subtitle";

        /// <summary>
        ///     Beakta:
        ///Punkten gäller sådana arbetsutrustningar där säkerheten är beroende av hur den installeras/ri…
        /// </summary>
        public const string MRD_A_5_description_Note_The_item_applies_to_suc = "Beakta:\nPunkten gäller sådana arbetsutrustningar där säkerheten är beroende av hur den installeras/riggas.\n\n(2) Negativ påverkan kan innebära t.ex.:\n- miljöpåverkan t.ex. kemikalier, väder och vind\n- felaktig hantering av arbetsutrustningen\n- ombyggnader\n- långa perioder av stillestånd¤§MRD_A:5 description";

        /// <summary>
        ///     1. Är säkerheten på arbetsutrustningen beroende på installationen/ominstallation oc…
        /// </summary>
        public const string MRD_A_5_1_1_Does_the_safety_of_the_work_equipment = "1. Är säkerheten på arbetsutrustningen beroende på installationen/ominstallation och är den i så fall kontrollerad av behörig person?¤§MRD_A:5.1";

        /// <summary>
        ///     2. Är arbetsutrustningen sådan att risken för farliga situationer ökar vid negativ p…
        /// </summary>
        public const string MRD_A_5_2_2_Is_the_work_equipment_such_that_the_r = "2. Är arbetsutrustningen sådan att risken för farliga situationer ökar vid negativ påverkan?¤§MRD_A:5.2";

        /// <summary>
        ///     Om ja på fråga 2,¤§MRD_A:5 subheader1
        /// </summary>  
        public const string MRD_A_5_subheader1_If_yes_to_question_2 = "Om ja på fråga 2,¤§MRD_A:5 subheader1";

        /// <summary>
        ///     3.    utförs kontroller och om så krävs, regelbundna prov av behörig person?¤§MRD_A:5.3
        /// </summary>
        public const string MRD_A_5_3_3__are_inspections_carried_out_and_i = "3.    utförs kontroller och om så krävs, regelbundna prov av behörig person?¤§MRD_A:5.3";

        /// <summary>
        ///     4.    utförs extra kontroller av behörig person varje gång något ovanligt inträffat som k…
        /// </summary>
        public const string MRD_A_5_4_4__are_special_inspections_carried_ou = "4.    utförs extra kontroller av behörig person varje gång något ovanligt inträffat som kan påverka säkerheten negativt?¤§MRD_A:5.4";

        /// <summary>
        ///     5. Sparas resultaten av kontrollen så att de kan ställas till behörig myndighets fö…
        /// </summary>
        public const string MRD_A_5_5_5_Are_the_results_of_the_inspection_rec = "5. Sparas resultaten av kontrollen så att de kan ställas till behörig myndighets förfogande?¤§MRD_A:5.5";

        /// <summary>
        ///     6. Om arbetsutrustningen används utanför företaget, åtföljs då bevis på när senaste …
        /// </summary>
        public const string MRD_A_5_6_6_If_the_work_equipment_is_used_outside = "6. Om arbetsutrustningen används utanför företaget, åtföljs då bevis på när senaste kontrollen är gjord på arbetsutrustningen?¤§MRD_A:5.6";

        /// <summary>
        ///     Artikel 6 - Arbetsutrustning med speciella risker¤§MRD_A:6 title
        /// </summary>  
        public const string MRD_A_6_title_Article_6_Work_equipment_involving = "Artikel 6 - Arbetsutrustning med speciella risker¤§MRD_A:6 title";

        /// <summary>
        ///     Användare¤§MRD_A:6 subtitle
        /// </summary>  
        public const string MRD_A_6_subtitle_Users = "Användare¤§MRD_A:6 subtitle";

        /// <summary>
        ///     1. Får endast de personer som har till uppgift att sköta arbetsutrustningen använda…
        /// </summary>
        public const string MRD_A_6_1_1_Can_only_those_persons_given_the_task = "1. Får endast de personer som har till uppgift att sköta arbetsutrustningen använda den?¤§MRD_A:6.1";

        /// <summary>
        ///     2. Är de personer som reparerar, ändrar, gör service och underhåll på arbetsutrustnin…
        /// </summary>
        public const string MRD_A_6_2_2_Are_those_persons_repairing_modifyin = "2. Är de personer som reparerar, ändrar, gör service och underhåll på arbetsutrustningen särskilt utsedda för detta?¤§MRD_A:6.2";

        /// <summary>
        ///     Artikel 7 - Ergonomi och hälsa i arbetet¤§MRD_A:7 title
        /// </summary>  
        public const string MRD_A_7_title_Article_7_Ergonomics_and_occupatio = "Artikel 7 - Ergonomi och hälsa i arbetet¤§MRD_A:7 title";

        /// <summary>
        ///     Ergonomiska principer¤§MRD_A:7 subtitle
        /// </summary>  
        public const string MRD_A_7_subtitle_Ergonomic_principles = "Ergonomiska principer¤§MRD_A:7 subtitle";

        /// <summary>
        ///     1. Tillämpas ergonomiska principer vid arbetsplatsens utformning?¤§MRD_A:7.1
        /// </summary>  
        public const string MRD_A_7_1_1_Are_ergonomic_principles_taken_into_a = "1. Tillämpas ergonomiska principer vid arbetsplatsens utformning?¤§MRD_A:7.1";

        /// <summary>
        ///     2. Undviks oergonomiska arbetsställningar och rörelser?¤§MRD_A:7.2
        /// </summary>  
        public const string MRD_A_7_2_2_Are_non_ergonomic_working_positions_a = "2. Undviks oergonomiska arbetsställningar och rörelser?¤§MRD_A:7.2";

        /// <summary>
        ///     Artikel 8 - Information till arbetstagarna¤§MRD_A:8 title
        /// </summary>  
        public const string MRD_A_8_title_Article_8_Informing_workers = "Artikel 8 - Information till arbetstagarna¤§MRD_A:8 title";

        /// <summary>
        ///     1. Ges tillräcklig information till arbetstagarna och när så behövs skriftliga inst…
        /// </summary>
        public const string MRD_A_8_1_1_Is_adequate_information_given_to_work = "1. Ges tillräcklig information till arbetstagarna och när så behövs skriftliga instruktioner?¤§MRD_A:8.1";

        /// <summary>
        ///     2. Finns information och instruktioner för användning av arbetsutrustningen?¤§MRD_A:8…
        /// </summary>
        public const string MRD_A_8_2_2_Is_there_information_and_written_inst = "2. Finns information och instruktioner för användning av arbetsutrustningen?¤§MRD_A:8.2";

        /// <summary>
        ///     3. Finns information och instruktioner om onormala situationer som kan förutses?¤§MRD…
        /// </summary>
        public const string MRD_A_8_3_3_Is_there_information_and_written_inst = "3. Finns information och instruktioner om onormala situationer som kan förutses?¤§MRD_A:8.3";

        /// <summary>
        ///     4. Finns information och instruktioner utgående från de erfarenheter som man gjort un…
        /// </summary>
        public const string MRD_A_8_4_4_Is_there_information_and_written_inst = "4. Finns information och instruktioner utgående från de erfarenheter som man gjort under användningen?¤§MRD_A:8.4";

        /// <summary>
        ///     5. Är informationen och instruktionerna begripliga för användarna?¤§MRD_A:8.5
        /// </summary>  
        public const string MRD_A_8_5_5_Is_the_information_and_written_instru = "5. Är informationen och instruktionerna begripliga för användarna?¤§MRD_A:8.5";

        /// <summary>
        ///     6. Görs arbetstagarna uppmärksamma på de risker de utsätts för av arbetsutrustningen …
        /// </summary>
        public const string MRD_A_8_6_6_Are_workers_made_aware_of_the_dangers = "6. Görs arbetstagarna uppmärksamma på de risker de utsätts för av arbetsutrustningen i sig samt andra arbetsutrustningar som finns i närheten?¤§MRD_A:8.6";

        /// <summary>
        ///     Artikel 9 - Utbildning av arbetstagarna¤§MRD_A:9 title
        /// </summary>  
        public const string MRD_A_9_title_Article_9_Training_of_workers = "Artikel 9 - Utbildning av arbetstagarna¤§MRD_A:9 title";

        /// <summary>
        ///     Utbildning¤§MRD_A:9 subtitle
        /// </summary>  
        public const string MRD_A_9_subtitle_Training = "Utbildning¤§MRD_A:9 subtitle";

        /// <summary>
        ///     1. Utbildas arbetstagarna i de risker som kan vara förknippade med användning av arb…
        /// </summary>
        public const string MRD_A_9_1_1_Are_workers_trained_in_the_risks_that = "1. Utbildas arbetstagarna i de risker som kan vara förknippade med användning av arbetsutrustningen?¤§MRD_A:9.1";

        /// <summary>
        ///     2. Utbildas arbetstagarna i de risker som kan vara förknippade med användning av sär…
        /// </summary>
        public const string MRD_A_9_2_2_Are_workers_trained_in_the_risks_that = "2. Utbildas arbetstagarna i de risker som kan vara förknippade med användning av särskild farlig arbetsutrustning?¤§MRD_A:9.2";

        /// <summary>
        ///     Artikel 10 - Samråd med och medverkan av arbetstagarna¤§MRD_A:10 title
        /// </summary>  
        public const string MRD_A_10_title_Article_10_Consultation_of_worker = "Artikel 10 - Samråd med och medverkan av arbetstagarna¤§MRD_A:10 title";

        /// <summary>
        ///     Samråd¤§MRD_A:10 subtitle
        /// </summary>  
        public const string MRD_A_10_subtitle_Consultation = "Samråd¤§MRD_A:10 subtitle";

        /// <summary>
        ///     1. Behandlas frågor som omfattas av detta direktiv i samråd med arbetstagarna?¤§MRD_A…
        /// </summary>
        public const string MRD_A_10_1_1_Are_matters_covered_by_this_Directiv = "1. Behandlas frågor som omfattas av detta direktiv i samråd med arbetstagarna?¤§MRD_A:10.1";
    }
}
