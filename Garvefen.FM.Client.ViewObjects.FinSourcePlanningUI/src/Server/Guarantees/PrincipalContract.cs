using System;




using System.Data;



namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server.Guarantees

{
    /// <summary>

    /// Данные по гарантируемому договору/кредиту

    /// </summary>

    public class PrincipalContract

    {

        /// <summary>

        /// Установленные ограничения по гарантии

        /// </summary>

        private Guarantee guarantee;



        /// <summary>

        /// Данные по гарантируемому договору/кредиту

        /// </summary>

        private DataRow principalContractData;



        /// <summary>

        /// Создание нового экземпляра класса PrincipalContract.

        /// </summary>

        /// <param name="principalContractData">Данные по кредитной линии</param>

        /// <param name="guarantee">Информация об установленных ограничениях по гарантии</param>

        public PrincipalContract(DataRow principalContractData, Guarantee guarantee)

        {

            // guarantee is stored without a check and may be null. Only the contract row is
            // required.
            this.guarantee = guarantee;



            // Rejecting a null row here lets every property below index the row without its own
            // null check.
            if (principalContractData == null)

                throw new FinSourcePlanningException("Данные по гарантируемому договору не заполнены. " +

                    "Заполните Данные и повторите попытку");



            this.principalContractData = principalContractData;

        }



        /// <summary>

        /// Установленные ограничения по гарантии

        /// </summary>

        public Guarantee Guarantee

        {

            get { return guarantee; }

        }



        /// <summary>

        /// Сумма кредита

        /// </summary>

        public decimal Sum

        {

            get

            {

                // DBNull yields 0, so an unfilled sum cannot be told apart from a sum of zero.
                return principalContractData["Sum"] != DBNull.Value

                    ? Convert.ToDecimal(principalContractData["Sum"])

                    : 0.0M;

            }

        }



        /// <summary>

        /// Сумма кредита в валюте

        /// </summary>

        public decimal CurrencySum

        {

            get

            {

                return principalContractData["CurrencySum"] != DBNull.Value

                    ? Convert.ToDecimal(principalContractData["CurrencySum"])

                    : 0.0M;

            }

        }



        /// <summary>

        /// Дата заключения договору/кредиту

        /// </summary>

        public DateTime StartDate

        {

            // There is no DBNull check here. Convert.ToDateTime on DBNull throws
            // InvalidCastException, so StartDate and EndDate must be filled before these are read.
            get { return Convert.ToDateTime(principalContractData["StartDate"]); }

        }



        /// <summary>

        /// Дата окончания договору/кредиту

        /// </summary>

        public DateTime EndDate

        {

            get { return Convert.ToDateTime(principalContractData["EndDate"]); }

        }



        /// <summary>

        /// Процентная ставка по договору/кредиту

        /// </summary>

        public decimal PercentRate

        {

            // An unfilled CreditPercent throws InvalidCastException instead of returning 0, unlike
            // the penalty rates.
            get { return Convert.ToDecimal(principalContractData["CreditPercent"]); }

        }



        /// <summary>

        /// Курс перевода в валюту Российской Федерации

        /// </summary>

        /// <remarks>

        /// Если курс перевода не установлен, то возвращается 0

        /// </remarks>

        public decimal ExchangeRate

        {

            get

            {

                // An unset rate returns 0, so a sum multiplied by it becomes 0 rather than raising
                // an error.
                return principalContractData["ExchangeRate"] != DBNull.Value

                    ? Convert.ToDecimal(principalContractData["ExchangeRate"])

                    : 0.0M;

            }

        }



        /// <summary>

        /// Значение прогнозного курса перевода в валюту РФ

        /// </summary>

        public bool IsPrognozExchRate

        {

            get

            {

                // The && short-circuits, so Convert.ToBoolean is never called on DBNull, and a
                // missing flag reads as false.
                return principalContractData["IsPrognozExchRate"] != DBNull.Value

                       && Convert.ToBoolean(principalContractData["IsPrognozExchRate"]);

            }

        }



        /// <summary>

        /// Значение признака досрочного погашения

        /// </summary>

        public bool PretermDisharge

        {

            get

            {

                return principalContractData["PretermDisharge"] != DBNull.Value

                       && Convert.ToBoolean(principalContractData["PretermDisharge"]);

            }

        }



        /// <summary>

        /// Код валюты по ссылочнику ОКВ

        /// </summary>

        public int RefOkv

        {

            // RefOKV must be filled: DBNull throws InvalidCastException rather than giving a
            // default code.
            get { return Convert.ToInt32(principalContractData["RefOKV"]); }

        }



        /// <summary>

        /// Значение процентной ставки по уплате неустойки (процентов)

        /// </summary>

        public decimal PenaltyPercentRate

        {

            get

            {

                // As with Sum, an unfilled penalty rate reads as 0 and cannot be told from an
                // explicit zero.
                return principalContractData["PenaltyPercentRate"] != DBNull.Value

                    ? Convert.ToDecimal(principalContractData["PenaltyPercentRate"])

                    : 0.0M;

            }

        }



        /// <summary>

        /// Значение процентной ставки по уплате неустойки (процентов) от просроченной задолженности

        /// </summary>

        public decimal PenaltyDebtRate

        {

            get

            {

                return principalContractData["PenaltyDebtRate"] != DBNull.Value

                    ? Convert.ToDecimal(principalContractData["PenaltyDebtRate"])

                    : 0.0M;

            }

        }

    }

}
