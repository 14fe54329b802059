using System;
using System.Drawing;

namespace Garvefen.FM.Client.Design
{
    /// <summary>
    /// Базовый класс команд редактора: значок и доступность.
    /// </summary>
    public abstract class BaseCommand
    {
        /// <summary>
        /// Цвет (ARGB) фона значков, который делается прозрачным.
        /// </summary>
        public static int transparentColor = Color.FromArgb(254, 0, 254).ToArgb();

        private bool enabled = true;

        /// <summary>
        /// Значок команды.
        /// </summary>
        public Bitmap Image { get; set; }

        /// <summary>
        /// Доступна ли команда; кнопки и пункты меню команды следят за ним через EnabledChanged.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler EnabledChanged;
    }
}
