// Stand-in for the Infragistics design-time DataTypeUITypeEditor, written for this project.
using System;
using System.Drawing.Design;

namespace Infragistics.Win.Design
{
    /// <summary>
    /// Design-time editor of a Type property that offers the types of Types; the stand-in has no
    /// designer, so it only names them.
    /// </summary>
    public abstract class DataTypeUITypeEditor : UITypeEditor
    {
        protected abstract Type[] Types { get; }
    }
}
