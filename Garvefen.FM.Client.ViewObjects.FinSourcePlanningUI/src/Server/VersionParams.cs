/*
 * Holds a calculation comment with an optional date, used as a version label whose text and
 * equality depend on both values.
 */
namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Server
{
	public class VersionParams
	{
		public VersionParams(string calculationComment) : this(null, calculationComment)
		{
		}

		public VersionParams(System.DateTime? calculationDate, string calculationComment)
		{
			this.CalculationComment = calculationComment;
			this.CalculationDate = calculationDate;
		}
		
		public string CalculationComment
		{
			get;
			set;
		}

		public System.DateTime? CalculationDate
		{
			get;
			set;
		}

		public override string ToString()
		{
			// With a date, comment "Plan" becomes "Plan (" plus the date in the current culture's
			// short format and ")".
			if (CalculationDate.HasValue)
				return string.Format("{0} ({1})", CalculationComment, CalculationDate.Value.ToShortDateString());
			else
				return CalculationComment;
		}

		public override bool Equals(object obj)
		{
			var value = obj as VersionParams;
			if (value == null)
				return false;
			// Dates match when both are null or both hold the same value; comments ignore case, so
			// "Plan" equals "PLAN".
			return
				value.CalculationDate == this.CalculationDate &&
				0 == string.Compare(value.CalculationComment, this.CalculationComment, true);
		}
	}
}
