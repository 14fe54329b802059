/*
 * Wraps one patch object for display in a property grid. Each read-only property reads through to
 * the wrapped object on every get, and DisplayName supplies the caption shown.
 */
using System.ComponentModel;

namespace Garvefen.FM.Client.OLAPAdmin
{
    /// <summary>
    /// Объект патча в PropertyGrid: его свойства и база данных, к которой применяется патч.
    /// </summary>
    public class SMOBaseObject
    {
        private readonly BaseAMOObject amoObject;

        public SMOBaseObject(BaseAMOObject amoObject)
        {
            // The argument is not checked, so a null object only fails when a property is read.
            this.amoObject = amoObject;
        }

        [DisplayName("Идентификатор")]
        public string ID
        {
            get { return amoObject.ID; }
        }

        [DisplayName("Имя")]
        public string Name
        {
            get { return amoObject.Name; }
        }

        [DisplayName("Действие")]
        public string Method
        {
            get { return amoObject.Method; }
        }

        [DisplayName("Таблицы DSV")]
        public string DsvName
        {
            get { return amoObject.DsvName; }
        }

        [DisplayName("Запрос")]
        public string QueryDefinition
        {
            get { return amoObject.QueryDefinition; }
        }

        [DisplayName("Условие соединения")]
        public string JoinClause
        {
            get { return amoObject.JoinClause; }
        }

        /// <summary>
        /// The only writable property. It is held here rather than on the wrapped object and stays
        /// null until a caller sets it.
        /// </summary>
        [DisplayName("База данных")]
        public string Database { get; set; }
    }
}
