/*
 * Two subclasses of CalculatePenaltiesForPercentForAllCommand that differ only in the detailKey
 * each constructor assigns; everything else is inherited from the base class.
 */
using Garvefen.FM.Client.Components;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
	public class CalculatePenaltiesPercentForAllCommandCI : CalculatePenaltiesForPercentForAllCommand
	{

		public CalculatePenaltiesPercentForAllCommandCI()
		{
			detailKey = @"ae4a780e-c1a0-417c-a62a-ed163d2dbc11";
		}

	}

	public class CalculatePenaltiesPercentForAllCommandCO : CalculatePenaltiesForPercentForAllCommand
	{

		public CalculatePenaltiesPercentForAllCommandCO()
		{
			detailKey = @"108dc860-fec9-4df5-85f0-cd02dfc88bf7";
		}

	}

}
