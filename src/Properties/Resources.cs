/*
 * Supplies the program's images and a chat sound as static properties that are built in code
 * rather than read from stored data. Each image property calls Blank with a side length and
 * returns a new, fully transparent square bitmap on every read. chat_ding builds a new header-only
 * WAV stream on every read, so each caller gets, and must dispose, its own object. ResourceManager
 * lazily creates one nested manager whose GetObject finds these same properties by name through
 * reflection, so code that asks for a resource by string gets what the matching property returns.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace Velneto.LandeTor.UI.Properties
{
    /// <summary>
    /// The program's images and sounds. The original artwork is not part of the sources: every
    /// image is a blank (transparent) placeholder of the icon's size and the chat sound is a silent
    /// WAV, so the screens that show them work unchanged.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Holds the one manager; null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager mResourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The first read creates the manager; later reads return that same instance.
                if (mResourceManager == null)
                {
                    mResourceManager = new PlaceholderResourceManager();
                }
                return mResourceManager;
            }
        }

        /// <summary>
        /// GetObject ignores any culture, so setting this does not change which resource is
        /// returned.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returns an aSize by aSize bitmap whose 32-bit ARGB pixels Clear sets to zero alpha, so
        /// it draws as nothing over any background. The Graphics is disposed here but the bitmap is
        /// not: ownership passes to the caller.
        /// </summary>
        private static Bitmap Blank(int aSize)
        {
            Bitmap bitmap = new Bitmap(aSize, aSize);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
            }
            return bitmap;
        }

        /// <summary>
        /// A silent WAV (PCM, 8 kHz, 8 bit, mono, no samples).
        /// </summary>
        internal static Stream chat_ding
        {
            get
            {
                // 44 bytes is exactly the header: a 12-byte RIFF/WAVE part, a 24-byte fmt chunk
                // and the 8-byte data chunk header (12 + 24 + 8 = 44), with no sample bytes after
                // it.
                byte[] wav = new byte[44];
                // Each helper copies one field's bytes into wav at the given offset: text as ASCII
                // characters, int32 as four bytes, int16 as two.
                Action<int, string> text = (offset, s) => System.Text.Encoding.ASCII.GetBytes(s).CopyTo(wav, offset);
                Action<int, int> int32 = (offset, v) => BitConverter.GetBytes(v).CopyTo(wav, offset);
                Action<int, short> int16 = (offset, v) => BitConverter.GetBytes(v).CopyTo(wav, offset);
                // The RIFF size counts everything after its own 8 bytes: 44 - 8 = 36.
                text(0, "RIFF"); int32(4, 36); text(8, "WAVE");
                // The fmt fields in order: chunk size 16, format 1 (PCM), 1 channel, 8000 samples
                // per second, byte rate 8000 = 8000 samples × 1 channel × 1 byte, block align 1
                // byte, 8 bits per sample.
                text(12, "fmt "); int32(16, 16); int16(20, 1); int16(22, 1); int32(24, 8000); int32(28, 8000); int16(32, 1); int16(34, 8);
                // A data size of 0 means the sound has no samples, so there is nothing to play.
                text(36, "data"); int32(40, 0);
                // A new stream over the array on each read, positioned at 0; the caller disposes
                // it.
                return new MemoryStream(wav);
            }
        }


        /// <summary>
        /// Each image is a new bitmap per read, so the properties never share an instance and
        /// drawing on or disposing one leaves the others untouched. Names ending in _f or _final,
        /// and those ending in _32 or Large, give 32-pixel images.
        /// </summary>
        internal static Bitmap About_final { get { return Blank(32); } }
        /// <summary>
        /// Most images, including every name ending in _16 or 16x16 and the Small ribbon image, are
        /// 16 pixels.
        /// </summary>
        internal static Bitmap AddNewChartColored { get { return Blank(16); } }
        internal static Bitmap AddNewChartFaded { get { return Blank(16); } }
        internal static Bitmap ApprovalRules_final { get { return Blank(32); } }
        /// <summary>
        /// Where a name ends in a number, the side length equals it, as here 24 and below 25 and
        /// 48.
        /// </summary>
        internal static Bitmap BAck3_24 { get { return Blank(24); } }
        internal static Bitmap Broadcast3_16 { get { return Blank(16); } }
        internal static Bitmap Broadcast_32 { get { return Blank(32); } }
        internal static Bitmap ChangeCredentials_final { get { return Blank(32); } }
        internal static Bitmap ChangePPS_final { get { return Blank(32); } }
        internal static Bitmap ChangePassword_final { get { return Blank(32); } }
        internal static Bitmap Chat2_16 { get { return Blank(16); } }
        internal static Bitmap ChatPin_16 { get { return Blank(16); } }
        internal static Bitmap ChatUserDisabled_16 { get { return Blank(16); } }
        internal static Bitmap ClickToOpenPatientHistory_final { get { return Blank(32); } }
        internal static Bitmap ClinicalQualityMeasures_final { get { return Blank(32); } }
        internal static Bitmap Cog_16 { get { return Blank(16); } }
        internal static Bitmap Configuration { get { return Blank(16); } }
        internal static Bitmap Confrences_f { get { return Blank(32); } }
        internal static Bitmap ConsoleOutput_f { get { return Blank(32); } }
        internal static Bitmap ContextAwareChatDisabled_16 { get { return Blank(16); } }
        internal static Bitmap ContextAwareChat_16 { get { return Blank(16); } }
        internal static Bitmap CorrespondenceLetters_f { get { return Blank(32); } }
        internal static Bitmap CriticalResults_f { get { return Blank(32); } }
        internal static Bitmap CustomizeStudio_f { get { return Blank(32); } }
        internal static Bitmap DashboardRibbonLarge { get { return Blank(32); } }
        /// <summary>
        /// Smaller twin of DashboardRibbonLarge: 16 against 32 pixels.
        /// </summary>
        internal static Bitmap DashboardRibbonSmall { get { return Blank(16); } }
        internal static Bitmap Decrypt_f { get { return Blank(32); } }
        internal static Bitmap DefaultPrinter_f { get { return Blank(32); } }
        internal static Bitmap Dictation_f { get { return Blank(32); } }
        internal static Bitmap DisplayLayout_f { get { return Blank(32); } }
        internal static Bitmap DistrubutionMonitor_f { get { return Blank(32); } }
        internal static Bitmap DynamicWLSearch_f { get { return Blank(32); } }
        internal static Bitmap EditDocument { get { return Blank(16); } }
        internal static Bitmap EmergencyPrivileges_f { get { return Blank(32); } }
        internal static Bitmap Encrypt_f { get { return Blank(32); } }
        internal static Bitmap Exit { get { return Blank(16); } }
        internal static Bitmap Expansion_Indicator_Collapsed { get { return Blank(16); } }
        internal static Bitmap Expansion_Indicator_Expanded { get { return Blank(16); } }
        internal static Bitmap ExportMissingLanguageTags_f { get { return Blank(32); } }
        internal static Bitmap ExportNew { get { return Blank(16); } }
        internal static Bitmap Filter_clear { get { return Blank(16); } }
        internal static Bitmap Folder { get { return Blank(16); } }
        internal static Bitmap FutureLoan { get { return Blank(16); } }
        internal static Bitmap GroupChatDisabled_16 { get { return Blank(16); } }
        internal static Bitmap Help { get { return Blank(16); } }
        internal static Bitmap IMAway { get { return Blank(16); } }
        internal static Bitmap IMBusy { get { return Blank(16); } }
        internal static Bitmap IMNotaChatUser { get { return Blank(16); } }
        internal static Bitmap IMOnline { get { return Blank(16); } }
        internal static Bitmap IMOnlineRTL { get { return Blank(16); } }
        internal static Bitmap Icon06_2 { get { return Blank(16); } }
        internal static Bitmap ImportNew { get { return Blank(16); } }
        internal static Bitmap InterpretationLetters_f { get { return Blank(32); } }
        internal static Bitmap LabelsAndForms_f { get { return Blank(32); } }
        internal static Bitmap LoadingInProgress { get { return Blank(16); } }
        internal static Bitmap LockWorkstation_f { get { return Blank(32); } }
        internal static Bitmap LogOut { get { return Blank(16); } }
        internal static Bitmap MamoLetters_f { get { return Blank(32); } }
        internal static Bitmap MangementReports_f { get { return Blank(32); } }
        /// <summary>
        /// 25 pixels, the one odd size among the images.
        /// </summary>
        internal static Bitmap NewChat_2_25 { get { return Blank(25); } }
        internal static Bitmap NewClearFilter { get { return Blank(16); } }
        internal static Bitmap NewRevealFilter { get { return Blank(16); } }
        internal static Bitmap OfflineUser_1_16 { get { return Blank(16); } }
        internal static Bitmap PeerReviewConfig_32 { get { return Blank(32); } }
        internal static Bitmap PersoanlLexiconTrainer { get { return Blank(16); } }
        internal static Bitmap PinkOpac { get { return Blank(16); } }
        internal static Bitmap PowderBlueOpac { get { return Blank(16); } }
        internal static Bitmap PreperationLetters_f { get { return Blank(32); } }
        internal static Bitmap PrintDiagnosticReport { get { return Blank(16); } }
        internal static Bitmap ProcedureSearch_f { get { return Blank(32); } }
        internal static Bitmap RISChat { get { return Blank(16); } }
        internal static Bitmap RejectReset { get { return Blank(16); } }
        internal static Bitmap ReportText_f { get { return Blank(32); } }
        internal static Bitmap ReportingHelper_f { get { return Blank(32); } }
        internal static Bitmap ResetReportToExamDone_f { get { return Blank(32); } }
        internal static Bitmap Reset_f { get { return Blank(32); } }
        internal static Bitmap ShortCutManager { get { return Blank(16); } }
        internal static Bitmap ShortCutManager16 { get { return Blank(16); } }
        internal static Bitmap SpeachAudioWizard_f { get { return Blank(32); } }
        internal static Bitmap SpeachInitialTraining_f { get { return Blank(32); } }
        internal static Bitmap SpeechAccuracyTrainer { get { return Blank(16); } }
        internal static Bitmap StartNewChat_16 { get { return Blank(16); } }
        internal static Bitmap StatusChecked { get { return Blank(16); } }
        internal static Bitmap StudySpecificChat { get { return Blank(16); } }
        internal static Bitmap StudySpecificChatSmall { get { return Blank(16); } }
        internal static Bitmap TableSelectColumn { get { return Blank(16); } }
        internal static Bitmap ToggleCIICTool_f { get { return Blank(32); } }
        internal static Bitmap UserPreference_f { get { return Blank(32); } }
        internal static Bitmap WSWorking { get { return Blank(16); } }
        internal static Bitmap agt_print { get { return Blank(16); } }
        internal static Bitmap arrow_down { get { return Blank(16); } }
        internal static Bitmap arrow_up { get { return Blank(16); } }
        internal static Bitmap bring_to_front { get { return Blank(16); } }
        internal static Bitmap calender { get { return Blank(16); } }
        internal static Bitmap circles2 { get { return Blank(16); } }
        internal static Bitmap close_16 { get { return Blank(16); } }
        internal static Bitmap delete_16x16 { get { return Blank(16); } }
        internal static Bitmap down { get { return Blank(16); } }
        internal static Bitmap dropdown { get { return Blank(16); } }
        internal static Bitmap dropdown_disabled { get { return Blank(16); } }
        internal static Bitmap dropdown_over { get { return Blank(16); } }
        internal static Bitmap group_16x16 { get { return Blank(16); } }
        internal static Bitmap history { get { return Blank(16); } }
        /// <summary>
        /// The largest image, 48 pixels.
        /// </summary>
        internal static Bitmap icons8_microsoft_excel_48 { get { return Blank(48); } }
        internal static Bitmap invent_refresh { get { return Blank(16); } }
        internal static Bitmap invent_refresh_16 { get { return Blank(16); } }
        internal static Bitmap left { get { return Blank(16); } }
        internal static Bitmap left_black { get { return Blank(16); } }
        internal static Bitmap loading_line { get { return Blank(16); } }
        internal static Bitmap new_unread_message2 { get { return Blank(16); } }
        internal static Bitmap org_chart { get { return Blank(16); } }
        internal static Bitmap patient_search_small { get { return Blank(16); } }
        internal static Bitmap protocol_link { get { return Blank(16); } }
        internal static Bitmap red_transp { get { return Blank(16); } }
        internal static Bitmap right { get { return Blank(16); } }
        internal static Bitmap right_black { get { return Blank(16); } }
        internal static Bitmap role_icon { get { return Blank(16); } }
        internal static Bitmap role_icon_trans { get { return Blank(16); } }
        internal static Bitmap sound { get { return Blank(16); } }
        internal static Bitmap sound_mute { get { return Blank(16); } }
        internal static Bitmap up { get { return Blank(16); } }
        internal static Bitmap user_16x16 { get { return Blank(16); } }
        internal static Bitmap view_images { get { return Blank(16); } }

        /// <summary>
        /// Serves the resources above by name (GetObject("name")); unknown names give null.
        /// </summary>
        private class PlaceholderResourceManager : ResourceManager
        {
            /// <summary>
            /// Delegates to the culture overload with null; the answer is the same for any culture.
            /// </summary>
            public override object GetObject(string name)
            {
                return GetObject(name, null);
            }

            public override object GetObject(string name, CultureInfo culture)
            {
                // GetProperty throws on a null name, so null and empty names are answered here
                // with null.
                if (string.IsNullOrEmpty(name))
                {
                    return null;
                }
                // NonPublic is needed because the properties are internal, which reflection does
                // not count as public; Static because none is an instance member. The match is
                // case-sensitive, so "Exit" is found and "exit" is not, and Blank is a method, so
                // "Blank" is not found.
                PropertyInfo property = typeof(Resources).GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                // ResourceManager and Culture are properties too but not resources, so they give
                // null like an unknown name. For any other found property the getter runs,
                // returning a new Bitmap, or a Stream for chat_ding.
                return property == null || property.Name == "ResourceManager" || property.Name == "Culture" ? null : property.GetValue(null, null);
            }
        }
    }
}
