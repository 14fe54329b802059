using System.Linq;
using System.Windows.Forms;
using Garvefen.FM.Client.Components;
using Garvefen.FM.Client.ViewObjects.ProtocolsUI;

namespace GarvefenFM.Tests
{
    /// <summary>The "Протоколы" panel and the protocol view it opens.</summary>
    public sealed partial class WorkplaceSession
    {
        private ProtocolsNavigation protocols;

        /// <summary>Adds the panel (once) and shows it, as a click on its button does.</summary>
        public ProtocolsNavigation Protocols()
        {
            if (protocols == null)
            {
                protocols = new ProtocolsNavigation();
                Workplace.AddNavigation(protocols);
            }
            Workplace.SwitchTo("Протоколы");
            Application.DoEvents();
            return protocols;
        }

        /// <summary>Checks the panel's item of a protocol, as a click on it does, and returns the view of the tab.</summary>
        public Control OpenProtocol(string key)
        {
            ((Button)Protocols().Controls.Find(key, true)[0]).PerformClick();
            Application.DoEvents();
            return ActiveView.ViewCtrl;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>The shown rows of a grid, one "caption: message" each.</summary>
        public static string[] Events(UltraGridEx grid)
        {
            return grid.ugData.Rows.Where(r => !r.Hidden).Select(r => r.Cells["pic"].Value + ": " + r.Cells["InfoMessage"].Value).ToArray();
        }
    }
}
