/*
 * Shows a modal classifier list for choosing a variant and makes the chosen one current in
 * FinSourcePlanningNavigation.Instance.
 */
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.Common.Gui;
using System;

namespace Garvefen.FM.Client.ViewObjects.FinSourcePlanningUI.Commands
{
	public class SelectVariantCommand : AbstractCommand
	{
		public SelectVariantCommand()
		{
			key = "SelectVariantCommand";
			caption = "Выбрать вариант";
		}

		public override void Run()
		{
			object newValue = null;
			if (FinSourcePlanningNavigation.Instance.Workplace.ClsManager.ShowClsModal("94a75cd5-351c-41dc-8962-a9ffc80c4419", FinSourcePlanningNavigation.Instance.CurrentVariantID, -1, -1, ref newValue))
			{
				// The switch happens only when ShowClsModal returns true, a value came back and
				// its ID differs from the current one; for example, picking 5 while 5 is current
				// does nothing.
				if ((newValue != null) && (FinSourcePlanningNavigation.Instance.CurrentVariantID != Convert.ToInt32(newValue)))
				{
					FinSourcePlanningNavigation.Instance.SetCurrentVariant(Convert.ToInt32(newValue));
				}
			}
		}
	}
}
