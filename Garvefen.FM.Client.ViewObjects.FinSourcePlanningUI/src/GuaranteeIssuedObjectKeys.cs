namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    /// <summary>
    /// Ключи объекта "Выдача государственных гарантий и поручительств по заимствованиям муниципальных образований, резервному фонду муниципальных образований, бюджетным кредитам"
    /// </summary>
    public static class GuaranteeIssuedObjectKeys
    {
        /// <summary>
        /// Выдача гарантий и поручительств
        /// </summary>
        public const string f_S_Guarantissued_Key = "042556fd-89a9-4b44-bc3e-2e645560a6bf";

        /// <summary>
        /// Планируемая привлекаемость средств, заимствований муниципальных образований, рез. фонда муниципального образования, бюджетных кредитов, обеспечиваемых предоставляемым гарантом, поручителем, ед. изм
        /// </summary>
        public const string t_S_PlanAttractGrnt_Key = "b53d5d80-9864-46e3-a2f6-624ef8768754";

        /// <summary>
        /// Фактическая привлекаемость средств (тыс.руб)
        /// </summary>
        public const string t_S_FactAttractGrnt_Key = "1d326cf4-4d1b-4ea2-a61e-a8bcc8781ebb";

        /// <summary>
        /// Залоговое обеспечение
        /// </summary>
        public const string t_S_CollateralGrnt_Key = "7446bef4-72e0-44c9-ae3d-dad51b969098";

        /// <summary>
        /// Гарантийные документы
        /// </summary>
        public const string t_S_DocumentsGrnt_Key = "d3aa36f4-2cd5-4f72-b376-83fdd0d924d1";

        /// <summary>
        /// Основной должник по обязательству, по которому дана гарантия или поручительство
        /// </summary>
        public const string t_S_PrincipalContrGrnt_Key = "44ffbcd4-7dd7-455d-a871-0bc681dd6f51";

        /// <summary>
        /// Выплаты по штрафным санкциям
        /// </summary>
        public const string t_S_FineSanctionGrnt = "e2503f7b-08e1-4277-b263-49ef6000ab8a";


        /// <summary>
        /// Атрибут "Планируемая привлекаемость. Ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_PlanAttractGrnt_RefGuarantIsd_Key = "70b5ef58-f56b-48c0-94b2-ef9e98275125";

        /// <summary>
        /// Атрибут "Планируемое погашение. Ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_PlanDebtGrnt_RefGuarantIsd_Key = "e204de3c-4fe1-4afe-add5-ca694c760941";

        /// <summary>
        /// Атрибут "Фактическая привлекаемость. Ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_FactAttractGrnt_RefGuarantIsd_Key = "48270944-7f3a-4141-b1bd-6834006cbc8e";

        /// <summary>
        /// Атрибут "Фактическое погашение. Ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_FactDebtGrnt_RefGuarantIsd_Key = "f0ee1f75-1cc6-4bf5-b513-8dba9bbdbbce";

        /// <summary>
        /// Атрибут "Залоговое обеспечение. Ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_CollateralGrnt_RefGuarantIsd_Key = "f55b8200-541b-4733-a674-13db8a6e0420";

        /// <summary>
        /// Атрибут "Гарантийные документы. Ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_DocumentsGrnt_RefGuarantIsd_Key = "b1215212-002b-4ba9-b4a7-3b746b05c12c";

        /// <summary>
        /// Атрибут из объекта "Основной должник обязательства" для ссылки на выдачу гарантии и поручительство по БК по заимствованиям МО "Основной должник обязательств. Ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_PrincipalContrGrnt_RefGrnt_Key = "dd0394e7-f2fe-4905-8eb2-932d4fea6a65";





        /// <summary>
        /// Планируемое погашение. По муниципальным гарантиям
        /// </summary>
        public const string t_S_PlanDebtPrGrnt_Key = "de44ff85-dc5f-4118-9e84-a86b1c9cc1d3";

        /// <summary>
        /// Атрибут "Планируемое погашение по муницпальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_PlanDebtPrGrnt_Key = "f8efc5f4-f84d-4dcd-8a14-9dafca822e3a";



        /// <summary>
        /// Планируемое обслуживание. По муниципальным гарантиям
        /// </summary>
        public const string t_S_PlanServicePrGrnt_Key = "f48a80f6-5d8b-4710-8d24-bec84470f9be";

        /// <summary>
        /// Атрибут "Планируемое обслуживание долга по муниципальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_PlanServicePrGrnt_Key = "79c2ca48-dd37-4746-b01d-47fd7aa53f42";




        /// <summary>
        /// Журнал операций по уплате процентов по муниципальным гарантиям
        /// </summary>
        public const string t_S_JournalPercentGrnt_Key = "c1c09e58-c013-4005-9a12-aed8f2f466fd";

        /// <summary>
        /// Атрибут "Журнал операций по уплате процентов по муниципальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_JournalPercentGrnt_RefGrnt_Key = "12ca93a5-12e6-4fb5-83b7-7ec27c2c0cd4";

        /// <summary>
        /// Атрибут " Фактическое погашение по муниципальным гарнатиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_FactDebtPrGrnt_RefGrnt_Key = "11d5da90-7927-4cc5-8a54-c17a46a21e67";

        /// <summary>
        /// Атрибут " Фактическое обслуживание по муниципальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_FactPercentPrGrnt_RefGrnt_Key = "6ddfcc71-ff4c-448b-9901-b7452d3181b0";


        /// <summary>
        /// Просроченная задолженность по выплате основного долга  по гарантиям
        /// </summary>
        public const string t_S_ChargePenaltyDebtPrGrnt_Key = "119dbf65-1e35-4e0c-9b4a-43e63e1f34c5";
        /// <summary>
        /// Атрибут "Просроченная задолженность по выплате основного долга по муниципальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_ChargePenaltyDebtPrGrnt_RefGrnt_Key = "936a746e-88d2-430d-8d86-95390df4ede7";

        /// <summary>
        /// Просроченная задолженность по уплате процентов по гарантиям
        /// </summary>
        public const string t_S_PrGrntChargePenaltyPercent_Key = "86654a00-5dfc-430e-8b69-da3e62d8b21a";
        /// <summary>
        /// Атрибут "Просроченная задолженность по уплате процентов по муницпальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_PrGrntChargePenaltyPercent_RefGrnt_Key = "a1bf121a-5d9a-4ab6-b96f-050f6ce78c55";


        /// <summary>
        /// Фактическое погашение. По муниципальным гарантиям
        /// </summary>
        public const string t_S_FactDebtPrGrnt_Key = "e27a1f65-e277-434f-a3e0-90f6e076ca33";

        /// <summary>
        /// Фактическое обслуживание. По муниципальным гарантиям
        /// </summary>
        public const string t_S_FactPercentPrGrnt_Key = "09865793-fae0-4cf7-95b3-c0dcd5bb7340";
        
        /// <summary>
        /// Просроченная задолженность по выплате основного долга по муниципальным гарантиям
        /// </summary>
        public const string t_S_FactPenaltyDebtPrGrnt_Key = "90ab578c-a87d-42b5-ba26-c739e7f1f5f7";
        
        /// <summary>
        /// Просроченная задолженность по уплате процентов по муниципальным гарантиям
        /// </summary>
        public const string t_S_FactPenaltyPercentPrGrnt_Key = "8b05645b-38d7-460d-863e-4c4ba0c65712";







        /// <summary>
        /// Фактическая привлекаемость. По муниципальным гарантиями
        /// </summary>
        public const string t_S_FactAttractPrGrnt_Key = "b809dbe2-e0e5-4aff-962b-2a3d829d232f";

        /// <summary>
        /// Планируемая привлекаемость. По муниципальным гарантиям
        /// </summary>
        public const string t_S_PlanAttractPrGrnt_Key = "e564ffa6-40f8-4e37-9a9e-d18e6aed0e1c";

        /// <summary>
        /// Атрибут "Планируемая привлекаемость по муницпальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_PlanAttractPrGrnt_RefGrnt_Key = "8a03e0aa-5ccd-4cd1-9e65-ab56c09e70c7";

        /// <summary>
        /// Выплаты по штрафным санкциям
        /// </summary>
        public const string t_S_FineSanctionGrnt_Key = "e2503f7b-08e1-4277-b263-49ef6000ab8a";



        /// <summary>
        /// Атрибут "Фактическая привлекаемость по муницпальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_FactAttractPrGrnt_RefGrnt = "3d3d6a4e-4572-4c8e-b6a5-4a6d3b5974f6";




        /// <summary>
        /// Атрибут "Планируемая привлекаемость по муниципальным гарантиям - ссылка на выдачу гарантий и поручительств"
        /// </summary>
        public const string a_S_PlanAttractPrGrnt_RefGrnt = "8a03e0aa-5ccd-4cd1-9e65-ab56c09e70c7";


    }
}
