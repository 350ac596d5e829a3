using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;

namespace RIS.Tests.Worklists
{
    /// <summary>My Views: the user saves the worklist's layout under a name of their own.</summary>
    public class MyViewTests
    {
        [Fact]
        public void Add_my_view_saves_the_worklist_layout_under_the_given_name()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            ToolStripMenuItem add = (ToolStripMenuItem)form.WorkListControl.GetType().GetField("myViewsNewContextMenuItemAddMyView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form.WorkListControl);

            using (new Dialogs(f =>
            {
                TextBox name = WorklistTab.All(f).OfType<TextBox>().FirstOrDefault(t => t.Name == "txtMyViewName");
                if (name != null)
                {
                    name.Text = "Hands 3010";
                    WorklistTab.All(f).OfType<Button>().First(b => b.Name == "btnSave").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                add.PerformClick();
                WorklistTab.Pump(500);
            }
            string worklist = form.WorkListControl.getControllerNameBasedOnType();
            string[] keys = UserPreferenceContainer.getInstance().getWorkListViewByLayoutName(UserContext.getInstance().userPersonKey, worklist, "Hands 3010");
            Assert.NotEmpty(keys);
        }
    }
}
