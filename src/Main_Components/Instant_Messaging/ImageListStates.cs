/*
 * Holds one shared 32-bit ImageList of chat presence icons, built once when the class is first
 * used. The online icon is chosen from the shell view's right-to-left setting at that moment, so
 * later direction changes do not affect it.
 */
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.UI.Views;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public class ImageListStates
    {
        private static ImageListStates m_Instance = new ImageListStates();


        private ImageListStates()
        {
            m_ImageList = new ImageList();
            m_ImageList.ColorDepth = ColorDepth.Depth32Bit;
            // Callers pick icons by index, so the order of these adds fixes each state's position;
            // the away image fills both index 0 and index 2.
            m_ImageList.Images.Add(Resources.IMAway);
            if (RISShellView.getInstance().RightToLeft == RightToLeft.Yes)
            {
                m_ImageList.Images.Add(Resources.IMOnlineRTL);
            }
            else
            {
                m_ImageList.Images.Add(Resources.IMOnline);
            }
            m_ImageList.Images.Add(Resources.IMAway);
            m_ImageList.Images.Add(Resources.IMBusy);
            m_ImageList.Images.Add(Resources.OfflineUser_1_16);
            m_ImageList.Images.Add(Resources.IMNotaChatUser);
        }

        public static ImageListStates Instance
        {
            get { return m_Instance; }
        }

        private ImageList m_ImageList;

        public ImageList ImageList
        {
            get { return m_ImageList; }
        }
    }
}
