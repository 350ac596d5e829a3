using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RIS.Tests.Support
{
    /// <summary>Reaches what the program's screens keep to themselves (their controls and state) by name.</summary>
    public static class Members
    {
        /// <summary>
        /// A member of an object by its name (as the designer names a control): a field of its class or a base class,
        /// else such a property, else a control below it of that name; of a type, its static member.
        /// The first of these that is a T; default when there is none.
        /// </summary>
        public static T Member<T>(object aOwner, string aName)
        {
            System.Type type = aOwner as System.Type ?? aOwner.GetType();
            object target = aOwner is System.Type ? null : aOwner;
            BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly | (target == null ? 0 : BindingFlags.Instance);
            for (System.Type t = type; t != null; t = t.BaseType)
            {
                object value = t.GetField(aName, any)?.GetValue(target);
                if (value is T)
                {
                    return (T)value;
                }
            }
            for (System.Type t = type; t != null; t = t.BaseType)
            {
                object value = t.GetProperty(aName, any)?.GetValue(target);
                if (value is T)
                {
                    return (T)value;
                }
            }
            Control parent = target as Control;
            return parent == null ? default(T) : parent.Controls.Find(aName, true).OfType<T>().FirstOrDefault();
        }

        /// <summary>What a dialog says: a message box's text (Mono draws it itself rather than in a label), else the form's caption.</summary>
        public static string MessageText(Form aDialog)
        {
            return Member<string>(aDialog, "msgbox_text") ?? aDialog.Text;
        }

        /// <summary>The server stand-in's rows of a table whose column holds the value (its database is internal to the program).</summary>
        public static DataRow[] ServerRows(string aTable, string aColumn, object aValue)
        {
            System.Type db = typeof(Velneto.LandeTor.UI.Views.RISShellView).Assembly.GetType("RISServer.ServerDatabase");
            return (DataRow[])db.GetMethod("Find").Invoke(Member<object>(db, "Instance"), new object[] { aTable, aColumn, new[] { aValue } });
        }

        /// <summary>Sets a site setting on the server stand-in (removes it for null), as the site administrator does, and has the program read the settings again.</summary>
        public static void SiteSetting(string aCode, string aValue)
        {
            System.Type type = typeof(Velneto.LandeTor.UI.Views.RISShellView).Assembly.GetType("RISServer.ServerDatabase");
            object db = Member<object>(type, "Instance");
            if (aValue == null)
            {
                type.GetMethod("Delete").Invoke(db, new object[] { "CONFIGURATION", "CODE", new object[] { aCode } });
            }
            else if ((int)type.GetMethod("Update").Invoke(db, new object[] { "CONFIGURATION", "CODE", aCode, "VALUE", aValue }) == 0)
            {
                type.GetMethod("Insert").Invoke(db, new object[] { "CONFIGURATION", new Dictionary<string, object> { { "CODE", aCode }, { "VALUE", aValue } } });
            }
            Velneto.LandeTor.Datastore.RISDataStore.getInstance().updateLookupTable(new DataSet("Configuration"));
            Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().Reload();
        }

        /// <summary>The first of those rows; null when there is none.</summary>
        public static DataRow ServerRow(string aTable, string aColumn, object aValue)
        {
            return ServerRows(aTable, aColumn, aValue).FirstOrDefault();
        }

        /// <summary>The controls below a control, depth first.</summary>
        public static IEnumerable<Control> AllControls(Control aParent)
        {
            return aParent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }

        /// <summary>The nodes of a tree below these, depth first.</summary>
        public static IEnumerable<TreeNode> AllNodes(TreeNodeCollection aNodes)
        {
            return aNodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));
        }
    }
}
