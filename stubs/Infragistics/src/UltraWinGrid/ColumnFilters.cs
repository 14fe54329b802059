// Stand-in for the Infragistics column filters of a band, written for this project.
using System;
using System.Collections.Generic;
using System.Data;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Only the two equality tests exist here; Infragistics' own FilterComparisionOperator also has
    /// ordering and pattern operators such as LessThan, GreaterThan and Like, which this stub
    /// cannot express.
    /// </summary>
    public enum FilterComparisionOperator { Equals, NotEquals }

    /// <summary>The filters of the band's columns by column key; a row shows if it meets every condition.</summary>
    public class ColumnFiltersCollection
    {
        private readonly UltraGridBand band;
        private readonly Dictionary<string, ColumnFilter> filters = new Dictionary<string, ColumnFilter>(StringComparer.OrdinalIgnoreCase);

        internal ColumnFiltersCollection(UltraGridBand band)
        {
            this.band = band;
        }

        public ColumnFilter this[string key]
        {
            get
            {
                ColumnFilter filter;
                if (!filters.TryGetValue(key, out filter))
                    filters[key] = filter = new ColumnFilter(band, band.Columns[key].Key);
                return filter;
            }
        }

        internal bool Meets(DataRow row)
        {
            foreach (ColumnFilter filter in filters.Values)
                if (!filter.FilterConditions.Meets(row[filter.Key]))
                    return false;
            return true;
        }
    }

    public class ColumnFilter
    {
        internal ColumnFilter(UltraGridBand band, string key)
        {
            Key = key;
            FilterConditions = new FilterConditionsCollection(band);
        }

        internal string Key { get; private set; }

        public FilterConditionsCollection FilterConditions { get; private set; }
    }

    /// <summary>Conditions on a column's value; adding one shows the grid's rows again.</summary>
    public class FilterConditionsCollection
    {
        private readonly UltraGridBand band;
        private readonly List<KeyValuePair<FilterComparisionOperator, object>> conditions = new List<KeyValuePair<FilterComparisionOperator, object>>();

        internal FilterConditionsCollection(UltraGridBand band)
        {
            this.band = band;
        }

        public void Add(FilterComparisionOperator comparisionOperator, object value)
        {
            conditions.Add(new KeyValuePair<FilterComparisionOperator, object>(comparisionOperator, value));
            band.Grid.ApplyFilters();
        }

        internal bool Meets(object value)
        {
            foreach (KeyValuePair<FilterComparisionOperator, object> condition in conditions)
            {
                bool equal = value != DBNull.Value && condition.Value != null && condition.Value != DBNull.Value &&
                             Convert.ToString(value) == Convert.ToString(condition.Value);
                if (equal != (condition.Key == FilterComparisionOperator.Equals))
                    return false;
            }
            return true;
        }
    }
}
