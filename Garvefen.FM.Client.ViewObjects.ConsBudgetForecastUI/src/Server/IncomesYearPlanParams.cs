/*
 * Holds a mutable group of values (year, month, identifiers, a code, a municipal, a budget level
 * and a results flag), with no logic or validation of its own.
 */
using Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Common;
using Garvefen.FM.Common;

namespace Garvefen.FM.Client.ViewObjects.ConsBudgetForecastUI.Server
{
	public class IncomesYearPlanParams
	{
		public int Year { get; set; }

		public int SourceId { get; set; }

		public Municipal Municipal { get; set; }

		public BudgetLevel BudgetLevel { get; set; }

		public long IncomesSource { get; set; }

		public string IncomesCode { get; set; }

		public bool ShowResults { get; set; }

		/// <summary>
		/// Nothing here checks the range, so any int, including zero, is stored as given.
		/// </summary>
		public int Month { get; set; }
        public long Kvsr { get; set; }
	}
}
