using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.WinForms;

namespace Qualerex.CompositeUI.Common
{
    /// <summary>
    /// A composite application for one screening group type: its modules come from the catalog
    /// file (a list of module assemblies, &lt;ModuleInfo AssemblyFile="..."/&gt;, beside the
    /// program); every public class of a module that is a Controller joins the root work item.
    /// </summary>
    public abstract class CustomWindowsFormsApplication<TWorkItem, TShell> : WindowsFormsApplication<TWorkItem, TShell>
        where TWorkItem : WorkItem, new()
        where TShell : Form
    {
        protected readonly decimal _screeningGroupTypeKey;

        protected CustomWindowsFormsApplication(string aCatalogFilePath, decimal aScreeningGroupTypeKey)
        {
            CatalogFilePath = aCatalogFilePath;
            _screeningGroupTypeKey = aScreeningGroupTypeKey;
        }

        public string CatalogFilePath { get; private set; }

        protected override void AfterShellCreated()
        {
            string wCatalog = Path.IsPathRooted(CatalogFilePath) ? CatalogFilePath : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CatalogFilePath);
            if (!File.Exists(wCatalog))
            {
                return;
            }
            XmlDocument wDocument = new XmlDocument();
            wDocument.Load(wCatalog);
            foreach (XmlElement wModule in wDocument.GetElementsByTagName("ModuleInfo"))
            {
                string wFile = wModule.GetAttribute("AssemblyFile");
                if (string.IsNullOrEmpty(wFile))
                {
                    continue;
                }
                Assembly wAssembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(wCatalog), wFile));
                foreach (Type wType in wAssembly.GetExportedTypes())
                {
                    if (!wType.IsAbstract && typeof(Controller).IsAssignableFrom(wType))
                    {
                        RootWorkItem.Items.Add(Activator.CreateInstance(wType));
                    }
                }
            }
        }
    }
}
