// Stand-in for the AMO object model (Microsoft.AnalysisServices), written for this project: an
// in-memory model with the members the OLAP parts call. The Analysis Services server is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.AnalysisServices
{
    public enum UpdateOptions { Default, ExpandFull }
    public enum UpdateMode { Default, Create, CreateOrReplace, UpdateOrCreate }
    public enum DropOptions { Default, AlterOrDeleteDependents }
    public enum ServerEdition { Standard, Developer, Evaluation, LocalCubeEngine, BusinessIntelligence, EnterpriseCore }
    public enum StorageMode { Molap, Rolap, Holap }
    public enum ProcessingMode { Regular, LazyAggregations }
    public enum AggregationFunction { Sum, Count, Min, Max, DistinctCount, None }
    public enum MeasureDataType { Inherited, Double, Integer, BigInt }
    public enum AttributeUsage { Regular, Key, Parent }
    public enum MeasureGroupAttributeType { Regular, Granularity }
    public enum ReferenceDimensionMaterialization { Indirect, Regular }
    public enum AnnotationVisibility { None, SchemaRowset }
    public enum ImpersonationMode { Default, ImpersonateServiceAccount }
    public enum ConnectionStringSecurity { Unchanged, PasswordRemoved }

    /// <summary>An object of the model: identity, owner and annotations.</summary>
    public abstract class ModelComponent
    {
        private readonly AnnotationCollection annotations = new AnnotationCollection();

        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public object ParentObject { get; internal set; }

        public AnnotationCollection Annotations
        {
            get { return annotations; }
        }

        /// <summary>The server this object is attached to through its owners, or null when detached.</summary>
        internal Server OwnerServer
        {
            get
            {
                object owner = this;
                while (owner is ModelComponent)
                    owner = ((ModelComponent)owner).ParentObject;
                return owner as Server;
            }
        }

        /// <summary>Sends the object to its server, which records the command.</summary>
        public void Update()
        {
            Update(UpdateOptions.Default, UpdateMode.Default);
        }

        public void Update(UpdateOptions options)
        {
            Update(options, UpdateMode.Default);
        }

        public void Update(UpdateOptions options, UpdateMode mode)
        {
            Server server = OwnerServer;
            if (server == null)
                throw new InvalidOperationException(string.Format("Объект '{0}' не присоединен к серверу.", Name));
            // Here only a line with the type, ID and mode is recorded, and options is ignored; AMO
            // sends the object's definition to Analysis Services.
            server.Record("Update " + GetType().Name + " " + ID + " " + mode);
        }

        /// <summary>Removes the object from its owner's collection on the server.</summary>
        public void Drop()
        {
            Drop(DropOptions.Default);
        }

        public void Drop(DropOptions options)
        {
            Drop(options, null, null, false);
        }

        public void Drop(DropOptions options, XmlaWarningCollection warnings, ImpactDetailCollection impact, bool dependentsOnly)
        {
            Server server = OwnerServer;
            if (server == null)
                throw new InvalidOperationException(string.Format("Объект '{0}' не присоединен к серверу.", Name));
            if (impact != null)
                foreach (ModelComponent dependent in server.DependentsOf(this))
                    impact.Add(new ImpactDetail(dependent));
            if (dependentsOnly)
                return;
            // Here the drop is only recorded and the object detached, whereas AMO deletes the
            // object on the server.
            server.Record("Drop " + GetType().Name + " " + ID);
            IList owner = server.CollectionOf(this);
            if (owner != null)
                owner.Remove(this);
            ParentObject = null;
        }

        public bool Validate(ValidationErrorCollection errors, bool includeDetailedErrors)
        {
            // Only an empty ID or Name is reported here; AMO's Validate checks the whole object
            // definition.
            if (string.IsNullOrEmpty(ID) || string.IsNullOrEmpty(Name))
                errors.Add(new ValidationError(string.Format("У объекта {0} не задано имя или идентификатор.", GetType().Name)));
            return errors.Count == 0;
        }
    }

    /// <summary>A collection of model objects looked up by ID or name; it sets the owner of what it holds.</summary>
    public class ModelComponentCollection<T> : Collection<T> where T : ModelComponent
    {
        private readonly object owner;

        internal ModelComponentCollection(object owner)
        {
            this.owner = owner;
        }

        public T this[string id]
        {
            get
            {
                T item = Find(id);
                if (item == null)
                    throw new ArgumentException("Объект не найден: " + id);
                return item;
            }
        }

        public T Find(string id)
        {
            foreach (T item in this)
                if (item.ID == id)
                    return item;
            return null;
        }

        public T FindByName(string name)
        {
            foreach (T item in this)
                if (item.Name == name)
                    return item;
            return null;
        }

        public bool Contains(string id)
        {
            return Find(id) != null;
        }

        public T Add(T item)
        {
            if (string.IsNullOrEmpty(item.ID))
                item.ID = item.Name;
            item.ParentObject = owner;
            base.Add(item);
            return item;
        }

        public void Remove(T item, bool cleanUp)
        {
            // cleanUp is ignored here; in AMO, true also clears references to the removed object
            // elsewhere in the model.
            Remove(item);
        }

        public void RemoveAt(int index, bool cleanUp)
        {
            RemoveAt(index);
        }
    }

    public class Collection<T> : System.Collections.ObjectModel.Collection<T>
    {
    }

    public class Annotation
    {
        public Annotation(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public Annotation(string name, XmlNode value)
        {
            Name = name;
            // The node is kept as its outer XML text, whereas AMO holds an annotation's Value as
            // an XmlNode.
            Value = value.OuterXml;
        }

        public string Name { get; private set; }
        public string Value { get; private set; }
        public AnnotationVisibility Visibility { get; set; }
    }

    public class AnnotationCollection : Collection<Annotation>
    {
    }

    public class ValidationError
    {
        public ValidationError(string text)
        {
            FullErrorText = text;
        }

        public string FullErrorText { get; private set; }
        public string ErrorCode { get; set; }
    }

    public class ValidationErrorCollection : Collection<ValidationError>
    {
    }

    public class XmlaWarningCollection : Collection<string>
    {
    }

    public class ImpactDetail
    {
        public ImpactDetail(ModelComponent impacted)
        {
            Object = impacted;
        }

        public ModelComponent Object { get; private set; }
    }

    public class ImpactDetailCollection : Collection<ImpactDetail>
    {
    }

    public class ImpersonationInfo
    {
        public ImpersonationInfo(ImpersonationMode mode)
        {
            ImpersonationMode = mode;
        }

        public ImpersonationMode ImpersonationMode { get; private set; }
    }
}
