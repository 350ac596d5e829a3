using System;
using System.Data;

using System.Drawing;
using System.Windows.Forms;

using Microsoft.Win32;

using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// Pulls the cursor across to the far-left or far-right monitor when it moves further sideways
    /// than a configured threshold between timer ticks, and keeps it off the dead corners between
    /// monitors of different heights.
    /// </summary>
    class MVSMouseMove
    {
        private Timer tmr;
        System.Drawing.Point LastLocation = new System.Drawing.Point();
        int MVSMouseJumpThreshold = 0;

        // RIS-38433 Multi-Monitor Mouse Jumping
        private Screen FarLeftScreen;
        private Screen FarRightScreen;

        public MVSMouseMove()
        {
            //CR 37544 same code cut/pasted to method
            GetScreenInfo();

            tmr = new System.Windows.Forms.Timer();
            DataSet ds = ((SystemConfiguration)GUIConfiguration.getInstance()).configuration;
            // Throws if the CONFIGURATION row is missing or its value is not an integer. A value
            // of zero or less turns the feature off.
            MVSMouseJumpThreshold = Convert.ToInt32(ds.Tables["CONFIGURATION"].Select("CODE='MVSMouseJumpThreshold'")[0]["VALUE"].ToString());
            if (MVSMouseJumpThreshold <= 0)
            {
                // When disabled, no timer is started and no display event is subscribed, so this
                // object does nothing.
                tmr = null; //got to be a small bit of cleanup
                return;
            }
            tmr.Interval = Convert.ToInt32(ds.Tables["CONFIGURATION"].Select("CODE='MVSMouseJumpTimerMS'")[0]["VALUE"].ToString());
            tmr.Tick += new System.EventHandler(tmr_Tick);
            // Screen positions are recomputed whenever the display layout changes.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);

            tmr.Start();
        }

        /// <summary>
        /// RIS-37544 JIRA-list MVSMouseMove uses the working area now
        /// rather than the primary screen's bounds.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            GetScreenInfo();
        }

        /// <summary>
        /// RIS-38433 Multi-Monitor Mouse Jumping
        /// </summary>
        private void GetScreenInfo()
        {
            // The far-left screen is the one at (0,0), which is the primary screen. If none sits
            // at (0,0), FarLeftScreen stays null and the tick handler would throw.
            Screen[] screens = Screen.AllScreens;

            int maxX = 0;
            foreach (Screen screen in screens)
            {
                if (screen.Bounds.X == 0 && screen.Bounds.Y == 0)
                {
                    // the origin screen (far left)
                    FarLeftScreen = screen;
                }

                if (screen.Bounds.X > maxX)
                {
                    maxX = screen.Bounds.X;
                }
            }

            // The far-right screen is the one with the largest left edge X. If several share it,
            // the last one wins.
            foreach (Screen screen in screens)
            {
                if (screen.Bounds.X == maxX)
                {
                    // the far right screen
                    FarRightScreen = screen;
                }
            }
        }

        void tmr_Tick(object sender, EventArgs e)
        {
            // The first tick only records a position. A cursor genuinely at (0,0) is also treated
            // as unset.
            if (LastLocation == new System.Drawing.Point())
            {
                LastLocation = Cursor.Position;
            }
            else
            {
                System.Drawing.Point thisLocation = Cursor.Position;
                int DistAway = 0;
                if (thisLocation.X > LastLocation.X)
                {
                    DistAway = thisLocation.X - LastLocation.X;
                    if (DistAway > MVSMouseJumpThreshold)
                    {
                        JumptheMouse("Right");
                    }
                }
                else if (thisLocation.X < LastLocation.X)
                {
                    DistAway = LastLocation.X - thisLocation.X;
                    if (DistAway > MVSMouseJumpThreshold)
                    {
                        JumptheMouse("Left");
                    }
                }

                // RIS-38433 Multi-Monitor Mouse Jumping
                // Cloning is supported but an extended desktop currently is not,
                // therefore we are limiting our change logic to support a right monitor that is
                // either taller or shorter that the far-left monitor
                if (FarLeftScreen.WorkingArea.Height != FarRightScreen.WorkingArea.Height &&
                    FarLeftScreen.WorkingArea.Y != FarRightScreen.WorkingArea.Y)
                {
                    // monitors are different heights, so we need to make sure that the mouse
                    // doesn't get stuck on the x-dimension of the far right monitor
                    if (thisLocation.X == FarRightScreen.WorkingArea.X)
                    {
                        // we are on the border of the far right monitor, make sure the mouse
                        // isn't stuck on the top/bottom y-position (these are the corners of the
                        // larger monitor (far left)
                        if (thisLocation.Y < FarLeftScreen.WorkingArea.Y)
                        {
                            Cursor.Position = new System.Drawing.Point(thisLocation.X, FarLeftScreen.WorkingArea.Y);
                        }
                        else if (thisLocation.Y > FarLeftScreen.WorkingArea.Height)
                        {
                            Cursor.Position = new System.Drawing.Point(thisLocation.X, FarLeftScreen.WorkingArea.Height);
                        }
                    }
                    else if (thisLocation.X == (FarLeftScreen.WorkingArea.Right - 1))
                    {
                        // we are on the right-most position of the larger monitor
                        if (thisLocation.Y < FarRightScreen.WorkingArea.Y)
                        {
                            Cursor.Position = new System.Drawing.Point(thisLocation.X, FarRightScreen.WorkingArea.Y);
                        }
                        else if (thisLocation.Y > FarRightScreen.WorkingArea.Height)
                        {
                            Cursor.Position =
                                new System.Drawing.Point(
                                    thisLocation.X,
                                    FarRightScreen.WorkingArea.Height + FarRightScreen.WorkingArea.Y - 3);
                        }
                    }
                }

                LastLocation = Cursor.Position;
                
                // Stop and start the timer so we don't jump back at the generated mouse event
                tmr.Stop();
                // Sleep blocks the UI thread for 200 ms. The timer is stopped so the forced cursor
                // move is not read as another jump.
                System.Threading.Thread.Sleep(200);
                tmr.Start();
            }
        }

        private void JumptheMouse(string aDirection)
        {
            try
            {
                // RIS-38433 Multi-Monitor Mouse Jumping
                Console.WriteLine("MVSMouseMove - {0}", aDirection);
                Screen currentScreen = Screen.FromPoint(Cursor.Position);
                System.Drawing.Point cursorLocation = new System.Drawing.Point();

                if (aDirection == "Left")
                {
                    // Screens are compared by only the first 14 characters of the device name. A
                    // shorter name makes Substring throw, and the catch below swallows that.
                    if (currentScreen.DeviceName.Substring(0, 14) != FarLeftScreen.DeviceName.Substring(0, 14))
                    {
                        Rectangle bounds = FarLeftScreen.WorkingArea;
                        cursorLocation =
                            new System.Drawing.Point(bounds.Width / 2, (bounds.Height / 2));
                    }
                }
                else if (aDirection == "Right")
                {
                    if (currentScreen.DeviceName.Substring(0, 14) != FarRightScreen.DeviceName.Substring(0, 14))
                    {
                        Rectangle bounds = FarRightScreen.WorkingArea;
                        cursorLocation =
                            new System.Drawing.Point((bounds.Width / 2) + bounds.X, (bounds.Height / 2) + bounds.Y);
                    }
                }

                // (0,0) means no move is needed, so the cursor is never sent to the origin.
                if (cursorLocation != new System.Drawing.Point())
                {
                    Cursor.Position = cursorLocation;
                }
            }
            catch { }
        }
    }
}
