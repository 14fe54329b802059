/*
 * Maps a report key to a type in the Garvefen.FM.Client.Reports assembly by matching the type's
 * DescriptionAttribute text, then runs that type as a CommonReportsCommand. CreateReport is the
 * entry point and calls GetReportType. Both the resolved type and the created command are cached
 * per key, so a command keeps the workplace values from its first creation.
 */
using System;
using System.Collections.Generic;
using Garvefen.FM.Client.Common;
using System.Reflection;
using System.ComponentModel;
using Garvefen.FM.Client.Reports.Common.Commands;

namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Common
{
	public class ReportService
	{
		private readonly Dictionary<string, Type> reportsTypes;        
		private readonly Dictionary<string, CommonReportsCommand> reportCommands;

		public ReportService()
		{
			reportsTypes = new Dictionary<string, Type>();
			reportCommands = new Dictionary<string, CommonReportsCommand>();
		}

		private Type GetReportType(string reportKey)
		{
			// Only keys that were found are cached, so an unknown key rescans the assembly on
			// every call.
			if (reportsTypes.ContainsKey(reportKey))
			{
				return reportsTypes[reportKey];
			}

			Assembly assembly = Assembly.Load("Garvefen.FM.Client.Reports");
			foreach (Type type in assembly.GetTypes())
			{
				foreach (DescriptionAttribute attr in type.GetCustomAttributes(typeof(DescriptionAttribute), false))
				{
					// The match ignores case, and the first matching type in GetTypes order wins.
					if (String.Compare(attr.Description, reportKey, true) == 0)
					{
						reportsTypes.Add(reportKey, type);
						return type;
					}
				}
			}
			return null;
		}

		public void CreateReport(string key, IWorkplace workplace)
		{
			Type type = GetReportType(key);
			if (type == null)
				return;
			
			// Later calls for the same key reuse the stored command and do not refresh its
			// operation object, scheme or window.
			if(!reportCommands.ContainsKey(key))
			{				
				CommonReportsCommand reportCmd = Activator.CreateInstance(type) as CommonReportsCommand;
				if (reportCmd != null)
				{
					reportCmd.operationObj = workplace.OperationObj;
					reportCmd.scheme = workplace.ActiveScheme;
					reportCmd.window = workplace.WindowHandle;
				}
					reportCommands.Add(key, reportCmd);
			}            
			CommonReportsCommand report = reportCommands[key];

			// The report runs only when CheckReportTemplate returns true.
			if(report.CheckReportTemplate())
				report.Run();
		}
	}
}
