using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.ServerLibrary;
using Xunit;

namespace GarvefenFM.Tests
{
    public class GlobalConstsTests
    {
        [Fact]
        public void EachPageShowsItsConstantsWithTheRightsOfItsKind()
        {
            using (WorkplaceSession session = new WorkplaceSession())
            {
                session.AddConst(1, "OKTMO", "ОКТМО", "63 000 000", DataAttributeTypes.dtString, GlobalConstsTypes.Configuration);
                session.AddConst(2, "TerrPartType", "Тип территории", 3, DataAttributeTypes.dtInteger, GlobalConstsTypes.Configurable);
                session.AddConst(3, "Const_3", "Своя", 1, DataAttributeTypes.dtBoolean, GlobalConstsTypes.Custom);

                DataTable configuration = session.OpenConsts(GlobalConstsTypes.Configuration);
                Assert.Equal("OKTMO", configuration.Rows.Cast<DataRow>().Single()["NAME"]);
                Assert.False(session.Tool("AddNewRow").Visible);
                Assert.False(session.Tool("DeleteSelectedRows").Visible);
                Assert.Equal(Infragistics.Win.DefaultableBoolean.False, session.Grid.ugData.DisplayLayout.Override.AllowUpdate);
                Assert.Equal("Garvefen FM - Конфигурационные константы (0)", session.Workplace.Text);
            }
        }
    }
}
