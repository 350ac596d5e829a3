/*
 * Builds the worklist flag catalogue and turns each grid row's flag state into one composite icon,
 * a tooltip and row colours. Each loaded flag owns one bit, 2^(key-1), so a set of flags is one
 * ulong signature, and the inclusion and exclusion columns on a row or context hold such
 * signatures as decimal strings. The singleton constructor loads the active flags and the active
 * row colours once. getImageToDisplay then merges display-condition results, the *_FLAGSET
 * columns, inclusions, exclusions and user-preference exclusions, and renders the result through a
 * per-signature image cache that FlagCollection.Add also fills. EnhanceTableWithEvaluations adds
 * expression columns for automatic flags and remembers, per worklist, the columns an expression
 * needed but could not find.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using System.Drawing;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using Infragistics.Win.UltraWinTabControl;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using System.Windows.Forms;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.User_Preferences;
using Velneto.LandeTor.r2Common.Utils;
using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid.ExcelExport;

namespace Velneto.LandeTor.UI.Flags
{
	public partial class FlagCreator
	{
		public  static readonly log4net.ILog flagsLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("Worklist.Flags");
		/// <summary>
		/// These name the table columns that hold signatures of flags added to or removed from a
		/// row. getImageToDisplay ORs in INCLUSIONS and then clears EXCLUSIONS.
		/// </summary>
		public const string INCLUSIONS = "INCLUSIONS_FLAGSET";
		public const string EXCLUSIONS = "EXCLUSIONS_FLAGSET";

		/// <summary>
		/// Composite images keyed by signature and shared by all instances. FlagCollection.Add
		/// seeds it with each single flag's own image and with the empty "None" image for 0.
		/// Entries are never removed, and the key ignores SPACING, so changing the spacing does not
		/// redraw images already cached.
		/// </summary>
		static	Dictionary<ulong, Bitmap> wCombinedFlagsBuffer = new Dictionary<ulong, Bitmap>();
		public FlagCollection _FlagCollection = null;
		/// <summary>
		/// Pixel gap drawn after every 16-pixel flag image in a composite.
		/// </summary>
		private short _Spacing = 3;
		private SetFlagsForm _FlagViewer = null;

		/// <summary>
		/// Active row-colour rules, loaded in the constructor and sorted by PRIORITY.
		/// SetGridRowColor and GetRowColors apply the first matching rule.
		/// </summary>
		private LandeTor.Datastore.WebReference.WorklistRowColour _WRC = new LandeTor.Datastore.WebReference.WorklistRowColour();
		/// <summary>
		/// Maps a column key to its column index for the grid in mLastWorkListGrid. It is rebuilt
		/// whenever EvaluateDisplayCondition sees a different grid.
		/// </summary>
		private Hashtable mCacheOfWLColumnNames = null;

		/// <summary>
		/// Created during type initialisation, so the constructor's database loads run on first use
		/// of the class.
		/// </summary>
		private static readonly FlagCreator _Instance = new FlagCreator();
		private static object lockobject= new Object();
		private static volatile bool _initializing = false;
		/// <summary>
		/// Per worklist name, a Hashtable that maps a display-condition expression to the columns
		/// it failed to find. Two timestamp entries, "WLLastUpdated" and "FlagsLastUpdated", share
		/// the same table and control when it is discarded.
		/// </summary>
		private static Hashtable ColumnsRequiredBy_WL_Expression = null;

		public short SPACING
		{
			get { return _Spacing; }
			set { _Spacing = value; }
		}

		public FlagCollection FLAG_COLLECTION
		{
			get { return _FlagCollection; }
		}

		public static FlagCreator getInstance() {
            return _Instance;
		}

		private FlagCreator() {
			_initializing = true;
			LandeTor.Logging.Logger.Log(101641, "Loading Started:" + DateTime.Now.TimeOfDay);
		  
			// In the designer no lookup data is loaded, so _FlagCollection stays null and _WRC
			// stays empty.
			if (!r2Common.Utils.DesignTime.Check) {
				BuildFlagCollection();
				RISDataStore.getInstance().getLookupTable(_WRC, _WRC.WORKLIST_ROW_COLOUR, _WRC.WORKLIST_ROW_COLOUR.ACTIVEColumn, "Y");
				// With an ascending PRIORITY sort, the colour rule with the lowest PRIORITY value
				// is tested first and wins.
				_WRC.WORKLIST_ROW_COLOUR.DefaultView.Sort = "PRIORITY";
			}
			LandeTor.Logging.Logger.Log(101641, "Loading Finished:" + DateTime.Now.TimeOfDay);
			_initializing = false;
		}

		private void BuildFlagCollection()
		{
			LandeTor.Logging.Logger.Log(101633);

			// The collection is built only once. A later call leaves the existing flags untouched.
			if (_FlagCollection == null)
			{
				LandeTor.Datastore.WebReference.WorklistFlag wWFTable = new LandeTor.Datastore.WebReference.WorklistFlag();

				wWFTable = (LandeTor.Datastore.WebReference.WorklistFlag)RISDataStore.getInstance().getLookupTable(wWFTable.DataSetName);
				_FlagCollection = new FlagCollection();

				Bitmap wEmpty = new Bitmap(16, 16);
				wEmpty.Tag = 0;
				// The placeholder flag has signature 0 and a blank 16x16 image. Every loop over
				// the flags skips signature 0, so it never adds to a composite or a tooltip.
				_FlagCollection.Add(new FlagCreator.Flag(wEmpty, "None", "None", 0, string.Empty, string.Empty, TableLevel.Order, FlagType.Automatic, false, string.Empty, true, false));

				// Only rows with ACTIVE = 'Y' are used, selected with the PRIORITY column name.
				// The order in which flags are added here becomes the dictionary's enumeration
				// order that CombineFlags draws in.
				foreach (DataRow wRow in r2Common.Utils.DataSet.LookupTableSelectHelper.Select(wWFTable.WORKLIST_FLAG, wWFTable.WORKLIST_FLAG.ACTIVEColumn + " = 'Y'", wWFTable.WORKLIST_FLAG.PRIORITYColumn.ColumnName, 0))
				{
					LandeTor.Datastore.WebReference.WorklistFlag.WORKLIST_FLAGRow wFlagRow = (LandeTor.Datastore.WebReference.WorklistFlag.WORKLIST_FLAGRow)wRow;
					Bitmap wImage;
					try
					{
						wImage = ByteArrayToImage(wFlagRow.IMAGE);
						// A null result covers both an empty IMAGE and a decode failure inside
						// ByteArrayToImage. In either case the flag is left out of the collection
						// entirely.
						if (wImage == null) {
							if (flagsLogger.IsErrorEnabled) {
								flagsLogger.Error(string.Format("Flag named: {0}, Worklist flag key: {1} - has no image, or a problem occurred while loading the image. This flag will not be presented.", wFlagRow.NAME, wFlagRow.WORKLIST_FLAG_KEY));
							}
							continue;
						}

						// Only width is checked. An image wider than 16 pixels is redrawn into a
						// 16x16 bitmap, which squashes its aspect ratio, while a tall but narrow
						// image keeps its size.
						if (wImage.Width > 16)
						{
							Bitmap wNewImage = new Bitmap(16, 16);
							Graphics wGraphicsFrom = Graphics.FromImage(wNewImage);
							wGraphicsFrom.DrawImage(wImage, 0, 0, 16, 16);
							wImage.Dispose();
							wImage = wNewImage;
						}
					}
					catch (Exception e) {
						if (flagsLogger.IsErrorEnabled) {
							flagsLogger.Error(string.Format("R2UI - ContextAwareForm: ContextMember - Message: {0}. Problem occurred while loading the image. This flag will not be presented. Flag named: {1}, Worklist flag key: {2} ", e.Message, wFlagRow.NAME, wFlagRow.WORKLIST_FLAG_KEY));
						}
						continue;
					}

					// The signature travels through Tag and is parsed back two lines down, so Tag
					// must hold the numeric signature.
					wImage.Tag = GetFlagSignature(wFlagRow.WORKLIST_FLAG_KEY);

					string aName = wFlagRow.IsNAMENull() ? string.Empty : wFlagRow.NAME;
					string aDescription = wFlagRow.IsDESCRIPTIONNull() ? string.Empty : wFlagRow.DESCRIPTION;
					ulong aSignature = ulong.Parse(wImage.Tag.ToString());
					string aDisplayCondition = wFlagRow.IsDISPLAY_CONDITIONNull() ? string.Empty : wFlagRow.DISPLAY_CONDITION;
					string aDisplayConditionSql = wFlagRow.IsDISPLAY_CONDITION_SQLNull() ? string.Empty : wFlagRow.DISPLAY_CONDITION_SQL;
					// Enum.Parse accepts either the member name or its numeric text, so the stored
					// value can be either. An unknown value throws out of the constructor.
					TableLevel aTableLevel = wFlagRow.IsTABLE_LEVELNull() ? TableLevel.Order : (TableLevel)Enum.Parse(typeof(TableLevel), wFlagRow.TABLE_LEVEL.ToString());
					FlagType aType = wFlagRow.IsTYPENull() ? FlagType.Automatic : (FlagType)Enum.Parse(typeof(FlagType), wFlagRow.TYPE.ToString());
					bool aAllowHide = !wFlagRow.IsALLOW_HIDENull() && wFlagRow.ALLOW_HIDE.ToUpper() == "Y";
					string aFieldName = wFlagRow.IsFIELD_NAMENull() ? null : wFlagRow.FIELD_NAME;
					// Null defaults differ. A missing READ_ONLY means read-only, while a missing
					// ALLOW_HIDE or LOG_CHANGES means false.
					bool aReadOnly = wFlagRow.IsREAD_ONLYNull() || wFlagRow.READ_ONLY.ToUpper() == "Y";
					bool aLogChanges = !wFlagRow.IsLOG_CHANGESNull() && wFlagRow.LOG_CHANGES.ToUpper() == "Y";

					_FlagCollection.Add(new FlagCreator.Flag(wImage, aName, aDescription, aSignature, aDisplayCondition, aDisplayConditionSql, aTableLevel, aType, aAllowHide, aFieldName, aReadOnly, aLogChanges));
				}
			}
		}

		/// <summary>
		/// Returns null for an empty array and, through the catch, for a null array or bytes that
		/// are not a valid image.
		/// </summary>
		private static Bitmap ByteArrayToImage(byte[] byteArrayIn)
		{
			try
			{
				if (byteArrayIn.Length > 0)
				{
					using (System.IO.MemoryStream ms = new System.IO.MemoryStream(byteArrayIn))
					{
						using (Bitmap b1 = new Bitmap(ms))
						{
							// A GDI+ Bitmap created from a stream needs that stream for its whole
							// lifetime. Drawing into a fresh bitmap of the same size gives an
							// image that outlives the disposed MemoryStream.
							Bitmap b2 = new Bitmap(b1.Width, b1.Height);
							Graphics g = Graphics.FromImage(b2);

							g.DrawImage(b1, 0, 0, b1.Width, b1.Height);
							g.Dispose();
							ms.Close();
							return b2;
						}
					}
				}
				else
					return null;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// The flag's column is the one EnhanceTableWithEvaluations adds under the flag's Name. It
		/// holds the result of the display-condition expression, and only the exact text "Y" counts
		/// as true.
		/// </summary>
		private bool EvaluateDisplayCondition(FlagCreator.Flag p, UltraGridRow aUGRow)
		{
			bool wAnswer;
			// If we are switching grids, do the cache
			if (mLastWorkListGrid != aUGRow.Band.Layout.Grid) {
				mLastWorkListGrid = (UltraGrid)aUGRow.Band.Layout.Grid;
				// load the cache first
				mCacheOfWLColumnNames = new System.Collections.Hashtable(200);
				foreach (UltraGridCell wCell in aUGRow.Cells) {
					mCacheOfWLColumnNames.Add(wCell.Column.Key, ((UltraGridColumn)wCell.Column).Index);
				}
			}

			wAnswer = false;
			// Group-by rows carry no data cells, so they never satisfy a display condition.
			if (!(aUGRow is UltraGridGroupByRow)) {
				string wColumnNeeded = p.Name.Trim();
				object wIndex = mCacheOfWLColumnNames[wColumnNeeded];
				if (wIndex != null) {
					// the check above checks to see if the column needed exists in the WL.
					wAnswer = (aUGRow.Cells[(int)wIndex].Value.ToString() == "Y");
				}
			}
			return wAnswer;
		}


		/// <summary>
		/// A cache miss draws the image, and CombineFlags stores it under the same signature.
		/// </summary>
		private Bitmap GetCombinedImage(ulong aFlagSignature)
		{
			if (wCombinedFlagsBuffer.ContainsKey(aFlagSignature))
				return wCombinedFlagsBuffer[aFlagSignature];
			else
				return CombineFlags(aFlagSignature);
		}

		/// <summary>
		/// Each pass clears the lowest set bit. For example, 11 (1011) becomes 10 (1010), then 8
		/// (1000), then 0, so the count is 3.
		/// </summary>
		private int CountBits(ulong aSignature)
		{
			LandeTor.Logging.Logger.Log(101637);

			int wNumBits = 0;
			while (aSignature != 0)
			{
				wNumBits++;
				aSignature &= (aSignature - 1);
			}
			return wNumBits;
		}

		// Glue the flags images into a single layered picture using logical 
		// and and shift operations. 
		private Bitmap CombineFlags(ulong wFlagSignature)
		{
			LandeTor.Logging.Logger.Log(101635);

			Bitmap b;
			int wPos = 0;
			int wNumPositions = CountBits(wFlagSignature);
			// For example, 3 flags with spacing 3 give a width of 3*16 + 3*3 = 57 pixels and a
			// height of 16. A signature of 0 would give width 0, but cache lookups for 0 hit the
			// seeded "None" image first.
			b = new Bitmap((wNumPositions * 16) + (wNumPositions * _Spacing), 16);
			Graphics g = Graphics.FromImage(b);			

			foreach (KeyValuePair<ulong, FlagCreator.Flag> wPair in _FlagCollection.Flags)
			{
				if (wPair.Key == 0)
					continue;

				// A flag is drawn only when all of its bits are present in the signature. Bits
				// with no loaded flag are counted in the width but never drawn, which leaves blank
				// space at the right.
				if ((wPair.Key & wFlagSignature) == wPair.Key)
				{
					g.DrawImage(wPair.Value.Image, new Rectangle((wPos * 16) + (wPos * _Spacing),0,16,16));
					wPos++;
					// Stops once as many images as set bits have been drawn, so no slot overflows
					// the bitmap.
					if (wPos == wNumPositions)
						break;
				}
			}

			g.Save();
			g.Dispose();
			b.Tag = wFlagSignature;

			// Dictionary.Add throws on a duplicate key. GetCombinedImage reaches this point only
			// on a cache miss.
			wCombinedFlagsBuffer.Add(wFlagSignature, b);
			if (wCombinedFlagsBuffer.Count > 50) {
                r2Lib.util.VSDebug.WriteLine("wCombinedFlagsBuffer lst grew: " + wCombinedFlagsBuffer.Count);
			}
            return b;

		}

		/// <summary>
		/// Adding the keys equals a bitwise OR only when they are distinct single-bit values.
		/// Repeated bits would carry into other positions.
		/// </summary>
		private static ulong calculateSignature(Dictionary<decimal, Bitmap> aFlagsToDisplay)
		{
			LandeTor.Logging.Logger.Log(101634);

			ulong wResult = 0;
			foreach (KeyValuePair<decimal, Bitmap> kvp in aFlagsToDisplay)
				wResult += (ulong)kvp.Key;

			return wResult;
		}

		/// <summary>
		/// This equals aSignature AND NOT aFlag. For example, with 13 (1101) and 5 (0101), 13 AND 5
		/// is 5, and 13 XOR 5 is 8 (1000). Bits in aFlag that are absent from aSignature have no
		/// effect.
		/// </summary>
		public ulong RemoveFlagFromSignature(ulong aSignature, ulong aFlag)
		{
            // xor with the result of the ands of all of the the bits we want to toggle on and off
            // ALWAYS returns positive
			return aSignature ^= aSignature & aFlag;
		}

		/// <summary>
		/// Bitwise OR, so adding a flag already present leaves the signature unchanged. For
		/// example, 8 OR 5 is 13.
		/// </summary>
		public ulong AddFlagToSignature(ulong aSignature, ulong aFlag)
		{
			return aSignature |= aFlag;

		}


		/// <summary>
		/// The given bits are set in the inclusions and cleared from the exclusions, so a flag is
		/// never in both after this call. DBNull is read as 0, and both values are written back as
		/// decimal strings.
		/// </summary>
		public void AddFlagToContext(RISContext aContext, ulong aFlagSignature)
		{
			ulong wValue = 0;
			if (aContext.InclusionFlagsSignature.Value != DBNull.Value)
				wValue = ulong.Parse(aContext.InclusionFlagsSignature.Value.ToString());
			aContext.InclusionFlagsSignature.Value = AddFlagToSignature(wValue, aFlagSignature).ToString();

			wValue = 0;
			if (aContext.ExclusionFlagsSignature.Value != DBNull.Value)
				wValue = ulong.Parse(aContext.ExclusionFlagsSignature.Value.ToString());

			aContext.ExclusionFlagsSignature.Value = RemoveFlagFromSignature(wValue, aFlagSignature).ToString();
		}

		/// <summary>
		/// This mirrors AddFlagToContext for a grid row. A column missing from the band is left
		/// alone.
		/// </summary>
		public void AddFlagToRow(UltraGridRow wRow, ulong aFlagSignature)
		{
			ulong wValue = 0;
			if (wRow.Band.Columns.Exists(INCLUSIONS))
			{
				if (wRow.Cells[INCLUSIONS].Value != DBNull.Value)
					wValue = ulong.Parse(wRow.Cells[INCLUSIONS].Value.ToString());
				wRow.Cells[INCLUSIONS].Value = AddFlagToSignature(wValue, aFlagSignature).ToString();
			}

			wValue = 0;
			if (wRow.Band.Columns.Exists(EXCLUSIONS))
			{
				if (wRow.Cells[EXCLUSIONS].Value != DBNull.Value)
					wValue = ulong.Parse(wRow.Cells[EXCLUSIONS].Value.ToString());
				wRow.Cells[EXCLUSIONS].Value = RemoveFlagFromSignature(wValue, aFlagSignature).ToString();
			}
		}

		/// <summary>
		/// This method will remove a flag from a signature.
		/// </summary>
		/// <param name="aContext">
		/// Type: RISContext.
		/// The DataContext represents a row from the underlying DataTable that contains the 
		/// Flag columns for which this method will change the column values.
		/// </param>
		/// <param name="aFlagSignature">
		/// Type: ulong.
		/// Value represents the sum of the all the bitwise values for the flags to be removed
		/// </param>
		public void RemoveFlagFromContext(RISContext aContext, ulong aFlagSignature)
		{
			ulong wValue = 0;
			if (aContext.InclusionFlagsSignature.Value != DBNull.Value)
				wValue = ulong.Parse(aContext.InclusionFlagsSignature.Value.ToString());
			aContext.InclusionFlagsSignature.Value = RemoveFlagFromSignature(wValue, aFlagSignature);

			wValue = 0;
			if (aContext.ExclusionFlagsSignature.Value != DBNull.Value)
				wValue = ulong.Parse(aContext.ExclusionFlagsSignature.Value.ToString());
			aContext.ExclusionFlagsSignature.Value = AddFlagToSignature(wValue, aFlagSignature);
		}

		/// <summary>
		/// Reads only the INCLUSIONS cell and returns true if any bit of aFlagSignature is set
		/// there. Exclusions and display conditions are not considered.
		/// </summary>
		public bool IsFlagSet(UltraGridRow aRow, ulong aFlagSignature)
		{
			ulong inclusion = 0;

            if (aRow.Cells == null)
            {
                return false;
            }
            else if (aRow.Cells.IndexOf(INCLUSIONS) == -1)
			{	// the cell does not exisit for this band/row.
				return false;
			}
			else {
					if (aRow.Cells[INCLUSIONS].Value != DBNull.Value)
						inclusion = ulong.Parse(aRow.Cells[INCLUSIONS].Value.ToString());
					// the flag has not been selected so get out!
					if ((inclusion & aFlagSignature) == 0) return false;  
					// if we still exist, then the thing was set.
					return true;
				}
		}


		/// <summary>
		/// Removes added flags from the inclusion signature and adds removed flags to the exclusion signature.
		/// Method returns true if modifications to the signatures were made.
		/// </summary>
		/// <param name="aRow"></param>
		/// <param name="aFlagSignature"></param>
		/// <returns></returns>
		public bool RemoveFlagFromRow(UltraGridRow aRow, ulong aFlagSignature)
		{
			ulong wValue = 0;
			bool wResult = false;
            // Avoid str -> long -> str conversion until there's something to do
			if (aRow.Cells[INCLUSIONS].Value != DBNull.Value)
				wValue = ulong.Parse(aRow.Cells[INCLUSIONS].Value.ToString());
            string value = RemoveFlagFromSignature(wValue, aFlagSignature).ToString();
			// A DBNull cell never equals the computed string, so it is always replaced by a value,
			// "0" at the least.
			if (!aRow.Cells[INCLUSIONS].Value.Equals(value))
			{
				aRow.Cells[INCLUSIONS].Value = value;
				wResult = true;
			}
				
			wValue = 0;
			if (aRow.Cells[EXCLUSIONS].Value != DBNull.Value)
				wValue = ulong.Parse(aRow.Cells[EXCLUSIONS].Value.ToString());
			value = AddFlagToSignature(wValue, aFlagSignature).ToString();
			if (!aRow.Cells[EXCLUSIONS].Value.Equals(value))
			{
				wResult = true;
				aRow.Cells[EXCLUSIONS].Value = value;
			}
            return wResult;
		}

		private UltraGrid mLastWorkListGrid = null;
		private List<UltraGridBase> grids = new List<UltraGridBase>();

        /// <summary>
        /// Called by Grid.GridInitailzeRow to replace the flagset
        /// column with a combined flags image.  This method
        /// combines the flags based on inclusions and
        /// exclusions do to removal of flags by sending an
        /// appropriate flag exclusion for automatic
        /// flags.  Also calls for any work list row characteristics
        /// that change the row's background or foreground color.
        /// </summary>
        /// <param name="aUGRow"></param>
        /// <param name="aWorklistName"></param>
        /// <returns></returns>
		public Bitmap getImageToDisplay(UltraGridRow aUGRow, string aWorklistName)
		{
			// A grid is registered the first time one of its rows is drawn. Disposed grids are
			// pruned only at that moment.
			if (!grids.Contains(aUGRow.Band.Layout.Grid))
			{
				for (int i = grids.Count - 1; i >= 0; i--)
				{
					if (grids[i].IsDisposed)
					{
						grids.RemoveAt(i);
					}
				}

				UltraGridBase aUGGrid = aUGRow.Band.Layout.Grid;
				grids.Add(aUGGrid);
			}


			ulong _signatureNeeded = 0;

			// do a true evaluation of the row based on the display condition rather than rely on the column being present
			foreach(Flag p in _FlagCollection.Flags.Values) {
				if (p.Signature == 0)
					continue;

				if (EvaluateDisplayCondition(p, aUGRow)) {
					_signatureNeeded = _signatureNeeded + p.Signature;
				}
			}


			// Each *_FLAGSET column that exists and is not null is ORed in, so the flags from all
			// of them are merged.
			if (aUGRow.Cells.Exists("ORDER_FLAGSET") && aUGRow.Cells["ORDER_FLAGSET"].Value != DBNull.Value)
			{
				_signatureNeeded = AddFlagToSignature(_signatureNeeded, ulong.Parse(aUGRow.Cells["ORDER_FLAGSET"].Value.ToString()));
			}
			if (aUGRow.Cells.Exists("PATIENT_FLAGSET") && aUGRow.Cells["PATIENT_FLAGSET"].Value != DBNull.Value)
			{
				_signatureNeeded = AddFlagToSignature(_signatureNeeded, ulong.Parse(aUGRow.Cells["PATIENT_FLAGSET"].Value.ToString()));
			}
			if (aUGRow.Cells.Exists("RP_FLAGSET") && aUGRow.Cells["RP_FLAGSET"].Value != DBNull.Value)
			{
				_signatureNeeded = AddFlagToSignature(_signatureNeeded, ulong.Parse(aUGRow.Cells["RP_FLAGSET"].Value.ToString()));
			}
			if (aUGRow.Cells.Exists("SPS_FLAGSET") && aUGRow.Cells["SPS_FLAGSET"].Value != DBNull.Value)
			{
				_signatureNeeded = AddFlagToSignature(_signatureNeeded, ulong.Parse(aUGRow.Cells["SPS_FLAGSET"].Value.ToString()));
			}
			if (aUGRow.Cells.Exists("PPS_FLAGSET") && aUGRow.Cells["PPS_FLAGSET"].Value != DBNull.Value)
			{
				_signatureNeeded = AddFlagToSignature(_signatureNeeded, ulong.Parse(aUGRow.Cells["PPS_FLAGSET"].Value.ToString()));
			}


			if (aUGRow.Cells.Exists(INCLUSIONS) && (aUGRow.Cells[INCLUSIONS].Value != DBNull.Value))
			{
				_signatureNeeded = AddFlagToSignature(_signatureNeeded, ulong.Parse(aUGRow.Cells[INCLUSIONS].Value.ToString()));
			}

			// Exclusions are applied after every addition above. A flag that is both included and
			// excluded is therefore hidden.
			if (aUGRow.Cells.Exists(EXCLUSIONS) && (aUGRow.Cells[EXCLUSIONS].Value != DBNull.Value))
			{
				_signatureNeeded = RemoveFlagFromSignature(_signatureNeeded, ulong.Parse(aUGRow.Cells[EXCLUSIONS].Value.ToString()));
			}

			// The user's per-worklist exclusions are removed last, so a user can hide a flag
			// whatever the row data says.
			UserPrefDictionaryHelper wWorklistFlagExclusions = new UserPrefDictionaryHelper(UserPreferenceContainer.getInstance().FlagExclusions);
			_signatureNeeded = RemoveFlagFromSignature(_signatureNeeded, wWorklistFlagExclusions.GetValueFromKey(aWorklistName));
			
			// Colours are chosen from the final signature, so excluded flags do not colour the row
			// either.
			SetGridRowColor(aUGRow, _signatureNeeded);

			string tiptag = string.Empty;
			string wTokens = string.Empty;
			foreach (Flag p in _FlagCollection.Flags.Values)
			{
				if (p.Signature == 0)
					continue;

				if (IsFlagSet(_signatureNeeded, p.Signature))
				{
					// The tooltip lists the translated flag names in dictionary order, separated
					// by ", ". tiptag stays empty until the first name has been added.
					wTokens += tiptag + r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(p.Name);
					tiptag = ", "; 
				}
			}

				
			Bitmap result = GetCombinedImage(_signatureNeeded);
			// This sets the row's "flags" cell, which must exist. The same Bitmap instance is
			// shared by every row with the same signature.
			aUGRow.Cells["flags"].Value = result;
			if (wTokens.Trim().Length > 0)
				aUGRow.Cells["flags"].ToolTipText = wTokens;
			aUGRow.Update();
			return result;
		}

		/// <summary>
		/// Rules are walked in the PRIORITY order set in the constructor, and only the first rule
		/// whose flag bit is in the signature is applied.
		/// </summary>
		private void SetGridRowColor(UltraGridRow aUGRow, ulong wSignatureNeeded)
		{
			foreach (DataRowView wDRV in _WRC.WORKLIST_ROW_COLOUR.DefaultView)
			{
				ulong wFlagSignature = GetFlagSignature(((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).WORKLIST_FLAG_KEY);

				if ((wSignatureNeeded & wFlagSignature) == wFlagSignature)
				{
					// Only the RED component is null-checked in each group. A rule with no
					// background RED leaves the current back colour unchanged, and the same goes
					// for the text colour.
					if (!((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).IsBACKGROUND_REDNull())
					{
						aUGRow.Appearance.BackColor = Color.FromArgb((int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).BACKGROUND_RED,
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).BACKGROUND_GREEN,
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).BACKGROUND_BLUE);
					}

					if (!((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).IsTEXT_REDNull())
					{
						aUGRow.Appearance.ForeColor = Color.FromArgb((int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).TEXT_RED,
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).TEXT_GREEN,
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).TEXT_BLUE);
					}
					break;
				}
			}
		}

        /// <summary>
        /// If colors are modified by a flag for this row, this will determing
        /// and return them.  Otherwise, it returns empty colors.
        /// </summary>
        /// <param name="wSignatureNeeded"></param>
        /// <param name="aBackground"></param>
        /// <param name="aForeground"></param>
        internal void GetRowColors( ulong wSignatureNeeded, ref Color aBackground, ref Color aForeground)
		{
			// Uses the same first-match rule as SetGridRowColor but writes through the ref
			// parameters. When nothing matches, or a colour group is null, the caller's value
			// stays as it was.
			foreach (DataRowView wDRV in _WRC.WORKLIST_ROW_COLOUR.DefaultView)
			{
				ulong wFlagSignature = GetFlagSignature(((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).WORKLIST_FLAG_KEY);

				if ((wSignatureNeeded & wFlagSignature) == wFlagSignature)
				{
					if (!((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).IsBACKGROUND_REDNull()) {
						aBackground = Color.FromArgb(
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).BACKGROUND_RED,
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).BACKGROUND_GREEN,
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).BACKGROUND_BLUE);
					}

					if (!((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).IsTEXT_REDNull()) {
						aForeground = Color.FromArgb((int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).TEXT_RED,
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).TEXT_GREEN,
							(int)((LandeTor.Datastore.WebReference.WorklistRowColour.WORKLIST_ROW_COLOURRow)wDRV.Row).TEXT_BLUE);
					}
					break;
				}
			}
		}


		/// <summary>
		/// The signature fits an EventHandler. When wired to a grid's Disposed event, it removes
		/// that grid from the tracked list.
		/// </summary>
		private void memoryTestingDispose(object sender, EventArgs e)
		{
			LandeTor.Logging.Logger.Log(101645);

			if (sender is UltraGridBase)
			{
				UltraGridBase aUGB = (UltraGridBase)sender;
				grids.Remove(aUGB);
			}
		}

		/// <summary>
		/// Every table gets string INCLUSIONS and EXCLUSIONS columns plus one column per non-"None"
		/// flag, named after the flag. Existing columns of the same name are kept as they are.
		/// </summary>
		public DataTable EnhanceTableWithEvaluations(string WLName, DataTable aTable)
		{
			LandeTor.Logging.Logger.Log(101638);

			if (!aTable.Columns.Contains(INCLUSIONS))
				aTable.Columns.Add(new DataColumn(INCLUSIONS, typeof(string)));
			if (!aTable.Columns.Contains(EXCLUSIONS))
				aTable.Columns.Add(new DataColumn(EXCLUSIONS, typeof(string)));

			bool wCacheChanged = false;
			foreach (Flag wFlag in _FlagCollection.Flags.Values)
			{
				if (wFlag.Signature == 0)
					continue;

				if (aTable.Columns.Contains(wFlag.Name))
					continue;

				try
				{
					if (wFlag.Type == FlagType.Automatic)
					{
						// The replacement is stored back into the shared Flag. Later calls, and
						// the expression keys in ColumnsRequiredBy_WL_Expression, use the text
						// with the user key filled in.
						if (wFlag.DisplayCondition.Contains("CurrentUser"))
							wFlag.DisplayCondition = wFlag.DisplayCondition.Replace("CurrentUser", r2Common.Utils.UserContext.getInstance().userPersonKey.ToString());

						// If an earlier attempt found this expression lacking a column that this
						// table still does not have, a plain column is added. This skips the
						// expression evaluation and the error it would cause.
						bool wMissing = AreMissingThatWeKnowOf(WLName, wFlag.DisplayCondition, aTable);
						if (!wMissing)
							aTable.Columns.Add(new DataColumn(wFlag.Name, typeof(string), wFlag.DisplayCondition));
						else
							aTable.Columns.Add(new DataColumn(wFlag.Name, typeof(string)));
					}
					else
					{
						// Non-automatic flags get a plain column with no expression, so their
						// values must be written directly.
						aTable.Columns.Add(new DataColumn(wFlag.Name, typeof(string), null));
					}
				}
				catch (Exception e)
				{
					if (flagsLogger.IsErrorEnabled) {
						flagsLogger.Error(string.Format("R2UI - ContextAwareForm: ContextMember - Message: {0}. WL name: {1}, flag name: {2}.", e.Message, WLName, wFlag.Name));
					}

					// The handling depends on the DataColumn expression error text. A syntax error
					// only shows a message box, and the recording below runs only for a "Cannot
					// find column" message that contains a bracketed name.
					if (e.Message.Contains("Syntax error"))
					{
						string wMessage = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("There is an error in the syntax of the display condition for the flag {0}. The current value is {1}. This flag will be ignored for this worklist.");
						r2Common.Controls.MessageBoxCS.Show(string.Format(wMessage, wFlag.Name, wFlag.DisplayCondition), "Syntax error in display condition", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, false);
					}
					else if (e.Message.Contains("Cannot find column"))
					{
						if (e.Message.Contains("["))
						{
							// The column name is taken between the first "[" and the last "]" of
							// the message.
							int wStart = e.Message.IndexOf("[") + 1;
							int wEnd = e.Message.LastIndexOf("]");
							string wMissingColumn = e.Message.Substring(wStart, wEnd - wStart);

							// Recorded per worklist and per expression, so AreMissingThatWeKnowOf
							// can skip this expression on later tables that lack the same column.
							Hashtable wExpressions = ColumnsRequiredBy_WL_Expression[WLName] as Hashtable;
							if (wExpressions == null)
							{
								wExpressions = new Hashtable();
								ColumnsRequiredBy_WL_Expression[WLName] = wExpressions;
							}

							List<string> wColumns = wExpressions[wFlag.DisplayCondition] as List<string>;
							if (wColumns == null)
							{
								wColumns = new List<string>();
								wExpressions[wFlag.DisplayCondition] = wColumns;
							}
							wColumns.Add(wMissingColumn);
							wCacheChanged = true;
						}
					}
					// Whatever the error, the flag still gets a plain column, so later lookups by
					// flag name do not fail.
					aTable.Columns.Add(new DataColumn(wFlag.Name, typeof(string), null));
				}
			}

			// The shared table is written back to SimpleCache only when a new missing column was
			// recorded.
			if (wCacheChanged)
				CacheImplementation.SimpleCache.getInstance().Add("FlagCreator.ColumnsRequiredBy_WL_Expression", ColumnsRequiredBy_WL_Expression);

			return aTable;
		}

		/// <summary>
		/// Returns true only when a column recorded for this worklist and expression is absent from
		/// aTable. With no record, it returns false and the expression is tried.
		/// </summary>
		private bool AreMissingThatWeKnowOf(string wlName, string expression, DataTable aTable)
		{
			// On first use, the table is loaded from SimpleCache and checked against the
			// last-updated times of the worklist-spec and flag lookup tables.
			if (ColumnsRequiredBy_WL_Expression == null)
			{
				ColumnsRequiredBy_WL_Expression = CacheImplementation.SimpleCache.getInstance()["FlagCreator.ColumnsRequiredBy_WL_Expression"] as Hashtable;

				LandeTor.Datastore.WebReference.WorklistSpec wWorklistSpec = new LandeTor.Datastore.WebReference.WorklistSpec();
				DateTime wWLLastUpdated = RISDataStore.getInstance().getLookupTableLastUpdated(wWorklistSpec.DataSetName);
				LandeTor.Datastore.WebReference.WorklistFlag wWorklistFlag = new LandeTor.Datastore.WebReference.WorklistFlag();
				DateTime wFlagsLastUpdated = RISDataStore.getInstance().getLookupTableLastUpdated(wWorklistFlag.DataSetName);

				if (ColumnsRequiredBy_WL_Expression == null)
				{
					ColumnsRequiredBy_WL_Expression = new Hashtable();
					ColumnsRequiredBy_WL_Expression["WLLastUpdated"] = wWLLastUpdated;
					ColumnsRequiredBy_WL_Expression["FlagsLastUpdated"] = wFlagsLastUpdated;
				}
				else
				{
					if (!ColumnsRequiredBy_WL_Expression.Contains("WLLastUpdated"))
						ColumnsRequiredBy_WL_Expression["WLLastUpdated"] = DateTime.MinValue;
					if (!ColumnsRequiredBy_WL_Expression.Contains("FlagsLastUpdated"))
						ColumnsRequiredBy_WL_Expression["FlagsLastUpdated"] = DateTime.MinValue;

					DateTime wCachedWLLastUpdated = (DateTime)ColumnsRequiredBy_WL_Expression["WLLastUpdated"];
					DateTime wCachedFlagsLastUpdated = (DateTime)ColumnsRequiredBy_WL_Expression["FlagsLastUpdated"];
					// If either lookup table changed since the stored times, all recorded missing
					// columns are discarded, since the expressions or worklists may be different
					// now.
					if (wWLLastUpdated.CompareTo(wCachedWLLastUpdated) != 0 || wFlagsLastUpdated.CompareTo(wCachedFlagsLastUpdated) != 0)
					{
						ColumnsRequiredBy_WL_Expression = new Hashtable();
						ColumnsRequiredBy_WL_Expression["WLLastUpdated"] = wWLLastUpdated;
						ColumnsRequiredBy_WL_Expression["FlagsLastUpdated"] = wFlagsLastUpdated;
					}
				}
			}

			Hashtable wExpressions = ColumnsRequiredBy_WL_Expression[wlName] as Hashtable;
			if (wExpressions == null)
				return false;

			List<string> wColumns = wExpressions[expression] as List<string>;
			if (wColumns == null)
				return false;

			foreach (string wColumn in wColumns)
			{
				if (!aTable.Columns.Contains(wColumn))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Maps a key to a single bit. For example, key 1 gives 1, key 3 gives 4 and key 5 gives
		/// 16. The calculation goes through Math.Pow on a double.
		/// </summary>
		public ulong GetFlagSignature(decimal aWorklistFlagKey) {
			return (ulong)Math.Pow(2, (ulong)aWorklistFlagKey - 1);
		}

		/// <summary>
		/// True when the two signatures share any bit, not only when every bit of aFlagSignature is
		/// set.
		/// </summary>
		public bool IsFlagSet(ulong aSignature, ulong aFlagSignature)
		{
			return ((aSignature & aFlagSignature) != 0);

		}

		/// <summary>
		/// Clearing the grid reference forces EvaluateDisplayCondition to rebuild the column-index
		/// cache on the next row it sees.
		/// </summary>
		public void ClearLastWorkListGrid()
		{
			if (grids != null)
				if (mLastWorkListGrid != null)
					if (grids.Contains(mLastWorkListGrid.Layouts.Grid))
						grids.Remove(mLastWorkListGrid.Layouts.Grid);
			mLastWorkListGrid = null;
		}

	}

}
