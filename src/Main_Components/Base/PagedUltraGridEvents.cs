using Infragistics.Win.UltraWinGrid;
using System;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// Event args class for passing user clicked rows events.
    /// </summary>
    public class PagedUltraGridRowRightClickEventArgs : MouseEventArgs
    {
        #region Member Variables

        /// <summary>
        /// Row to be returned
        /// </summary>
        private UltraGridRow ugClickedRow = null;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Row to be returned
        /// </summary>
        public UltraGridRow Row
        {
            // Null when the event is raised without a row under the pointer, so handlers should
            // check before use.
            get { return ugClickedRow; }
        }

        #endregion Properties

        #region Constructor(s)

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="button"></param>
        /// <param name="clicks"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="delta"></param>
        /// <param name="ugRow"></param>
        public PagedUltraGridRowRightClickEventArgs(MouseButtons button, int clicks, int x, int y, int delta, UltraGridRow ugRow)
            : base(button, clicks, x, y, delta)
        {
            // The mouse data goes to the MouseEventArgs base; only the row is kept here.
            this.ugClickedRow = ugRow;
        }

        #endregion Constructors
    }

    /// <summary>
    /// Event args class for selecting rows events.
    /// </summary>
    public class PagedUltraGridAfterSelectChangeEventArgs : AfterSelectChangeEventArgs
    {
        #region Member Variables

        /// <summary>
        /// Row to be returned
        /// </summary>
        private Selected ugSelected;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Row to be returned
        /// </summary>
        public Selected MyProperty
        {
            get { return ugSelected; }
            set { ugSelected = value; }
        }

        #endregion Properties

        #region Constructor(s)

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tType"></param>
        /// <param name="ugSelectedItems"></param>
        public PagedUltraGridAfterSelectChangeEventArgs(Type tType, Selected ugSelectedItems)
            : base(tType)
        {
            // The selection passed by the grid is held in the field behind MyProperty.
            this.ugSelected = ugSelectedItems;
        }

        #endregion Constructor

    }
}
