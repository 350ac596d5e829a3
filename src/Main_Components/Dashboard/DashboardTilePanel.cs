/*
 * Manages a grid of dashboard tiles, each holding either an empty placeholder button or a
 * TileWidget that shows a KPI. SetNewProportions resizes the grid: it adds empty tiles, or it
 * removes the bottom rows and right columns after asking the user whenever KPIs would be lost.
 * Clicking a placeholder opens a selection form. The right-click menu copies, pastes, opens a
 * worklist or drills down; a drill-down pushes the tile's previous widget XML onto its kpiHistory
 * so the back button can restore it. BuildWidgetXML and LoadWidgetXML turn a widget into XML and
 * back, and the same format serves saved layouts, the shared clipboard and drill-down history.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.DataVisualization;
using Infragistics.Win.Misc;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.r2Dashboard;
using Velneto.LandeTor.r2Dashboard.Settings;
using Velneto.LandeTor.r2Dashboard.Factory;
using Velneto.LandeTor.r2Dashboard.Filters;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.Lib.util;

using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;

using Velneto.LandeTor.r2Common.ControlIntercept;

using Velneto.LandeTor.r2Common.Controls.SearchTreeView;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;

namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    public partial class DashboardTilePanel : UserControl
    {
        #region Members and Constructor
        /// <summary>
        /// Signature of OnTileStateChanged; the args only say whether any tile on the panel is
        /// maximized after a tile changes state.
        /// </summary>
        public delegate void TileStateChanged(object sender, TileStateOnTilePanelEventArgs e);
        public event TileStateChanged OnTileStateChanged;

        /// <summary>
        /// Built with the non-filtered flag; kept alongside the filtered tree below so both are
        /// filled from the same widget dictionary.
        /// </summary>
        private UltraSearchTree mUltraSearchTree = new UltraSearchTree();
        /// <summary>
        /// Built with the filtered flag set to true; this is the tree cmsDrillDown_Opening queries
        /// for a widget's drill-down options.
        /// </summary>
        private UltraSearchTree mUltraSearchTreeFiltered = new UltraSearchTree();
        /// <summary>
        /// The coloured and faded images are swapped on placeholder buttons by Ub_MouseEnter and
        /// Ub_MouseLeave.
        /// </summary>
        private Bitmap mAddNewChartColored = Properties.Resources.AddNewChartColored;
        private Bitmap mAddNewChartFaded = Properties.Resources.AddNewChartFaded;
        /// <summary>
        /// Chart item under the mouse or selected, set by the series hover and selection handlers
        /// and cleared on SeriesMouseLeave; cmsDrillDown_Opening copies it into the menu's Tag for
        /// DrillDownItem_Click.
        /// </summary>
        private DrillDownDataItem mCurrentItem = null;
        /// <summary>
        /// Widget the context menu was last opened on; DrillDownItem_Click reads it because the
        /// clicked drill-down entry itself carries only the target widget type.
        /// </summary>
        private IWidget mLastEnteredWidget = null;

        /// <summary>
        /// Widget locations and identifiers passed in by the caller, used to fill both search trees
        /// and handed to WidgetSelectionTreeForm.
        /// </summary>
        private Dictionary<string, string> dicWidgetLocationAndIdentifier = new Dictionary<string, string>();
      
        public DashboardTilePanel(Dictionary<string,string> widgetsAndLocations)
        {
            InitializeComponent();

            // Translation, the close-button default and the tree population run only when
            // DesignTime.Check is false, so the designer can build the control without them.
            if (DesignTime.Check == false)
            {
                // Each fixed menu item's text is replaced by its translated form once here;
                // drill-down items added later keep the tree node text as is.
                foreach (ToolStripItem item in cmsDrillDown.Items)
                {
                    item.Text = GUIIntercept.ApplyTranslation(item.Text);
                }

                // This panel-level default is overridden per tile, because CreateUltraTile turns
                // the close button off and SetUltraTile turns it back on only for tiles that hold
                // a widget.
                utpTilePanel.TileSettings.ShowCloseButton = DefaultableBoolean.True;
                dicWidgetLocationAndIdentifier = widgetsAndLocations;
                DashboardHelper.PopulateSearchTreeWithNodes(mUltraSearchTree, dicWidgetLocationAndIdentifier, false);
                DashboardHelper.PopulateSearchTreeWithNodes(mUltraSearchTreeFiltered, dicWidgetLocationAndIdentifier, true);
                
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Returns true when tiles were added or removed, or when the grid already has the
        /// requested size and is not empty; returns false when the user declines a removal and
        /// nothing is added.
        /// </summary>
        public bool SetNewProportions(int aNewColNum, int aNewRowNum) 
        {
            int currentTilesCount = this.utpTilePanel.Tiles.Count;
            int newTilesCount =  aNewRowNum * aNewColNum;

            // The tile-count check stops a first call from returning early: before any tile
            // exists, a request matching the designer's 4-by-2 minimums still has to create the 8
            // tiles.
            if (this.utpTilePanel.MinimumRows == aNewRowNum
                && this.utpTilePanel.MinimumColumns == aNewColNum
                && currentTilesCount > 0)
            {
                return true;
            }

            bool bAdded = false;
            bool bRemoved = false;
            
            // Removal runs only when the total count shrinks. For example, 4 by 3 (12 tiles) to 3
            // by 2 (6 tiles) removes tiles, while 4 by 2 (8) to 2 by 5 (10) skips straight to
            // adding.
            if (currentTilesCount > newTilesCount)
            {
                bRemoved = this.RemoveTilesBasedOnNewSize(aNewColNum, aNewRowNum);
            }
            
            // Re-read because removal may have changed the count; if the user declined, the count
            // is still above the target and no tiles are added.
            currentTilesCount = this.utpTilePanel.Tiles.Count;

            if (currentTilesCount < newTilesCount)
            {
                bAdded = this.AddTilesBasedOnNewSize(aNewColNum, aNewRowNum);
            }

            return (bAdded || bRemoved);
        }

        /// <summary>
        /// Sets the new minimums first and then appends the missing number of empty tiles. For
        /// example, 8 existing tiles and a 3-by-4 request append 4 tiles; the panel places them
        /// itself.
        /// </summary>
        private bool AddTilesBasedOnNewSize(int aNewColNum, int aNewRowNum)
        {
            int currentTilesCount = this.utpTilePanel.Tiles.Count;
            int newTilesCount = aNewRowNum * aNewColNum;

            utpTilePanel.MinimumRows = aNewRowNum;
            utpTilePanel.MinimumColumns = aNewColNum;

            // This creates new tiles based on the size of new panel
            for (int i = 0; i < (newTilesCount - currentTilesCount); i++)
            {
                AddTile();
            }

            return true;
        }

        /// <summary>
        /// Picks the tiles to drop by their grid position rather than by collection order, so the
        /// tiles that stay keep their places. The minimums are changed only after the user agrees,
        /// and the matrix must be built before that because it is sized from the old minimums.
        /// </summary>
        private bool RemoveTilesBasedOnNewSize(int aNewColNum, int aNewRowNum)
        {
            int newTilesCount = aNewRowNum * aNewColNum;
            int oldNumOfRows = utpTilePanel.MinimumRows;
            int oldNumOfColumn = utpTilePanel.MinimumColumns;

            // Construct a Visual matrix to know which tiles will be removed.
            UltraTile[][] tileMatrix = this.ConstructVisualMatrix(this.utpTilePanel);


            // This will make sure that the tiles don't drift to new positions.
            // The following two rules will calculate tiles to remove.

            //First Rule Calculation:
            // Counts the number of removed rows and sums up the number of tiles to remove.
            
            bool isShrinkingRows = aNewRowNum < oldNumOfRows;
            // Collects, without duplicates, every tile that lies outside the new rows or columns.
            List<UltraTile> rulesCalculatedTilesToRemove = new List<UltraTile>();
           
            if (isShrinkingRows == true)
            {
                //If we're shrinking rows in the grid.
                int numOfRemovedRows = (oldNumOfRows - aNewRowNum); // Cuts Unneeded Rows
                // Rows are removed from the bottom. With 3 old rows and 2 new rows, oldStartingRow
                // is 2 and oldFinalRow is 2, so only row index 2 is taken, across all old columns.
                int oldStartingRow = oldNumOfRows - 1; // -1 because the index starts from 0
                int oldFinalRow = oldStartingRow - numOfRemovedRows + 1;
             
                for (int row = oldStartingRow; row >= oldFinalRow; row--)
                {
                    for (int column = 0; column < oldNumOfColumn; column++)
                    {
                        rulesCalculatedTilesToRemove.Add(tileMatrix[row][column]);
                    }
                }
            }

            //Second Rule Calculation:
            // Counts the number of removed columns and sums up the number of tiles to remove.
            // May overlap with rule one; tiles already listed are skipped.
            if (aNewColNum < oldNumOfColumn)
            {
                //If we're shrinking Columns in the grid.
                int numOfRemovedColumns = oldNumOfColumn - aNewColNum; // Cuts Unneeded Columns
                // The row count comes from the matrix, so this pass covers all old rows, including
                // any rule one already took.
                int oldNumOfRows1 = tileMatrix.Length;
        
                for (int row = 0; row < oldNumOfRows1; row++)
                {
                    int oldStartingCol = oldNumOfColumn - 1; // -1 because the index starts from 0
                    // Columns are removed from the right. Going from 4 columns to 3 gives start 3
                    // and final 3. Together with the row example, rule one takes the 4 tiles of
                    // row 2 and this pass adds column 3 of rows 0 and 1, so 6 of 12 tiles go and 6
                    // remain, which matches 3 by 2.
                    int oldFinalCol = oldStartingCol - numOfRemovedColumns + 1;

                    for (int column = oldStartingCol; column >= oldFinalCol; column--)
                    {
                        if (!rulesCalculatedTilesToRemove.Contains(tileMatrix[row][column]))
                        {
                            rulesCalculatedTilesToRemove.Add(tileMatrix[row][column]);
                        }
                    }
                }
            }

            // Continues from Rule One/Two.
            // Steps:
            // 1. Extracts Valid Ultra Tiles To Remove.
            // 2. Prompt user for removal, with list of the widgets (excluding the normal buttons).
            // 3. Remove the tiles
            
            List<string> WidgetNamesToRemove = new List<string>();

            // Extract valid ultra tiles to remove
            foreach (UltraTile tile in rulesCalculatedTilesToRemove)
            {
                // Only tiles holding a TileWidget are listed in the prompt; placeholder buttons
                // are dropped without asking.
                if (tile.Control != null && tile.Control is TileWidget)
                {
                    WidgetNamesToRemove.Add(tile.Caption);
                }
            }

            // Defaults to Yes so that a shrink touching only empty tiles goes ahead without a
            // dialog.
            DialogResult dialogResult = DialogResult.Yes;

            // Prompt user for removal, with list of the widgets (excluding the normal buttons).
            if (WidgetNamesToRemove.Count > 0)
            {
                dialogResult = PromptUserForChartRemoval(WidgetNamesToRemove, newTilesCount);
            }

            if (dialogResult == DialogResult.Yes)
            {
                //Actually remove the calculated tiles
                utpTilePanel.MinimumRows = aNewRowNum;
                // The new minimums are applied before the tiles are removed, so the panel's layout
                // matches the smaller grid.
                utpTilePanel.MinimumColumns = aNewColNum;
               
                foreach (var tileToRemove in rulesCalculatedTilesToRemove)
                {
                    this.RemoveTile(tileToRemove);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a rows-by-columns jagged array from the panel's current minimums and puts each
        /// tile at [Y][X] of its normal-mode position. This relies on every tile's position lying
        /// within those minimums.
        /// </summary>
        private UltraTile[][] ConstructVisualMatrix(UltraTilePanel TilePanel)
        {
            int NumOfRows = TilePanel.MinimumRows;
            int NumOfColumns = TilePanel.MinimumColumns;
            UltraTile[][] TileMatrix = new UltraTile[NumOfRows][];

            for (int i = 0; i < NumOfRows; i++)
            {
                TileMatrix[i] = new UltraTile[NumOfColumns];
            }

            foreach (UltraTile tile in utpTilePanel.Tiles)
            {
                TileMatrix[tile.PositionInNormalMode.Y][tile.PositionInNormalMode.X] = tile;
            }

            return TileMatrix;
        }

        /// <summary>
        /// The first translated line holds {0} and {1}; the whole text is passed to string.Format
        /// with the current tile count and the new count, so both numbers appear in the message.
        /// </summary>
        private DialogResult PromptUserForChartRemoval(List<string> WidgetNamesToRemove, int NewTileCount)
        {
            var names = new StringBuilder();
            names.AppendLine(GUIIntercept.ApplyTranslation("You changed the number of tiles from {0} to {1},"));
            names.AppendLine(GUIIntercept.ApplyTranslation("Doing so will remove the following KPI/s from the dashboard:"));
            names.AppendLine("");
            
            foreach (string name in WidgetNamesToRemove)
            {
                names.AppendLine("  - " + name);
            }

            names.AppendLine("");
            names.AppendLine(GUIIntercept.ApplyTranslation("Are you sure you want to continue with the dashboard resize?"));

            return MessageBoxCS.Show(string.Format(names.ToString(), this.utpTilePanel.Tiles.Count, NewTileCount),
                                                  GUIIntercept.ApplyTranslation("Dashboard Size Changed"),
                                                  MessageBoxButtons.YesNo,
                                                  false
                                                  
                                );
        }

        /// <summary>
        /// Only tiles whose control is a TileWidget are refreshed; placeholder buttons are left
        /// alone.
        /// </summary>
        public void RefreshTiles()
        {
            foreach (UltraTile tile in utpTilePanel.Tiles)
            {
                if ((tile.Control != null) && (tile.Control is TileWidget))
                {
                    ((TileWidget)tile.Control).RefreshWidget();
                }
            }
        }

        #endregion
        #region Private Methods
        private void AddTile()
        {
            this.utpTilePanel.Tiles.Add(CreateEmptyTile());
        }

        /// <summary>
        /// Placeholder buttons get all their events removed before the tile itself is unregistered
        /// and taken out of the panel's collection. A null argument is ignored.
        /// </summary>
        private void RemoveTile(UltraTile tileToRemove)
        {
            UltraTile ultraTile = tileToRemove;
            
            if (ultraTile != null)
            {

                if (ultraTile.Control != null 
                    && ultraTile.Control is UltraButton)
                {
                    UltraButton ultraButton = (UltraButton)ultraTile.Control;
                    EventHelper.UnRegisterAllEvents(ultraButton);
                }

                EventHelper.UnRegisterAllEvents(ultraTile);

                utpTilePanel.Tiles.Remove(ultraTile);
            }

        }

        /// <summary>
        /// Every new tile gets Closing and StateChanged handlers and starts with a placeholder
        /// button; a widget replaces the button later through SetUltraTile.
        /// </summary>
        private UltraTile CreateEmptyTile()
        {
            UltraTile ut = CreateUltraTile();

            EventHelper.RegisterEvent(ut, "Closing", new TileClosingEventHandler(Ut_Closing));
            EventHelper.RegisterEvent(ut, "StateChanged", new TileStateChangedEventHandler(Ut_StateChanged));

            UltraButton ub = CreateEmptyTileButton(); 
            ut.Control = ub;
            return ut;
        }

        private void Ut_StateChanged(object sender, TileStateChangedEventArgs e)
        {
            // Scans all tiles after any tile's state changes, so the event reports whether a
            // maximized tile remains, not only what the sender did.
            UltraTile maximizedTile = utpTilePanel.Tiles.FirstOrDefault(x => x.State == TileState.Maximized);

            TileStateOnTilePanelEventArgs args = new TileStateOnTilePanelEventArgs(maximizedTile != null);
            
            if (OnTileStateChanged!=null)
                OnTileStateChanged(sender, args);
        }

        private UltraTile CreateUltraTile()
        {
            // Created as DashboardUltraTile so that each tile carries the kpiHistory stack that
            // SetUltraTile, Ut_Closing and the drill-down handlers cast to and use.
            UltraTile ut = new DashboardUltraTile();
            ut.Settings.ShowTileShadow = DefaultableBoolean.False;
            // Close and state buttons stay hidden while the tile is empty; SetUltraTile shows them
            // and gives the header its height.
            ut.Settings.ShowCloseButton = DefaultableBoolean.False;
            ut.Settings.ShowStateChangeButton = DefaultableBoolean.False;
            ut.Settings.BorderStyle = UIElementBorderStyle.Solid;
            ut.Settings.HeaderAppearance.TextHAlign = Infragistics.Win.HAlign.Center;
            ut.Settings.HeaderAppearance.TextVAlign = Infragistics.Win.VAlign.Top;
            ut.Settings.HeaderAppearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisWord;

            return ut;
        }

        private UltraButton CreateEmptyTileButton()
        {
            UltraButton ub = new UltraButton();
            ub.StyleSetName = "Dashboard";
            EventHelper.RegisterEvent(ub, "MouseEnter", new EventHandler(Ub_MouseEnter));
            EventHelper.RegisterEvent(ub, "MouseLeave", new EventHandler(Ub_MouseLeave));
            // MouseUp is wired to the same right-click handler as charts, so an empty tile can
            // open the menu offering Paste.
            EventHelper.RegisterEvent(ub, "MouseUp", new MouseEventHandler(DashboardTilePanel_MouseDown));
            EventHelper.RegisterEvent(ub, "Click", new EventHandler(Ub_Click));
            ub.UseHotTracking = DefaultableBoolean.False;
            ub.UseOsThemes = DefaultableBoolean.False;
            ub.Appearance.BackColor = Color.White;
            ub.ButtonStyle = UIElementButtonStyle.Flat;
            ub.Appearance.ImageBackground = mAddNewChartFaded;
            ub.Appearance.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Centered;
            ub.Appearance.TextHAlign = Infragistics.Win.HAlign.Center;
            ub.Appearance.TextVAlign = Infragistics.Win.VAlign.Middle;
            
            return ub;
        }

        /// <summary>
        /// Closing is always cancelled, so a tile is never removed this way. Closing a widget tile
        /// instead clears its drill-down history, unregisters the widget's events and puts a fresh
        /// placeholder back with the header hidden.
        /// </summary>
        private void Ut_Closing(object sender, TileClosingEventArgs e)
        {
            if (!(e.Tile.Control is UltraButton))
            {
                if (e.Tile is DashboardUltraTile)
                {
                    (e.Tile as DashboardUltraTile).kpiHistory.Clear();
                }

                EventHelper.UnRegisterAllEvents(e.Tile.Control);

                e.Tile.Control = CreateEmptyTileButton();
                e.Tile.Caption = string.Empty;
                e.Tile.Settings.ShowCloseButton = DefaultableBoolean.False;
                e.Tile.Settings.ShowStateChangeButton = DefaultableBoolean.False;
                e.Tile.Settings.HeaderExtent = 0;
            }
            e.Cancel = true;
        }

        private void Ub_Click(object sender, EventArgs e)
        {
            // Nothing happens unless the panel sits inside a DashboardControl, whose selected
            // master filter supplies the organisation keys, patient class and date for the
            // selection form.
            DashboardControl dashboardControl = GetDashboardControl(this);

            if (dashboardControl != null)
            {
                using (WidgetSelectionTreeForm selectChart = new WidgetSelectionTreeForm(dicWidgetLocationAndIdentifier,
                                                                                                        dashboardControl.SelectedMasterFilterData.OrgKeys,
                                                                                                        dashboardControl.SelectedMasterFilterData.PatientClass,
                                                                                                        dashboardControl.SelectedMasterFilterData.Date))
                {
                    if (selectChart.ShowDialog() == DialogResult.OK)
                    {
                        UltraButton ub = (UltraButton)sender;
                        // The placeholder button's parent is its tile, because CreateEmptyTile
                        // assigns the button as the tile's control.
                        UltraTile ut = (UltraTile)ub.Parent;

                        this.SetUltraTile(selectChart.WidgetName, selectChart.TileWidget, ut);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the header and tile buttons, shows the back button only when the tile has
        /// drill-down history, wires the chart and back-button events and finally puts the widget
        /// in the tile. The cast assumes the tile is a DashboardUltraTile.
        /// </summary>
        private void SetUltraTile(string sWidgetName, TileWidget tileWidget, UltraTile tileToModify)
        {
            tileToModify.Settings.ShowCloseButton = DefaultableBoolean.True;
            tileToModify.Settings.ShowStateChangeButton = DefaultableBoolean.True;
            tileToModify.Settings.HeaderExtent = 22;
            // Because this reads kpiHistory, the back button's visibility follows from whether a
            // push or pop happened before this call.
            tileWidget.BackButtonVisible = (tileToModify as DashboardUltraTile).kpiHistory.Count > 0;
            tileToModify.Caption = sWidgetName;
            this.RegisterToChartEvents(tileWidget.Widget);
            EventHelper.RegisterEvent(tileWidget, "OnBackButtonClick", new TileWidget.BackButtonEventHandler(TileWidget_OnBackButtonClick));
            tileToModify.Control = tileWidget;
        }

        private void RegisterToChartEvents(IWidget widget)
        {
            // Only widgets deriving from DataChartBase raise series hover, selection and mouse
            // events; other widgets get no drill-down tracking here.
            var chart = widget as Velneto.LandeTor.r2Dashboard.BaseWidgets.DataChartBase;
            if (chart != null)
            {
                EventHelper.RegisterEvent(chart, "SeriesMouseEnter", new ChartMouseEventHandler(DashboardTilePanel_SeriesMouseEnter));
                EventHelper.RegisterEvent(chart, "SeriesMouseLeave", new ChartMouseEventHandler(DashboardTilePanel_SeriesMouseLeave));
                EventHelper.RegisterEvent(chart, "SelectedItemChanging", new SelectedItemChangingEventHandler(DashboardTilePanel_SelectedItemChanging));
                // MouseUp on a chart uses the same handler as placeholder buttons, so
                // right-clicking a chart opens cmsDrillDown.
                EventHelper.RegisterEvent(chart, "MouseUp", new MouseEventHandler(DashboardTilePanel_MouseDown));
            }
        }

        private void TileWidget_OnBackButtonClick(object sender, EventArgs e)
        {
            // The sender is the TileWidget; the loop below walks up its parents to find the tile.
            Control control = (Control)sender;
            UltraTile tileWraper = GetContainingUltraTile(control);

            if ((tileWraper != null) && (tileWraper is DashboardUltraTile))
            {
                // Pops the XML saved by the last drill-down and rebuilds the widget from it.
                // Because SetUltraTile re-reads the stack after the pop, the back button is hidden
                // once the stack is empty.
                XElement xWigdet = (tileWraper as DashboardUltraTile).kpiHistory.Pop();
                // Returns null when the user lacks full permission for that widget, in which case
                // the tile keeps its current widget.
                var tileToModify = LoadWidgetXML(xWigdet);
                if (tileToModify != null)
                {
                    this.SetUltraTile(tileToModify.Widget.WidgetName, tileToModify, tileWraper);
                    tileToModify.RefreshWidget();
                }
            }
        }

        private void DashboardTilePanel_SelectedItemChanging(object sender, SelectedItemChangingEventArgs e)
        {
            // The args are cast to SelectedItemChangedEventArgs to read NewItem; clearing the
            // selection sets mCurrentItem to null.
            var series = (((SelectedItemChangedEventArgs)e).NewItem);
            mCurrentItem = (series != null ? DashboardHelper.GetDrillDownDataItemFromSeriesItem(series) : null);
        }

        private void DashboardTilePanel_SeriesMouseLeave(object sender, ChartMouseEventArgs e)
        {
            mCurrentItem = null;
        }

        private void DashboardTilePanel_SeriesMouseEnter(object sender, ChartMouseEventArgs e)
        {
            mCurrentItem = DashboardHelper.GetDrillDownDataItemFromSeriesItem(e.Item);
        }

        private void DashboardTilePanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The point is taken from the cursor position relative to the sender, so the menu
                // opens where the mouse was released.
                Point pSelected = ((Control)sender).PointToClient(Cursor.Position);
                // A radial gauge shows the menu on its parent instead of on itself.
                if(sender is UltraRadialGauge)
                {
                    UltraRadialGauge urg = (UltraRadialGauge)sender;
                    cmsDrillDown.Show(urg.Parent, pSelected);
                }
                else
                {
                    cmsDrillDown.Show((Control)sender, pSelected);
                }
            }
        }

        private void Ub_MouseEnter(object sender, EventArgs e)
        {
            UltraButton ub = (UltraButton)sender;
            ub.Appearance.ImageBackground = mAddNewChartColored;
            UltraTile ut = (UltraTile)ub.Parent;
            ut.Settings.BorderStyle = UIElementBorderStyle.Rounded4;
        }

        private void Ub_MouseLeave(object sender, EventArgs e)
        {
            UltraButton ub = (UltraButton)sender;
            ub.Appearance.ImageBackground = mAddNewChartFaded;
            UltraTile ut = (UltraTile)ub.Parent;
            ut.Settings.BorderStyle = UIElementBorderStyle.Solid;
        }

        /// <summary>
        /// Walks up the parent chain until it finds a TileWidget; returns null when it reaches the
        /// top without finding one.
        /// </summary>
        private TileWidget GetTileWidgetFromWidget(Control widget)
        {
            if (widget is TileWidget || widget == null)
            {
                return (TileWidget)widget;
            }

            return GetTileWidgetFromWidget(widget.Parent);
        }

        private static UltraTile GetContainingUltraTile(Control ctr)
        {
            Control control = ctr;

            while (control != null)
            {
                if (control is UltraTile)
                {
                    return (UltraTile)control;
                }

                control = control.Parent;
            }

            return null;
        }

        private static TileWidget GetContainingTileWidget(Control ctr)
        {
            Control control = ctr;

            while (control != null)
            {
                if (control is TileWidget)
                {
                    return (TileWidget)control;
                }

                control = control.Parent;
            }

            return null;
        }

        /// <summary>
        /// Copies the changed master filter into every TileWidget that is not filter-locked and has
        /// a filter with the same identifier, then refreshes it. Locked widgets and widgets without
        /// that filter keep their own values.
        /// </summary>
        public void RefreshTilesByMasterFilter(WidgetFilterData updatedWidgetFilterData)
        {
            foreach (UltraTile tile in utpTilePanel.Tiles)
            {
                if ((tile.Control != null) && (tile.Control is TileWidget))
                {
                    TileWidget widgetTile = (TileWidget)tile.Control;
                 
                    if (widgetTile.IsFilterLocked == false)
                    {
                        WidgetFilterData widgetFilterData = widgetTile.Widget.FilterData.Find(x => x.Identifier == updatedWidgetFilterData.Identifier);
                        if (widgetFilterData != null)
                        {
                            widgetFilterData.Values = updatedWidgetFilterData.Values;
                            widgetFilterData.IncludeFilter = updatedWidgetFilterData.IncludeFilter;
                            widgetFilterData.ValuesAndNames = updatedWidgetFilterData.ValuesAndNames;
                            widgetTile.RefreshWidget();
                        }
                    }
                
                }                
            }
        }

        public XElement BuildXML()
        {
            // The root element takes this class's name, which LoadXML looks up under its given
            // root.
            XElement widgetPanelElement = new XElement(this.GetType().Name);

            foreach (UltraTile tile in utpTilePanel.Tiles)
            {
                // Empty tiles are not written, so a saved layout holds only the widgets, with no
                // tile positions.
                if ((tile.Control != null) && (tile.Control is TileWidget))
                {
                    XElement tileElement = BuildWidgetXML(tile);
                    widgetPanelElement.Add(tileElement);
                }
            }

            return widgetPanelElement;
        }

        /// <summary>
        /// Places each loaded widget in the first tile, in collection order, whose control is null
        /// or a placeholder button. A widget the user may not use comes back null and is skipped;
        /// one that finds no free tile is not placed.
        /// </summary>
        public void LoadXML(XElement xRootElement)
        {
            XElement dashboardContainerElement = xRootElement.Element(this.GetType().Name);
            // The Caption attribute is read before loading, so the saved caption, not the widget's
            // own name, becomes the tile header.
            IEnumerable<XElement> tileElements = dashboardContainerElement.Elements("Widget");
            decimal personKey = UserContext.getInstance().userPersonKey;

            foreach (XElement tileElement in tileElements)
            {
                var ultraTileCaption = tileElement.Attribute("Caption").Value;

                TileWidget tileWidget = this.LoadWidgetXML(tileElement);

                if (tileWidget != null)
                {
                    tileWidget.RefreshWidget();
                    foreach (UltraTile tile in utpTilePanel.Tiles)
                    {
                        if ((tile.Control == null) || (tile.Control is UltraButton))
                        {
                            SetUltraTile(ultraTileCaption, tileWidget, tile);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one Widget element whose attributes hold the type name, caption and tile flags.
        /// Each filter gets an element named by its identifier plus a sibling named identifier plus
        /// ValuesAndNames, and each widget property gets an element named by its identifier.
        /// LoadWidgetXML reads the same names back.
        /// </summary>
        public XElement BuildWidgetXML(UltraTile tile)
        {
            TileWidget tileWidget = (TileWidget)tile.Control;

            XElement tileElem = new XElement("Widget");
            // Only the type name is stored; LoadWidgetXML passes it back to
            // WidgetFactory.getWidget to recreate the widget.
            tileElem.SetAttributeValue("Type", ((IWidget)tileWidget.Widget).GetType().Name);
            tileElem.SetAttributeValue("Caption", tile.Caption);
            tileElem.SetAttributeValue("IsFilterLocked", tileWidget.IsFilterLocked);
            tileElem.SetAttributeValue("IsAutoRefreshEnabled", tileWidget.IsAutoRefreshEnabled);
            tileElem.SetAttributeValue("DrillDownWorklistName", tileWidget.DrillDownWorklistName);

            foreach (WidgetFilterData filterData in tileWidget.Widget.FilterData)
            {
                XElement filterElement = new XElement(filterData.Identifier);
                filterElement.SetAttributeValue("FilterType", filterData.FilterType);

                if (filterData.FilterType == WidgetFilterType.Date)
                {
                    // Date values and string-type values are written by different DashboardHelper
                    // converters; other filter types get no value content, only the attributes.
                    DashboardHelper.ConvertDateFilterValuesToElement(filterData.Values, filterElement);
                }
                else if ((filterData.FilterType == WidgetFilterType.StringEqualTo) || (filterData.FilterType == WidgetFilterType.StringStartsWith))
                {
                    DashboardHelper.ConvertDecimalFilterValuesToElement(filterData.Values, filterElement, filterData.IncludeFilter);
                }

                // XElement.SetAttributeValue removes or skips an attribute whose value is null, so
                // only filters with a non-null CustomColumnParentTable carry that attribute for
                // LoadWidgetXML's extended-filter search.
                filterElement.SetAttributeValue("CustomColumnParentTable", filterData.CustomColumnParentTable);
                filterElement.SetAttributeValue("PrimaryKeyColumnName", filterData.PrimaryKeyColumnName);
                filterElement.SetAttributeValue("CustomColumnName", filterData.CustomColumnName);
                tileElem.Add(filterElement);

                XElement filterValuesAndNamesElement = new XElement(string.Format("{0}ValuesAndNames", filterData.Identifier));
                if ((filterData.FilterType == WidgetFilterType.StringEqualTo) || (filterData.FilterType == WidgetFilterType.StringStartsWith))
                {
                    DashboardHelper.ConvertStringFilterDescriptionsToElement(filterData.ValuesAndNames, filterValuesAndNamesElement);
                }
                tileElem.Add(filterValuesAndNamesElement);
            }

            foreach (WidgetProperty widgetProperty in tileWidget.Widget.WidgetProperties)
            {
                XElement xe = new XElement(widgetProperty.Identifier.ToString());
                if (widgetProperty.Value is List<object>)
                {
                    // List values are joined with semicolons, so a list of 1, 2 and 3 is stored as
                    // 1;2;3; LoadWidgetXML detects this form by splitting on the semicolon.
                    foreach (var lv in (List<object>)widgetProperty.Value)
                    {
                        xe.SetValue(
                            (
                                (widgetProperty.Value as List<object>)
                                    .Aggregate((x, next) => x + ";" + next)
                            )
                        );
                    }
                }
                else
                {
                    xe.SetValue(widgetProperty.Value);
                }

                tileElem.Add(xe);
            }

            return tileElem;
        }

        /// <summary>
        /// Returns null unless the user has Full permission for the widget's location in the tree.
        /// Otherwise it rebuilds filters and properties from the element and wraps the widget in a
        /// new TileWidget without refreshing it, so callers call RefreshWidget themselves.
        /// </summary>
        public TileWidget LoadWidgetXML(XElement widgetElement)
        {
            decimal personKey = UserContext.getInstance().userPersonKey;

            string typeName = widgetElement.Attribute("Type").Value;

            IWidget widgetInformation = WidgetFactory.getWidget(typeName);

            SystemPermissionType auth = AuthorizationManager.GetAuthLevel(string.Format("UI.Dashboard.{0}", widgetInformation.LocationInTree), personKey);

            if (auth != SystemPermissionType.Full)
            {
                return null;
            }
            else
            {
                var extendedFilters = WidgetExtendedFilterFactory.getExtendedWidgetFilters();

                // Finds every child element that carries a CustomColumnParentTable attribute; only
                // those whose name is in the extended-filter list become new filters. They are
                // added before the value loop below so that their values load too.
                var extendedFilterDefinitions = widgetElement.Descendants().Where(e => e.Attributes().Any(a => a.Name == "CustomColumnParentTable"));

                foreach (XElement declaredWidget in extendedFilterDefinitions)
                {
                    var extendedWidgetElementName = declaredWidget.Name.LocalName;

                    if (extendedFilters.Contains(extendedWidgetElementName))
                    {
                        WidgetFilterData filterData = new WidgetFilterData();
                        filterData.Identifier = extendedWidgetElementName;
                        filterData.FilterType = (WidgetFilterType)(Enum.Parse(typeof(WidgetFilterType), declaredWidget.Attribute("FilterType").Value));
                        filterData.CustomColumnParentTable = declaredWidget.Attribute("CustomColumnParentTable").Value;
                        filterData.PrimaryKeyColumnName = declaredWidget.Attribute("PrimaryKeyColumnName").Value;
                        filterData.CustomColumnName = declaredWidget.Attribute("CustomColumnName").Value;

                        widgetInformation.FilterData.Add(filterData);
                    }
                }

                foreach (WidgetFilterData filterData in widgetInformation.FilterData)
                {
                    // Each filter expects an element named by its identifier; the element is
                    // looked up by that name, not by position.
                    XElement filterElement = widgetElement.Element(filterData.Identifier);

                    if (filterData.FilterType == WidgetFilterType.Date)
                    {
                        filterData.Values = DashboardHelper.ConvertDateFilterElementToValues(filterElement);
                        // Saved date filters are always loaded as include filters.
                        filterData.IncludeFilter = true;
                    }
                    else if ((filterData.FilterType == WidgetFilterType.StringEqualTo) || (filterData.FilterType == WidgetFilterType.StringStartsWith))
                    {
                        if (filterData.Identifier == OrganizationStructureFilter.Identifier)
                        {
                            var selectedFilterKeys = DashboardHelper.ConvertDecimalFilterElementToValues(filterElement);
                            OrganizationStructure Orgs = (OrganizationStructure)RISDataStore.getInstance().getLookupTable(DSDetails.OrgStructure.DataSetName);

                            // For the organisation filter, IncludeFilter is false when every
                            // organisation row is selected and true otherwise. For example, with 5
                            // rows in the table, 5 saved keys give false and 3 give true.
                            filterData.IncludeFilter = !(Orgs.ORG_STRUCTURE.Rows.Count == selectedFilterKeys.Count ?
                                                            true :
                                                            false);

                            filterData.Values = DashboardHelper.ConvertDecimalFilterElementToValues(filterElement);
                        }
                        else
                        {
                            filterData.IncludeFilter = bool.Parse(filterElement.Attribute("IncludeFilter").Value);
                            filterData.Values = DashboardHelper.ConvertDecimalFilterElementToValues(filterElement);
                        }
                    }

                    // ValuesAndNames are restored only for string filter types and only when the
                    // element has content.
                    XElement filterValuesAndNamesElement = widgetElement.Element(string.Format("{0}ValuesAndNames", filterData.Identifier));
                    if (!filterValuesAndNamesElement.IsEmpty)
                    {
                        if ((filterData.FilterType == WidgetFilterType.StringEqualTo) || (filterData.FilterType == WidgetFilterType.StringStartsWith))
                        {
                            filterData.ValuesAndNames = DashboardHelper.ConvertStringFilterElementToDescriptions(filterValuesAndNamesElement);
                        }
                    }
                }



                foreach (WidgetProperty widgetProperty in widgetInformation.WidgetProperties)
                {
                    XElement xe = widgetElement.Element(widgetProperty.Identifier.ToString());
                    if (!xe.IsEmpty)
                    {
                        // Values are tried in order as bool, then number, then a semicolon list.
                        // So true becomes a bool, 12 becomes the double 12, and 1;2 goes through
                        // the decimal list converter; any other text leaves the default value in
                        // place.
                        bool b = false;
                        Double d = double.NaN;

                        if (bool.TryParse(xe.Value, out b))
                        {
                            widgetProperty.Value = b;
                        }
                        else if (Double.TryParse(xe.Value, out d))
                        {
                            widgetProperty.Value = d;
                        }
                        else if (xe.Value.Split(';').Length > 1)
                        {
                            widgetProperty.Value = DashboardHelper.ConvertDecimalFilterElementToValues(xe);
                        }
                    }
                }


                TileWidget tileWidget = new TileWidget(widgetInformation);
                // The lock is applied through SetFilterLock here, while the flag is set directly
                // elsewhere in this class.
                tileWidget.SetFilterLock(bool.Parse(widgetElement.Attribute("IsFilterLocked").Value));
                tileWidget.IsAutoRefreshEnabled = bool.Parse(widgetElement.Attribute("IsAutoRefreshEnabled").Value);
                tileWidget.DrillDownWorklistName = widgetElement.Attribute("DrillDownWorklistName").Value.ToString();

                return tileWidget;
            }
        }

        /// <summary>
        /// Walks up the parent chain to the nearest DashboardControl, returning null when there is
        /// none.
        /// </summary>
        private DashboardControl GetDashboardControl(Control control)
        {
            Control cont = control;
            while (cont != null)
            {
                if (cont is DashboardControl)
                {
                    return (DashboardControl)cont;
                }
                cont = cont.Parent;
            }

            return null;
        }

        /// <summary>
        /// Walks up the parent chain to the nearest DashboardContainerForm; copy and paste keep
        /// their shared clipboard there, so every panel on that form sees the same copied KPI.
        /// </summary>
        private DashboardContainerForm GetDashboardContainerForm(Control control)
        {
            Control cont = control;
            while (cont != null)
            {
                if (cont is DashboardContainerForm)
                {
                    return (DashboardContainerForm)cont;
                }
                cont = cont.Parent;
            }

            return null;
        }

        private void openWorklistToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu's SourceControl is the control that was right-clicked, which may sit deeper
            // than the TileWidget; GetTileWidgetFromWidget walks up to it.
            ToolStripItem tsi = sender as ToolStripItem;

            ContextMenuStrip owner = tsi.Owner as ContextMenuStrip;

            Control control = owner.SourceControl;


            TileWidget containingTileWidget = GetTileWidgetFromWidget(control);

            containingTileWidget.OpenDrilledDownWorklist();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;
            ContextMenuStrip owner = tsi.Owner as ContextMenuStrip;
            Control control = owner.SourceControl;

            UltraTile containingUltraTile = GetContainingUltraTile(control);
            if (containingUltraTile != null)
            {
                // The copied KPI is kept as XML, not as a control, so pasting builds an
                // independent widget through LoadWidgetXML.
                XElement widgetClipboard = BuildWidgetXML(containingUltraTile);

                DashboardContainerForm parentDashboard = GetDashboardContainerForm(this);
                parentDashboard.WidgetClipboard = widgetClipboard;
            }
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripItem tsi = sender as ToolStripItem;

            if (tsi != null)
            {
                ContextMenuStrip owner = tsi.Owner as ContextMenuStrip;

                Control control = owner.SourceControl;

                // Paste is enabled only when the menu opened on a placeholder button, whose parent
                // is the tile that receives the widget.
                UltraTile containingUltraTile = (UltraTile)control.Parent;

                DashboardContainerForm parentDashboard = GetDashboardContainerForm(this);
                XElement widgetClipboard = parentDashboard.WidgetClipboard;

                if (widgetClipboard != null)
                {
                    string caption = widgetClipboard.Attribute("Caption").Value;
                    // Permission is checked again on paste; a widget the user may not use is not
                    // placed.
                    TileWidget tileWidget = LoadWidgetXML(widgetClipboard);
                    if (tileWidget != null)
                    {
                        tileWidget.RefreshWidget();
                        this.SetUltraTile(caption, tileWidget, containingUltraTile);
                    }
                }
            }


        }

        /// <summary>
        /// Rebuilds the menu each time it opens, depending on whether it was opened on a widget or
        /// on a placeholder. Any other source keeps the enabled and visible state left by the
        /// previous opening.
        /// </summary>
        private void cmsDrillDown_Opening(object sender, CancelEventArgs e)
        {
            Control source = (sender as ContextMenuStrip).SourceControl;

            (sender as ContextMenuStrip).Tag = mCurrentItem;


            if (source is IWidget)
            {
                IWidget widget = (IWidget)source;
                mLastEnteredWidget = widget;
                // Open Worklist appears only when the widget has a drill-down SQL clause, and is
                // enabled only if drill-down keys are currently held.
                openWorklistToolStripMenuItem.Enabled = !string.IsNullOrEmpty(widget.WidgetCompoundSQL.DrillDownSelectAndFromClause)
                                                        && this.IsWorklistDrillDownDataExists(widget);
                openWorklistToolStripMenuItem.Visible = !string.IsNullOrEmpty(widget.WidgetCompoundSQL.DrillDownSelectAndFromClause);

                pasteToolStripMenuItem.Enabled = false;
                copyToolStripMenuItem.Enabled = true;

                this.AddOrRemoveDrillDownContextTitle(widget.GroupByRelevantFilter, mCurrentItem);
                // Drill-down items added at the previous opening are removed before new ones are
                // added, so they do not pile up.
                this.RemoveContextDrillDownItems();

                // Drill-down entries are offered only while a chart item is hovered or selected,
                // the widget allows drilling (DrillDownDepth above zero) and it names a group-by
                // filter.
                if ((mCurrentItem != null) 
                    && (widget.DrillDownDepth>0) 
                    && (widget.GroupByRelevantFilter != string.Empty))
                {
                    UltraTreeNode drillDownOptions = DashboardHelper.GetKpiDrillDownOptions(mUltraSearchTreeFiltered.Nodes, widget);
                    if (drillDownOptions != null)
                    {
                        List<ToolStripMenuItem> drillDowns = CreateContextMenuDrillDownItems(drillDownOptions.Nodes);

                        foreach (ToolStripMenuItem drillDownItem in drillDowns)
                        {
                            (sender as ContextMenuStrip).Items.Add(drillDownItem);
                        }
                    }
                }
            }
            else
            {
                if (source is UltraButton)
                {
                    openWorklistToolStripMenuItem.Visible = false;

                    DashboardContainerForm parentDashboard = GetDashboardContainerForm(this);

                    copyToolStripMenuItem.Enabled = false;
                    pasteToolStripMenuItem.Enabled = parentDashboard.WidgetClipboard != null;

                    AddOrRemoveDrillDownContextTitle(string.Empty, mCurrentItem);
                    RemoveContextDrillDownItems();
                }
            }
        }

        /// <summary>
        /// Reads the drill-down key count while holding the widget's semaphore; the finally block
        /// releases it even if reading the rows throws.
        /// </summary>
        private bool IsWorklistDrillDownDataExists(IWidget widget)
        {
            int drillDownDataCount = 0;

            widget.WidgetCompoundSQL.DrillDownDataLockSemaphore.Wait();
            try
            {
                drillDownDataCount = widget.WidgetCompoundSQL.DrillDownKeysHolder.Rows.Count;
            }
            finally
            {
                widget.WidgetCompoundSQL.DrillDownDataLockSemaphore.Release();                
            }

            return drillDownDataCount > 0;
        }


        /// <summary>
        /// The fixed menu items carry no Tag, while drill-down items get one, so a Tag marks the
        /// items added by an earlier opening.
        /// </summary>
        private void RemoveContextDrillDownItems()
        {
            List<ToolStripItem> forCleanup = new List<ToolStripItem>();

            // Items are collected first and removed afterwards, because removing them inside the
            // foreach would change the collection being enumerated.
            foreach (ToolStripItem tsi in cmsDrillDown.Items)
            {
                if (tsi.Tag != null)
                {
                    forCleanup.Add(tsi);          
                }    
            }

            foreach (ToolStripItem tsiRemove in forCleanup)
            {
                cmsDrillDown.Items.Remove(tsiRemove);
            }
        }

        /// <summary>
        /// Replaces the tile's widget with the chosen drill-down widget. It first saves the current
        /// widget's XML on kpiHistory for the back button, then narrows the group-by filter to the
        /// one key of the clicked item and passes all filters to the new widget.
        /// </summary>
        private void DrillDownItem_Click(object sender, EventArgs e)
        {
            ToolStripItem clickedDDIWidget = (ToolStripItem)sender;
            ContextMenuStrip ddContextMenu = cmsDrillDown;
            IWidget containingWidget = mLastEnteredWidget;

            TileWidget containingTileWidget = GetContainingTileWidget((Control)containingWidget);
            UltraTile containingUltraTile = GetContainingUltraTile((Control)containingWidget);

            XElement widgetClipboard = BuildWidgetXML(containingUltraTile);
            (containingUltraTile as DashboardUltraTile).kpiHistory.Push(widgetClipboard);

            // The menu's Tag holds the chart item captured when the menu opened, so the item used
            // is the one under the mouse at that moment.
            string displayMemberToFindKeyFor = ((DrillDownDataItem)(ddContextMenu.Tag)).ItemName;
            string widgetCoreFilterIdentifier = containingWidget.GroupByRelevantFilter;
            WidgetFilterData containingWidgetCoreFilterData = containingWidget.FilterData.Find(filterData => filterData.Identifier == widgetCoreFilterIdentifier);

            // The display name is mapped back to its key through ValuesAndNames. For example, if
            // ValuesAndNames holds 7 paired with the clicked name, the filter becomes the single
            // value "7" with that name.
            var widgetKeyIndexedByDisplayMember = containingWidgetCoreFilterData.ValuesAndNames?.FirstOrDefault(kvp => kvp.Value.Equals(displayMemberToFindKeyFor)).Key;

            containingWidgetCoreFilterData.Values = new List<object>() { widgetKeyIndexedByDisplayMember.ToString() };
            containingWidgetCoreFilterData.IncludeFilter = true;
            containingWidgetCoreFilterData.ValuesAndNames = new Dictionary<object, string> { { widgetKeyIndexedByDisplayMember.ToString(), displayMemberToFindKeyFor } };

            // The clicked leaf item's Tag holds the widget type passed to WidgetFactory.getWidget;
            // CreateContextMenuDrillDownItems set it from the tree node's Tag.
            IWidget containedWidget = WidgetFactory.getWidget(clickedDDIWidget.Tag.ToString());
            containedWidget.FilterData.Clear();
            containedWidget.FilterData.AddRange(containingWidget.FilterData);
            
            TileWidget tileWidget = new TileWidget(containedWidget);
            tileWidget.IsAutoRefreshEnabled = containingTileWidget.IsAutoRefreshEnabled;
            // Auto refresh and the filter lock carry over from the widget being drilled from.
            tileWidget.IsFilterLocked = containingTileWidget.IsFilterLocked;

            this.SetUltraTile(tileWidget.Widget.WidgetName, tileWidget, containingUltraTile);
            tileWidget.RefreshWidget();
        }

        /// <summary>
        /// Turns the option tree into menu items. A node with children becomes a submenu with no
        /// click handler, tagged with its text; a leaf is tagged with its node's Tag and raises
        /// DrillDownItem_Click.
        /// </summary>
        private List<ToolStripMenuItem> CreateContextMenuDrillDownItems(TreeNodesCollection possibleDrillDowns)
        {
            List<ToolStripMenuItem> resultCollection = new List<ToolStripMenuItem>();
            foreach (UltraTreeNode node in possibleDrillDowns)
            {
                ToolStripMenuItem tsi = new ToolStripMenuItem();

                if (node.Nodes.Count > 0)
                {
                    tsi.Text = node.Text;

                    tsi.Tag = node.Text;
                    tsi.DropDownItems.AddRange(CreateContextMenuDrillDownChildren(node.Nodes));
                }
                else
                {
                    tsi.Text = node.Text;
                    tsi.Tag = node.Tag;

                    EventHelper.RegisterEvent(tsi, "Click", new EventHandler(DrillDownItem_Click));
                }

                resultCollection.Add(tsi);
            }

            return resultCollection;
        }

        /// <summary>
        /// Same rules as CreateContextMenuDrillDownItems for nested levels, recursing through each
        /// node's children and returning an array for DropDownItems.AddRange.
        /// </summary>
        private ToolStripMenuItem[] CreateContextMenuDrillDownChildren(TreeNodesCollection possibleDrillDowns)
        {
            List<ToolStripMenuItem> resultCollection = new List<ToolStripMenuItem>();
            foreach (UltraTreeNode node in possibleDrillDowns)
            {
                ToolStripMenuItem tsi = new ToolStripMenuItem();
                if (node.Nodes.Count > 0)
                {
                    tsi.Text = node.Text;

                    tsi.Tag = node.Text;
                    tsi.DropDownItems.AddRange(CreateContextMenuDrillDownChildren(node.Nodes));
                }
                else
                {
                    tsi.Text = node.Text;
                    tsi.Tag = node.Tag;

                    EventHelper.RegisterEvent(tsi, "Click", new EventHandler(DrillDownItem_Click));
                }

                resultCollection.Add(tsi);
            }

            return resultCollection.ToArray();
        }

        /// <summary>
        /// The two separators and the title box are shown together only when the widget has a
        /// group-by filter and a chart item is current. The text and colour come from mCurrentItem,
        /// which both callers pass in as currentItem, falling back to empty text and black.
        /// </summary>
        private void AddOrRemoveDrillDownContextTitle(string groupByRelevantFilter, DrillDownDataItem currentItem)
        {
            bool isTitleEligibleForInclusion = ((groupByRelevantFilter != string.Empty) && (currentItem != null));
        
            tsTitleSeperatorBottom.Visible = tsTitleSeperatorTop.Visible = tstbContextDrillDownTitle.Visible = isTitleEligibleForInclusion;
            
            tstbContextDrillDownTitle.Text = mCurrentItem == null ? string.Empty : mCurrentItem.ItemName;
            tstbContextDrillDownTitle.ForeColor = mCurrentItem?.ItemColor ?? Color.Black;
        }
        #endregion
    }
}
