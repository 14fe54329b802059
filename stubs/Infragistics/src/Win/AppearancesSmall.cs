// Stand-in for the Infragistics AppearancesSmall holder (explorer bar items and tools), written for this project.
using System;

namespace Infragistics.Win
{
    /// <summary>Holds the small-image appearance; replacing it or changing it raises Changed.</summary>
    public class AppearancesSmall
    {
        private Appearance appearance;

        internal event EventHandler Changed;

        public AppearancesSmall()
        {
            Appearance = new Appearance();
        }

        public Appearance Appearance
        {
            get { return appearance; }
            set
            {
                if (appearance != null)
                    appearance.Changed -= OnChanged;
                appearance = value ?? new Appearance();
                appearance.Changed += OnChanged;
                OnChanged(this, EventArgs.Empty);
            }
        }

        private void OnChanged(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }
}
