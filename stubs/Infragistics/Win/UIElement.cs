// Part of the Infragistics stand-in: a rectangle of a control's surface with its context object (row, cell, tab ...), used for hit tests and filters.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public class UIElement
    {
        private readonly UIElementsCollection mChildElements = new UIElementsCollection();
        private UIElement mParent;
        private Control mControl;
        private object mContext;
        private bool mDirty = true;

        public UIElement(UIElement parent)
        {
            mParent = parent;
        }

        public UIElement(UIElement parent, object context) : this(parent)
        {
            mContext = context;
        }

        public UIElement Parent { get { return mParent; } set { mParent = value; } }
        public UIElementsCollection ChildElements { get { return mChildElements; } }
        public Rectangle Rect { get; set; }
        public virtual object SelectableItem { get { return mContext; } }
        public virtual string Text { get; set; }
        public object ToolTipItem { get; set; }
        public bool Enabled { get; set; } = true;
        public virtual Cursor Cursor { get; set; }

        /// <summary>The context object this element stands for (a row, cell, column, tab ...).</summary>
        public object Context { get { return mContext; } set { mContext = value; } }

        /// <summary>The control that owns this element, taken from the root.</summary>
        public Control Control
        {
            get
            {
                for (UIElement e = this; e != null; e = e.mParent)
                {
                    if (e.mControl != null) return e.mControl;
                }
                return null;
            }
            set { mControl = value; }
        }

        public UIElement ControlElement
        {
            get
            {
                UIElement e = this;
                while (e.mParent != null) e = e.mParent;
                return e;
            }
        }

        /// <summary>Returns the first context of the given type on this element or an ancestor.</summary>
        public object GetContext(Type type)
        {
            return GetContext(type, true);
        }

        public object GetContext(Type type, bool checkParentElementContexts)
        {
            for (UIElement e = this; e != null; e = checkParentElementContexts ? e.mParent : null)
            {
                object ctx = e.GetContextCore(type);
                if (ctx != null) return ctx;
            }
            return null;
        }

        public object GetContext()
        {
            return mContext;
        }

        protected virtual object GetContextCore(Type type)
        {
            return mContext != null && (type == null || type.IsInstanceOfType(mContext)) ? mContext : null;
        }

        public UIElement GetAncestor(Type type)
        {
            for (UIElement e = mParent; e != null; e = e.mParent)
            {
                if (type.IsInstanceOfType(e)) return e;
            }
            return null;
        }

        public UIElement GetDescendant(Type type)
        {
            return GetDescendant(type, null);
        }

        public UIElement GetDescendant(Type type, object context)
        {
            foreach (UIElement child in mChildElements)
            {
                if (type.IsInstanceOfType(child) && (context == null || Equals(child.GetContext(context.GetType()), context))) return child;
                UIElement found = child.GetDescendant(type, context);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>The deepest element under the point, or null when the point is outside.</summary>
        public virtual UIElement ElementFromPoint(Point point)
        {
            VerifyChildElements();
            if (!Rect.Contains(point)) return null;
            for (int i = mChildElements.Count - 1; i >= 0; i--)
            {
                UIElement hit = mChildElements[i].ElementFromPoint(point);
                if (hit != null) return hit;
            }
            return this;
        }

        public UIElement AdjustableElementFromPoint(Point point)
        {
            // This stub returns the deepest element under the point, adjustable or not.
            // Infragistics returns only an element that can be resized or moved there.
            return ElementFromPoint(point);
        }

        public void DirtyChildElements()
        {
            DirtyChildElements(true);
        }

        public void DirtyChildElements(bool invalidate)
        {
            mDirty = true;
            if (invalidate) Invalidate();
        }

        /// <summary>Rebuilds the children when dirty (elements that know their parts override PositionChildElements).</summary>
        public void VerifyChildElements()
        {
            if (!mDirty) return;
            mDirty = false;
            PositionChildElements();
        }

        protected virtual void PositionChildElements()
        {
        }

        public void Invalidate()
        {
            Control c = Control;
            if (c != null && !c.IsDisposed) c.Invalidate(Rect);
        }

        /// <summary>Repaints the element and, when asked, each of its descendants.</summary>
        public void Invalidate(bool invalidateChildren)
        {
            Invalidate();
            if (invalidateChildren)
            {
                foreach (UIElement child in mChildElements) child.Invalidate(true);
            }
        }

        public void Refresh()
        {
            Invalidate();
        }

        /// <summary>Runs a creation filter over this element and its descendants.</summary>
        public void ApplyCreationFilter(IUIElementCreationFilter filter)
        {
            if (filter == null) return;
            if (filter.BeforeCreateChildElements(this)) return;
            foreach (UIElement child in new List<UIElement>(mChildElements)) child.ApplyCreationFilter(filter);
            filter.AfterCreateChildElements(this);
        }
    }

    public class UIElementsCollection : List<UIElement>
    {
    }

    public interface IUIElementCreationFilter
    {
        void AfterCreateChildElements(UIElement parent);
        bool BeforeCreateChildElements(UIElement parent);
    }

    public interface IUIElementDrawFilter
    {
        bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
        DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
    }
}
