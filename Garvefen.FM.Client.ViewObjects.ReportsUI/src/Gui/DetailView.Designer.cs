using System;
using System.Drawing;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.Common;
using Garvefen.FM.Client.ViewObjects.BaseViewObject;
namespace Garvefen.FM.Client.ViewObjects.ReportsUI.Gui
{
	class DetailView: BaseView
	{              
		internal UltraGridEx ugeDetailData;      		
		private void InitializeComponent()
		{
			this.ugeDetailData = new UltraGridEx();
			this.SuspendLayout();
			// 			
			// ugeDetailData
			// 
			this.ugeDetailData.AllowAddNewRecords = true;
			this.ugeDetailData.AllowClearTable = true;
			this.ugeDetailData.Caption = "";
			this.ugeDetailData.Dock = DockStyle.Fill;
			this.ugeDetailData.InDebugMode = false;
			this.ugeDetailData.LoadMenuVisible = false;
			this.ugeDetailData.Location = new System.Drawing.Point(0, 0);
			this.ugeDetailData.MaxCalendarDate = new System.DateTime(0);
			this.ugeDetailData.MinCalendarDate = new System.DateTime(0);
			this.ugeDetailData.Name = "ugeDetailData";
			this.ugeDetailData.SaveLoadFileName = "";
			this.ugeDetailData.SaveMenuVisible = false;
			this.ugeDetailData.ServerFilterEnabled = false;
			this.ugeDetailData.SingleBandLevelName = "Добавить запись...";
			this.ugeDetailData.Size = new System.Drawing.Size(588, 536);
			this.ugeDetailData.sortColumnName = "";
			this.ugeDetailData.StateRowEnable = false;
			this.ugeDetailData.TabIndex = 0;
			this.Controls.Add(this.ugeDetailData);
			this.Name = "DetailView";
			this.ResumeLayout(false);
		}

		public DetailView()
		{
			InitializeComponent();
		}
	}
}
