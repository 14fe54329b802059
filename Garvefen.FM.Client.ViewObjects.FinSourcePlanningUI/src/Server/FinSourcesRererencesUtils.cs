using System;
using System.Linq;
using Garvefen.FM.ServerLibrary;
using System.Data;
using Garvefen.FM.Common;
using Garvefen.FM.ServerLibrary.FinSourcePlanning;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
    /// <summary>
    /// Класс, обновляющий постоянную в соответствии с кредитом или гарантией с указанными свойствами.
    /// </summary>
    class FinSourcesRererencesUtils
    {
        /// <summary>
        /// This is the scheme given to the constructor. It is used to find the constants entity and
        /// to reach the database.
        /// </summary>
        private IScheme _scheme;
        /// <summary>
        /// This is the in-memory copy of the constants table. Lookups by IDConst and ConstKey read
        /// it, and UpdateConstKey keeps its ConstKey column in step with the database.
        /// </summary>
        private DataTable constTable;

        private const string constGuid = "4330f3c7-c1eb-4316-8382-200e6d89bcdf";

        private const string dimSourcePlanningCreditGuid = "389e43c5-dd23-45d6-bc00-73f9ef0eca71";
        private const string factSourcePlanningCreditByFKRGuid = "f2bf5a02-6f76-4aa5-ae0f-0b4778072432";
        private const string dimSourcePlanningCreditRepayGuid = "0e4d071b-8961-44a5-abb8-9facf5f7703c";
        private const string factSourcePlanningCreditRepayByFKRGuid = "fa3aea1c-e4eb-4fbf-9de4-934caa850749";
        private const string dimSourcePlanningServiceDebtGuid = "b8f32e48-4c65-4e1a-9b16-70bf57648734";
        private const string dimSourcePlanningCreditServiceDebtGuid = "74f8b77c-84fa-4a49-96f2-8dd966128091";
        private const string factSourcePlanningServiceDebtByFKRGuid = "c6bb91cb-b301-4b0f-97e7-b4985985ead7";
        private const string factSourcePlanningCreditServiceDebtByFKRGuid = "ae4a780e-c1a0-417c-a62a-ed163d2dbc11";
        private const string dimSourcePlanningGuaranteeServiceDebtGuid = "b0e4e16d-0b63-4c63-b19c-13b520fe795b";
        private const string factSourcePlanningGuaranteeServiceDebtByFKRGuid = "a44e4af5-214e-44e3-b523-d30fcb09e500";
        private const string dimSourcePlanningExchangeRateDifferenceGuid = "5e7be224-5eb5-47bb-bcd0-3df5d0726439";
        private const string dimSourcePlanningCapitalExchangeRateDifferenceGuid = "1715b2a7-a50a-441f-b3c1-c1a6eb11e442";
        private const string dimSourcePlanningCreditLegalGuid = "cd88ce9b-d6d5-4051-8759-d12f36e5ca9d";
        private const string factSourcePlanningCreditLegalByFKRGuid = "91843930-59a1-439a-ae0c-d637f5ddbb81";
        private const string dimSourcePlanningCreditReturnGuid = "8ab4b2f9-0744-4661-bacf-7d491cb2706e";
        private const string factSourcePlanningCreditReturnByFKRGuid = "725ab522-f0b8-428d-ac45-22c2118b0e8d";
        private const string dimSourcePlanningOtherExpensesGuid = "ed7684bc-9390-4d54-8d73-bd35dd29d46d";
        private const string dimSourcePlanningCreditOtherExpensesGuid = "c7cb6d4b-b1c5-4bc9-bab6-9a5e41bec95f";
        private const string factSourcePlanningOtherExpensesByFKRGuid = "2c6eed78-f5c7-4e6c-9eed-1243803f6c94";
        private const string factSourcePlanningCreditOtherExpensesByFKRGuid = "108dc860-fec9-4df5-85f0-cd02dfc88bf7";
        private const string dimSourcePlanningGuaranteeOtherExpensesGuid = "fe685500-9699-4d17-882d-544b050dd6e1";
        private const string factSourcePlanningGuaranteeOtherExpensesByFKRGuid = "3623c2b9-c1c8-4f77-879c-23b6e0978171";
        private const string dimSourcePlanningDirectingExpensesGuid = "2ae8e70a-2065-4a8f-bd96-63c6a5f1a018";
        private const string factSourcePlanningDirectingExpensesByFKRGuid = "5fce32c3-2693-4799-973a-216e8e71001f";
        private const string dimSourcePlanningDirectingReturnGuid = "e6daab7b-d5cd-431f-8d89-8c2a5f4d5026";
        private const string factSourcePlanningDirectingReturnByFKRGuid = "b4576b34-a1b5-4368-b731-a386118a9672";

        private const string dimSourcePlaningObjectClassificationGuid = "a531f087-b785-4ab6-8934-6f7f29ea4660";
        private const string dimSourcePlaningBorrowingsClassificationGuid = "af4d2936-ebba-4355-8b4f-f1e05e236c88";
        private const string dimSourcePlaningFRBorrowingClassificationGuid = "0c63afa9-b543-4c0c-98a9-9c290cd7ccb0";
        private const string dimSourcePlaningOtherExpensesClassificationGuid = "a6e33772-325a-4932-a0aa-7ce82f0b3921";

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="scheme">Схема</param>
        internal FinSourcesRererencesUtils(IScheme scheme)
        {
            // The whole constants table is read once per instance and then only served from
            // memory. Lookups see database changes made by others only after a new instance is
            // created.
            _scheme = scheme;
            // constTable is an instance field, so it is always null here and the load runs on
            // every construction.
            if (constTable == null)
            {
                IEntity constIEntity = scheme.RootPackage.FindEntityByName(constGuid);
                constTable = new DataTable();
                using (IDataUpdater updater = constIEntity.GetDataUpdater())
                {
                    updater.Fill(ref constTable);
                }
            }
        }

        /// <summary>
        /// Получить код и наименование постоянной по имени постоянной
        /// </summary>
        /// <param name="constName">Имя постоянной</param>
        /// <returns>Код и наименование постоянной</returns>
        public object[] GetConstDataByName(string constName)
        {
            // A null or empty name returns null without touching the cached table, as does a name
            // with no matching row.
            if (String.IsNullOrEmpty(constName))
            {
                return null;
            }
            // The name is placed into the filter expression as it is, so it must match IDConst
            // exactly. If several rows match, only the first row's KBK and Name are returned.
            DataRow[] rows = constTable.Select(String.Format("IDConst = '{0}'", constName));
            if (rows.Length == 0)
            {
                return null;
            }
            return new object[] { rows[0]["KBK"], rows[0]["Name"] };
        }

        /// <summary>
        /// Получить код и наименование постоянной по ключу постоянной
        /// (содержит объединенные данные предазначения, источника финансирования, классификатора,
        /// и специфичных других для разных объектов параметров, а также параметр регресса для гарантий)
        /// </summary>
        /// <param name="constKey">Ключ постоянной</param>
        /// <returns>Код и наименование постоянной</returns>
        private object[] GetConstDataByKey(string constKey)
        {
            // A null or empty key returns null, as does a key that matches no row.
            if (String.IsNullOrEmpty(constKey))
            {
                return null;
            }
            // If several constants carry the same key, the first row wins. UpdateConstKey
            // overwrites a constant's key on each call, so a constant answers only to the key it
            // was most recently matched with.
            DataRow[] rows = constTable.Select(String.Format("ConstKey = '{0}'", constKey));
            if (rows.Length == 0)
            {
                return null;
            }
            return new object[] { rows[0]["KBK"], rows[0]["Name"] };
        }

        /// <summary>
        /// Получить ключ для кредитов и бюджетных ссуд
        /// </summary>
        /// <param name="detailObjectKey">Информационный объект, содержащий код и наименование постоянной
        /// с данными кредитов, конкретный объект или вторичный класс классификации вида кредита: организации
        /// или территории</param>
        /// <param name="classifierKey">Ключ классификатора, определяющего вид кредита: источники финансирования
        /// кредитов и гарантий (Федеральные, вложения в объекты собственности, кредиты, бюджетные ссуды), субъекты
        ///(организации и территории) выдачи кредитов, или иное</param>
        /// <param name="creditType">Тип кредита: предоставление, погашение или пролонгация</param>
        /// <param name="refOKV">Ключ классификатора общероссийских валют, или -1, если это одна из национальных валют
        /// </param>
        /// <param name="refTerrType">Ключ типа классификатора территории, или 0, если это не вторичный классификатор
        /// территории.</param>
        /// <returns>Ключ для данных кредитов и бюджетных ссуд</returns>
        private string GetConstKey(string detailObjectKey, string classifierKey, CreditsTypes creditType, int refOKV,
            int refTerrType)
        {
            // The key joins the numeric value of the credit type, the detail object, the
            // classifier, the currency and the territory type with underscores. For example, a
            // national-currency credit with no territory type gives
            // "<type>_<detail>_<classifier>_-1_0". The field order must stay the same for stored
            // keys to keep matching.
            return string.Join("_", ((int) creditType).ToString(), detailObjectKey, classifierKey, refOKV.ToString(),
                refTerrType.ToString());
        }

        /// <summary>
        /// Получить ключ для бюджетных ссуд
        /// </summary>
        /// <param name="detailObjectKey">Информационный объект, содержащий код и наименование постоянной
        /// с данными кредитов, конкретный объект или вторичный класс классификации вида кредита - назначение:
        /// организации или цель расходования ссуды</param>
        /// <param name="classifierKey">Ключ классификатора, определяющего вид кредита - субъекты (организации)
        /// выдачи бюджетной ссуды: МФБ или регионы</param>
        /// <param name="refOKV">Ключ классификатора общероссийских валют, или -1, если это одна из национальных валют
        /// </param>
        /// <returns>Ключ для данных бюджетных ссуд</returns>
        private string GetConstKey(string detailObjectKey, string classifierKey, int refOKV)
        {
            // This is the shorter key for capital investments. It has no credit type or territory
            // type, for example "<detail>_<classifier>_-1".
            return string.Join("_", detailObjectKey, classifierKey, refOKV.ToString());
        }

        /// <summary>
        /// Получить ключ для гарантий
        /// </summary>
        /// <param name="classifierKey">Ключ классификатора, определяющего вид гарантии: источники
        /// финансирования кредитов и гарантий или иное</param>
        /// <param name="isRegress">Признак регресса гарантий: есть/нет</param>
        /// <returns>Ключ для данных гарантий</returns>
        private string GetConstKey(string classifierKey, bool isRegress)
        {
            // bool.ToString gives "True" or "False", so a guarantee key looks like
            // "<classifier>_True".
            return string.Join("_", classifierKey, isRegress.ToString());
        }

        /// <summary>
        /// Обновить ключ для данной постоянной по имени в БД и в таблице, из которой доступ к данным постоянных
        /// </summary>
        /// <param name="constKey">Ключ постоянной</param>
        /// <param name="constName">Имя постоянной</param>
        private void UpdateConstKey(string constKey, string constName)
        {
            // The database is opened only for this one update and is released when the block ends.
            using (IDatabase db = _scheme.SchemeDWH.DB)
            {
                IEntity entityConstFMO = _scheme.RootPackage.FindEntityByName(constGuid);
                // Single quotes are doubled so that names or keys that contain an apostrophe still
                // form a valid SQL string literal.
                String zapr =
                    String.Format("update {0} set ConstKey = '{1}' where IDConst = '{2}'",
                        entityConstFMO.FullDBName, constKey.Replace("'", "''"), constName.Replace("'", "''"));
                // The database is written first and the cached rows are changed afterwards. If the
                // query throws, the cache keeps its old key and stays in step with the table.
                db.ExecQuery(zapr, QueryResultTypes.NonQuery);
                DataRow[] rows = constTable.Select(String.Format("IDConst = '{0}'", constName));
                foreach (DataRow row in rows)
                {
                    // The same key goes into the in-memory copy, so GetConstDataByKey finds it
                    // without reloading the table.
                    row["ConstKey"] = constKey;
                    // AcceptChanges marks the row as unchanged. The change is already in the
                    // database, so the cached row must not count as a pending edit.
                    row.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Получить имя постоянной, соответствующей свойствам кредита
        /// </summary>
        /// <param name="detailObjectKey">Информационный объект, содержащий код и наименование постоянной
        /// с данными кредитов, конкретный объект или вторичный класс классификации вида кредита: организации
        /// или территории</param>
        /// <param name="classifierKey">Ключ классификатора, определяющего вид кредита: источники финансирования
        /// кредитов и гарантий (Федеральные, вложения в объекты собственности, кредиты, бюджетные ссуды), 
        /// или субъекты (организации и территории) выдачи кредитов</param>
        /// <param name="creditType">Тип кредита: предоставление, погашение или пролонгация</param>
        /// <param name="refOKV">Ключ классификатора общероссийских валют, или -1, если это одна из национальных валют</param>
        /// <param name="refTerrType">Ключ типа классификатора территории, или 0, если это не вторичный классификатор
        /// территории.</param>
        /// <returns>Имя постоянной</returns>
        private string GetCreditConstName(string detailObjectKey, string classifierKey, CreditsTypes creditType,
            int refOKV, int refTerrType)
        {
            //- кредиты из ФБ в национальной валюте
            if (detailObjectKey == dimSourcePlanningCreditGuid 
                || detailObjectKey == factSourcePlanningCreditByFKRGuid)
            {
                // Each rule returns at once, so the first match decides. The rules are split by
                // creditType and by whether refOKV is -1, so the cases within a group do not
                // overlap.
                if (classifierKey == dimSourcePlaningObjectClassificationGuid 
                    && creditType == CreditsTypes.Credit && refOKV == -1)
                {
                    return "KIFCILendAgnc";
                }
            }
            //- кредиты из ФБ в иностранной валюте
            if (detailObjectKey == dimSourcePlanningCreditGuid 
                || detailObjectKey == factSourcePlanningCreditByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid 
                    && creditType == CreditsTypes.Credit && refOKV != -1)
                {
                    return "KIFCILendAgncForgn";
                }
            }

            //- бюджетные ссуды
            if (detailObjectKey == dimSourcePlanningCreditGuid
                || detailObjectKey == factSourcePlanningCreditByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.Loan)
                {
                    return "KIFCIBudg";
                }
            }

            //- возврат кредитов ФБ в национальной валюте
            if (detailObjectKey == dimSourcePlanningCreditRepayGuid 
                || detailObjectKey == factSourcePlanningCreditRepayByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid && creditType == CreditsTypes.Credit 
                    && refOKV == -1)
                {
                    return "KIFCILendAgncRepay";
                }
            }
            //- возврат кредитов ФБ в иностранной валюте
            if (detailObjectKey == dimSourcePlanningCreditRepayGuid 
                || detailObjectKey == factSourcePlanningCreditRepayByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid && creditType == CreditsTypes.Credit 
                    && refOKV != -1)
                {
                    return "KIFCILendAgncForgnRepay";
                }
            }
            //- возврат бюджетных ссуд
            if (detailObjectKey == dimSourcePlanningCreditRepayGuid
                || detailObjectKey == factSourcePlanningCreditRepayByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid && creditType == CreditsTypes.Loan)
                {
                    return "KIFCIBudgRepay";
                }
            }

            //- обслуживание долга
            if (detailObjectKey == dimSourcePlanningServiceDebtGuid
                || detailObjectKey == dimSourcePlanningCreditServiceDebtGuid
                || detailObjectKey == factSourcePlanningServiceDebtByFKRGuid
                || detailObjectKey == factSourcePlanningCreditServiceDebtByFKRGuid
                || detailObjectKey == dimSourcePlanningGuaranteeServiceDebtGuid
                || detailObjectKey == factSourcePlanningGuaranteeServiceDebtByFKRGuid)
            {
                // Debt service under the borrowings classifier covers both Loan and Credit, in any
                // currency.
                if (classifierKey == dimSourcePlaningBorrowingsClassificationGuid 
                    && (creditType == CreditsTypes.Loan || creditType == CreditsTypes.Credit))
                {
                    return "RSeviceDebt";
                }
            }
            //- обслуживание долга в национальной валюте
            if (detailObjectKey == dimSourcePlanningServiceDebtGuid
                || detailObjectKey == dimSourcePlanningCreditServiceDebtGuid
                || detailObjectKey == factSourcePlanningServiceDebtByFKRGuid
                || detailObjectKey == factSourcePlanningCreditServiceDebtByFKRGuid
                || detailObjectKey == dimSourcePlanningGuaranteeServiceDebtGuid
                || detailObjectKey == factSourcePlanningGuaranteeServiceDebtByFKRGuid)
            {
                // Under the FR classifier, a Loan gets the national-currency debt-service constant
                // whatever its currency. The next rule gives the same constant to Credit only when
                // refOKV is -1.
                if (classifierKey == dimSourcePlaningFRBorrowingClassificationGuid 
                    && creditType == CreditsTypes.Loan)
                {
                    return "KOSGYSeviceDebt";
                }
            }
            if (detailObjectKey == dimSourcePlanningServiceDebtGuid
                || detailObjectKey == dimSourcePlanningCreditServiceDebtGuid
                || detailObjectKey == factSourcePlanningServiceDebtByFKRGuid
                || detailObjectKey == factSourcePlanningCreditServiceDebtByFKRGuid
                || detailObjectKey == dimSourcePlanningGuaranteeServiceDebtGuid
                || detailObjectKey == factSourcePlanningGuaranteeServiceDebtByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningFRBorrowingClassificationGuid 
                    && creditType == CreditsTypes.Credit && refOKV == -1)
                {
                    return "KOSGYSeviceDebt";
                }
            }
            //- обслуживание долга в иностранной валюте
            if (detailObjectKey == dimSourcePlanningServiceDebtGuid
                || detailObjectKey == dimSourcePlanningCreditServiceDebtGuid
                || detailObjectKey == factSourcePlanningServiceDebtByFKRGuid
                || detailObjectKey == factSourcePlanningCreditServiceDebtByFKRGuid
                || detailObjectKey == dimSourcePlanningGuaranteeServiceDebtGuid
                || detailObjectKey == factSourcePlanningGuaranteeServiceDebtByFKRGuid)
            {
                // A Credit in a foreign currency under the FR classifier is the only debt-service
                // case that maps to the foreign-currency constant.
                if (classifierKey == dimSourcePlaningFRBorrowingClassificationGuid 
                    && creditType == CreditsTypes.Credit && refOKV != -1)
                {
                    return "KOSGYSeviceForgnDebt";
                }
            }

            //- разница в курсах
            if (detailObjectKey == dimSourcePlanningExchangeRateDifferenceGuid 
                && classifierKey == dimSourcePlaningObjectClassificationGuid && refOKV != -1)
            {
                return "KIFDiffRate";
            }

            //- предоставление бюджетных кредитов юрлицам
            if (detailObjectKey == dimSourcePlanningCreditLegalGuid
                || detailObjectKey == factSourcePlanningCreditLegalByFKRGuid)
            {
                // Budget credits to organisations are split by refTerrType: 0 is one case, 4 and 7
                // a second, and 5, 6 and 11 a third. Any other value matches none of them and
                // yields an empty name.
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.CreditOrgan && refOKV == -1 && refTerrType == 0)
                {
                    return "KIFCOBudgExt";
                }
            }
            //- предоставление бюджетных кредитов из муниципальных районов
            if (detailObjectKey == dimSourcePlanningCreditLegalGuid
                || detailObjectKey == factSourcePlanningCreditLegalByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.CreditOrgan && refOKV == -1 
                    && (refTerrType == 7 || refTerrType == 4))
                {
                    return "KIFCOBudgExtMR";
                }
            }
            //- предоставление бюджетных кредитов из других видов муниципальных образований
            if (detailObjectKey == dimSourcePlanningCreditLegalGuid
                || detailObjectKey == factSourcePlanningCreditLegalByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.CreditOrgan && refOKV == -1 
                    && (refTerrType == 5 || refTerrType == 6 || refTerrType == 11))
                {
                    return "KIFCOBudgExtPos";
                }
            }
            //- предоставление бюджетных кредитов гражданам
            if (detailObjectKey == dimSourcePlanningCreditLegalGuid
                || detailObjectKey == factSourcePlanningCreditLegalByFKRGuid)
            {
                // Credits to persons do not check refTerrType. Only national currency is accepted.
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.CreditPerson && refOKV == -1)
                {
                    return "KIFCOBudgExtPerson";
                }
            }

            //- возврат бюджетных кредитов юрлицам
            if (detailObjectKey == dimSourcePlanningCreditReturnGuid
                || detailObjectKey == factSourcePlanningCreditReturnByFKRGuid)
            {
                // The return rules use the same refTerrType split as the issuing rules above.
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.CreditOrgan && refOKV == -1 && refTerrType == 0)
                {
                    return "KIFCOBudgReturn";
                }
            }
            //- возврат бюджетных кредитов из муниципальных районов
            if (detailObjectKey == dimSourcePlanningCreditReturnGuid
                || detailObjectKey == factSourcePlanningCreditReturnByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.CreditOrgan && refOKV == -1 
                    && (refTerrType == 7 || refTerrType == 4))
                {
                    return "KIFCOBudgReturnMR";
                }
            }
            //- возврат бюджетных кредитов из других видов муниципальных образований
            if (detailObjectKey == dimSourcePlanningCreditReturnGuid
                || detailObjectKey == factSourcePlanningCreditReturnByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.CreditOrgan && refOKV == -1
                    && (refTerrType == 5 || refTerrType == 6 || refTerrType == 11))
                {
                    return "KIFCOBudgReturnPos";
                }
            }
            //- возврат бюджетных кредитов гражданами
            if (detailObjectKey == dimSourcePlanningCreditReturnGuid
                || detailObjectKey == factSourcePlanningCreditReturnByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid
                    && creditType == CreditsTypes.CreditPerson && refOKV == -1)
                {
                    return "KIFCOReturnPerson";
                }
            }

            //- прочие расходы
            if (detailObjectKey == dimSourcePlanningOtherExpensesGuid
                || detailObjectKey == dimSourcePlanningCreditOtherExpensesGuid
                || detailObjectKey == factSourcePlanningOtherExpensesByFKRGuid
                || detailObjectKey == factSourcePlanningCreditOtherExpensesByFKRGuid
                || detailObjectKey == dimSourcePlanningGuaranteeOtherExpensesGuid
                || detailObjectKey == factSourcePlanningGuaranteeOtherExpensesByFKRGuid)
            {
                // Other expenses match only CreditOrgan or CreditPerson under the other-expenses
                // classifier. They match for any currency and any territory type.
                if (classifierKey == dimSourcePlaningOtherExpensesClassificationGuid
                    && (creditType == CreditsTypes.CreditOrgan || creditType == CreditsTypes.CreditPerson))
                {
                    return "KDRate";
                }
            }
            // An empty string, not null, signals that nothing matched. Callers test for it with
            // IsNullOrEmpty.
            return String.Empty;
        }

        /// <summary>
        /// Получить имя постоянной плановых данных по кредитам, соответствующей переданным свойствам кредита
        /// </summary>
        /// <param name="detailObjectKey">Информационный объект, содержащий код и наименование постоянной
        /// с данными кредитов, конкретный объект или вторичный класс классификации вида кредита: организации
        /// или территории</param>
        /// <param name="classifierKey">Ключ классификатора, определяющего вид кредита: источники финансирования
        /// кредитов и гарантий (Федеральные, вложения в объекты собственности, кредиты, бюджетные ссуды), 
        /// или субъекты (организации и территории) выдачи кредитов</param>
        /// <param name="creditType">Тип кредита: предоставление, погашение или пролонгация</param>
        /// <param name="refOKV">Ключ классификатора общероссийских валют, или -1, если это одна из национальных валют
        /// </param>
        /// <param name="refTerrType">Ключ типа классификатора территории, или 0, если это не вторичный классификатор
        /// территории.</param>
        /// <returns>Имя постоянной</returns>
        private string GetSourcePlaningCreditConstName(string detailObjectKey, string classifierKey,
            CreditsTypes creditType, int refOKV, int refTerrType)
        {
            // The key is built whether or not a constant matched. It is stored only when a name
            // was found.
            string constName = GetCreditConstName(detailObjectKey, classifierKey, creditType, refOKV, refTerrType);
            string constKey = GetConstKey(detailObjectKey, classifierKey, creditType, refOKV, refTerrType);
            // An empty name means no rule matched, and nothing is written to the database.
            if (!String.IsNullOrEmpty(constName))
            {
                UpdateConstKey(constKey, constName);
            }
            return constName;
        }

        /// <summary>
        /// Получить имя постоянной плановых данных по гарантиям, соответствующей переданным свойствам гарантии
        /// </summary>
        /// <param name="classifierKey">Ключ классификатора, определяющего вид гарантии: источники
        /// финансирования кредитов и гарантий или иное</param>
        /// <param name="isRegress">Признак регресса гарантии: есть/нет</param>
        /// <returns>Имя постоянной</returns>
        private string GetSourcePlaningGuaranteeConstName(string classifierKey, bool isRegress)
        {
            // Unlike the credit rules, these checks assign rather than return, so if more than one
            // could match, the last one wins. The classifiers here are distinct, so at most one
            // matches.
            string constName = string.Empty;
            string constKey = GetConstKey(classifierKey, isRegress);

            //- с регрессом
            if (classifierKey == dimSourcePlaningObjectClassificationGuid)
            {
                // With the object classifier and no regress, no constant matches and an empty name
                // is returned.
                if (isRegress)
                {
                    constName = "KIFGrnt";
                }
            }
            //- без регресса
            if (classifierKey == dimSourcePlaningBorrowingsClassificationGuid && !isRegress)
            {
                constName = "RGrnt";
            }
            //- без регресса
            if (classifierKey == dimSourcePlaningFRBorrowingClassificationGuid && !isRegress)
            {
                constName = "KOSGYGrnt";
            }
            if (!String.IsNullOrEmpty(constName))
            {
                UpdateConstKey(constKey, constName);
            }
            return constName;
        }

        /// <summary>
        /// Получить имя постоянной плановых данных по капиталу, соответствующей переданным свойствам
        /// бюджетных инвестиций
        /// </summary>
        /// <param name="detailObjectKey">Информационный объект, содержащий код и наименование постоянной
        /// с данными кредитов, конкретный объект или вторичный класс классификации вида кредита - назначение:
        /// организации или цель расходования ссуды
        /// </param>
        /// <param name="classifierKey">Ключ классификатора, определяющего вид кредита - субъекты (организации)
        /// выдачи бюджетной ссуды: МФБ или регионы</param>
        /// <param name="refOKV">Ключ классификатора общероссийских валют, или -1, если это одна из национальных валют
        /// </param>
        /// <returns>Имя постоянной</returns>
        private string GetSourcePlaningCapitalConstName(string detailObjectKey, string classifierKey, int refOKV)
        {
            // All checks below assign in turn, so the last matching check decides the name.
            string constName = string.Empty;
            string constKey = GetConstKey(detailObjectKey, classifierKey, refOKV);

            //- предоставление бюджетных инвестиций
            if (detailObjectKey == dimSourcePlanningDirectingExpensesGuid
                || detailObjectKey == factSourcePlanningDirectingExpensesByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid && refOKV == -1)
                {
                    constName = "KIFCapital";
                }
            }
            if (detailObjectKey == dimSourcePlanningDirectingExpensesGuid
                || detailObjectKey == factSourcePlanningDirectingExpensesByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid && refOKV != -1)
                {
                    constName = "KIFCapitalForgn";
                }
            }
            //- возврат бюджетных инвестиций
            if (detailObjectKey == dimSourcePlanningDirectingReturnGuid
                || detailObjectKey == factSourcePlanningDirectingReturnByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid && refOKV == -1)
                {
                    constName = "KIFRetireCapital";
                }
            }
            if (detailObjectKey == dimSourcePlanningDirectingReturnGuid
                || detailObjectKey == factSourcePlanningDirectingReturnByFKRGuid)
            {
                if (classifierKey == dimSourcePlaningObjectClassificationGuid && refOKV != -1)
                {
                    constName = "KIFRetireCapitalForgn";
                }
            }

            //- обслуживание долга
            if (classifierKey == dimSourcePlaningBorrowingsClassificationGuid)
            {
                constName = "RSeviceDebt";
            }
            //- обслуживание долга в национальной валюте
            if (classifierKey == dimSourcePlaningFRBorrowingClassificationGuid && refOKV == -1)
            {
                constName = "KOSGYSeviceDebt";
            }
            //- обслуживание долга в иностранной валюте
            if (classifierKey == dimSourcePlaningFRBorrowingClassificationGuid && refOKV != -1)
            {
                constName = "KOSGYSeviceForgnDebt";
            }

            //- разница в курсах
            if (detailObjectKey == dimSourcePlanningCapitalExchangeRateDifferenceGuid
                && classifierKey == dimSourcePlaningObjectClassificationGuid)
            {
                constName = "KIFDiffRate";
            }

            // The name is written only when a rule matched. An empty result leaves the stored keys
            // as they are.
            if (!String.IsNullOrEmpty(constName))
            {
                UpdateConstKey(constKey, constName);
            }
            return constName;
        }

        /// <summary>
        /// Проставить все ссылки на КИФ: для каждого плана каждого договора (кредиты полученные и
        /// предоставленные, гарантии, ценные бумаги) по свойствам договора находится постоянная (ее
        /// ключ запоминается в справочнике постоянных), записям плана ставится запись КИФ источника
        /// sourceID с кодом постоянной (если ее нет, она заводится с наименованием постоянной), а
        /// записи КИФ - направление: 1 для поступлений, -1 для выбытий.
        /// </summary>
        /// <param name="sourceID">Источник классификатора КИФ</param>
        /// <returns>Число записей планов, получивших ссылку</returns>
        internal int SetAllReferences(int sourceID)
        {
            // Деталь, мастер, ссылка детали на мастер, направление (0 - не задается).
            object[][] plans =
            {
                new object[] { dimSourcePlanningCreditGuid, "f_S_Creditincome", "RefCreditInc", 1 },
                new object[] { factSourcePlanningCreditRepayByFKRGuid, "f_S_Creditincome", "RefCreditInc", -1 },
                new object[] { dimSourcePlanningExchangeRateDifferenceGuid, "f_S_Creditincome", "RefCreditInc", 0 },
                new object[] { factSourcePlanningCreditLegalByFKRGuid, "f_S_Creditissued", "RefCreditInc", -1 },
                new object[] { dimSourcePlanningCreditReturnGuid, "f_S_Creditissued", "RefCreditInc", 1 },
                new object[] { "e564ffa6-40f8-4e37-9a9e-d18e6aed0e1c", "f_S_Guarantissued", "RefGrnt", 0 },
                new object[] { "de44ff85-dc5f-4118-9e84-a86b1c9cc1d3", "f_S_Guarantissued", "RefGrnt", 0 },
                new object[] { dimSourcePlanningDirectingExpensesGuid, "f_S_Capital", "RefCap", 1 },
                new object[] { factSourcePlanningDirectingReturnByFKRGuid, "f_S_Capital", "RefCap", -1 }
            };
            IEntity kifEntity = _scheme.RootPackage.FindEntityByName(dimSourcePlaningObjectClassificationGuid);
            int count = 0;
            using (IDatabase db = _scheme.SchemeDWH.DB)
            {
                foreach (object[] plan in plans)
                {
                    string detailKey = (string)plan[0];
                    IEntity detail = _scheme.RootPackage.FindEntityByName(detailKey);
                    DataTable contracts = (DataTable)db.ExecQuery("select * from " + plan[1], QueryResultTypes.DataTable);
                    foreach (DataRow contract in contracts.Rows)
                    {
                        int refOKV = contract.IsNull("RefOKV") ? -1 : Convert.ToInt32(contract["RefOKV"]);
                        string constName;
                        if (contract.Table.Columns.Contains("RefSTypeCredit"))
                        {
                            Credit credit = new Credit(contract);
                            constName = GetSourcePlaningCreditConstName(detailKey, dimSourcePlaningObjectClassificationGuid,
                                credit.CreditsType, refOKV, credit.RefTerrType);
                        }
                        else if (contract.Table.Columns.Contains("Regress"))
                            constName = GetSourcePlaningGuaranteeConstName(dimSourcePlaningObjectClassificationGuid,
                                new Guarantees.Guarantee(contract).Regress);
                        else
                            constName = GetSourcePlaningCapitalConstName(detailKey, dimSourcePlaningObjectClassificationGuid, refOKV);
                        object[] constData = GetConstDataByName(constName);
                        if (constData == null || constData[0] == DBNull.Value)
                            continue;
                        object kifID = db.ExecQuery(string.Format("select ID from {0} where CodeStr = ? and SourceID = ?", kifEntity.FullDBName),
                            QueryResultTypes.Scalar, new DbParameterDescriptor("p0", constData[0]), new DbParameterDescriptor("p1", sourceID));
                        if (kifID == null || kifID == DBNull.Value)
                        {
                            kifID = kifEntity.GetGeneratorNextValue;
                            db.ExecQuery(string.Format("insert into {0} (ID, SourceID, CodeStr, Name) values (?, ?, ?, ?)", kifEntity.FullDBName),
                                QueryResultTypes.NonQuery, new DbParameterDescriptor("p0", kifID), new DbParameterDescriptor("p1", sourceID),
                                new DbParameterDescriptor("p2", constData[0]), new DbParameterDescriptor("p3", constData[1]));
                        }
                        SetCourse((int)plan[3], kifID, db);
                        count += Convert.ToInt32(db.ExecQuery(string.Format("update {0} set RefKIF = ? where {1} = ?", detail.FullDBName, plan[2]),
                            QueryResultTypes.NonQuery, new DbParameterDescriptor("p0", kifID), new DbParameterDescriptor("p1", contract["ID"])));
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Установить ссылку на КИФ в записи плана, если она ещё не задана
        /// </summary>
        /// <param name="course">Ссылка на КИФ</param>
        /// <param name="rowId">Идентификатор записи</param>
        /// <param name="db">База данных DataBase</param>
        private void SetCourse(int course, object rowId, IDatabase db)
        {
            // A course of 0 means there is no reference to set, so no query is sent.
            if (course == 0) return;
            // The WHERE clause fills RefKIF only when it is 0 or null, so a reference already set
            // on the record is never overwritten. Convert.ToInt64 throws if rowId cannot be read
            // as a number.
            String zapr = String.Format(
                "update d_KIF_Plan set RefKIF = {0} where ID = {1} and (RefKIF = 0 or RefKIF is null)", course,
                Convert.ToInt64(rowId));
            db.ExecQuery(zapr, QueryResultTypes.NonQuery);
        }
    }//FinSourcesRererencesUtils
}//Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
