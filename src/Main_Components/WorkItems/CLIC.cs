using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using Microsoft.Practices.CompositeUI;


using log4net;

using Velneto.LandeTor.ReportingController;
using r2Common.Fields;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.IO;
using Fusion8.Cropper;
using Fusion8.Cropper.Core;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib.util;
using System.Threading;
using Velneto.LandeTor.Lib;

using System.Drawing;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
#region Workitems

    /// <summary>
    /// Keeps one shared instance so the capture window, the output folder and the file watcher are
    /// tracked in a single place; the capture state itself sits in static fields.
    /// </summary>
    class CLIC
    {
        #region declarations

        ContextAwareDiagnose mContextAwareForm = null;
        private List<decimal> FailedAction = null;
        private static CLIC _instance = null;
        #endregion

        #region Constructors

        private CLIC() { }


        #endregion

        #region "CLIC functions"
        public static CLIC GetInstance()
        {
            if (_instance == null)
            {
                _instance = new CLIC();
            }
            return _instance;
        }

        /// <summary>
        /// Works only when the active MDI child is a ContextAwareDiagnose; any other active form
        /// returns without doing anything.
        /// </summary>
        public void InsertBulkFromFolder()
        {
            if (RISShellView.getInstance().ActiveMdiChild is ContextAwareDiagnose)
            {
                mContextAwareForm = (ContextAwareDiagnose)RISShellView.getInstance().ActiveMdiChild;
            }
            else
            {
                return;
            }

            string path = Fusion8.Cropper.Core.Configuration.Current.OutputPath;
            DirectoryInfo di1 = new DirectoryInfo(path);
            System.IO.FileInfo[] fis = di1.GetFiles();
            List<string> files = new List<string>();
            for (int i = 0; i < fis.Length; i++)
            {
                // Files whose full path contains "Thumbnail" are not loaded into the report, but
                // they are still deleted below with the rest.
                if (!(fis[i].FullName.Contains("Thumbnail")))
                    files.Add(fis[i].FullName);
            }
            // With no captures left in the folder, the report's "Images" field is cleared instead.
            // The report is unprotected so the field can be changed, then protected again.
            if (files.Count == 0)
            {
                ReportingDirector.getInstance().ReportingSystem.UnProtect();
                List<Field> fields = new List<Field>();
                fields = ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetFieldByName("Images");
                // Requires at least one field named "Images" in the document map; only the first
                // one is cleared.
                ReportingDirector.getInstance().ReportingSystem.ClearField(fields[0]);
                ReportingDirector.getInstance().ReportingSystem.Protect();
            }
            else
            {
                ReportingDirector.getInstance().ReportingSystem.LoadReportImages(files.ToArray());
                // Deletes every file from the original listing, including thumbnails, so a later
                // bulk load does not insert the same captures again.
                for (int i = 0; i < fis.Length; i++)
                {

                    fis[i].Delete();
                }

            }
            // A non-null mf means the capture window is open, so this toggle closes it after the
            // bulk insert.
            if (mf != null)
                ImageCaptureToggle();
        }

        public void ImageResetField()
        {
            List<Field> fields = new List<Field>();
            fields = ReportingDirector.getInstance().ReportingSystem.DocumentMap.GetFieldByName("Images");
            Velneto.LandeTor.ReportingController.ReportingDirector.getInstance().ReportingSystem.ClearField(fields[0]);
        }

        static ImageCapture im = null;
        static MainCropForm mf = null;
        static FileSystemWatcher mFileWatcher = null;

        /// <summary>
        /// mf being null means capture is off. The first branch turns capture on and the else
        /// branch turns it off.
        /// </summary>
        public void ImageCaptureToggle()
        {
            if (mf == null)
            {
                if (ImageCapture.ImageOutputs.Count > 0)
                { Fusion8.Cropper.Core.ImageCapture.ImageOutputs.Clear(); }
                    Fusion8.Cropper.JpgFormat foutput = new Fusion8.Cropper.JpgFormat();
                // The list was just cleared, so this always adds a single JPG output. That matches
                // the "*.jpg" filter on the watcher.
                if ((ImageCapture.ImageOutputs.Count == 0) ||
                     (ImageCapture.ImageOutputs[foutput.Extension] == null))
                    Fusion8.Cropper.Core.ImageCapture.ImageOutputs.Add(foutput);

                // The config path is set before MainCropForm is built, and OutputPath is assigned
                // only after that. This means the capture folder below is the one actually used.
                Fusion8.Cropper.Core.Configuration.SetConfigPath(FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.ConfigurationFiles) + "\\cropper.config");
                mf = new MainCropForm();
                im = new ImageCapture();
                foutput.QualitySetting = GUIConfiguration.getInstance().CLICQualitySetting;
                im.ImageFormat = foutput;
                string OutputPathp = FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.Reports) + GUIConfiguration.getInstance().ReportingPath + "\\Image Captures\\";
                if (!System.IO.Directory.Exists(OutputPathp))
                {
                    System.IO.Directory.CreateDirectory(OutputPathp);
                }
                Fusion8.Cropper.Core.Configuration.Current.OutputPath = OutputPathp;
                Fusion8.Cropper.Core.Configuration.Current.AlwaysOnTop = true;
                Fusion8.Cropper.Core.Configuration.Current.TrapPrintScreen = false;

                //Create the FileSystemWatcher object using the specified path
                //Filter any files with the extension .jpg as we don't need the others.
                mFileWatcher = new FileSystemWatcher(OutputPathp, "*.jpg");
                mFileWatcher.EnableRaisingEvents = true;
                //Add the event handler to our object to watch for changes
                //as images are captured and inserted as JPG format files.
                mFileWatcher.Created += new FileSystemEventHandler(mFileWatcher_Created);

            }
            else
            {
                if (mFileWatcher != null)
                {
                    // Removal with a new delegate instance still matches, because delegates
                    // compare equal by target and method.
                    mFileWatcher.Created -= new FileSystemEventHandler(mFileWatcher_Created);
                    mFileWatcher.Dispose();
                    mFileWatcher = null;
                }
                mf.Close();
                mf = null;
            }
        }
        //This function is assigned to E-Report CLIC and is called on "created" event(s)
        private void mFileWatcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (!(e.Name.Contains("Thumbnail")))
                {
                    System.Drawing.Image img = ScaleImageToMaxSize(e.FullPath);
                    if (img == null)
                        return;
                    //save the Scaled Image
                    img.Save(e.FullPath);
                    img.Dispose();
                    //Call Insert Image method to insert image in E-Report
                    ReportingDirector.getInstance().ReportingSystem.InsertImageInReport(e.FullPath);
                }
            }
            finally
            {
                //Inside a Finally block so that the file is always deleted upon success or failure of the previous operations
                File.Delete(e.FullPath);
            }
        }

        #region helper functions

        /// <summary>
        /// Scale Image based on the passed in Maximum Width/Height settings
        /// </summary>
        private System.Drawing.Image ScaleImageToMaxSize(string aImageFile)
        {
            // get intended max width and height from config file
            int wMax = GUIConfiguration.getInstance().CLICMaxWidth;
            int hMax = GUIConfiguration.getInstance().CLICMaxHeight;
            // A ratio stays 1.0 when that side is already within its limit, so images are only
            // ever shrunk, never enlarged.
            double percWidth = 1.0;
            double percHeight = 1.0;
            double perc;

            FileStream fs = null;
            bool isOpened = false;
            int counter = 0;

            do
            {
                try
                {
                    // The capture tool may still be writing the file when Created fires. Each
                    // attempt waits 25 ms and shares read/write access. Up to 11 failed attempts
                    // are allowed, about 275 ms in all.
                    Thread.Sleep(25);
                    fs = new FileStream(aImageFile, FileMode.Open,
                         FileAccess.Read, FileShare.ReadWrite);
                    isOpened = true;
                }
                catch
                {
                    counter++;
                }
            } while (!isOpened && counter <= 10);

            if (fs == null)
                return null;

            System.Drawing.Image image = System.Drawing.Image.FromStream(fs);

            //Set the Bitmap object to null
            Bitmap bm = null;

            //get the image dimensions
            int origWidth = image.Width;
            int origHeight = image.Height;

            //If intended width is less than the original width
            if (origWidth > wMax)
                percWidth = (double)origWidth / (double)wMax;
            //If intended height is less than the original height
            if (origHeight > hMax)
                percHeight = (double)origHeight / (double)hMax;

            //compare which ever aspect requires greater reduction then use that to proportionally reduce the other dimension
            if (percWidth >= percHeight)
                perc = percWidth;
            else
                perc = percHeight;

            //lastly, calculate the new width and height proportionally
            int newWidth = (int)((double)origWidth / perc);
            // The larger ratio drives both sides, which keeps the aspect ratio. For example,
            // 2000x1000 with a maximum of 800x600 gives ratios of 2.5 and about 1.67. The larger,
            // 2.5, is used, so the result is 800x400.
            int newHeight = (int)((double)origHeight / perc);

            //create new bitmap object with calculated dimensions
            bm = new Bitmap(newWidth, newHeight
                , System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            //set the resolution of the new image object
            bm.SetResolution(image.HorizontalResolution, image.VerticalResolution);

            //create the graphics object from the new image object
            Graphics g = Graphics.FromImage(bm);

            // Bicubic resampling keeps text in downscaled screen captures readable.
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            //generate newly sized image
            g.DrawImage(image, new Rectangle(0, 0, newWidth, newHeight), new Rectangle(0, 0, origWidth, origHeight), GraphicsUnit.Pixel);

            //Dispose of the originial image object now it's not needed
            image.Dispose();
            fs.Close();
            fs.Dispose();
            //Dispose of the Graphics object
            g.Dispose();

            //Return to the calling function the new image object
            return bm;
        }

        #endregion

        /// <summary>
        /// Closes capture whether or not it is open. The watcher is unsubscribed and disposed
        /// before the window is closed, and both are reset to null so a later toggle starts capture
        /// fresh.
        /// </summary>
        public void ExitImageCapture()
        {
            if (mFileWatcher != null)
            {
                mFileWatcher.Created -= new FileSystemEventHandler(mFileWatcher_Created);
                mFileWatcher.Dispose();
                mFileWatcher = null;
            }
            if (mf != null)
            {
                mf.Close();
                mf = null;
            }
         
        }

        #endregion
    }

    #endregion
}
