/*
 * Turns an Analysis Services 2000 join clause into RelationInfo records, then redirects their
 * table names to a view. ReadRelation parses each equality through ReadColumn into upper-cased
 * table and column names. ReplaceRelationsTableName later rewrites those same ColumnInfo objects
 * in place.
 */
using System;
using System.Collections.Generic;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Связи таблиц в формате Analysis Services 2000: условие соединения вида
    /// "DV"."F_TABLE"."REFD" = "DV"."D_TABLE"."ID" AND ...
    /// </summary>
    public static class OLAPUtils2000
    {
        /// <summary>
        /// Добавляет в список связи условия соединения: левая часть каждого равенства - внешний ключ,
        /// правая - первичный; связь, которая уже есть в списке, не добавляется.
        /// </summary>
        public static void ReadRelation(string joinClause, List<RelationInfo> relations)
        {
            // Only the exact separators " AND " and " and " split conditions, and empty pieces are
            // dropped.
            foreach (string condition in joinClause.Split(new[] { " AND ", " and " }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Parentheses are trimmed only from the ends of the whole condition. Any side
                // count other than two, such as a missing or second '=', throws ArgumentException.
                string[] sides = condition.Trim().Trim('(', ')').Split('=');
                if (sides.Length != 2)
                    throw new ArgumentException("Неверное условие соединения: " + condition);
                ColumnInfo foreignKey = ReadColumn(sides[0]);
                ColumnInfo primaryKey = ReadColumn(sides[1]);
                // The key is foreign table, foreign column and primary table; for the summary's
                // example it is F_TABLE_REFD_D_TABLE. A repeated condition is therefore added only
                // once.
                string name = string.Format("{0}_{1}_{2}", foreignKey.TableName, foreignKey.ColumnName, primaryKey.TableName);
                if (!relations.Exists(relation => relation.Name == name))
                    relations.Add(new RelationInfo { Name = name, ForeignKey = foreignKey, PrimaryKey = primaryKey });
            }
        }

        private static ColumnInfo ReadColumn(string text)
        {
            // Quotes and brackets are removed, and the last two dot-separated parts become table
            // and column. For example, "DV"."D_TABLE"."ID" gives D_TABLE and ID.
            string[] parts = text.Trim().Replace("\"", "").Replace("[", "").Replace("]", "").Split('.');
            if (parts.Length < 2)
                throw new ArgumentException("Не указана таблица столбца: " + text);
            return new ColumnInfo { TableName = parts[parts.Length - 2].ToUpperInvariant(), ColumnName = parts[parts.Length - 1].ToUpperInvariant() };
        }

        /// <summary>
        /// Связи с таблицами запроса представления переводит на само представление.
        /// </summary>
        public static void ReplaceRelationsTableName(List<RelationInfo> relations, TableInfo view)
        {
            foreach (RelationInfo relation in relations)
            {
                foreach (ColumnInfo key in new[] { relation.PrimaryKey, relation.ForeignKey })
                {
                    foreach (KeyValuePair<string, string> table in view.TableNameDictionary)
                    {
                        // The key's part after its last dot is compared, or the whole key when it
                        // has no dot, and so is a non-empty value. The comparison is
                        // case-sensitive against the upper-cased names ReadColumn stores.
                        string tableName = table.Key.Substring(table.Key.LastIndexOf('.') + 1);
                        if (key.TableName == tableName || (table.Value.Length > 0 && key.TableName == table.Value))
                            key.TableName = view.Name;
                    }
                }
            }
        }
    }
}
