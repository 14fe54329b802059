using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Xunit;

namespace GarvefenFM.Tests
{
    public class DataPumpTests
    {
        [Fact]
        public void ThePanelOpensTheListAndAStageRunsToTheEnd()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.PumpFile("FO0029Pump", 2025, "budget.txt", "проект бюджета");
                session.OpenPumps();
                UltraGrid registry = session.PumpControl<UltraGrid>("ugPumpRegistry");
                Assert.Equal(new[] { "FO0029Pump", "FO30Pump" }, registry.Rows.Select(r => (string)r.Cells["ProgramIdentifier"].Value));
                Assert.Equal("Garvefen FM - ФО\\0029 Закачка проекта бюджета", session.Workplace.Text);
                IDataPumpProgress progress = session.Scheme.DataPumpManager.DataPumpInfo["FO0029Pump"];

                session.PressPump("ubtnStartPumpData");
                WorkplaceSession.WaitFor(() => !progress.PumpIsAlive);

                DataRow run = session.Query("select * from PumpHistory").Rows.Cast<DataRow>().Single();
                DataRow source = session.Query("select * from DataSources").Rows.Cast<DataRow>().Single();
                Assert.Equal(2025, Convert.ToInt32(source["Year"]));
                Assert.Equal("2025/budget.txt", session.Query("select FileName from PumpedFiles where PumpID = ? and SourceID = ?", run["ID"], source["ID"]).Rows[0][0]);
                Assert.True(session.PumpControl<UltraButton>("ubtnStartPumpData").Enabled);
                Assert.NotEqual("Нет данных", session.PumpControl<UltraLabel>("ulCheckDataEndTime").Text);
                Assert.Equal(StageState.Finished, session.Scheme.DataPumpManager.DataPumpInfo.PumpRegistry["FO0029Pump"].StagesQueue[PumpProcessStates.CheckData].StageCurrentState);
            }
        }
    }
}
