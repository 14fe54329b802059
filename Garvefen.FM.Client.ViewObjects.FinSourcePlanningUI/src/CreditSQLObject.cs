/*
 * Builds the text of an SQL filter condition from field and value pairs. CombineFilter appends one
 * field's condition to an existing filter and chooses the form by the value's first character. A
 * quote gives a LIKE match, a leading comparison sign gives comparisons joined by "and", and
 * anything else gives an IN list. GetMainSQLText runs every dictionary entry through
 * CombineFilter, then drops the "c." prefix.
 */
using System;
using System.Collections.Generic;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI
{
    public class CreditSQLObject
    {

        /// <summary>
        /// Процедура добавления условия в строку 
        /// </summary>
        /// <param name="filterValue">исходная строка</param>
        /// <param name="paramName">наименование параметра</param>
        /// <param name="paramValue">значение параметра</param>
        /// <returns></returns>
        public static string CombineFilter(string filterValue, string paramName, string paramValue)
        {
            string addValue = string.Empty;
            // An empty value leaves filterValue exactly as passed, with no " and " appended.
            if (paramValue != string.Empty)
            {
                if (filterValue != string.Empty) { filterValue = String.Format("{0} and ", filterValue); };
                if (paramValue[0].ToString() == "'")
                {
                    // Drops the first and last characters, then doubles any inner quotes, so
                    // 'O'Neil' becomes (c.Name like '%O''Neil%').
                    paramValue = paramValue.Remove(0, 1);
                    paramValue = paramValue.Remove(paramValue.Length - 1, 1);
                    paramValue = paramValue.Replace("'", "''");
                    addValue = String.Format("(c.{1} like '%{0}%')", paramValue, paramName);
                }
                else
                {
                    if (((paramValue[0].ToString() == ">") || (paramValue[0].ToString() == "<")) || (paramValue[0].ToString() == "="))
                    {
                        // Only the first part is checked for an operator. For Sum with ">5;<10"
                        // the loop builds "(c.Sum >5) and (c.Sum <10) and ".
                        string[] conditionParams = paramValue.Split(';');
                        for (int i = 0; i < conditionParams.Length; i++)
                        {
                            addValue = String.Format("{2}(c.{1} {0}) and ", conditionParams[i], paramName, addValue);
                        }
                        // Cuts the trailing "and ", which leaves a single trailing space.
                        addValue = addValue.Remove(addValue.Length - 4, 4);
                    }
                    else
                    {
                        // A value of 1,2,3 for Code gives (c.Code in (1,2,3)).
                        addValue = String.Format("(c.{1} in ({0}))", paramValue, paramName);
                    }
                }
            }
            return String.Format("{0}{1}", filterValue, addValue);
        }

        /// <summary>
        /// Функция получения части запроса,ограничивающей выборку по коду  
        /// </summary>
        public static string GetMainSQLText(Dictionary<string, string> mainFilter)
        {
            // Формирование SQL-запроса  
            string sqlText = string.Empty;
            // Conditions follow the dictionary's key order and are joined with "and".
            foreach (string mainField in mainFilter.Keys)
            {
                sqlText = CombineFilter(sqlText, mainField, mainFilter[mainField]);
            }
            // Every "c." substring is removed, including any inside values.
            return sqlText.Replace("c.", string.Empty);
        }
    }
}
