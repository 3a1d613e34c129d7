// Plain stand-in for Revit's API (Autodesk.Revit.DB): the document, its elements and its
// transaction, written from this project's callers. It is not Revit and rebuilds none of it.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Holds the model's elements by id; new ids count up from 1.
    /// </summary>
    public class Document
    {
        private readonly Dictionary<ElementId, Element> elements = new Dictionary<ElementId, Element>();
        private long nextId = 1;

        internal Transaction OpenTransaction { get; set; }

        /// <summary>
        /// True while a transaction is open on this document.
        /// </summary>
        public bool IsModifiable => OpenTransaction != null;

        public Element GetElement(ElementId id)
        {
            return id != null && elements.TryGetValue(id, out Element element) ? element : null;
        }

        internal ElementId Add(Element element)
        {
            var id = new ElementId(nextId++);
            elements[id] = element;
            OpenTransaction?.Added.Add(id);
            return id;
        }

        internal void Remove(ElementId id) => elements.Remove(id);
    }

    /// <summary>
    /// The document's one open transaction: Start while another is open throws, and RollBack
    /// removes the elements added since Start.
    /// </summary>
    public class Transaction
    {
        private readonly Document document;

        internal List<ElementId> Added { get; } = new List<ElementId>();

        public Transaction(Document document, string name)
        {
            this.document = document;
        }

        public void Start()
        {
            if (document.OpenTransaction != null) throw new InvalidOperationException("A transaction is already open on this document.");
            Added.Clear();
            document.OpenTransaction = this;
        }

        public void Commit()
        {
            Close();
        }

        public void RollBack()
        {
            Close();
            foreach (ElementId id in Added) document.Remove(id);
        }

        private void Close()
        {
            if (document.OpenTransaction != this) throw new InvalidOperationException("The transaction is not open.");
            document.OpenTransaction = null;
        }
    }

    public class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(long id)
        {
            Value = id;
        }

        public long Value { get; }

        public bool Equals(ElementId other) => other is not null && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId)
        {
            HostElementId = hostElementId;
        }

        public ElementId HostElementId { get; }
    }

    /// <summary>
    /// Any element of the model; constructing one adds it to its document. A plain Element
    /// serves as a host (wall, floor) for reinforcement.
    /// </summary>
    public class Element
    {
        public Element(Document document)
        {
            Document = document;
            Id = document.Add(this);
        }

        public ElementId Id { get; }

        public Document Document { get; }

        public ElementId GroupId { get; internal set; } = ElementId.InvalidElementId;

        /// <summary>
        /// The id of the element's type, or InvalidElementId for an element without one.
        /// </summary>
        public ElementId GetTypeId() => TypeId;

        internal ElementId TypeId { get; set; } = ElementId.InvalidElementId;

        /// <summary>
        /// InvalidOperationException when no transaction is open: Revit changes an element's
        /// settings only inside one.
        /// </summary>
        internal void CheckModifiable()
        {
            if (!Document.IsModifiable) throw new InvalidOperationException("The element can change only inside a transaction.");
        }

        /// <summary>
        /// The value to set, after CheckModifiable.
        /// </summary>
        internal T InTransaction<T>(T value)
        {
            CheckModifiable();
            return value;
        }
    }

    public class View : Element
    {
        public View(Document document) : base(document) { }
    }

    public class View3D : View
    {
        public View3D(Document document) : base(document) { }
    }

    /// <summary>
    /// A curve drawn in the model, as area and path reinforcement keep their sketch.
    /// </summary>
    public class ModelCurve : Element
    {
        public ModelCurve(Document document, Curve geometryCurve) : base(document)
        {
            GeometryCurve = geometryCurve;
        }

        public Curve GeometryCurve { get; }
    }
}
