/*
 * Common description of a multidimensional object: identity, description, annotations, control
 * block and update mode, which defaults to CreateOrReplace.
 */
using System;
using System.Collections.Generic;
using Microsoft.AnalysisServices;

namespace Garvefen.FM.Client.OLAPStructures
{
    /// <summary>
    /// Базовый класс описаний объектов многомерной базы.
    /// </summary>
    public class ObjectInfo
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The exception recorded as the reason this object is not restored; it has no initializer,
        /// so it is null until assigned.
        /// </summary>
        public Exception BlockRestoreReason { get; set; }
        public Dictionary<string, AnnotationInfo> Annotations { get; set; } = new Dictionary<string, AnnotationInfo>();
        public ControlBlock ControlBlock { get; set; } = new ControlBlock();
        public UpdateMode UpdateMode { get; set; } = UpdateMode.CreateOrReplace;
    }
}
