/*
 * Defines the flag record and the collection that holds the loaded flags, keyed by their
 * single-bit signature. Adding a flag also seeds FlagCreator's shared composite-image cache with
 * that flag's own image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Flags
{
	public partial  class FlagCreator
	{

		/// <summary>
		/// One flag loaded from the lookup table. Its Name doubles as the grid or table column that
		/// holds its evaluated display condition.
		/// </summary>
		public class Flag
		{
			private Bitmap _image;
			/// <summary>
			/// A single bit, 2^(key-1), or 0 for the "None" placeholder.
			/// </summary>
			private ulong _signature;
			private string _name;
			private string _description;
			/// <summary>
			/// A DataColumn expression. FlagCreator may overwrite it after replacing the
			/// "CurrentUser" token.
			/// </summary>
			private string _DisplayCondition;
			private string _DisplayConditionSql;
			private TableLevel _TableLevel;
			private string _FieldName;
			private bool _FieldIsReadOnly;
			private FlagType _Type;
			private bool _AllowHide;
			private bool _LogChanged;

			public bool FieldIsReadOnly
			{
				get { return _FieldIsReadOnly; }
				set { _FieldIsReadOnly = value; }
			}

			public bool AllowHide
			{
				get { return _AllowHide; }
				set { _AllowHide = value; }
			}

			public bool LogChanged
			{
				get { return _LogChanged; }
				set { _LogChanged = value; }
			}

			public FlagType Type
			{
				get { return _Type; }
				set { _Type = value; }
			}
			public TableLevel TableLevel 
			{
				get { return _TableLevel;}
				set { _TableLevel = value;}
			}

			public string FieldName 
			{
				get { return _FieldName; }
				set { _FieldName = value; }
			}
			
			
			public Bitmap Image
			{
				get
				{
					return _image;
				}
				set
				{
					_image = value;
				}
			}
			public ulong Signature
			{
				get
				{
					return _signature;
				}
				set
				{
					_signature = value;
				}
			}
			public string Description
			{
				get
				{
					return _description;
				}
				set
				{
					_description = value;
				}
			}
			public string Name
			{
				get
				{
					return _name;
				}
				set
				{
					_name = value;
				}
			}

			public string DisplayCondition {
				get {
					return _DisplayCondition;
				}
				set {
					_DisplayCondition = value;
				}
			}

			public string DisplayConditionSql {
				get {
					return _DisplayConditionSql;
				}
				set {
					_DisplayConditionSql = value;
				}
			}

			public Flag(Bitmap aImage, string aName, string aDescription, ulong aSignature, string aDisplayCondition, string aDisplayConditionSql, TableLevel aTableLevel, FlagType aType, bool aAllowHide, string aFieldName, bool aReadOnly, bool aLogChanges)
			{
				_image = aImage;
				_name = aName;
				_description = aDescription;
				_signature = aSignature;
				_DisplayConditionSql = aDisplayConditionSql;
				_DisplayCondition = aDisplayCondition;
				_TableLevel = aTableLevel;
				_Type = aType;
				_AllowHide = aAllowHide;
				_FieldName = aFieldName;
				_FieldIsReadOnly = aReadOnly;
				_LogChanged = aLogChanges;
			}
		}

		public class FlagCollection
		{
			private ImageList _FlagImageList;
			private Dictionary<ulong, Flag> _Flags;

			public Dictionary<ulong, Flag> Flags
			{
				get
				{
					return _Flags;
				}
				set
				{
					_Flags = value;
				}
			}

			/// <summary>
			/// Excludes the "None" placeholder that FlagCreator always adds first, so the result is
			/// the number of real flags.
			/// </summary>
			public int Count
			{
				get
				{
					return _Flags.Count - 1;
				}
			}

			/// <summary>
			/// Built once, on first access. Flags added afterwards are not reflected in the image
			/// list.
			/// </summary>
			public ImageList FlagsImageList {
				get {
					if (_FlagImageList == null) {
						_FlagImageList = new ImageList();
						_FlagImageList.Images.AddRange(FlagsBitmapArray);
					}
					return _FlagImageList;
				}
			}


			/// <summary>
			/// Images in dictionary enumeration order, including the blank "None" image.
			/// </summary>
			public Bitmap[] FlagsBitmapArray {
				get {
					Bitmap[] b = new Bitmap[this.Flags.Count];
					int i = 0;
					foreach(Flag f in this.Flags.Values) {
						b[i++] = f.Image;
					}			
					return b;
				}
			}
			public FlagCollection()
			{
				_Flags = new Dictionary<ulong,Flag>();
			}

			/// <summary>
			/// A flag with a signature already present is dropped without error. Its image seeds
			/// the shared cache so that a one-flag signature needs no drawing.
			/// </summary>
			internal void Add(Flag aFlag)
			{
				try {
					_Flags.Add(aFlag.Signature, aFlag);
				}
				catch {	}

				try {
					if (!wCombinedFlagsBuffer.ContainsKey(aFlag.Signature))
						wCombinedFlagsBuffer.Add(aFlag.Signature, aFlag.Image);
				}
				catch { }

			}
		}


	}
}
