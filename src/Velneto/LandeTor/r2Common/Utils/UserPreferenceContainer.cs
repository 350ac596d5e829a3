/*
 * Keeps one preferences object per user, cached for the whole process by trimmed, case-insensitive
 * user id. Each object loads when it is created: first the shared group views (once per process),
 * then the seed values shipped beside the program, then the user's own file, which overrides them.
 * Every setting is held as an invariant-culture string in one dictionary; typed getters parse it
 * back and fall back to their default when it is missing or does not parse. Personal views are
 * kept per instance and group views in one static list shared by all instances. A single static
 * lock guards all of this state, and any save rewrites both the user's file and the shared
 * group-views file in full.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// The preferences of one user, kept in a file of that user in the local preferences folder
    /// and written by saveUserPreferences. Besides the named settings it holds the user's own
    /// worklist layouts ("My Views"); the layouts shared by a role or a modality schedule group
    /// ("Group Views") are kept in one shared file beside them.
    /// </summary>
    public class UserPreferenceContainer
    {
        /// <summary>
        /// Used as the id when none is given, so every caller without an id shares one instance and
        /// the file "default.xml".
        /// </summary>
        private const string DefaultUser = "default";
        /// <summary>
        /// Lives in Folder next to the per-user files and is shared by every user on the machine.
        /// </summary>
        private const string GroupViewsFile = "GroupViews.xml";

        /// <summary>
        /// Ids are compared case-insensitively, so "JDoe" and "jdoe" get the same instance. Entries
        /// are never removed, so an instance and its loaded state last for the rest of the process.
        /// </summary>
        private static readonly Dictionary<string, UserPreferenceContainer> mInstances = new Dictionary<string, UserPreferenceContainer>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// One lock for every instance and for the static lists. It guards mValues, mViews and
        /// mGroupViews. Load takes it again while getInstance already holds it, which works because
        /// C# locks are reentrant.
        /// </summary>
        private static readonly object mLock = new object();
        /// <summary>
        /// Shared by all instances. Whichever user saves also writes this whole list to
        /// GroupViewsFile.
        /// </summary>
        private static readonly List<WorklistView> mGroupViews = new List<WorklistView>();
        /// <summary>
        /// Set before the file is read, so a read that throws is not attempted again, and the list
        /// keeps whatever was added before the failure.
        /// </summary>
        private static bool mGroupViewsLoaded;
        /// <summary>
        /// Filled on first use of Folder and then reused.
        /// </summary>
        private static string mFolder;

        /// <summary>
        /// Already trimmed, or DefaultUser when no id was given. It also names the user's file
        /// through FileName.
        /// </summary>
        private readonly string mUserID;
        /// <summary>
        /// Setting names are matched case-sensitively. A name can map to null after SetValue(name,
        /// null), and GetString then returns null instead of its default.
        /// </summary>
        private readonly Dictionary<string, string> mValues = new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>
        /// Only this user's personal views. Views are matched by Key, which is unique only because
        /// NewKey makes a fresh GUID.
        /// </summary>
        private readonly List<WorklistView> mViews = new List<WorklistView>();
        /// <summary>
        /// Created on first use by GetRecorderSettings. It holds no values of its own.
        /// </summary>
        private RecorderSettings mRecorderSettings;

        /// <summary>
        /// A saved worklist layout. A personal view has a PersonKey; a group view a RoleKey or a
        /// ModalityScheduleGroupKey.
        /// </summary>
        private class WorklistView
        {
            /// <summary>
            /// For new views this is NewKey's 32-digit hex GUID; for loaded views it is the file's
            /// key attribute. It must not be null when saved, because an XAttribute with a null
            /// value throws, and saveUserPreferences then returns false.
            /// </summary>
            public string Key;
            public string LayoutName;
            public string WorklistName;
            /// <summary>
            /// 0 for group views. The personal queries match it exactly against the caller's person
            /// key.
            /// </summary>
            public decimal PersonKey;
            /// <summary>
            /// 0 for personal views and for views saved for a modality schedule group.
            /// </summary>
            public decimal RoleKey;
            /// <summary>
            /// Null when the view has no group. Group views store the number in invariant form, so
            /// an input of "007" is kept as "7", and ScheduleGroupViews compares against that form.
            /// </summary>
            public string ModalityScheduleGroup;
            /// <summary>
            /// At most one default per person (or role), worklist and group when it is set through
            /// the setWorkList…AsDefault methods.
            /// </summary>
            public bool IsDefault;
            /// <summary>
            /// Only the group-view queries read this flag.
            /// </summary>
            public bool AlwaysShow;
            /// <summary>
            /// Stored as base64 text in the file. Both null and an empty array are written as empty
            /// text and read back as null.
            /// </summary>
            public byte[] Data;
        }

        /// <summary>
        /// The dictation recorder settings kept with the preferences.
        /// </summary>
        public class RecorderSettings
        {
            /// <summary>
            /// Every property reads and writes straight through to the owner's dictionary, so
            /// changes show at once and are stored only when the owner is saved.
            /// </summary>
            private readonly UserPreferenceContainer mOwner;

            internal RecorderSettings(UserPreferenceContainer aOwner)
            {
                mOwner = aOwner;
            }

            /// <summary>
            /// Stored under the name "Recorder.VORLevel". It falls back to 0 when the value is
            /// missing or does not parse as a short.
            /// </summary>
            public short VORLevel
            {
                get { return mOwner.GetShort("Recorder.VORLevel", 0); }
                set { mOwner.SetValue("Recorder.VORLevel", value); }
            }

            /// <summary>
            /// Falls back to 1 when missing or unparseable.
            /// </summary>
            public int WindingSpeed
            {
                get { return mOwner.GetInt("Recorder.WindingSpeed", 1); }
                set { mOwner.SetValue("Recorder.WindingSpeed", value); }
            }

            /// <summary>
            /// With nothing stored this gives "VORLevel=0;WindingSpeed=1".
            /// </summary>
            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture, "VORLevel={0};WindingSpeed={1}", VORLevel, WindingSpeed);
            }
        }

        /// <summary>
        /// The user's speech recognition profile: the grammar files of each kind.
        /// </summary>
        public class SpeechProfile
        {
            /// <summary>
            /// Each array is null when its preference is missing or empty, because GrammarList
            /// returns null rather than an empty array.
            /// </summary>
            public string[] commandGrammars;
            public string[] dictationGrammars;
            public string[] command2Grammars;

            /// <summary>
            /// These report the null arrays that GrammarList produces for missing or empty values.
            /// </summary>
            public bool IscommandGrammarsNull() { return commandGrammars == null; }
            public bool IsdictationGrammarsNull() { return dictationGrammars == null; }
            public bool Iscommand2GrammarsNull() { return command2Grammars == null; }
        }

        /// <summary>
        /// Private, so instances come only from getInstance. The constructor runs there while mLock
        /// is held, and the load happens here, so a failing read throws out of getInstance.
        /// </summary>
        private UserPreferenceContainer(string aUserID)
        {
            mUserID = aUserID;
            Load();
        }

        #region instances and storage

        /// <summary>
        /// Makes sure the local preferences folder exists.
        /// </summary>
        public static void InitDrive()
        {
            // Does nothing when the folder already exists. saveUserPreferences calls it before
            // every write.
            Directory.CreateDirectory(Folder);
        }

        private static string Folder
        {
            get
            {
                if (mFolder == null)
                {
                    // The preference files live in a "UserPreferences" subfolder of the path that
                    // FolderHelper gives for localappdata.
                    mFolder = Path.Combine(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.localappdata), "UserPreferences");
                }
                return mFolder;
            }
        }

        /// <summary>
        /// The preferences of the signed-in user.
        /// </summary>
        public static UserPreferenceContainer getInstance()
        {
            // Resolves the signed-in user's id and shares the same cache as the overload below.
            return getInstance(UserContext.getInstance().userID);
        }

        /// <summary>
        /// The preferences of the given user.
        /// </summary>
        public static UserPreferenceContainer getInstance(string aUserID)
        {
            // " jdoe " becomes "jdoe", and null or "" becomes "default". A whitespace-only id
            // passes the check and trims to an empty key, which gets its own instance and the file
            // ".xml".
            string id = string.IsNullOrEmpty(aUserID) ? DefaultUser : aUserID.Trim();
            lock (mLock)
            {
                UserPreferenceContainer container;
                // The lookup and the creation happen under one lock, so two threads asking for the
                // same user get the same object and the file is loaded once.
                if (!mInstances.TryGetValue(id, out container))
                {
                    container = new UserPreferenceContainer(id);
                    mInstances[id] = container;
                }
                return container;
            }
        }

        public string UserID
        {
            get { return mUserID; }
        }

        /// <summary>
        /// Characters not allowed in file names become '_', so "dom\jdoe" is stored as
        /// "dom_jdoe.xml". Ids that differ only in such characters therefore share one file.
        /// </summary>
        private string FileName
        {
            get
            {
                string name = mUserID;
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    name = name.Replace(c, '_');
                }
                return Path.Combine(Folder, name + ".xml");
            }
        }

        /// <summary>
        /// The order matters: group views first, then seed values, then the user's values, so the
        /// user's file wins over the seed for any name both define.
        /// </summary>
        private void Load()
        {
            lock (mLock)
            {
                // Runs once per process, no matter how many users are loaded.
                LoadGroupViews();
                // The preferences the program ships with (UserPreferences.xml beside it) hold until the user's own file sets them.
                string seed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserPreferences.xml");
                // When a name appears twice, the later element overwrites the earlier one.
                foreach (XElement value in File.Exists(seed) ? XDocument.Load(seed).Root.Elements("Value") : Enumerable.Empty<XElement>())
                {
                    mValues[(string)value.Attribute("name")] = value.Value;
                }
                // With no user file, the instance keeps only the seed values and has no personal
                // views.
                if (!File.Exists(FileName))
                {
                    return;
                }
                XDocument doc = XDocument.Load(FileName);
                // Names the user's file lacks keep their seed value. Because a save writes every
                // entry of mValues, seed values are copied into the user's file on the first save,
                // and later changes to the seed no longer reach that user for those names.
                foreach (XElement value in doc.Root.Elements("Value"))
                {
                    mValues[(string)value.Attribute("name")] = value.Value;
                }
                foreach (XElement view in doc.Root.Elements("View"))
                {
                    mViews.Add(ReadView(view));
                }
            }
        }

        private static void LoadGroupViews()
        {
            // The flag lets every later instance skip the shared file.
            if (mGroupViewsLoaded)
            {
                return;
            }
            mGroupViewsLoaded = true;
            string file = Path.Combine(Folder, GroupViewsFile);
            if (File.Exists(file))
            {
                foreach (XElement view in XDocument.Load(file).Root.Elements("View"))
                {
                    mGroupViews.Add(ReadView(view));
                }
            }
        }

        /// <summary>
        /// Missing attributes give null strings, 0 keys and false flags. An attribute that holds a
        /// malformed number or bool makes the explicit XAttribute conversion throw a
        /// FormatException.
        /// </summary>
        private static WorklistView ReadView(XElement aElement)
        {
            return new WorklistView
            {
                Key = (string)aElement.Attribute("key"),
                LayoutName = (string)aElement.Attribute("name"),
                WorklistName = (string)aElement.Attribute("worklist"),
                PersonKey = (decimal?)aElement.Attribute("person") ?? 0,
                RoleKey = (decimal?)aElement.Attribute("role") ?? 0,
                ModalityScheduleGroup = (string)aElement.Attribute("modalityScheduleGroup"),
                IsDefault = (bool?)aElement.Attribute("default") ?? false,
                AlwaysShow = (bool?)aElement.Attribute("alwaysShow") ?? false,
                Data = string.IsNullOrEmpty(aElement.Value) ? null : Convert.FromBase64String(aElement.Value)
            };
        }

        /// <summary>
        /// A null name or worklist is written as an empty attribute, so after a reload it reads
        /// back as "" rather than null. The modality schedule group is written only when it is set,
        /// so null survives the round trip. Data becomes the element's text.
        /// </summary>
        private static XElement WriteView(WorklistView aView)
        {
            XElement element = new XElement("View",
                new XAttribute("key", aView.Key),
                new XAttribute("name", aView.LayoutName ?? string.Empty),
                new XAttribute("worklist", aView.WorklistName ?? string.Empty),
                new XAttribute("person", aView.PersonKey),
                new XAttribute("role", aView.RoleKey),
                new XAttribute("default", aView.IsDefault),
                new XAttribute("alwaysShow", aView.AlwaysShow),
                aView.Data == null ? string.Empty : Convert.ToBase64String(aView.Data));
            if (aView.ModalityScheduleGroup != null)
            {
                element.Add(new XAttribute("modalityScheduleGroup", aView.ModalityScheduleGroup));
            }
            return element;
        }

        /// <summary>
        /// Writes the preferences (and the shared group views) to disk. Returns false when they
        /// could not be written. The write is always done at once, so forceSynchronousSave only
        /// states what the caller needs.
        /// </summary>
        public bool saveUserPreferences(bool forceSynchronousSave = false)
        {
            try
            {
                lock (mLock)
                {
                    // The folder must exist before XDocument.Save can create files in it.
                    InitDrive();
                    XElement root = new XElement("UserPreferences", new XAttribute("user", mUserID));
                    foreach (KeyValuePair<string, string> pair in mValues)
                    {
                        // A null value is written as empty text, so after a reload GetString
                        // returns "" instead of its default. For example, Font set to null reads
                        // back as "" rather than "Microsoft Sans Serif".
                        root.Add(new XElement("Value", new XAttribute("name", pair.Key), pair.Value ?? string.Empty));
                    }
                    foreach (WorklistView view in mViews)
                    {
                        root.Add(WriteView(view));
                    }
                    // Replaces the whole file. Names removed from mValues would disappear here,
                    // but nothing in this class removes them.
                    new XDocument(root).Save(FileName);
                    // Written after the user's file. If that first write throws, the group file is
                    // left as it was.
                    SaveGroupViews();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Called only from saveUserPreferences, which already holds mLock.
        /// </summary>
        private static void SaveGroupViews()
        {
            XElement root = new XElement("GroupViews");
            foreach (WorklistView view in mGroupViews)
            {
                root.Add(WriteView(view));
            }
            new XDocument(root).Save(Path.Combine(Folder, GroupViewsFile));
        }

        #endregion

        #region typed values

        /// <summary>
        /// Takes the lock so reads never overlap a load, save or edit. A name that is present but
        /// null returns null, not aDefault.
        /// </summary>
        private string GetString(string aName, string aDefault)
        {
            lock (mLock)
            {
                string value;
                return mValues.TryGetValue(aName, out value) ? value : aDefault;
            }
        }

        /// <summary>
        /// Only changes memory; the caller must call saveUserPreferences to keep the value.
        /// Invariant culture makes 8.25f become "8.25" and true become "True".
        /// </summary>
        private void SetValue(string aName, object aValue)
        {
            lock (mLock)
            {
                mValues[aName] = aValue == null ? null : Convert.ToString(aValue, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// bool.TryParse accepts only "True" or "False" in any case, so stored values such as "Y"
        /// or "1" give the default.
        /// </summary>
        private bool GetBool(string aName, bool aDefault)
        {
            bool result;
            return bool.TryParse(GetString(aName, null), out result) ? result : aDefault;
        }

        /// <summary>
        /// NumberStyles.Integer rejects thousands separators and out-of-range values, so "1,000" or
        /// "3000000000" gives the default.
        /// </summary>
        private int GetInt(string aName, int aDefault)
        {
            int result;
            return int.TryParse(GetString(aName, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        /// <summary>
        /// A value outside the short range, such as "40000", fails to parse and gives the default.
        /// </summary>
        private short GetShort(string aName, short aDefault)
        {
            short result;
            return short.TryParse(GetString(aName, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        /// <summary>
        /// With invariant culture only '.' is a decimal point, so "1,5" fails and the default is
        /// returned.
        /// </summary>
        private float GetFloat(string aName, float aDefault)
        {
            float result;
            return float.TryParse(GetString(aName, null), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        private double GetDouble(string aName, double aDefault)
        {
            double result;
            return double.TryParse(GetString(aName, null), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        /// <summary>
        /// NumberStyles.Number allows thousands separators, so "1,000" parses here as 1000, unlike
        /// in GetInt.
        /// </summary>
        private decimal GetDecimal(string aName, decimal aDefault)
        {
            decimal result;
            return decimal.TryParse(GetString(aName, null), NumberStyles.Number, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        #endregion

        #region composite preferences

        /// <summary>
        /// The web methods after which the diagnostic report is printed.
        /// </summary>
        public string[] PrintOnWebMethod
        {
            // Splits on commas, drops empty pieces and trims each one. "A, B,,C" gives
            // ["A","B","C"], but "A, ,B" keeps the blank piece and trims it to "", giving
            // ["A","","B"].
            get { return GetString("PrintOnWebMethod", string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray(); }
            // Joins the names without trimming them; null stores an empty list.
            set { SetValue("PrintOnWebMethod", value == null ? string.Empty : string.Join(",", value)); }
        }

        /// <summary>
        /// Created once per container and reused. It stores nothing itself; its properties write
        /// through to this container.
        /// </summary>
        public RecorderSettings GetRecorderSettings
        {
            get
            {
                if (mRecorderSettings == null)
                {
                    mRecorderSettings = new RecorderSettings(this);
                }
                return mRecorderSettings;
            }
        }

        public string GetRecorderSettignsString
        {
            get { return GetRecorderSettings.ToString(); }
        }

        /// <summary>
        /// Builds a new profile on every call. Changing its arrays does not change the stored
        /// preferences.
        /// </summary>
        public SpeechProfile GetSMProfile
        {
            get
            {
                return new SpeechProfile
                {
                    commandGrammars = GrammarList("SMCommandGrammars"),
                    dictationGrammars = GrammarList("SMDictationGrammars"),
                    command2Grammars = GrammarList("SMCommand2Grammars")
                };
            }
        }

        /// <summary>
        /// Reads its own "SMProfile" value, which is separate from the three grammar lists.
        /// </summary>
        public string GetSMProfileString
        {
            get { return GetString("SMProfile", string.Empty); }
        }

        /// <summary>
        /// Splits on '|' and drops empty pieces, so "a.xml||b.xml" gives two files. A missing or
        /// empty value gives null, not an empty array.
        /// </summary>
        private string[] GrammarList(string aName)
        {
            string value = GetString(aName, null);
            return string.IsNullOrEmpty(value) ? null : value.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Where the viewer of the scan document type was last left (x, y, width, height);
        /// empty when never.
        /// </summary>
        public System.Drawing.Rectangle GetScanDocViewerBounds(decimal aScanDocTypeKey)
        {
            // The key is "ScanDocViewerBounds." plus the type key in invariant form. Pieces that
            // do not parse become 0, so "10,20,x,40" gives (10,20,0,40).
            int[] parts = (GetString("ScanDocViewerBounds." + aScanDocTypeKey.ToString(CultureInfo.InvariantCulture), string.Empty) ?? string.Empty)
                .Split(',').Select(p => { int v; return int.TryParse(p, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0; }).ToArray();
            // Anything other than exactly four pieces gives Rectangle.Empty. A missing value
            // splits into a single piece, so it also gives Empty.
            return parts.Length == 4 ? new System.Drawing.Rectangle(parts[0], parts[1], parts[2], parts[3]) : System.Drawing.Rectangle.Empty;
        }

        /// <summary>The protocols the user marked as favourites.</summary>
        public List<decimal> FavoriteProtocolKeys
        {
            get
            {
                // Pieces that do not parse become -1, and the filter then drops them together with
                // any real negative keys. "3,x,-2,7" gives [3, 7]. Each call returns a new list,
                // so adding to it stores nothing.
                return (GetString("FavoriteProtocols", string.Empty) ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => { decimal v; return decimal.TryParse(p, NumberStyles.Number, CultureInfo.InvariantCulture, out v) ? v : -1; }).Where(v => v >= 0).ToList();
            }
            // Null stores an empty list.
            set { SetValue("FavoriteProtocols", string.Join(",", (value ?? new List<decimal>()).Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray())); }
        }

        /// <summary>Whether the protocoling screens start showing only the favourite protocols.</summary>
        public bool ShowFavoriteProtocolsByDefault
        {
            get { return GetBool("ShowFavoriteProtocolsByDefault", false); }
            set { SetValue("ShowFavoriteProtocolsByDefault", value); }
        }

        /// <summary>The organisation whose protocols the user sees first when protocoling; 0 when none was chosen.</summary>
        public decimal DefaultProtocolingOrgStructureKey
        {
            get { return GetDecimal("DefaultProtocolingOrgStructureKey", 0); }
            set { SetValue("DefaultProtocolingOrgStructureKey", value); }
        }

        /// <summary>
        /// Writes "x,y,width,height" in invariant form, the layout GetScanDocViewerBounds reads
        /// back. Rectangle.Empty is stored as "0,0,0,0" and reads back equal to Empty.
        /// </summary>
        public void SetScanDocViewerBounds(decimal aScanDocTypeKey, System.Drawing.Rectangle aBounds)
        {
            SetValue("ScanDocViewerBounds." + aScanDocTypeKey.ToString(CultureInfo.InvariantCulture),
                string.Join(",", new[] { aBounds.X, aBounds.Y, aBounds.Width, aBounds.Height }.Select(v => v.ToString(CultureInfo.InvariantCulture)).ToArray()));
        }

        #endregion

        #region my views

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens. Personal and group views draw from
        /// the same key space.
        /// </summary>
        private static string NewKey()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The person key must match exactly; the worklist name is matched case-insensitively. The
        /// result is lazy, so callers enumerate it while they still hold mLock.
        /// </summary>
        private IEnumerable<WorklistView> MyViews(decimal aPersonKey, string aWorklistName)
        {
            return mViews.Where(v => v.PersonKey == aPersonKey && string.Equals(v.WorklistName, aWorklistName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Looks the view up by key alone, without checking the person. Keys are compared
        /// ordinally.
        /// </summary>
        private WorklistView MyView(string aKey)
        {
            return mViews.FirstOrDefault(v => v.Key == aKey);
        }

        /// <summary>
        /// Keys come back in list order, which is file order followed by the order views were
        /// added.
        /// </summary>
        public string[] getWorkListViews(decimal aPersonKey, string aWorklistName)
        {
            lock (mLock)
            {
                return MyViews(aPersonKey, aWorklistName).Select(v => v.Key).ToArray();
            }
        }

        /// <summary>
        /// The group is compared with ==. Views saved without a group hold null, so passing ""
        /// matches none of them; only null does.
        /// </summary>
        public string[] getWorkListViewsBasedOnModSchedGroup(decimal aPersonKey, string aWorklistName, string aModalityScheduleGroup)
        {
            lock (mLock)
            {
                return MyViews(aPersonKey, aWorklistName).Where(v => v.ModalityScheduleGroup == aModalityScheduleGroup).Select(v => v.Key).ToArray();
            }
        }

        /// <summary>
        /// Layout names need not be unique, so this can return several keys. It searches every
        /// modality schedule group.
        /// </summary>
        public string[] getWorkListViewByLayoutName(decimal aPersonKey, string aWorklistName, string aLayoutName)
        {
            lock (mLock)
            {
                return MyViews(aPersonKey, aWorklistName).Where(v => v.LayoutName == aLayoutName).Select(v => v.Key).ToArray();
            }
        }

        public string[] getWorkListViewByLayoutName(decimal aPersonKey, string aWorklistName, string aLayoutName, string aModalityScheduleGroup)
        {
            lock (mLock)
            {
                return MyViews(aPersonKey, aWorklistName).Where(v => v.LayoutName == aLayoutName && v.ModalityScheduleGroup == aModalityScheduleGroup).Select(v => v.Key).ToArray();
            }
        }

        /// <summary>
        /// Returns null both for an unknown key and for a view without a name. Group views are not
        /// searched.
        /// </summary>
        public string getWorkListViewName(string aKey)
        {
            lock (mLock)
            {
                WorklistView view = MyView(aKey);
                return view == null ? null : view.LayoutName;
            }
        }

        /// <summary>
        /// Returns the stored array itself, so changing it changes the view in memory until the
        /// next save writes it.
        /// </summary>
        public byte[] getWorkListViewData(string aKey)
        {
            lock (mLock)
            {
                WorklistView view = MyView(aKey);
                return view == null ? null : view.Data;
            }
        }

        /// <summary>
        /// The worklist the view was saved for.
        /// </summary>
        public string getWorkListViewRelatedSpec(string aKey)
        {
            lock (mLock)
            {
                // Falls back to the shared group views, so the key may belong to either kind.
                WorklistView view = MyView(aKey) ?? GroupView(aKey);
                return view == null ? null : view.WorklistName;
            }
        }

        /// <summary>
        /// Passing null lets a default view in any group count.
        /// </summary>
        public string getDefaultWorklistView(decimal aPersonKey, string aWorklistName)
        {
            return getDefaultWorklistView(aPersonKey, aWorklistName, null);
        }

        /// <summary>
        /// The key of the user's default view of the worklist (for the modality schedule group
        /// when one is given); null when there is none.
        /// </summary>
        public string getDefaultWorklistView(decimal aPersonKey, string aWorklistName, string aModalityScheduleGroup)
        {
            lock (mLock)
            {
                // With no group given, the first default in list order wins. If there are defaults
                // in groups "3" and "7", whichever comes first in mViews is returned.
                WorklistView view = MyViews(aPersonKey, aWorklistName)
                    .FirstOrDefault(v => v.IsDefault && (string.IsNullOrEmpty(aModalityScheduleGroup) || v.ModalityScheduleGroup == aModalityScheduleGroup));
                return view == null ? null : view.Key;
            }
        }

        /// <summary>
        /// Makes the view the default of its worklist; the previous default stops being one.
        /// </summary>
        public void setWorkListAsDefault(string aKey)
        {
            // Only views with the same person, worklist and group lose their default, so each such
            // set keeps at most one. An unknown key returns before saving.
            lock (mLock)
            {
                WorklistView view = MyView(aKey);
                if (view == null)
                {
                    return;
                }
                foreach (WorklistView other in MyViews(view.PersonKey, view.WorklistName).Where(v => v.ModalityScheduleGroup == view.ModalityScheduleGroup))
                {
                    other.IsDefault = false;
                }
                view.IsDefault = true;
            }
            // Called after the lock is released; saveUserPreferences takes the lock again. Its
            // result is ignored.
            saveUserPreferences();
        }

        /// <summary>
        /// Unlike setWorkListAsDefault, this saves even when the key is unknown.
        /// </summary>
        public void removeDefaultWorklist(string aKey)
        {
            lock (mLock)
            {
                WorklistView view = MyView(aKey);
                if (view != null)
                {
                    view.IsDefault = false;
                }
            }
            saveUserPreferences();
        }

        public bool deleteWorkListView(string aKey)
        {
            bool removed;
            lock (mLock)
            {
                // Removes only personal views; group-view keys are left alone.
                removed = mViews.RemoveAll(v => v.Key == aKey) > 0;
            }
            // Saves only when a view was removed, so false means the key was unknown or the save
            // failed.
            return removed && saveUserPreferences();
        }

        /// <summary>
        /// Does not check for an existing layout of the same name, so duplicates can arise. An
        /// empty group is stored as null so that queries passing null find it.
        /// </summary>
        public void saveWorklistView(decimal aPersonKey, string aWorklistName, string aLayoutName, byte[] aData, string aModalityScheduleGroup)
        {
            lock (mLock)
            {
                mViews.Add(new WorklistView
                {
                    Key = NewKey(),
                    PersonKey = aPersonKey,
                    WorklistName = aWorklistName,
                    LayoutName = aLayoutName,
                    Data = aData,
                    ModalityScheduleGroup = string.IsNullOrEmpty(aModalityScheduleGroup) ? null : aModalityScheduleGroup
                });
            }
            saveUserPreferences();
        }

        /// <summary>
        /// Replaces the layout of the user's view of that name; false when there is none.
        /// </summary>
        public bool updateWorklistView(decimal aPersonKey, string aWorklistName, string aLayoutName, byte[] aData)
        {
            lock (mLock)
            {
                // Searches every group. Every view with that name gets the new data, not only the
                // first.
                List<WorklistView> views = MyViews(aPersonKey, aWorklistName).Where(v => v.LayoutName == aLayoutName).ToList();
                if (views.Count == 0)
                {
                    return false;
                }
                views.ForEach(v => v.Data = aData);
            }
            return saveUserPreferences();
        }

        public bool renameWorklistView(decimal aPersonKey, string aNewName, string aKey)
        {
            lock (mLock)
            {
                WorklistView view = MyView(aKey);
                // The view must belong to aPersonKey and the new name must not be empty. Clashes
                // with existing names are not checked.
                if (view == null || view.PersonKey != aPersonKey || string.IsNullOrEmpty(aNewName))
                {
                    return false;
                }
                view.LayoutName = aNewName;
            }
            return saveUserPreferences();
        }

        #endregion

        #region group views

        /// <summary>
        /// Ordinal key lookup in the shared list; shared by all instances.
        /// </summary>
        private static WorklistView GroupView(string aKey)
        {
            return mGroupViews.FirstOrDefault(v => v.Key == aKey);
        }

        /// <summary>
        /// Role views are the group views with no modality schedule group. Views for a schedule
        /// group never match here, whatever their RoleKey.
        /// </summary>
        private static IEnumerable<WorklistView> RoleViews(decimal aRoleKey, string aWorklistName)
        {
            return mGroupViews.Where(v => v.ModalityScheduleGroup == null && v.RoleKey == aRoleKey && string.Equals(v.WorklistName, aWorklistName, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<WorklistView> ScheduleGroupViews(decimal aGroupKey, string aWorklistName)
        {
            // The number is turned into the same invariant string saveWorklistViewGroup stores, so
            // 7m matches a view saved with "7" or "007".
            string group = aGroupKey.ToString(CultureInfo.InvariantCulture);
            return mGroupViews.Where(v => v.ModalityScheduleGroup == group && string.Equals(v.WorklistName, aWorklistName, StringComparison.OrdinalIgnoreCase));
        }

        public string[] getWorkListGroupViews(decimal aRoleKey, string aWorklistName)
        {
            lock (mLock)
            {
                return RoleViews(aRoleKey, aWorklistName).Select(v => v.Key).ToArray();
            }
        }

        public string[] getWorkListModalityScheduleGroup(decimal aModalityScheduleGroupKey, string aWorklistName)
        {
            lock (mLock)
            {
                return ScheduleGroupViews(aModalityScheduleGroupKey, aWorklistName).Select(v => v.Key).ToArray();
            }
        }

        public string[] getWorkListGroupViewByLayoutName(decimal aRoleKey, string aWorklistName, string aLayoutName, string aModalityScheduleGroup)
        {
            lock (mLock)
            {
                // A non-empty group must be numeric, because Convert.ToDecimal throws a
                // FormatException otherwise. When a group is given, aRoleKey is not used.
                IEnumerable<WorklistView> views = string.IsNullOrEmpty(aModalityScheduleGroup)
                    ? RoleViews(aRoleKey, aWorklistName)
                    : ScheduleGroupViews(Convert.ToDecimal(aModalityScheduleGroup, CultureInfo.InvariantCulture), aWorklistName);
                return views.Where(v => v.LayoutName == aLayoutName).Select(v => v.Key).ToArray();
            }
        }

        public string getWorkListGroupViewName(string aKey)
        {
            lock (mLock)
            {
                WorklistView view = GroupView(aKey);
                return view == null ? null : view.LayoutName;
            }
        }

        public byte[] getWorkListGroupViewData(string aKey)
        {
            lock (mLock)
            {
                WorklistView view = GroupView(aKey);
                return view == null ? null : view.Data;
            }
        }

        public string getDefaultWorklistGroupView(decimal aRoleKey, string aWorklistName)
        {
            lock (mLock)
            {
                // The first default in list order. setWorkListGroupAsDefault keeps at most one per
                // role and worklist.
                WorklistView view = RoleViews(aRoleKey, aWorklistName).FirstOrDefault(v => v.IsDefault);
                return view == null ? null : view.Key;
            }
        }

        public string getDefaultGroupView(decimal aModalityScheduleGroupKey, string aWorklistName)
        {
            lock (mLock)
            {
                // Same lookup as the role version, but among the schedule group's views.
                WorklistView view = ScheduleGroupViews(aModalityScheduleGroupKey, aWorklistName).FirstOrDefault(v => v.IsDefault);
                return view == null ? null : view.Key;
            }
        }

        public string[] getAlwaysShowWorklistGroupViews(decimal aRoleKey, string aWorklistName)
        {
            lock (mLock)
            {
                // Every always-shown view for the role and worklist, in list order.
                return RoleViews(aRoleKey, aWorklistName).Where(v => v.AlwaysShow).Select(v => v.Key).ToArray();
            }
        }

        public string[] getAlwaysShowGroupViews(decimal aModalityScheduleGroupKey, string aWorklistName)
        {
            lock (mLock)
            {
                return ScheduleGroupViews(aModalityScheduleGroupKey, aWorklistName).Where(v => v.AlwaysShow).Select(v => v.Key).ToArray();
            }
        }

        /// <summary>
        /// Runs the change under the lock and saves afterwards. An unknown key returns before any
        /// save, unlike removeDefaultWorklist.
        /// </summary>
        private void ChangeGroupView(string aKey, Action<WorklistView> aChange)
        {
            lock (mLock)
            {
                WorklistView view = GroupView(aKey);
                if (view == null)
                {
                    return;
                }
                aChange(view);
            }
            saveUserPreferences();
        }

        /// <summary>
        /// Makes the group view the default of its role (or schedule group) for the worklist;
        /// the previous default stops being one.
        /// </summary>
        public void setWorkListGroupAsDefault(string aKey)
        {
            ChangeGroupView(aKey, view =>
            {
                // A view counts as another default of the same set when its role, group and
                // worklist all match. Schedule-group views all have RoleKey 0, so for them the
                // group string decides.
                foreach (WorklistView other in mGroupViews.Where(v => v.RoleKey == view.RoleKey && v.ModalityScheduleGroup == view.ModalityScheduleGroup
                                                                    && string.Equals(v.WorklistName, view.WorklistName, StringComparison.OrdinalIgnoreCase)))
                {
                    other.IsDefault = false;
                }
                view.IsDefault = true;
            });
        }

        public void removeDefaultWorklistGroup(string aKey)
        {
            // Clears only this view's flag and does not pick a new default.
            ChangeGroupView(aKey, view => view.IsDefault = false);
        }

        public void setWorkListGroupAsAlwaysShow(string aKey)
        {
            ChangeGroupView(aKey, view => view.AlwaysShow = true);
        }

        public void removeWorkListGroupAsAlwaysShow(string aKey)
        {
            ChangeGroupView(aKey, view => view.AlwaysShow = false);
        }

        public bool deleteWorkListGroupView(string aKey)
        {
            bool removed;
            lock (mLock)
            {
                // Removes only from the shared list; it saves only when something was removed.
                removed = mGroupViews.RemoveAll(v => v.Key == aKey) > 0;
            }
            return removed && saveUserPreferences();
        }

        /// <summary>
        /// Saves a new group view: for the modality schedule group when one is given, otherwise
        /// for the role.
        /// </summary>
        public void saveWorklistViewGroup(decimal aRoleKey, string aModalityScheduleGroup, string aWorklistName, string aLayoutName, bool aAlwaysShow, byte[] aData)
        {
            lock (mLock)
            {
                // A non-empty group makes this a schedule-group view, and the role key is then
                // stored as 0.
                bool bySchedule = !string.IsNullOrEmpty(aModalityScheduleGroup);
                mGroupViews.Add(new WorklistView
                {
                    Key = NewKey(),
                    RoleKey = bySchedule ? 0 : aRoleKey,
                    ModalityScheduleGroup = bySchedule ? Convert.ToDecimal(aModalityScheduleGroup, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) : null,
                    WorklistName = aWorklistName,
                    LayoutName = aLayoutName,
                    AlwaysShow = aAlwaysShow,
                    Data = aData
                });
            }
            saveUserPreferences();
        }

        public bool updateWorklistViewGroup(decimal aRoleKey, string aWorklistName, string aLayoutName, byte[] aData)
        {
            lock (mLock)
            {
                // Looks only at role views. Every view with that layout name gets the new data.
                List<WorklistView> views = RoleViews(aRoleKey, aWorklistName).Where(v => v.LayoutName == aLayoutName).ToList();
                if (views.Count == 0)
                {
                    return false;
                }
                views.ForEach(v => v.Data = aData);
            }
            return saveUserPreferences();
        }

        public bool UpdateGroupView(decimal aModalityScheduleGroupKey, string aWorklistName, string aLayoutName, byte[] aData)
        {
            lock (mLock)
            {
                // The schedule-group counterpart of updateWorklistViewGroup; every view with that
                // layout name gets the new data.
                List<WorklistView> views = ScheduleGroupViews(aModalityScheduleGroupKey, aWorklistName).Where(v => v.LayoutName == aLayoutName).ToList();
                if (views.Count == 0)
                {
                    return false;
                }
                views.ForEach(v => v.Data = aData);
            }
            return saveUserPreferences();
        }

        public bool renameWorklistViewGroup(decimal aRoleKey, string aNewName, string aKey)
        {
            lock (mLock)
            {
                WorklistView view = GroupView(aKey);
                // Schedule-group views skip the role check, so any role key may rename them. Role
                // views must match aRoleKey, and an empty name is refused.
                if (view == null || string.IsNullOrEmpty(aNewName) || (view.ModalityScheduleGroup == null && view.RoleKey != aRoleKey))
                {
                    return false;
                }
                view.LayoutName = aNewName;
            }
            return saveUserPreferences();
        }

        #endregion

        #region bool preferences

        /// <summary>
        /// Each bool is stored as "True" or "False" and needs saveUserPreferences to be kept.
        /// Values that are missing or unparseable give the default shown in the getter.
        /// </summary>
        public bool AcousticFeedback
        {
            get { return GetBool("AcousticFeedback", false); }
            set { SetValue("AcousticFeedback", value); }
        }

        public bool AutoOpenSTATCase
        {
            get { return GetBool("AutoOpenSTATCase", false); }
            set { SetValue("AutoOpenSTATCase", value); }
        }

        public bool AutoPopupScannedOrderDocumentation
        {
            get { return GetBool("AutoPopupScannedOrderDocumentation", false); }
            set { SetValue("AutoPopupScannedOrderDocumentation", value); }
        }

        public bool AutoPopupScannedOrderExternalReporting
        {
            get { return GetBool("AutoPopupScannedOrderExternalReporting", false); }
            set { SetValue("AutoPopupScannedOrderExternalReporting", value); }
        }

        public bool AutoPopupScannedOrderFinancials
        {
            get { return GetBool("AutoPopupScannedOrderFinancials", false); }
            set { SetValue("AutoPopupScannedOrderFinancials", value); }
        }

        public bool AutoPopupScannedOrderJustificationNProtocoling
        {
            get { return GetBool("AutoPopupScannedOrderJustificationNProtocoling", false); }
            set { SetValue("AutoPopupScannedOrderJustificationNProtocoling", value); }
        }

        public bool AutoPopupScannedOrderPostExam
        {
            get { return GetBool("AutoPopupScannedOrderPostExam", false); }
            set { SetValue("AutoPopupScannedOrderPostExam", value); }
        }

        public bool AutoPopupScannedOrderRequisition
        {
            get { return GetBool("AutoPopupScannedOrderRequisition", false); }
            set { SetValue("AutoPopupScannedOrderRequisition", value); }
        }

        public bool AutoPunctuation
        {
            get { return GetBool("AutoPunctuation", false); }
            set { SetValue("AutoPunctuation", value); }
        }

        public bool ConfirmRecords
        {
            get { return GetBool("ConfirmRecords", false); }
            set { SetValue("ConfirmRecords", value); }
        }

        public bool deLocalize
        {
            get { return GetBool("deLocalize", false); }
            set { SetValue("deLocalize", value); }
        }

        public bool DisplayScanDocsAlwaysOnTop
        {
            get { return GetBool("DisplayScanDocsAlwaysOnTop", false); }
            set { SetValue("DisplayScanDocsAlwaysOnTop", value); }
        }

        public bool DoubleClickSeeks
        {
            get { return GetBool("DoubleClickSeeks", false); }
            set { SetValue("DoubleClickSeeks", value); }
        }

        public bool DraftReadMammoByDefault
        {
            get { return GetBool("DraftReadMammoByDefault", false); }
            set { SetValue("DraftReadMammoByDefault", value); }
        }

        public bool FilmManagementDefaultToExamMode
        {
            get { return GetBool("FilmManagementDefaultToExamMode", false); }
            set { SetValue("FilmManagementDefaultToExamMode", value); }
        }

        /// <summary>
        /// One of the few bools that default to true when nothing is stored.
        /// </summary>
        public bool FilmManagementShowProcedures
        {
            get { return GetBool("FilmManagementShowProcedures", true); }
            set { SetValue("FilmManagementShowProcedures", value); }
        }

        /// <summary>
        /// A string, not a bool: it defaults to "N", and GetBool never reads it.
        /// </summary>
        public string IsMute
        {
            get { return GetString("IsMute", "N"); }
            set { SetValue("IsMute", value); }
        }

        public bool MinimizeRibbonOnStartup
        {
            get { return GetBool("MinimizeRibbonOnStartup", false); }
            set { SetValue("MinimizeRibbonOnStartup", value); }
        }

        public bool PeerReviewAnonymizeReport
        {
            get { return GetBool("PeerReviewAnonymizeReport", false); }
            set { SetValue("PeerReviewAnonymizeReport", value); }
        }

        public bool PeerReviewIncludeAddendums
        {
            get { return GetBool("PeerReviewIncludeAddendums", false); }
            set { SetValue("PeerReviewIncludeAddendums", value); }
        }

        public bool PeerReviewListComprisesAllLinkedStudies
        {
            get { return GetBool("PeerReviewListComprisesAllLinkedStudies", false); }
            set { SetValue("PeerReviewListComprisesAllLinkedStudies", value); }
        }

        public bool PeerReviewReduceBasedOnPreviouslyPeerReviewed
        {
            get { return GetBool("PeerReviewReduceBasedOnPreviouslyPeerReviewed", false); }
            set { SetValue("PeerReviewReduceBasedOnPreviouslyPeerReviewed", value); }
        }

        public bool PerformDoubleClickActionOnScan
        {
            get { return GetBool("PerformDoubleClickActionOnScan", false); }
            set { SetValue("PerformDoubleClickActionOnScan", value); }
        }

        public bool PrintRules
        {
            get { return GetBool("PrintRules", false); }
            set { SetValue("PrintRules", value); }
        }

        public bool ResumePlayOnSeeks
        {
            get { return GetBool("ResumePlayOnSeeks", false); }
            set { SetValue("ResumePlayOnSeeks", value); }
        }

        public bool RightToLeftSetting
        {
            get { return GetBool("RightToLeftSetting", false); }
            set { SetValue("RightToLeftSetting", value); }
        }

        public bool ShowDebugMessages
        {
            get { return GetBool("ShowDebugMessages", false); }
            set { SetValue("ShowDebugMessages", value); }
        }

        public bool ShowPlaybackSpeedAndTone
        {
            get { return GetBool("ShowPlaybackSpeedAndTone", false); }
            set { SetValue("ShowPlaybackSpeedAndTone", value); }
        }

        /// <summary>
        /// Defaults to true when missing or unparseable.
        /// </summary>
        public bool ShowRadiologistSummaryDW
        {
            get { return GetBool("ShowRadiologistSummaryDW", true); }
            set { SetValue("ShowRadiologistSummaryDW", value); }
        }

        public bool ShowReportHelper
        {
            get { return GetBool("ShowReportHelper", true); }
            set { SetValue("ShowReportHelper", value); }
        }

        public bool ShowTrackbar
        {
            get { return GetBool("ShowTrackbar", true); }
            set { SetValue("ShowTrackbar", value); }
        }

        public bool SMEnabled
        {
            get { return GetBool("SMEnabled", false); }
            set { SetValue("SMEnabled", value); }
        }

        public bool STATCaseWarningEnabled
        {
            // Defaults to true, so the warning shows until the user turns it off.
            get { return GetBool("STATCaseWarningEnabled", true); }
            set { SetValue("STATCaseWarningEnabled", value); }
        }

        public bool StopOnPlayReleased
        {
            get { return GetBool("StopOnPlayReleased", false); }
            set { SetValue("StopOnPlayReleased", value); }
        }

        public bool StopOnRecordReleased
        {
            get { return GetBool("StopOnRecordReleased", false); }
            set { SetValue("StopOnRecordReleased", value); }
        }

        public bool UseCustomShortcuts
        {
            get { return GetBool("UseCustomShortcuts", false); }
            set { SetValue("UseCustomShortcuts", value); }
        }

        /// <summary>
        /// Defaults to true when nothing is stored.
        /// </summary>
        public bool UseRibbon
        {
            get { return GetBool("UseRibbon", true); }
            set { SetValue("UseRibbon", value); }
        }

        public bool UserStopOnPlayReleased
        {
            get { return GetBool("UserStopOnPlayReleased", false); }
            set { SetValue("UserStopOnPlayReleased", value); }
        }

        public bool UserStopOnRecordReleased
        {
            get { return GetBool("UserStopOnRecordReleased", false); }
            set { SetValue("UserStopOnRecordReleased", value); }
        }

        public bool WorklistShowPreview
        {
            get { return GetBool("WorklistShowPreview", false); }
            set { SetValue("WorklistShowPreview", value); }
        }

        #endregion

        #region int preferences

        /// <summary>
        /// Each int falls back to the default shown in its getter when missing, not numeric or
        /// outside the int range.
        /// </summary>
        public int AutoBackspaceInterval
        {
            get { return GetInt("AutoBackspaceInterval", 0); }
            set { SetValue("AutoBackspaceInterval", value); }
        }

        public int DoubleClickSpeed
        {
            get { return GetInt("DoubleClickSpeed", 0); }
            set { SetValue("DoubleClickSpeed", value); }
        }

        public int LinkFormHeight
        {
            // Falls back to 676 when missing or unparseable; LinkFormWidth falls back to 1229.
            get { return GetInt("LinkFormHeight", 676); }
            set { SetValue("LinkFormHeight", value); }
        }

        public int LinkFormLocationX
        {
            get { return GetInt("LinkFormLocationX", 0); }
            set { SetValue("LinkFormLocationX", value); }
        }

        public int LinkFormLocationY
        {
            get { return GetInt("LinkFormLocationY", 0); }
            set { SetValue("LinkFormLocationY", value); }
        }

        public int LinkFormWidth
        {
            get { return GetInt("LinkFormWidth", 1229); }
            set { SetValue("LinkFormWidth", value); }
        }

        public int MaxRecentPatientMenuItems
        {
            get { return GetInt("MaxRecentPatientMenuItems", 10); }
            set { SetValue("MaxRecentPatientMenuItems", value); }
        }

        public int PedalCentreFunction
        {
            get { return GetInt("PedalCentreFunction", 0); }
            set { SetValue("PedalCentreFunction", value); }
        }

        public int PedalLeftFunction
        {
            get { return GetInt("PedalLeftFunction", 0); }
            set { SetValue("PedalLeftFunction", value); }
        }

        public int PedalRightFunction
        {
            get { return GetInt("PedalRightFunction", 0); }
            set { SetValue("PedalRightFunction", value); }
        }

        /// <summary>
        /// These four chat form values are kept as raw strings and default to empty, so callers
        /// must parse them; nothing here checks that they are numeric.
        /// </summary>
        public string RISChatFormLocationX
        {
            get { return GetString("RISChatFormLocationX", string.Empty); }
            set { SetValue("RISChatFormLocationX", value); }
        }

        public string RISChatFormLocationY
        {
            get { return GetString("RISChatFormLocationY", string.Empty); }
            set { SetValue("RISChatFormLocationY", value); }
        }

        public string RISChatFormSizeHeight
        {
            get { return GetString("RISChatFormSizeHeight", string.Empty); }
            set { SetValue("RISChatFormSizeHeight", value); }
        }

        public string RISChatFormSizeWidth
        {
            get { return GetString("RISChatFormSizeWidth", string.Empty); }
            set { SetValue("RISChatFormSizeWidth", value); }
        }

        public int SingleDistributionFormHeight
        {
            // Falls back to 500; the width below falls back to 700.
            get { return GetInt("SingleDistributionFormHeight", 500); }
            set { SetValue("SingleDistributionFormHeight", value); }
        }

        public int SingleDistributionFormLocationX
        {
            get { return GetInt("SingleDistributionFormLocationX", 0); }
            set { SetValue("SingleDistributionFormLocationX", value); }
        }

        public int SingleDistributionFormLocationY
        {
            get { return GetInt("SingleDistributionFormLocationY", 0); }
            set { SetValue("SingleDistributionFormLocationY", value); }
        }

        public int SingleDistributionFormWidth
        {
            get { return GetInt("SingleDistributionFormWidth", 700); }
            set { SetValue("SingleDistributionFormWidth", value); }
        }

        /// <summary>
        /// A free-form string that is never parsed here, empty by default.
        /// </summary>
        public string SplittersDistance
        {
            get { return GetString("SplittersDistance", string.Empty); }
            set { SetValue("SplittersDistance", value); }
        }

        #endregion

        #region float preferences

        public float FontSize
        {
            // Stored in invariant form, such as "8.25", so it reads back the same under any
            // culture.
            get { return GetFloat("FontSize", 8.25f); }
            set { SetValue("FontSize", value); }
        }

        #endregion

        #region double preferences

        public double RadiologistDatawindowHeight
        {
            // Falls back to 0.5 when missing or unparseable.
            get { return GetDouble("RadiologistDatawindowHeight", 0.5); }
            set { SetValue("RadiologistDatawindowHeight", value); }
        }

        #endregion

        #region short preferences

        public short WorkStation_VORLevel
        {
            // A separate setting from the recorder's "Recorder.VORLevel", though both default to
            // 0.
            get { return GetShort("WorkStation_VORLevel", 0); }
            set { SetValue("WorkStation_VORLevel", value); }
        }

        #endregion

        #region decimal preferences

        public string DefaultConference
        {
            // Kept as a string with the default "0", unlike the decimal settings below, so any
            // value is accepted unparsed.
            get { return GetString("DefaultConference", "0"); }
            set { SetValue("DefaultConference", value); }
        }

        public string DefaultFavoriteConference
        {
            get { return GetString("DefaultFavoriteConference", "0"); }
            set { SetValue("DefaultFavoriteConference", value); }
        }

        public decimal DefaultLocation
        {
            get { return GetDecimal("DefaultLocation", 0); }
            set { SetValue("DefaultLocation", value); }
        }

        public decimal DefaultPatientClass
        {
            get { return GetDecimal("DefaultPatientClass", 0); }
            set { SetValue("DefaultPatientClass", value); }
        }

        public string DynamicWLSearchDefaultOrgStruct
        {
            get { return GetString("DynamicWLSearchDefaultOrgStruct", "0"); }
            set { SetValue("DynamicWLSearchDefaultOrgStruct", value); }
        }

        public decimal LocalizationLanguageKey
        {
            get { return GetDecimal("LocalizationLanguageKey", 0); }
            set { SetValue("LocalizationLanguageKey", value); }
        }

        public decimal OverrideThemeUserGroupKey
        {
            // Falls back to -1 rather than 0 when missing or unparseable.
            get { return GetDecimal("OverrideThemeUserGroupKey", -1m); }
            set { SetValue("OverrideThemeUserGroupKey", value); }
        }

        public decimal QACoordinatorDefaultOrganization
        {
            get { return GetDecimal("QACoordinatorDefaultOrganization", 0); }
            set { SetValue("QACoordinatorDefaultOrganization", value); }
        }

        public decimal SpeechMikeFunction1ActionKey
        {
            get { return GetDecimal("SpeechMikeFunction1ActionKey", 0); }
            set { SetValue("SpeechMikeFunction1ActionKey", value); }
        }

        public decimal SpeechMikeFunction2ActionKey
        {
            get { return GetDecimal("SpeechMikeFunction2ActionKey", 0); }
            set { SetValue("SpeechMikeFunction2ActionKey", value); }
        }

        public decimal SpeechMikeFunction3ActionKey
        {
            get { return GetDecimal("SpeechMikeFunction3ActionKey", 0); }
            set { SetValue("SpeechMikeFunction3ActionKey", value); }
        }

        public decimal SpeechMikeFunction4ActionKey
        {
            get { return GetDecimal("SpeechMikeFunction4ActionKey", 0); }
            set { SetValue("SpeechMikeFunction4ActionKey", value); }
        }

        #endregion

        #region string preferences

        public string BarcodeScanColumn
        {
            get { return GetString("BarcodeScanColumn", string.Empty); }
            set { SetValue("BarcodeScanColumn", value); }
        }

        public string ChatUserGroups
        {
            get { return GetString("ChatUserGroups", string.Empty); }
            set { SetValue("ChatUserGroups", value); }
        }

        public string DashboardPreset
        {
            get { return GetString("DashboardPreset", string.Empty); }
            set { SetValue("DashboardPreset", value); }
        }

        public string DoubleClickAction
        {
            get { return GetString("DoubleClickAction", string.Empty); }
            set { SetValue("DoubleClickAction", value); }
        }

        public string FavoriteConferences
        {
            get { return GetString("FavoriteConferences", string.Empty); }
            set { SetValue("FavoriteConferences", value); }
        }

        public string FlagExclusions
        {
            get { return GetString("FlagExclusions", string.Empty); }
            set { SetValue("FlagExclusions", value); }
        }

        public string FolderSelectionMode
        {
            get { return GetString("FolderSelectionMode", string.Empty); }
            set { SetValue("FolderSelectionMode", value); }
        }

        public string Font
        {
            // Used as given when no font is stored.
            get { return GetString("Font", "Microsoft Sans Serif"); }
            set { SetValue("Font", value); }
        }

        public byte FontScript
        {
            // Read as a short and then cast to byte, which in the default unchecked context wraps:
            // a stored "300" gives 44 and "-1" gives 255. Values outside the short range fall back
            // to 1.
            get { return (byte)GetShort("FontScript", 1); }
            set { SetValue("FontScript", value); }
        }

        public string FontStyle
        {
            // Falls back to "Regular" when nothing is stored.
            get { return GetString("FontStyle", "Regular"); }
            set { SetValue("FontStyle", value); }
        }

        public string ServerPrinterName
        {
            get { return GetString("ServerPrinterName", string.Empty); }
            set { SetValue("ServerPrinterName", value); }
        }

        public string SMUser
        {
            get { return GetString("SMUser", string.Empty); }
            set { SetValue("SMUser", value); }
        }

        public string StudyQuickSearchDefaultOption
        {
            get { return GetString("StudyQuickSearchDefaultOption", string.Empty); }
            set { SetValue("StudyQuickSearchDefaultOption", value); }
        }

        #endregion
    }
}
