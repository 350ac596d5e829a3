/*
 * Releases the work list control's timers, menus, event subscriptions and held references when the
 * control is torn down. The runtime cleanup runs only outside design time. The components
 * container and the base class are then disposed under RetrieveDisposeLock, so this step waits
 * for, and blocks, any other code that takes that lock.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.UI.Main_Components;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Velneto.LandeTor.UI.Views.ViewHelpers;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.UI.Views {
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents {
        #region Generated Event Handler(s)
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // At design time none of the runtime cleanup below runs; only the locked disposal at
            // the end does.
            if ( !DesignTime.Check ) {
                Logger.Log( 100960m );

                // The series menu item is disposed here only when no strip owns it; an item still
                // attached to a strip is left alone.
                if ( tsmiSeries != null && tsmiSeries.Owner == null ) {
                    tsmiSeries.Dispose();
                    tsmiSeries = null;
                }

                mFilterCells = null;

                // The click handler is detached before contextMenuNavigator itself is disposed
                // further down.
                contextMenuNavigator.ItemClicked -= new ExplorerBarWork.ContextMenuNavigator.ItemClickedEventHandler(
                    contextMenuNav_ItemClicked
               );

                // Each timer is disposed and then nulled; the null checks skip timers that were
                // never created or are already cleared.
                if (mTimer != null) {
                    mTimer.Dispose();
                    mTimer = null;
                }

                if ( tmrDelayedNextPrevPage != null ) {
                    tmrDelayedNextPrevPage.Dispose();
                    tmrDelayedNextPrevPage = null;
                }

                if ( tmrDelayedFilterRefresh != null ) {
                    tmrDelayedFilterRefresh.Dispose();
                    tmrDelayedFilterRefresh = null;
                }

                contextMenuNavigator.Dispose();

                // Releases this control's subscriptions to the two named global events.
                GlobalEventHandler.getInstance().UnSubscribe( "DoPreferencesUpdated", this );
                GlobalEventHandler.getInstance().UnSubscribe( "DoRefreshWorklist", this );

                ultraGrid1 = null;
                mMouseClickedColumn = null;
                mLoadables = null;

                ControlHelper.DisposeEvent( OnRetrieveStarted );
                ControlHelper.DisposeEvent( OnRetrieveFinished );
                ControlHelper.DisposeEvent( SelectedChanged );
                ControlHelper.DisposeEvent( OnControllerChanged );

                contextMenuStripNavBar.Opening -= contextMenuStrip1_Opening;
                contextMenuStripNavBar.Opened -= contextMenuStripNavBar_Opened;

                Logger.Log( 100961m, "Disposed" );
            }

            lock( RetrieveDisposeLock ) {
                // The components container is disposed only when disposing is true, not on a
                // finalizer-style call.
                if( disposing && (components != null) ) {
                    components.Dispose();
                }
                base.Dispose( disposing );
            }
        }
        #endregion Generated Event Handler(s)
    }
}
