/*
 * Four commands that differ only in the detailKey each constructor sets;
 * CalculatePenaltiesMainDebtCommand and CalculatePenaltiesMainDebtForAllCommand supply all
 * behaviour, so each CI class shares one key and each CO class another.
 */
using Garvefen.FM.Client.Components;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
	public class CalculatePenaltiesDebtCommandCI : CalculatePenaltiesMainDebtCommand
	{

		public CalculatePenaltiesDebtCommandCI()
		{
			detailKey = @"c6bb91cb-b301-4b0f-97e7-b4985985ead7";
		}

	}

	public class CalculatePenaltiesDebtCommandCO : CalculatePenaltiesMainDebtCommand
	{

		public CalculatePenaltiesDebtCommandCO()
		{
			detailKey = @"2c6eed78-f5c7-4e6c-9eed-1243803f6c94";
		}

	}

	/// <summary>
	/// Sets the same detailKey as CalculatePenaltiesDebtCommandCI; only the inherited base class
	/// differs.
	/// </summary>
	public class CalculatePenaltiesDebtForAllCommandCI : CalculatePenaltiesMainDebtForAllCommand
	{

		public CalculatePenaltiesDebtForAllCommandCI()
		{
			detailKey = @"c6bb91cb-b301-4b0f-97e7-b4985985ead7";
		}

	}

	public class CalculatePenaltiesDebtForAllCommandCO : CalculatePenaltiesMainDebtForAllCommand
	{

		public CalculatePenaltiesDebtForAllCommandCO()
		{
			detailKey = @"2c6eed78-f5c7-4e6c-9eed-1243803f6c94";
		}

	}

}
