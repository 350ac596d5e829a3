/*
 * Drives an external crop window to grab a still image and hands it to subscribers as JPEG bytes.
 * ImageCaptureToggle configures the crop form, centers it on a given control and starts a watcher
 * on the crop tool's output folder. Capture then focuses that form and sends it Enter. When a .jpg
 * appears in the folder, the watcher handler waits until the file can be read, re-encodes it with
 * the configured DPI, raises the static FireCaptureCompleted event and deletes the file. All state
 * is static behind one lazily created instance, and a second toggle or ExitImageCapture tears it
 * down.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using Fusion8.Cropper.Core;
using System.Drawing.Imaging;
using Fusion8.Cropper;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;

namespace Velneto.LandeTor.UI.PictureCapture
{
    /// <summary>
    /// Handles responsibilities of capturing a crop image from camera
    /// </summary>
    class CLIC
    {
        #region callback
        /// <summary>
        /// Fires upon completion of capture
        /// </summary>
        /// <param name="capture"></param>
        public delegate void CaptureCompleted(Byte[] capture);
        #endregion

        /// <summary>
        /// Static, so each subscriber stays referenced until it removes its handler.
        /// FileSystemWatcher raises Created on a pool thread, so handlers run off the UI thread.
        /// </summary>
        public static event CaptureCompleted FireCaptureCompleted;

        #region vars
        static ImageCapture im = null;
        /// <summary>
        /// The crop form and the watcher are set together when loading and cleared together on
        /// unload or ExitImageCapture; whether the form is null decides which branch the toggle
        /// takes.
        /// </summary>
        static MainCropForm mf = null;
        static private FileSystemWatcher mFileWatcher = null;

        static CLIC _instance = null;
        #endregion

        private CLIC()
        {
        }

        public static CLIC GetInstance()
        {
            if (_instance == null)
            {
                _instance = new CLIC();
            }
            return _instance;
        }

        /// <summary>
        /// Performs the actual capture through CLIC application
        /// </summary>
        public void Capture()
        {
            // Precondition: ImageCaptureToggle has already loaded the crop form. SendWait sends
            // Enter to whichever window has focus, hence the Focus call just before it; the saved
            // image comes back only through the file watcher.
            mf.Focus();
            SendKeys.SendWait("{ENTER}");
        }

        /// <summary>
        /// Loads CLIC when it is not loaded, otherwise unloads it
        /// </summary>
        public void ImageCaptureToggle(Control cropBoxParent)
        {
            if (mf == null)
            {
                // Leaves JPG as the only registered output format; after Clear the count is zero,
                // so the Add below runs.
                ImageCapture.ImageOutputs.Clear();
                JpgFormat jpgFormat = new JpgFormat();
                if (ImageCapture.ImageOutputs.Count == 0 || ImageCapture.ImageOutputs[jpgFormat.Extension] == null)
                {
                    ImageCapture.ImageOutputs.Add(jpgFormat);
                }

                int patientPictureCropBoxHeight = ((SystemConfiguration)GUIConfiguration.getInstance()).PatientPictureCropBoxHeight;
                int patientPitctureCropBoxWidth = ((SystemConfiguration)GUIConfiguration.getInstance()).PatientPictureCropBoxWidth;
                
                // Location is relative to the parent, so the parent converts it to screen
                // coordinates. The crop box is then centered on the control: a width of 317 and a
                // crop width of 200 give p.X + 117 / 2 = p.X + 58 with integer division.
                Point p = cropBoxParent.Parent.PointToScreen(cropBoxParent.Location);
                int xPos = p.X + (cropBoxParent.Width - patientPitctureCropBoxWidth) / 2;
                int yPos = p.Y + (cropBoxParent.Height - patientPictureCropBoxHeight) / 2;
                // Moves the form origin 60 pixels up and left, which is half of the 120-pixel
                // margin added to the form size below.
                xPos -= 60;
                yPos -= 60;
                // This has to happen first
                string cropperConfigFileName = FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.CUSTOMERDATA) + "\\" + "CropperPatientPicture.config";
                Fusion8.Cropper.Core.Configuration.SetConfigPath(cropperConfigFileName);

                Fusion8.Cropper.Core.Configuration.Current.UserSize = new Size(patientPitctureCropBoxWidth, patientPictureCropBoxHeight);
                Fusion8.Cropper.Core.Configuration.Current.Location = new Point(xPos, yPos);
                string outputPath = (FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.NETWORKWRITABLETEMP)) + @"\Patient Picture Captures";
                Fusion8.Cropper.Core.Configuration.Current.OutputPath = outputPath;
                Fusion8.Cropper.Core.Configuration.Current.AlwaysOnTop = true;
                Fusion8.Cropper.Core.Configuration.Current.TrapPrintScreen = false;
                Fusion8.Cropper.Core.Configuration.Current.IsThumbnailed = false;
                mf = new MainCropForm();
                const int TOP_NEGATIVE_SPACE_HEIGHT = 120;
                const int LEFT_NEGATIVE_SPACE_WIDTH = 120;
                int minFormHeight = patientPictureCropBoxHeight + TOP_NEGATIVE_SPACE_HEIGHT;
                int minFormWidth = patientPitctureCropBoxWidth + LEFT_NEGATIVE_SPACE_WIDTH;
                // Equal minimum and maximum sizes fix the form size: a 200 x 250 crop box gives a
                // 320 x 370 form.
                mf.MinimumSize = new System.Drawing.Size(minFormWidth, minFormHeight);
				mf.MaximumSize = new System.Drawing.Size(minFormWidth, minFormHeight);
                im = new ImageCapture();
                // This is the same JpgFormat object already added to ImageOutputs, so the
                // registered output also gets quality 100.
                jpgFormat.QualitySetting = 100;
                im.ImageFormat = jpgFormat;

                // ENSURE DIR EXSISTS
                if (System.IO.Directory.Exists(outputPath) == false)
                {
                    // FileSystemWatcher's constructor throws for a missing folder, so the folder
                    // must exist first.
                    System.IO.Directory.CreateDirectory(outputPath);
                }
                // WATCH FOR OUTPUT
                mFileWatcher = new FileSystemWatcher(outputPath, "*.jpg");
                mFileWatcher.EnableRaisingEvents = true;
                mFileWatcher.Created += new FileSystemEventHandler(mFileWatcher_Created);                
            }
            else
            {
                // A new delegate instance still removes the earlier subscription, because
                // delegates compare equal by target and method.
                mFileWatcher.Created -= new FileSystemEventHandler(mFileWatcher_Created);
                mFileWatcher.Dispose();
                mFileWatcher = null;
                mf.Close();
                mf = null;
            }
        }

        /// <summary>
        /// Event thrown on completion of image capture
        /// Reads in the file and throws the byte array received
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mFileWatcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Waits until the writer has finished: while the file is still written, the Bitmap
                // constructor throws. Tries up to 40 times, 50 ms apart, then gives up.
                Bitmap bmp1 = null;
                for (int tries = 1; bmp1 == null; tries++)
                {
                    System.Threading.Thread.Sleep(50);
                    try
                    {
                        bmp1 = new Bitmap(e.FullPath);
                    }
                    catch (Exception)
                    {
                        if (tries == 40)
                        {
                            throw;
                        }
                    }
                }
                // SET RESOLUTION
                using (bmp1)
                {
                    // Works on a copy of the pixels. Leaving bmp1's using block releases the file
                    // lock before the finally block deletes the file.
                    using (Bitmap bmp = new Bitmap(bmp1))
                    {
                        int patientPictureDPI = ((SystemConfiguration)GUIConfiguration.getInstance()).PatientPictureDPI;

                        // Changes only the stored DPI, not the pixel size: 600 pixels at 300 DPI
                        // read as 2 inches wide.
                        bmp.SetResolution(patientPictureDPI, patientPictureDPI);

                        System.IO.MemoryStream ms = new System.IO.MemoryStream();
                        bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);                        
                        Byte[] imgByteArray = ms.ToArray();
                        // Raised only when something is subscribed; the finally block still deletes
                        // the file.
                        CaptureCompleted handler = FireCaptureCompleted;
                        if (handler != null)
                        {
                            handler(imgByteArray);
                        }
                    }
                }
            }
            finally
            {
                // Runs whether reading, encoding or the subscriber succeeded or threw, so each
                // capture file gets one attempt and any exception still propagates afterward.
                File.Delete(e.FullPath);                
            }
        }

        #region HELPER METHODS
        /// <summary>
        /// Fits an image inside 131 x 171 while keeping its aspect ratio, by dividing both sides by
        /// the larger overshoot ratio; a side that is already inside the box leaves its ratio at 1.
        /// </summary>
        private Image ScaleImageToMaxSize(string aImageFile)
        {
            int newWidth = 131;
            int newHeight = 171;

            double heightRatio = 1;
            double widthRatio = 1;
            double divRatio;
            FileStream fsIn = null;
            Boolean open = false;
            int i = 0;
            // Makes up to 11 tries, 25 ms apart, and opens with ReadWrite sharing so that a writer
            // still holding the file does not block the read.
            do
            {
                try
                {
                    // since we making processor busy wait some time before trying to open it again
                    Thread.Sleep(25);
                    fsIn = new FileStream(aImageFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    open = true;
                }
                catch
                {
                    i++;
                }
            }
            while (!open && (i <= 10));
            
            Image orgImg = Image.FromStream(fsIn);
            fsIn.Close();
            fsIn.Dispose();
            Bitmap bmp = null;

            int imgWidth = orgImg.Width;
            int imgHeight = orgImg.Height;

            if (imgWidth > newWidth)
            {
                widthRatio = (double)imgWidth / (double)newWidth;
            }
            if (imgHeight > newHeight)
            {
                heightRatio = (double)imgHeight / (double)newHeight;
            }

            // Example: a 262 x 171 image gives ratios 2 and 1, so both sides are halved, and the
            // int casts below turn 131 x 85.5 into 131 x 85.
            divRatio = (widthRatio >= heightRatio) ? widthRatio : heightRatio;

            double newImgWidth = imgWidth / divRatio;
            double newImgHeight = imgHeight / divRatio;

            bmp = new Bitmap((int)newImgWidth, (int)newImgHeight, PixelFormat.Format24bppRgb);

            bmp.SetResolution(orgImg.HorizontalResolution, orgImg.VerticalResolution);

            Graphics phGraphic = Graphics.FromImage(bmp);
            phGraphic.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            phGraphic.DrawImage(orgImg, new Rectangle(0, 0, (int)newImgWidth, (int)newImgHeight), new Rectangle(0, 0, imgWidth, imgHeight), GraphicsUnit.Pixel);
            orgImg.Dispose();
            phGraphic.Dispose();

            return bmp;
        }
        #endregion

        /// <summary>
        /// Checks the watcher and the form separately, so it can run when nothing is loaded. The
        /// capture form's Load calls it before toggling, so the toggle always loads.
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
    }
}
