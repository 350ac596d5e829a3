/*
 * Builds the shell's MDI main window: menus, a ribbon, docked side panes for patient history,
 * reporting helper and navigation, a status bar and timers, each wired to handlers. Components are
 * held in BeginInit or SuspendLayout while configured, then released together at the end.
 */
#region Using Directives

using System;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.WinForms;

using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.Base;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinTabbedMdi;
using ExplorerBarWork;
using System.Collections.Generic;
using System.Diagnostics;
using Velneto.LandeTor.UI.Properties;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;
using System.Collections.Concurrent;
using System.Diagnostics.Eventing.Reader;
using System.Resources;
using System.Reflection;

#endregion


namespace Velneto.LandeTor.UI.Views
{
	public partial class RISShellView : RISForm, IComponents
	{

		/// <summary>
		/// Ribbon group tools find their caption and image by key among the shared tools added to
		/// the toolbars manager. The idle timer's SynchronizingObject raises Elapsed on the form's
		/// thread.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RISShellView));
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel2 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel3 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel4 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel5 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("e90b3018-a5cb-469c-b0a1-06c4bc250125"));
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("5032b0ba-ce8c-4136-a8c9-b363c4698147"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("e90b3018-a5cb-469c-b0a1-06c4bc250125"), -1);
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("8e6c67d8-4898-4cbd-aa66-776ba8fae63c"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("e90b3018-a5cb-469c-b0a1-06c4bc250125"), -1);
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane3 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("fd222248-4e88-4ca2-be93-8e8ef77cc45d"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("e90b3018-a5cb-469c-b0a1-06c4bc250125"), -1);
			Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("42329b24-e929-46f4-9cbd-9f8a3998d565"));
			Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane4 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("edb16c1d-0c17-41bd-9267-47ea28da35fb"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("42329b24-e929-46f4-9cbd-9f8a3998d565"), -1);
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Logout");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
			Infragistics.Win.UltraWinToolbars.LabelTool labelTool2 = new Infragistics.Win.UltraWinToolbars.LabelTool("patientHistoryHeaderLabel");
			Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab2 = new Infragistics.Win.UltraWinToolbars.RibbonTab("tabPrint");
			Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup2 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool130 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Management Reports");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool136 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Labels and Forms");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool139 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Clinical Quality Measures");
			Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup18 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup2");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool133 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Correspondence Letters");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool141 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Preparation Letters");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool144 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Interpretation Lay Letters");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mammoLetters");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("newMammoLetters");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool147 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Distribution Monitor");
			Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab3 = new Infragistics.Win.UltraWinToolbars.RibbonTab("tabTools");
			Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup22 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("grpRISChat");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool103 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Chat");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool104 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ChatByContext");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool105 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Broadcast");
			Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup21 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool110 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Dynamic WL Search");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool112 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Coordinator Management");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool128 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Peer Review Configuration Editor");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool131 = new Infragistics.Win.UltraWinToolbars.ButtonTool("User Preferences");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool138 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Dashboard");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool142 = new Infragistics.Win.UltraWinToolbars.ButtonTool("View RIS Shortcuts");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool145 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Change Password");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool146 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lock Workstation");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool148 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Default Printers");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool5 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Emergency Privileges");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool150 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Approval Rules User Association");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool153 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Procedure Search");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool154 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Encrypt");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool155 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Decrypt");
			Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup23 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup2");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool117 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Initial Training");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool121 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Audio Wizard");
			Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup4 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup3");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool122 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Console Output");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool123 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Customization Studio");
			Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab4 = new Infragistics.Win.UltraWinToolbars.RibbonTab("tabHelp");
			Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup16 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool30 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Help Topics");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool31 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export Missing Language Tags");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
			Infragistics.Win.UltraWinToolbars.ControlContainerTool controlContainerTool1 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("ControlContainerTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Management Reports");
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Labels and Forms");
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Clinical Quality Measures");
			Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool33 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Correspondence Letters");
			Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool46 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Preparation Letters");
			Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mammoLetters");
			Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool49 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lay Letters");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool51 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Follow Up Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool113 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lay Letters");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool116 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Follow Up Letter");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("newMammoLetters");
			Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool54 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lay Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool55 = new Infragistics.Win.UltraWinToolbars.ButtonTool("First Reminder Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool56 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Second Reminder Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool57 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Third Reminder Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool58 = new Infragistics.Win.UltraWinToolbars.ButtonTool("First Certified Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool59 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Second Certified Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool60 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Interpretation Lay Letters");
			Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool62 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lay Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool63 = new Infragistics.Win.UltraWinToolbars.ButtonTool("First Reminder Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool64 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Second Reminder Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool67 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Third Reminder Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool68 = new Infragistics.Win.UltraWinToolbars.ButtonTool("First Certified Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool69 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Second Certified Letter");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool71 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Distribution Monitor");
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ControlContainerTool controlContainerTool2 = new Infragistics.Win.UltraWinToolbars.ControlContainerTool("ControlContainerTool1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool("User Preferences");
			Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Change Password");
			Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool28 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Lock Workstation");
			Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool34 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Dynamic WL Search");
			Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool75 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Default Printers");
			Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool6 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Emergency Privileges");
			Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool81 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Activate");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool82 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Deactivate");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool84 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Procedure Search");
			Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool86 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Approval Rules User Association");
			Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool7 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Display Layout");
			Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool94 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Initial Training");
			Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool95 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Audio Wizard");
			Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool96 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Console Output");
			Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool97 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Customization Studio");
			Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool98 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Logout");
			Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool99 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
			Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool100 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool108 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Reset");
			Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool114 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Activate");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool115 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Deactivate");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool118 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Help Topics");
			Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool119 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Export Missing Language Tags");
			Infragistics.Win.Appearance appearance37 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool120 = new Infragistics.Win.UltraWinToolbars.ButtonTool("About");
			Infragistics.Win.Appearance appearance38 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool125 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Encrypt");
			Infragistics.Win.Appearance appearance39 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool126 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Decrypt");
			Infragistics.Win.Appearance appearance40 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.LabelTool labelTool1 = new Infragistics.Win.UltraWinToolbars.LabelTool("patientHistoryHeaderLabel");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Chat");
			Infragistics.Win.Appearance appearance41 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ChatByContext");
			Infragistics.Win.Appearance appearance43 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance44 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Coordinator Management");
			Infragistics.Win.Appearance appearance45 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool27 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Peer Review Configuration Editor");
			Infragistics.Win.Appearance appearance46 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool32 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Broadcast");
			Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool40 = new Infragistics.Win.UltraWinToolbars.ButtonTool("View RIS Shortcuts");
			Infragistics.Win.Appearance appearance49 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance50 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Dashboard");
			Infragistics.Win.Appearance appearance51 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance52 = new Infragistics.Win.Appearance();
			this.patientHistoryContainer1 = new Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistoryContainer();
			this.patientHistoryDataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistoryDataWindowContainer();
			this.reportingHelper = new Velneto.LandeTor.ReportingController.ReportingHelper();
			this.NavigationExplorerBar = new ExplorerBarWork.ExplorerBar();
			this.ultraMdiManager = new Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager(this.components);
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuFileContextHistorySeparator = new System.Windows.Forms.ToolStripSeparator();
			this.logoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.fastUserSwitchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuFileExitItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.managementReportsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.labelsAndFormsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cqmToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.correspondenceLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.prepLetterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mammoLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.followupLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newMammoLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newLayLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.firstReminderLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.secondReminderLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.thirdReminderLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.firstCertifiedLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.secondCertifiedLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.interpretationLayLettersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.distributionMonitorMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpTopicsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportMissingLanguageTagsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.MenuHelpAboutItem = new System.Windows.Forms.ToolStripMenuItem();
			this.approvalRulesUseAssociationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.procedureSearchMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.qaCoordinatorManagemetnMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.customizationStudioStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.initialTrainingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.audioWizardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.speechToolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resetSpeechSessionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.syncAdaptationDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.syncAdaptationDataToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.unitTestLastMenuItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.devUnitTestOpenMenuItems = new System.Windows.Forms.ToolStripMenuItem();
			this.unitTestSmokeMenuItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.userPreferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.defaultPrintersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.testDocumentFrameworkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.navBarDebugModeDevToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changePasswordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.viewRISShortcutsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.DashboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.lockWorkstationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.displayLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.consoleOutputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.encryptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.decryptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.dynamicWLSearchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.instantMessagingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.instantMessagingForContextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.broadcastToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.emergencyPriviligesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.activateEmergencysToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deactivateEmergencysToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.labelRole = new System.Windows.Forms.ToolStripLabel();
			this.ToolbarRoleDisplay = new System.Windows.Forms.ToolStripLabel();
			this.ToolbarRoleDropDown = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.labelSection = new System.Windows.Forms.ToolStripLabel();
			this.ToolbarSectionDisplay = new System.Windows.Forms.ToolStripLabel();
			this.toolStripChangeSection = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.ToolbarChatBtn = new System.Windows.Forms.ToolStripButton();
			this.ToolbarBroadcastMessagesBtn = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.ToolBarSearchBox = new System.Windows.Forms.ToolStripTextBox();
			this.ToolbarSearchButton = new System.Windows.Forms.ToolStripButton();
			this.ToolBarRoleAll = new System.Windows.Forms.ToolStripMenuItem();
			this.ultraExplorerBarContainerControl2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarContainerControl();
			this.appStylistRuntime1 = new Infragistics.Win.AppStyling.Runtime.AppStylistRuntime(this.components);
			this.ultraStatusBar2 = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
			this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
			this._RISShellViewUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._RISShellViewUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._RISShellViewUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._RISShellViewUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
			this._RISShellViewAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
			this.dockableWindow5 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow3 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.timerRefreshWorklist = new System.Windows.Forms.Timer(this.components);
			this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow7 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow6 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.toolMenuItemExtender1 = new Velneto.LandeTor.UI.Main_Components.RISShell.ToolMenuItemExtender();
			this.inboxControlStyler1 = new Infragistics.Win.AppStyling.Runtime.InboxControlStyler(this.components);
			this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.contextMenuSettings = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.undoLayoutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.resetLayoutToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.timerLogoutWarn = new System.Windows.Forms.Timer(this.components);
			this.timerNotificationRestart = new System.Windows.Forms.Timer(this.components);
			this.timerCheckIdle2 = new System.Timers.Timer();
			this.timerRefreshWorklistIndicators = new System.Windows.Forms.Timer(this.components);
			this.timerRefreshDrFirstIndicator = new System.Windows.Forms.Timer(this.components);
			this.timerBlinkPanel = new System.Windows.Forms.Timer(this.components);
			this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._RISForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._RISForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._RISForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._RISForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			((System.ComponentModel.ISupportInitialize)(this.ultraMdiManager)).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraStatusBar2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
			this.windowDockingArea1.SuspendLayout();
			this.dockableWindow2.SuspendLayout();
			this.dockableWindow7.SuspendLayout();
			this.dockableWindow6.SuspendLayout();
			this.dockableWindow1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.inboxControlStyler1)).BeginInit();
			this.windowDockingArea2.SuspendLayout();
			this.contextMenuSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.timerCheckIdle2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// patientHistoryContainer1
			// 
			this.patientHistoryContainer1.Location = new System.Drawing.Point(0, 18);
			this.patientHistoryContainer1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.patientHistoryContainer1.Name = "patientHistoryContainer1";
			this.patientHistoryContainer1.Pinned = false;
			this.patientHistoryContainer1.Size = new System.Drawing.Size(218, 136);
			this.patientHistoryContainer1.TabIndex = 100;
			// 
			// patientHistoryDataWindowContainer1
			// 
			this.patientHistoryDataWindowContainer1.Deactivated = false;
			this.patientHistoryDataWindowContainer1.Location = new System.Drawing.Point(0, 18);
			this.patientHistoryDataWindowContainer1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.patientHistoryDataWindowContainer1.Name = "patientHistoryDataWindowContainer1";
			this.patientHistoryDataWindowContainer1.Size = new System.Drawing.Size(218, 135);
			this.patientHistoryDataWindowContainer1.TabIndex = 100;
			// 
			// reportingHelper
			// 
			this.reportingHelper.AccessibleName = "UI.PPS.ReportingHelper.OpenForm";
			this.reportingHelper.IsEnabled = true;
			this.reportingHelper.Location = new System.Drawing.Point(0, 18);
			this.reportingHelper.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.reportingHelper.MinimumSize = new System.Drawing.Size(260, 0);
			this.reportingHelper.Name = "reportingHelper";
			this.reportingHelper.Pinned = false;
			this.reportingHelper.Size = new System.Drawing.Size(260, 135);
			this.reportingHelper.StudyCodeKeys = ((System.Collections.Generic.List<decimal>)(resources.GetObject("reportingHelper.StudyCodeKeys")));
			this.reportingHelper.TabIndex = 72;
			// 
			// NavigationExplorerBar
			// 
			this.NavigationExplorerBar.AllowContextMenu = false;
			this.NavigationExplorerBar.AllowInDynamicSearch = false;
			this.NavigationExplorerBar.BackColor = System.Drawing.Color.White;
			this.NavigationExplorerBar.CalledFromShellView = true;
			this.NavigationExplorerBar.DefaultGroupStyle = Infragistics.Win.UltraWinExplorerBar.GroupStyle.Default;
			this.NavigationExplorerBar.IsDragDropSource = false;
			this.NavigationExplorerBar.IsInEditorMode = false;
			this.NavigationExplorerBar.Location = new System.Drawing.Point(0, 18);
			this.NavigationExplorerBar.Margin = new System.Windows.Forms.Padding(3, 7, 3, 7);
			this.NavigationExplorerBar.Name = "NavigationExplorerBar";
			this.NavigationExplorerBar.NavBarName = "";
			this.NavigationExplorerBar.Size = new System.Drawing.Size(185, 520);
			this.NavigationExplorerBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.Default;
			this.NavigationExplorerBar.TabIndex = 88;
			// 
			// ultraMdiManager
			// 
			this.ultraMdiManager.AllowHorizontalTabGroups = false;
			this.ultraMdiManager.AllowNestedTabGroups = Infragistics.Win.DefaultableBoolean.False;
			this.ultraMdiManager.AllowVerticalTabGroups = false;
			this.ultraMdiManager.BorderStyle = Infragistics.Win.UltraWinTabbedMdi.MdiClientBorderStyle.Raised;
			this.ultraMdiManager.MaxTabGroups = 2;
			this.ultraMdiManager.MdiParent = this;
			this.ultraMdiManager.SettingsKey = "RISShellView.ultraMdiManager";
			appearance1.Image = global::Velneto.LandeTor.UI.Properties.Resources.ApprovalRules_final;
			this.ultraMdiManager.TabGroupSettings.CloseButtonAppearance = appearance1;
			this.ultraMdiManager.TabGroupSettings.ShowTabListButton = Infragistics.Win.DefaultableBoolean.True;
			appearance2.Image = global::Velneto.LandeTor.UI.Properties.Resources.Configuration;
			this.ultraMdiManager.TabGroupSettings.TabListButtonAppearance = appearance2;
			appearance3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
			appearance3.FontData.BoldAsString = "False";
			this.ultraMdiManager.TabSettings.SelectedTabAppearance = appearance3;
			this.ultraMdiManager.InitializeContextMenu += new Infragistics.Win.UltraWinTabbedMdi.MdiTabContextMenuEventHandler(this.ultraMdiManager_InitializeContextMenu);
			this.ultraMdiManager.TabSelecting += new Infragistics.Win.UltraWinTabbedMdi.CancelableMdiTabEventHandler(this.ultraMdiManager_TabSelecting);
			this.ultraMdiManager.TabActivated += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabActivated);
			// 
			// menuStrip1
			// 
			this.menuStrip1.GripMargin = new System.Windows.Forms.Padding(0);
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.printToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 153);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Padding = new System.Windows.Forms.Padding(6, 2, 0, 4);
			this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.menuStrip1.Size = new System.Drawing.Size(1022, 25);
			this.menuStrip1.Stretch = false;
			this.inboxControlStyler1.SetStyleSettings(this.menuStrip1, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.menuStrip1.TabIndex = 51;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.File.RootMenu";
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFileContextHistorySeparator,
            this.logoutToolStripMenuItem,
            this.fastUserSwitchToolStripMenuItem,
            this.MenuFileExitItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 19);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// MenuFileContextHistorySeparator
			// 
			this.MenuFileContextHistorySeparator.Name = "MenuFileContextHistorySeparator";
			this.MenuFileContextHistorySeparator.Size = new System.Drawing.Size(132, 6);
			// 
			// logoutToolStripMenuItem
			// 
			this.logoutToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.File.Logout";
			this.logoutToolStripMenuItem.Name = "logoutToolStripMenuItem";
			this.logoutToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.logoutToolStripMenuItem.Text = "Logout";
			this.logoutToolStripMenuItem.Click += new System.EventHandler(this.logoutToolStripMenuItem_Click);
			// 
			// fastUserSwitchToolStripMenuItem
			// 
			this.fastUserSwitchToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.File.SwitchUser";
			this.fastUserSwitchToolStripMenuItem.Name = "fastUserSwitchToolStripMenuItem";
			this.fastUserSwitchToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.fastUserSwitchToolStripMenuItem.Text = "Switch User";
			this.fastUserSwitchToolStripMenuItem.Visible = false;
			this.fastUserSwitchToolStripMenuItem.Click += new System.EventHandler(this.fastUserSwitchToolStripMenuItem_Click);
			// 
			// MenuFileExitItem
			// 
			this.MenuFileExitItem.AccessibleName = "UI.Navigation.MenuItems.File.Exit";
			this.MenuFileExitItem.Name = "MenuFileExitItem";
			this.MenuFileExitItem.Size = new System.Drawing.Size(135, 22);
			this.MenuFileExitItem.Text = "Exit";
			this.MenuFileExitItem.Click += new System.EventHandler(this.MenuFileExitItem_Click);
			// 
			// printToolStripMenuItem
			// 
			this.printToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.RootMenu";
			this.printToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.managementReportsToolStripMenuItem,
            this.labelsAndFormsToolStripMenuItem,
            this.cqmToolStripMenuItem,
            this.correspondenceLettersToolStripMenuItem,
            this.prepLetterToolStripMenuItem,
            this.mammoLettersToolStripMenuItem,
            this.newMammoLettersToolStripMenuItem,
            this.interpretationLayLettersToolStripMenuItem,
            this.distributionMonitorMenuItem});
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			this.printToolStripMenuItem.Size = new System.Drawing.Size(44, 19);
			this.printToolStripMenuItem.Text = "Print";
			// 
			// managementReportsToolStripMenuItem
			// 
			this.managementReportsToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.ManagementReports";
			this.managementReportsToolStripMenuItem.Name = "managementReportsToolStripMenuItem";
			this.managementReportsToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.managementReportsToolStripMenuItem.Text = "Management Reports";
			this.managementReportsToolStripMenuItem.Click += new System.EventHandler(this.managementReportsToolStripMenuItem_Click);
			// 
			// labelsAndFormsToolStripMenuItem
			// 
			this.labelsAndFormsToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.LabelsAndForms";
			this.labelsAndFormsToolStripMenuItem.Name = "labelsAndFormsToolStripMenuItem";
			this.labelsAndFormsToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.labelsAndFormsToolStripMenuItem.Text = "Labels and Forms";
			this.labelsAndFormsToolStripMenuItem.Click += new System.EventHandler(this.labelsAndFormsToolStripMenuItem_Click);
			// 
			// cqmToolStripMenuItem
			// 
			this.cqmToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.ClinicalQualityMeasure";
			this.cqmToolStripMenuItem.Name = "cqmToolStripMenuItem";
			this.cqmToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.cqmToolStripMenuItem.Text = "Clinical Quality Measures";
			this.cqmToolStripMenuItem.Click += new System.EventHandler(this.cqmToolStripMenuItem_Click);
			// 
			// correspondenceLettersToolStripMenuItem
			// 
			this.correspondenceLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.CorrespondanceLetters";
			this.correspondenceLettersToolStripMenuItem.Name = "correspondenceLettersToolStripMenuItem";
			this.correspondenceLettersToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.correspondenceLettersToolStripMenuItem.Text = "Correspondence Letters";
			this.correspondenceLettersToolStripMenuItem.Click += new System.EventHandler(this.correspondenceLettersToolStripMenuItem_Click);
			// 
			// prepLetterToolStripMenuItem
			// 
			this.prepLetterToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.PrepLetter";
			this.prepLetterToolStripMenuItem.Name = "prepLetterToolStripMenuItem";
			this.prepLetterToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.prepLetterToolStripMenuItem.Text = "Prep Letter";
			this.prepLetterToolStripMenuItem.Click += new System.EventHandler(this.prepLetterToolStripMenuItem_Click);
			// 
			// mammoLettersToolStripMenuItem
			// 
			this.mammoLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.MammoLetters";
			this.mammoLettersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.testToolStripMenuItem,
            this.followupLettersToolStripMenuItem});
			this.mammoLettersToolStripMenuItem.Name = "mammoLettersToolStripMenuItem";
			this.mammoLettersToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.mammoLettersToolStripMenuItem.Text = "Mammo Letters";
			// 
			// testToolStripMenuItem
			// 
			this.testToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.LayLetters";
			this.testToolStripMenuItem.Name = "testToolStripMenuItem";
			this.testToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
			this.testToolStripMenuItem.Text = "Lay Letters";
			this.testToolStripMenuItem.Click += new System.EventHandler(this.LayLetterToolStripMenuItem_Click);
			// 
			// followupLettersToolStripMenuItem
			// 
			this.followupLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.FollowUpLetters";
			this.followupLettersToolStripMenuItem.Name = "followupLettersToolStripMenuItem";
			this.followupLettersToolStripMenuItem.Size = new System.Drawing.Size(160, 22);
			this.followupLettersToolStripMenuItem.Text = "Follow Up Letter";
			this.followupLettersToolStripMenuItem.Click += new System.EventHandler(this.FollowupLetterToolStripMenuItem_Click);
			// 
			// newMammoLettersToolStripMenuItem
			// 
			this.newMammoLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.MammoLetters";
			this.newMammoLettersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newLayLettersToolStripMenuItem,
            this.firstReminderLettersToolStripMenuItem,
            this.secondReminderLettersToolStripMenuItem,
            this.thirdReminderLettersToolStripMenuItem,
            this.firstCertifiedLettersToolStripMenuItem,
            this.secondCertifiedLettersToolStripMenuItem});
			this.newMammoLettersToolStripMenuItem.Name = "newMammoLettersToolStripMenuItem";
			this.newMammoLettersToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.newMammoLettersToolStripMenuItem.Text = "Mammo Letters";
			// 
			// newLayLettersToolStripMenuItem
			// 
			this.newLayLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.LayLetters";
			this.newLayLettersToolStripMenuItem.Name = "newLayLettersToolStripMenuItem";
			this.newLayLettersToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
			this.newLayLettersToolStripMenuItem.Text = "Lay Letter";
			this.newLayLettersToolStripMenuItem.Click += new System.EventHandler(this.NewLayLetterToolStripMenuItem_Click);
			// 
			// firstReminderLettersToolStripMenuItem
			// 
			this.firstReminderLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.FirstReminderLetters";
			this.firstReminderLettersToolStripMenuItem.Name = "firstReminderLettersToolStripMenuItem";
			this.firstReminderLettersToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
			this.firstReminderLettersToolStripMenuItem.Text = "First Reminder Letter";
			this.firstReminderLettersToolStripMenuItem.Click += new System.EventHandler(this.FirstReminderLetterToolStripMenuItem_Click);
			// 
			// secondReminderLettersToolStripMenuItem
			// 
			this.secondReminderLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.SecondReminderLetters";
			this.secondReminderLettersToolStripMenuItem.Name = "secondReminderLettersToolStripMenuItem";
			this.secondReminderLettersToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
			this.secondReminderLettersToolStripMenuItem.Text = "Second Reminder Letter";
			this.secondReminderLettersToolStripMenuItem.Click += new System.EventHandler(this.SecondReminderLetterToolStripMenuItem_Click);
			// 
			// thirdReminderLettersToolStripMenuItem
			// 
			this.thirdReminderLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.ThirdReminderLetters";
			this.thirdReminderLettersToolStripMenuItem.Name = "thirdReminderLettersToolStripMenuItem";
			this.thirdReminderLettersToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
			this.thirdReminderLettersToolStripMenuItem.Text = "Third Reminder Letter";
			this.thirdReminderLettersToolStripMenuItem.Click += new System.EventHandler(this.ThirdReminderLetterToolStripMenuItem_Click);
			// 
			// firstCertifiedLettersToolStripMenuItem
			// 
			this.firstCertifiedLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.FirstCertifiedLetters";
			this.firstCertifiedLettersToolStripMenuItem.Name = "firstCertifiedLettersToolStripMenuItem";
			this.firstCertifiedLettersToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
			this.firstCertifiedLettersToolStripMenuItem.Text = "First Certified Letter";
			this.firstCertifiedLettersToolStripMenuItem.Click += new System.EventHandler(this.FirstCertifiedLetterToolStripMenuItem_Click);
			// 
			// secondCertifiedLettersToolStripMenuItem
			// 
			this.secondCertifiedLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.SecondCertifiedLetters";
			this.secondCertifiedLettersToolStripMenuItem.Name = "secondCertifiedLettersToolStripMenuItem";
			this.secondCertifiedLettersToolStripMenuItem.Size = new System.Drawing.Size(200, 22);
			this.secondCertifiedLettersToolStripMenuItem.Text = "Second Certified Letter";
			this.secondCertifiedLettersToolStripMenuItem.Click += new System.EventHandler(this.SecondCertifiedLetterToolStripMenuItem_Click);
			// 
			// interpretationLayLettersToolStripMenuItem
			// 
			this.interpretationLayLettersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.InterpretationLayLetter";
			this.interpretationLayLettersToolStripMenuItem.Name = "interpretationLayLettersToolStripMenuItem";
			this.interpretationLayLettersToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
			this.interpretationLayLettersToolStripMenuItem.Text = "Interpretation Lay Letter";
			this.interpretationLayLettersToolStripMenuItem.Click += new System.EventHandler(this.InterpretationLayLetterToolStripMenuItem_Click);
			// 
			// distributionMonitorMenuItem
			// 
			this.distributionMonitorMenuItem.AccessibleName = "UI.Navigation.MenuItems.Print.DistributionMonitor";
			this.distributionMonitorMenuItem.Name = "distributionMonitorMenuItem";
			this.distributionMonitorMenuItem.Size = new System.Drawing.Size(207, 22);
			this.distributionMonitorMenuItem.Text = "Distribution Monitor";
			this.distributionMonitorMenuItem.Click += new System.EventHandler(this.distributionMonitorMenuItem_Click);
			// 
			// toolsToolStripMenuItem
			// 
			this.toolsToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.RootMenu";
			this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
			this.toolsToolStripMenuItem.Size = new System.Drawing.Size(47, 19);
			this.toolsToolStripMenuItem.Text = "Tools";
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Help.RootMenu";
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpTopicsToolStripMenuItem,
            this.exportMissingLanguageTagsToolStripMenuItem,
            this.MenuHelpAboutItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 19);
			this.helpToolStripMenuItem.Text = "Help";
			this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
			// 
			// helpTopicsToolStripMenuItem
			// 
			this.helpTopicsToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Help.HelpTopics";
			this.helpTopicsToolStripMenuItem.Name = "helpTopicsToolStripMenuItem";
			this.helpTopicsToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
			this.helpTopicsToolStripMenuItem.Text = "Help Topics";
			this.helpTopicsToolStripMenuItem.Click += new System.EventHandler(this.helpTopicsToolStripMenuItem_Click);
			// 
			// exportMissingLanguageTagsToolStripMenuItem
			// 
			this.exportMissingLanguageTagsToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Help.ExportMissingLanguageTags";
			this.exportMissingLanguageTagsToolStripMenuItem.Name = "exportMissingLanguageTagsToolStripMenuItem";
			this.exportMissingLanguageTagsToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
			this.exportMissingLanguageTagsToolStripMenuItem.Text = "Export missing language tags";
			this.exportMissingLanguageTagsToolStripMenuItem.Click += new System.EventHandler(this.exportMissingLanguageTagsToolStripMenuItem_Click);
			// 
			// MenuHelpAboutItem
			// 
			this.MenuHelpAboutItem.AccessibleName = "UI.Navigation.MenuItems.Help.About";
			this.MenuHelpAboutItem.Name = "MenuHelpAboutItem";
			this.MenuHelpAboutItem.Size = new System.Drawing.Size(228, 22);
			this.MenuHelpAboutItem.Text = "About";
			this.MenuHelpAboutItem.Click += new System.EventHandler(this.MenuHelpAboutItem_Click);
			// 
			// approvalRulesUseAssociationMenuItem
			// 
			this.approvalRulesUseAssociationMenuItem.AccessibleName = "UI.ApprovalRules.Association.Open";
			this.approvalRulesUseAssociationMenuItem.Name = "approvalRulesUseAssociationMenuItem";
			this.approvalRulesUseAssociationMenuItem.Size = new System.Drawing.Size(217, 22);
			this.approvalRulesUseAssociationMenuItem.Text = "Approval Rules User Association";
			// 
			// procedureSearchMenuItem
			// 
			this.procedureSearchMenuItem.AccessibleName = "UI.ProcedureSearch.Association.Open";
			this.procedureSearchMenuItem.Name = "procedureSearchMenuItem";
			this.procedureSearchMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Y | System.Windows.Forms.Keys.Control)));
			this.procedureSearchMenuItem.Size = new System.Drawing.Size(217, 22);
			this.procedureSearchMenuItem.Text = "Procedure Search";
			// 
			// qaCoordinatorManagemetnMenuItem
			// 
			this.qaCoordinatorManagemetnMenuItem.AccessibleName = "UI.QA.Management.OpenForm";
			this.qaCoordinatorManagemetnMenuItem.Name = "qaCoordinatorManagemetnMenuItem";
			this.qaCoordinatorManagemetnMenuItem.Size = new System.Drawing.Size(217, 22);
			this.qaCoordinatorManagemetnMenuItem.Text = "Coordinator Management";
			this.qaCoordinatorManagemetnMenuItem.Click += new System.EventHandler(this.qaCoordinatorManagemetnMenuItem_Click);
			// 
			// customizationStudioStripMenuItem
			// 
			this.customizationStudioStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.CustomizationStudio";
			this.customizationStudioStripMenuItem.Name = "customizationStudioStripMenuItem";
			this.customizationStudioStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.customizationStudioStripMenuItem.Text = "Customization Studio";
			this.customizationStudioStripMenuItem.Click += new System.EventHandler(this.customizationStudioStripMenuItem_Click);
			// 
			// initialTrainingToolStripMenuItem
			// 
			this.initialTrainingToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.InitialTraining";
			this.initialTrainingToolStripMenuItem.Name = "initialTrainingToolStripMenuItem";
			this.initialTrainingToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.initialTrainingToolStripMenuItem.Text = "Initial Training";
			this.initialTrainingToolStripMenuItem.Click += new System.EventHandler(this.initialTrainingToolStripMenuItem_Click);
			// 
			// audioWizardToolStripMenuItem
			// 
			this.audioWizardToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.AudioWizard";
			this.audioWizardToolStripMenuItem.Name = "audioWizardToolStripMenuItem";
			this.audioWizardToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.audioWizardToolStripMenuItem.Text = "Audio Wizard";
			this.audioWizardToolStripMenuItem.Click += new System.EventHandler(this.audioWizardToolStripMenuItem_Click);
			// 
			// speechToolsToolStripMenuItem
			// 
			this.speechToolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetSpeechSessionToolStripMenuItem,
            this.syncAdaptationDataToolStripMenuItem,
            this.syncAdaptationDataToolStripMenuItem1});
			this.speechToolsToolStripMenuItem.Name = "speechToolsToolStripMenuItem";
			this.speechToolsToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.speechToolsToolStripMenuItem.Text = "Speech Tools";
			this.speechToolsToolStripMenuItem.Visible = false;
			// 
			// resetSpeechSessionToolStripMenuItem
			// 
			this.resetSpeechSessionToolStripMenuItem.Name = "resetSpeechSessionToolStripMenuItem";
			this.resetSpeechSessionToolStripMenuItem.Size = new System.Drawing.Size(295, 22);
			this.resetSpeechSessionToolStripMenuItem.Text = "Reset Speech Magic (close all reports first)";
			this.resetSpeechSessionToolStripMenuItem.Click += new System.EventHandler(this.resetSpeechSessionToolStripMenuItem_Click);
			// 
			// syncAdaptationDataToolStripMenuItem
			// 
			this.syncAdaptationDataToolStripMenuItem.Name = "syncAdaptationDataToolStripMenuItem";
			this.syncAdaptationDataToolStripMenuItem.Size = new System.Drawing.Size(295, 22);
			this.syncAdaptationDataToolStripMenuItem.Text = "Sync Adaptation IDs";
			this.syncAdaptationDataToolStripMenuItem.Click += new System.EventHandler(this.syncAdaptationDataToolStripMenuItem_Click);
			// 
			// syncAdaptationDataToolStripMenuItem1
			// 
			this.syncAdaptationDataToolStripMenuItem1.Name = "syncAdaptationDataToolStripMenuItem1";
			this.syncAdaptationDataToolStripMenuItem1.Size = new System.Drawing.Size(295, 22);
			this.syncAdaptationDataToolStripMenuItem1.Text = "Sync Context User Data";
			this.syncAdaptationDataToolStripMenuItem1.Click += new System.EventHandler(this.syncAdaptationDataToolStripMenuItem1_Click);
			// 
			// unitTestLastMenuItemToolStripMenuItem
			// 
			this.unitTestLastMenuItemToolStripMenuItem.Name = "unitTestLastMenuItemToolStripMenuItem";
			this.unitTestLastMenuItemToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
			// 
			// devUnitTestOpenMenuItems
			// 
			this.devUnitTestOpenMenuItems.Name = "devUnitTestOpenMenuItems";
			this.devUnitTestOpenMenuItems.Size = new System.Drawing.Size(32, 19);
			// 
			// unitTestSmokeMenuItemToolStripMenuItem
			// 
			this.unitTestSmokeMenuItemToolStripMenuItem.Name = "unitTestSmokeMenuItemToolStripMenuItem";
			this.unitTestSmokeMenuItemToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
			// 
			// userPreferencesToolStripMenuItem
			// 
			this.userPreferencesToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.UserPreferences";
			this.userPreferencesToolStripMenuItem.Name = "userPreferencesToolStripMenuItem";
			this.userPreferencesToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.userPreferencesToolStripMenuItem.Text = "User Preferences";
			this.userPreferencesToolStripMenuItem.Click += new System.EventHandler(this.userPreferencesToolStripMenuItem_Click);
			// 
			// defaultPrintersToolStripMenuItem
			// 
			this.defaultPrintersToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.DefaultPrinters";
			this.defaultPrintersToolStripMenuItem.Name = "defaultPrintersToolStripMenuItem";
			this.defaultPrintersToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.defaultPrintersToolStripMenuItem.Text = "Default Printers";
			this.defaultPrintersToolStripMenuItem.Click += new System.EventHandler(this.defaultPrintersToolStripMenuItem_Click);
			// 
			// testDocumentFrameworkToolStripMenuItem
			// 
			this.testDocumentFrameworkToolStripMenuItem.AccessibleName = "";
			this.testDocumentFrameworkToolStripMenuItem.Name = "testDocumentFrameworkToolStripMenuItem";
			this.testDocumentFrameworkToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.testDocumentFrameworkToolStripMenuItem.Text = "Test Document Framework";
			this.testDocumentFrameworkToolStripMenuItem.Visible = false;
			this.testDocumentFrameworkToolStripMenuItem.Click += new System.EventHandler(this.testDocumentFrameworkToolStripMenuItem_Click);
			// 
			// navBarDebugModeDevToolStripMenuItem
			// 
			this.navBarDebugModeDevToolStripMenuItem.AccessibleName = "";
			this.navBarDebugModeDevToolStripMenuItem.Name = "navBarDebugModeDevToolStripMenuItem";
			this.navBarDebugModeDevToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.navBarDebugModeDevToolStripMenuItem.Text = "NavBarDebug Mode (Dev)";
			this.navBarDebugModeDevToolStripMenuItem.Visible = false;
			// 
			// changePasswordToolStripMenuItem
			// 
			this.changePasswordToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.ChangePassword";
			this.changePasswordToolStripMenuItem.Name = "changePasswordToolStripMenuItem";
			this.changePasswordToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.changePasswordToolStripMenuItem.Text = "Change Password";
			this.changePasswordToolStripMenuItem.Click += new System.EventHandler(this.changePasswordToolStripMenuItem_Click);
			// 
			// viewRISShortcutsToolStripMenuItem
			// 
			this.viewRISShortcutsToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.ViewShortcuts";
			this.viewRISShortcutsToolStripMenuItem.Name = "viewRISShortcutsToolStripMenuItem";
			this.viewRISShortcutsToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.viewRISShortcutsToolStripMenuItem.Text = "View RIS Shortcuts";
			this.viewRISShortcutsToolStripMenuItem.Click += new System.EventHandler(this.viewRISShortcutsToolStripMenuItem_Click);
			// 
			// DashboardToolStripMenuItem
			// 
			this.DashboardToolStripMenuItem.AccessibleName = "UI.Dashboard.Open";
			this.DashboardToolStripMenuItem.Name = "DashboardToolStripMenuItem";
			this.DashboardToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.DashboardToolStripMenuItem.Text = "Dashboard";
			this.DashboardToolStripMenuItem.Click += new System.EventHandler(this.DashboardToolStripMenuItem_Click);
			// 
			// lockWorkstationToolStripMenuItem
			// 
			this.lockWorkstationToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.LockWorkstation";
			this.lockWorkstationToolStripMenuItem.Name = "lockWorkstationToolStripMenuItem";
			this.lockWorkstationToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.lockWorkstationToolStripMenuItem.Text = "Lock Workstation";
			this.lockWorkstationToolStripMenuItem.Click += new System.EventHandler(this.tsbLockWorkstation_Click);
			// 
			// displayLayoutToolStripMenuItem
			// 
			this.displayLayoutToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.DisplayLayout";
			this.displayLayoutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.resetToolStripMenuItem});
			this.displayLayoutToolStripMenuItem.Name = "displayLayoutToolStripMenuItem";
			this.displayLayoutToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.displayLayoutToolStripMenuItem.Text = "Display Layout";
			// 
			// saveToolStripMenuItem
			// 
			this.saveToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.DisplayLayout";
			this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
			this.saveToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
			this.saveToolStripMenuItem.Text = "Save";
			this.saveToolStripMenuItem.Click += new System.EventHandler(this.UndoToolStripMenuItem_Click);
			// 
			// resetToolStripMenuItem
			// 
			this.resetToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.DisplayLayout";
			this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
			this.resetToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
			this.resetToolStripMenuItem.Text = "Reset";
			this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
			// 
			// consoleOutputToolStripMenuItem
			// 
			this.consoleOutputToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.ConsoleOutput";
			this.consoleOutputToolStripMenuItem.Name = "consoleOutputToolStripMenuItem";
			this.consoleOutputToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.consoleOutputToolStripMenuItem.Text = "Console Output";
			this.consoleOutputToolStripMenuItem.Visible = false;
			this.consoleOutputToolStripMenuItem.Click += new System.EventHandler(this.consoleOutputToolStripMenuItem_Click);
			// 
			// encryptToolStripMenuItem
			// 
			this.encryptToolStripMenuItem.Name = "encryptToolStripMenuItem";
			this.encryptToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.encryptToolStripMenuItem.Text = "Encrypt";
			this.encryptToolStripMenuItem.Visible = false;
			this.encryptToolStripMenuItem.Click += new System.EventHandler(this.encryptToolStripMenuItem_Click);
			// 
			// decryptToolStripMenuItem
			// 
			this.decryptToolStripMenuItem.Name = "decryptToolStripMenuItem";
			this.decryptToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.decryptToolStripMenuItem.Text = "Decrypt";
			this.decryptToolStripMenuItem.Visible = false;
			this.decryptToolStripMenuItem.Click += new System.EventHandler(this.decryptToolStripMenuItem_Click);
			// 
			// dynamicWLSearchToolStripMenuItem
			// 
			this.dynamicWLSearchToolStripMenuItem.AccessibleName = "UI.DynamicWL.Editor.Open";
			this.dynamicWLSearchToolStripMenuItem.Name = "dynamicWLSearchToolStripMenuItem";
			this.dynamicWLSearchToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.dynamicWLSearchToolStripMenuItem.Text = "Dynamic WL Search";
			this.dynamicWLSearchToolStripMenuItem.Click += new System.EventHandler(this.dynamicWLSearchMenuItem_Click);
			// 
			// instantMessagingToolStripMenuItem
			// 
			this.instantMessagingToolStripMenuItem.AccessibleName = "UI.InstantMessaging.Available";
			this.instantMessagingToolStripMenuItem.Name = "instantMessagingToolStripMenuItem";
			this.instantMessagingToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.instantMessagingToolStripMenuItem.Text = "RIS Chat";
			this.instantMessagingToolStripMenuItem.ToolTipText = "RIS Chat";
			this.instantMessagingToolStripMenuItem.Click += new System.EventHandler(this.toolbarChatBtn_ButtonClick);
			// 
			// instantMessagingForContextToolStripMenuItem
			// 
			this.instantMessagingForContextToolStripMenuItem.AccessibleName = "UI.InstantMessaging.Available";
			this.instantMessagingForContextToolStripMenuItem.Name = "instantMessagingForContextToolStripMenuItem";
			this.instantMessagingForContextToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.instantMessagingForContextToolStripMenuItem.Text = "Start Chat On Current Context";
			this.instantMessagingForContextToolStripMenuItem.Click += new System.EventHandler(this.startNewChatForCurrentContext);
			// 
			// broadcastToolStripMenuItem
			// 
			this.broadcastToolStripMenuItem.AccessibleName = "UI.BroadcastMessaging.Available";
			this.broadcastToolStripMenuItem.Name = "broadcastToolStripMenuItem";
			this.broadcastToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.broadcastToolStripMenuItem.Text = "Broadcast";
			this.broadcastToolStripMenuItem.Click += new System.EventHandler(this.toolbarBroadcastMessagesBtn_ButtonClick);
			// 
			// emergencyPriviligesToolStripMenuItem
			// 
			this.emergencyPriviligesToolStripMenuItem.AccessibleName = "UI.Navigation.MenuItems.Tools.EmergencyPrivileges";
			this.emergencyPriviligesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.activateEmergencysToolStripMenuItem,
            this.deactivateEmergencysToolStripMenuItem});
			this.emergencyPriviligesToolStripMenuItem.Name = "emergencyPriviligesToolStripMenuItem";
			this.emergencyPriviligesToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.emergencyPriviligesToolStripMenuItem.Text = "Emergency Privileges";
			// 
			// activateEmergencysToolStripMenuItem
			// 
			this.activateEmergencysToolStripMenuItem.Name = "activateEmergencysToolStripMenuItem";
			this.activateEmergencysToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
			this.activateEmergencysToolStripMenuItem.Text = "Activate";
			this.activateEmergencysToolStripMenuItem.Click += new System.EventHandler(this.ActivateEmergencysToolStripMenuItem_Click);
			// 
			// deactivateEmergencysToolStripMenuItem
			// 
			this.deactivateEmergencysToolStripMenuItem.Name = "deactivateEmergencysToolStripMenuItem";
			this.deactivateEmergencysToolStripMenuItem.Size = new System.Drawing.Size(129, 22);
			this.deactivateEmergencysToolStripMenuItem.Text = "Deactivate";
			this.deactivateEmergencysToolStripMenuItem.Click += new System.EventHandler(this.DeactivateEmergencysToolStripMenuItem_Click);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator4,
            this.labelRole,
            this.ToolbarRoleDisplay,
            this.ToolbarRoleDropDown,
            this.toolStripSeparator3,
            this.labelSection,
            this.ToolbarSectionDisplay,
            this.toolStripChangeSection,
            this.toolStripSeparator1,
            this.ToolbarChatBtn,
            this.ToolbarBroadcastMessagesBtn,
            this.toolStripSeparator2,
            this.ToolBarSearchBox,
            this.ToolbarSearchButton});
			this.toolStrip1.Location = new System.Drawing.Point(497, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 1, 1, 0);
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
			this.toolStrip1.Size = new System.Drawing.Size(511, 25);
			this.inboxControlStyler1.SetStyleSettings(this.toolStrip1, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.toolStrip1.TabIndex = 52;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 24);
			// 
			// labelRole
			// 
			this.labelRole.AccessibleName = "UI.Misc.Roles.OpenForm";
			this.labelRole.Name = "labelRole";
			this.labelRole.Size = new System.Drawing.Size(71, 21);
			this.labelRole.Text = "Group/Role:";
			// 
			// ToolbarRoleDisplay
			// 
			this.ToolbarRoleDisplay.AccessibleName = "";
			this.ToolbarRoleDisplay.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.ToolbarRoleDisplay.Name = "ToolbarRoleDisplay";
			this.ToolbarRoleDisplay.Size = new System.Drawing.Size(42, 21);
			this.ToolbarRoleDisplay.Tag = "Scheduling";
			this.ToolbarRoleDisplay.Text = "(Role)";
			// 
			// ToolbarRoleDropDown
			// 
			this.ToolbarRoleDropDown.AccessibleName = "UI.Misc.Roles.OpenForm";
			this.ToolbarRoleDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolbarRoleDropDown.Image = global::Velneto.LandeTor.UI.Properties.Resources.role_icon;
			this.ToolbarRoleDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolbarRoleDropDown.Name = "ToolbarRoleDropDown";
			this.ToolbarRoleDropDown.Size = new System.Drawing.Size(29, 21);
			this.ToolbarRoleDropDown.Text = "Select Role";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 24);
			// 
			// labelSection
			// 
			this.labelSection.AccessibleName = "UI.Misc.SectionPicker.OpenForm";
			this.labelSection.Name = "labelSection";
			this.labelSection.Size = new System.Drawing.Size(49, 21);
			this.labelSection.Text = "Section:";
			// 
			// ToolbarSectionDisplay
			// 
			this.ToolbarSectionDisplay.AccessibleName = "";
			this.ToolbarSectionDisplay.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.ToolbarSectionDisplay.Name = "ToolbarSectionDisplay";
			this.ToolbarSectionDisplay.Size = new System.Drawing.Size(59, 21);
			this.ToolbarSectionDisplay.Text = "(Section)";
			// 
			// toolStripChangeSection
			// 
			this.toolStripChangeSection.AccessibleName = "UI.Misc.SectionPicker.OpenForm";
			this.toolStripChangeSection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripChangeSection.Image = global::Velneto.LandeTor.UI.Properties.Resources.invent_refresh;
			this.toolStripChangeSection.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripChangeSection.Name = "toolStripChangeSection";
			this.toolStripChangeSection.Size = new System.Drawing.Size(32, 21);
			this.toolStripChangeSection.Text = "Select Section";
			this.toolStripChangeSection.ButtonClick += new System.EventHandler(this.toolStripSplitButton1_ButtonClick);
			this.toolStripChangeSection.DropDownOpening += new System.EventHandler(this.toolStripSplitButton1_DropDownOpening);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 24);
			// 
			// ToolbarChatBtn
			// 
			this.ToolbarChatBtn.AccessibleDescription = "localized";
			this.ToolbarChatBtn.AccessibleName = "UI.InstantMessaging.Available";
			this.ToolbarChatBtn.Image = global::Velneto.LandeTor.UI.Properties.Resources.Chat2_16;
			this.ToolbarChatBtn.Name = "ToolbarChatBtn";
			this.ToolbarChatBtn.Size = new System.Drawing.Size(23, 21);
			this.ToolbarChatBtn.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.ToolbarChatBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
			this.ToolbarChatBtn.ToolTipText = "RIS Chat";
			this.ToolbarChatBtn.Click += new System.EventHandler(this.toolbarChatBtn_ButtonClick);
			// 
			// ToolbarBroadcastMessagesBtn
			// 
			this.ToolbarBroadcastMessagesBtn.AccessibleDescription = "localized";
			this.ToolbarBroadcastMessagesBtn.AccessibleName = "UI.BroadcastMessaging.Available";
			this.ToolbarBroadcastMessagesBtn.Image = global::Velneto.LandeTor.UI.Properties.Resources.Broadcast3_16;
			this.ToolbarBroadcastMessagesBtn.Name = "ToolbarBroadcastMessagesBtn";
			this.ToolbarBroadcastMessagesBtn.Size = new System.Drawing.Size(23, 21);
			this.ToolbarBroadcastMessagesBtn.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.ToolbarBroadcastMessagesBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.Overlay;
			this.ToolbarBroadcastMessagesBtn.ToolTipText = "Broadcast Messaging";
			this.ToolbarBroadcastMessagesBtn.Click += new System.EventHandler(this.toolbarBroadcastMessagesBtn_ButtonClick);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 24);
			// 
			// ToolBarSearchBox
			// 
			this.ToolBarSearchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ToolBarSearchBox.ForeColor = System.Drawing.Color.Black;
			this.ToolBarSearchBox.Name = "ToolBarSearchBox";
			this.ToolBarSearchBox.Size = new System.Drawing.Size(100, 24);
			this.ToolBarSearchBox.Text = "Patient Search";
			this.ToolBarSearchBox.Enter += new System.EventHandler(this.ToolBarSearchBox_Enter);
			this.ToolBarSearchBox.Leave += new System.EventHandler(this.ToolBarSearchBox_Leave);
			this.ToolBarSearchBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ToolBarSearchBox_KeyDown);
			// 
			// ToolbarSearchButton
			// 
			this.ToolbarSearchButton.AccessibleName = "UI.Misc.PatientSearch.OpenForm";
			this.ToolbarSearchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ToolbarSearchButton.Image = global::Velneto.LandeTor.UI.Properties.Resources.patient_search_small;
			this.ToolbarSearchButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ToolbarSearchButton.Name = "ToolbarSearchButton";
			this.ToolbarSearchButton.Size = new System.Drawing.Size(23, 21);
			this.ToolbarSearchButton.Text = "Patient Search";
			this.ToolbarSearchButton.Click += new System.EventHandler(this.ToolbarSearchButton_Click);
			// 
			// ToolBarRoleAll
			// 
			this.ToolBarRoleAll.Name = "ToolBarRoleAll";
			this.ToolBarRoleAll.Size = new System.Drawing.Size(32, 19);
			// 
			// ultraExplorerBarContainerControl2
			// 
			this.ultraExplorerBarContainerControl2.Location = new System.Drawing.Point(1, 1);
			this.ultraExplorerBarContainerControl2.Name = "ultraExplorerBarContainerControl2";
			this.ultraExplorerBarContainerControl2.Size = new System.Drawing.Size(127, 95);
			this.ultraExplorerBarContainerControl2.TabIndex = 0;
			// 
			// ultraStatusBar2
			// 
			this.ultraStatusBar2.Location = new System.Drawing.Point(0, 716);
			this.ultraStatusBar2.Name = "ultraStatusBar2";
			ultraStatusPanel1.Text = "Status";
			ultraStatusPanel1.Width = 350;
			ultraStatusPanel2.Width = 370;
			ultraStatusPanel3.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
			ultraStatusPanel3.Width = 400;
			appearance4.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Centered;
			ultraStatusPanel4.Appearance = appearance4;
			ultraStatusPanel4.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
			ultraStatusPanel5.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Time;
			ultraStatusPanel5.Width = 110;
			this.ultraStatusBar2.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            ultraStatusPanel1,
            ultraStatusPanel2,
            ultraStatusPanel3,
            ultraStatusPanel4,
            ultraStatusPanel5});
			this.ultraStatusBar2.ScaleImages = Infragistics.Win.ScaleImage.Never;
			this.ultraStatusBar2.Size = new System.Drawing.Size(1022, 26);
			this.ultraStatusBar2.SizeGripVisible = Infragistics.Win.DefaultableBoolean.False;
			this.ultraStatusBar2.TabIndex = 61;
			this.ultraStatusBar2.Text = "ultraStatusBar2";
			// 
			// ultraDockManager1
			// 
			this.ultraDockManager1.AnimationSpeed = Infragistics.Win.UltraWinDock.AnimationSpeed.Medium;
			this.ultraDockManager1.BorderStyleSplitterBars = Infragistics.Win.UIElementBorderStyle.Solid;
			this.ultraDockManager1.CompressUnpinnedTabs = false;
			this.ultraDockManager1.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDockManager1.DefaultPaneSettings.CanDisplayAsMdiChild = Infragistics.Win.DefaultableBoolean.False;
			dockAreaPane1.DockedBefore = new System.Guid("42329b24-e929-46f4-9cbd-9f8a3998d565");
			dockableControlPane1.Closed = true;
			dockableControlPane1.Control = this.patientHistoryContainer1;
			dockableControlPane1.Key = "PatientHistory";
			dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(503, 289, 150, 150);
			dockableControlPane1.Settings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane1.Size = new System.Drawing.Size(100, 100);
			dockableControlPane1.Text = "Patient History";
			dockableControlPane2.Closed = true;
			dockableControlPane2.Control = this.patientHistoryDataWindowContainer1;
			dockableControlPane2.Key = "PatientHistoryDWC";
			dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(513, 332, 150, 150);
			dockableControlPane2.Settings.AllowClose = Infragistics.Win.DefaultableBoolean.True;
			dockableControlPane2.Settings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane2.Size = new System.Drawing.Size(100, 100);
			dockableControlPane2.Text = "Patient History Data Windows";
			dockableControlPane3.Closed = true;
			dockableControlPane3.Control = this.reportingHelper;
			dockableControlPane3.FlyoutSize = new System.Drawing.Size(198, -1);
			dockableControlPane3.Key = "ReportingHelper";
			dockableControlPane3.OriginalControlBounds = new System.Drawing.Rectangle(-50, 53, 592, 424);
			dockableControlPane3.Settings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane3.Size = new System.Drawing.Size(100, 100);
			dockableControlPane3.Text = "Reporting Helper";
			dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1,
            dockableControlPane2,
            dockableControlPane3});
			dockAreaPane1.SelectedTabIndex = 2;
			dockAreaPane1.Size = new System.Drawing.Size(368, 955);
			dockableControlPane4.Control = this.NavigationExplorerBar;
			dockableControlPane4.FlyoutSize = new System.Drawing.Size(160, 544);
			dockableControlPane4.Key = "NavigationExplorerBar";
			dockableControlPane4.OriginalControlBounds = new System.Drawing.Rectangle(99, 47, 205, 463);
			dockableControlPane4.Settings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane4.Settings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane4.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane4.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane4.Settings.AllowDragging = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane4.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane4.Settings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane4.Settings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
			dockableControlPane4.Size = new System.Drawing.Size(100, 100);
			dockableControlPane4.Text = "Navigation";
			dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane4});
			dockAreaPane2.Size = new System.Drawing.Size(185, 538);
			this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2});
			this.ultraDockManager1.HostControl = this;
			this.ultraDockManager1.SettingsKey = "RISShellView.ultraDockManager1";
			this.ultraDockManager1.ShowDisabledButtons = false;
			this.ultraDockManager1.ShowMaximizeButton = true;
			this.ultraDockManager1.ShowMenuButton = Infragistics.Win.DefaultableBoolean.False;
			appearance5.BackColor = System.Drawing.Color.White;
			this.ultraDockManager1.UnpinnedTabAreaAppearance = appearance5;
			this.ultraDockManager1.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
			this.ultraDockManager1.Visible = false;
			this.ultraDockManager1.BeforeDockChangeStart += new Infragistics.Win.UltraWinDock.CancelablePaneEventHandler(this.ultraDockManager1_BeforeDockChangeStart);
			this.ultraDockManager1.PaneDisplayed += new Infragistics.Win.UltraWinDock.PaneDisplayedEventHandler(this.ultraDockManager1_PaneDisplayed);
			// 
			// _RISShellViewUnpinnedTabAreaLeft
			// 
			this._RISShellViewUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this._RISShellViewUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
			this._RISShellViewUnpinnedTabAreaLeft.Location = new System.Drawing.Point(1, 178);
			this._RISShellViewUnpinnedTabAreaLeft.Name = "_RISShellViewUnpinnedTabAreaLeft";
			this._RISShellViewUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
			this._RISShellViewUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 538);
			this.inboxControlStyler1.SetStyleSettings(this._RISShellViewUnpinnedTabAreaLeft, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this._RISShellViewUnpinnedTabAreaLeft.TabIndex = 63;
			// 
			// _RISShellViewUnpinnedTabAreaRight
			// 
			this._RISShellViewUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
			this._RISShellViewUnpinnedTabAreaRight.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
			this._RISShellViewUnpinnedTabAreaRight.Location = new System.Drawing.Point(1021, 178);
			this._RISShellViewUnpinnedTabAreaRight.Name = "_RISShellViewUnpinnedTabAreaRight";
			this._RISShellViewUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
			this._RISShellViewUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 538);
			this.inboxControlStyler1.SetStyleSettings(this._RISShellViewUnpinnedTabAreaRight, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this._RISShellViewUnpinnedTabAreaRight.TabIndex = 64;
			// 
			// _RISShellViewUnpinnedTabAreaTop
			// 
			this._RISShellViewUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
			this._RISShellViewUnpinnedTabAreaTop.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
			this._RISShellViewUnpinnedTabAreaTop.Location = new System.Drawing.Point(1, 178);
			this._RISShellViewUnpinnedTabAreaTop.Name = "_RISShellViewUnpinnedTabAreaTop";
			this._RISShellViewUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
			this._RISShellViewUnpinnedTabAreaTop.Size = new System.Drawing.Size(1020, 0);
			this.inboxControlStyler1.SetStyleSettings(this._RISShellViewUnpinnedTabAreaTop, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this._RISShellViewUnpinnedTabAreaTop.TabIndex = 65;
			// 
			// _RISShellViewUnpinnedTabAreaBottom
			// 
			this._RISShellViewUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._RISShellViewUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
			this._RISShellViewUnpinnedTabAreaBottom.Location = new System.Drawing.Point(1, 716);
			this._RISShellViewUnpinnedTabAreaBottom.Name = "_RISShellViewUnpinnedTabAreaBottom";
			this._RISShellViewUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
			this._RISShellViewUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1020, 0);
			this.inboxControlStyler1.SetStyleSettings(this._RISShellViewUnpinnedTabAreaBottom, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this._RISShellViewUnpinnedTabAreaBottom.TabIndex = 66;
			// 
			// _RISShellViewAutoHideControl
			// 
			this._RISShellViewAutoHideControl.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
			this._RISShellViewAutoHideControl.Location = new System.Drawing.Point(0, 24);
			this._RISShellViewAutoHideControl.Name = "_RISShellViewAutoHideControl";
			this._RISShellViewAutoHideControl.Owner = this.ultraDockManager1;
			this._RISShellViewAutoHideControl.Size = new System.Drawing.Size(165, 697);
			this.inboxControlStyler1.SetStyleSettings(this._RISShellViewAutoHideControl, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this._RISShellViewAutoHideControl.TabIndex = 67;
			// 
			// dockableWindow5
			// 
			this.dockableWindow5.Location = new System.Drawing.Point(0, 0);
			this.dockableWindow5.Name = "dockableWindow5";
			this.dockableWindow5.Size = new System.Drawing.Size(0, 0);
			this.inboxControlStyler1.SetStyleSettings(this.dockableWindow5, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.dockableWindow5.TabIndex = 81;
			// 
			// dockableWindow3
			// 
			this.dockableWindow3.Location = new System.Drawing.Point(0, 0);
			this.dockableWindow3.Name = "dockableWindow3";
			this.dockableWindow3.Size = new System.Drawing.Size(0, 0);
			this.inboxControlStyler1.SetStyleSettings(this.dockableWindow3, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.dockableWindow3.TabIndex = 82;
			// 
			// timerRefreshWorklist
			// 
			this.timerRefreshWorklist.Enabled = true;
			this.timerRefreshWorklist.Tick += new System.EventHandler(this.timerRefreshWorklist_Tick);
			// 
			// windowDockingArea1
			// 
			this.windowDockingArea1.Controls.Add(this.dockableWindow2);
			this.windowDockingArea1.Controls.Add(this.dockableWindow7);
			this.windowDockingArea1.Controls.Add(this.dockableWindow6);
			this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Left;
			this.windowDockingArea1.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
			this.windowDockingArea1.Location = new System.Drawing.Point(0, 24);
			this.windowDockingArea1.Name = "windowDockingArea1";
			this.windowDockingArea1.Owner = this.ultraDockManager1;
			this.windowDockingArea1.Size = new System.Drawing.Size(373, 955);
			this.inboxControlStyler1.SetStyleSettings(this.windowDockingArea1, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.windowDockingArea1.TabIndex = 80;
			this.windowDockingArea1.Visible = false;
			// 
			// dockableWindow2
			// 
			this.dockableWindow2.Controls.Add(this.patientHistoryContainer1);
			this.dockableWindow2.Location = new System.Drawing.Point(0, 0);
			this.dockableWindow2.Name = "dockableWindow2";
			this.dockableWindow2.Owner = this.ultraDockManager1;
			this.dockableWindow2.Size = new System.Drawing.Size(185, 539);
			this.inboxControlStyler1.SetStyleSettings(this.dockableWindow2, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.dockableWindow2.TabIndex = 95;
			// 
			// dockableWindow7
			// 
			this.dockableWindow7.Controls.Add(this.patientHistoryDataWindowContainer1);
			this.dockableWindow7.Location = new System.Drawing.Point(0, 0);
			this.dockableWindow7.Name = "dockableWindow7";
			this.dockableWindow7.Owner = this.ultraDockManager1;
			this.dockableWindow7.Size = new System.Drawing.Size(185, 510);
			this.inboxControlStyler1.SetStyleSettings(this.dockableWindow7, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.dockableWindow7.TabIndex = 96;
			// 
			// dockableWindow6
			// 
			this.dockableWindow6.Controls.Add(this.reportingHelper);
			this.dockableWindow6.Location = new System.Drawing.Point(0, 0);
			this.dockableWindow6.Name = "dockableWindow6";
			this.dockableWindow6.Owner = this.ultraDockManager1;
			this.dockableWindow6.Size = new System.Drawing.Size(218, 206);
			this.inboxControlStyler1.SetStyleSettings(this.dockableWindow6, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.dockableWindow6.TabIndex = 97;
			// 
			// dockableWindow1
			// 
			this.dockableWindow1.Controls.Add(this.NavigationExplorerBar);
			this.dockableWindow1.Location = new System.Drawing.Point(0, 0);
			this.dockableWindow1.Name = "dockableWindow1";
			this.dockableWindow1.Owner = this.ultraDockManager1;
			this.dockableWindow1.Size = new System.Drawing.Size(185, 538);
			this.inboxControlStyler1.SetStyleSettings(this.dockableWindow1, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.dockableWindow1.TabIndex = 98;
			// 
			// windowDockingArea2
			// 
			this.windowDockingArea2.Controls.Add(this.dockableWindow1);
			this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Left;
			this.windowDockingArea2.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
			this.windowDockingArea2.Location = new System.Drawing.Point(1, 178);
			this.windowDockingArea2.Name = "windowDockingArea2";
			this.windowDockingArea2.Owner = this.ultraDockManager1;
			this.windowDockingArea2.Size = new System.Drawing.Size(190, 538);
			this.inboxControlStyler1.SetStyleSettings(this.windowDockingArea2, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.windowDockingArea2.TabIndex = 89;
			this.windowDockingArea2.Visible = false;
			// 
			// contextMenuSettings
			// 
			this.contextMenuSettings.AccessibleName = "JustTranslate";
			this.contextMenuSettings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoLayoutToolStripMenuItem1,
            this.resetLayoutToolStripMenuItem1});
			this.contextMenuSettings.Name = "contextMenuSettings";
			this.contextMenuSettings.Size = new System.Drawing.Size(143, 48);
			this.inboxControlStyler1.SetStyleSettings(this.contextMenuSettings, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.False));
			this.risFormExtender1.SetUseGroupStyle(this.contextMenuSettings, false);
			// 
			// undoLayoutToolStripMenuItem1
			// 
			this.undoLayoutToolStripMenuItem1.AccessibleName = "JustTranslate";
			this.undoLayoutToolStripMenuItem1.Name = "undoLayoutToolStripMenuItem1";
			this.undoLayoutToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
			this.undoLayoutToolStripMenuItem1.Text = "Undo Layout";
			this.undoLayoutToolStripMenuItem1.Click += new System.EventHandler(this.UndoToolStripMenuItem_Click);
			// 
			// resetLayoutToolStripMenuItem1
			// 
			this.resetLayoutToolStripMenuItem1.AccessibleName = "JustTranslate";
			this.resetLayoutToolStripMenuItem1.Name = "resetLayoutToolStripMenuItem1";
			this.resetLayoutToolStripMenuItem1.Size = new System.Drawing.Size(142, 22);
			this.resetLayoutToolStripMenuItem1.Text = "Reset Layout";
			this.resetLayoutToolStripMenuItem1.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
			// 
			// timerLogoutWarn
			// 
			this.timerLogoutWarn.Enabled = true;
			this.timerLogoutWarn.Interval = 1000;
			this.timerLogoutWarn.Tick += new System.EventHandler(this.timerLogoutWarn_Tick);
			// 
			// timerNotificationRestart
			// 
			this.timerNotificationRestart.Enabled = true;
			this.timerNotificationRestart.Interval = 120000;
			this.timerNotificationRestart.Tick += new System.EventHandler(this.timerNotificationRestart_Tick);
			// 
			// timerCheckIdle2
			// 
			this.timerCheckIdle2.Enabled = true;
			this.timerCheckIdle2.Interval = 10000D;
			this.timerCheckIdle2.SynchronizingObject = this;
			this.timerCheckIdle2.Elapsed += new System.Timers.ElapsedEventHandler(this.timerCheckIdle2_Elapsed);
			// 
			// timerRefreshWorklistIndicators
			// 
			this.timerRefreshWorklistIndicators.Enabled = true;
			this.timerRefreshWorklistIndicators.Tick += new System.EventHandler(this.timerRefreshWorklistIndicators_Tick);
			// 
			// timerRefreshDrFirstIndicator
			// 
			this.timerRefreshDrFirstIndicator.Enabled = true;
			this.timerRefreshDrFirstIndicator.Tick += new System.EventHandler(this.timerRefreshDrFirstIndicators_Tick);
			// 
			// timerBlinkPanel
			// 
			this.timerBlinkPanel.Interval = 1000;
			this.timerBlinkPanel.Tick += new System.EventHandler(this.timerBlinkPanel_Tick);
			// 
			// ultraToolbarsManager1
			// 
			this.ultraToolbarsManager1.DesignerFlags = 1;
			this.ultraToolbarsManager1.DockWithinContainer = this;
			this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(Velneto.LandeTor.UI.Main_Components.Base.RISForm);
			this.ultraToolbarsManager1.Office2007UICompatibility = false;
			this.ultraToolbarsManager1.Ribbon.AllowAutoHide = Infragistics.Win.DefaultableBoolean.False;
			this.ultraToolbarsManager1.Ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool3});
			this.ultraToolbarsManager1.Ribbon.ApplicationMenu.ToolAreaRight.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            labelTool2});
			this.ultraToolbarsManager1.Ribbon.ApplicationMenu.ToolAreaRight.Settings.LabelDisplayStyle = Infragistics.Win.UltraWinToolbars.LabelMenuDisplayStyle.Header;
			this.ultraToolbarsManager1.Ribbon.ApplicationMenu.ToolAreaRight.Settings.ShowIconArea = Infragistics.Win.DefaultableBoolean.True;
			this.ultraToolbarsManager1.Ribbon.ApplicationMenu.ToolAreaRight.Settings.UseLargeImages = Infragistics.Win.DefaultableBoolean.True;
			ribbonTab2.Caption = "Print";
			ribbonGroup2.Caption = "Reports and Labels";
			buttonTool130.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool136.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool139.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			ribbonGroup2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool130,
            buttonTool136,
            buttonTool139});
			ribbonGroup18.Caption = "Letters";
			buttonTool133.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool141.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool144.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			popupMenuTool3.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			popupMenuTool4.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool147.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			ribbonGroup18.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool133,
            buttonTool141,
            buttonTool144,
            popupMenuTool3,
            popupMenuTool4,
            buttonTool147});
			ribbonTab2.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup2,
            ribbonGroup18});
			ribbonTab2.Settings.Tag = "UI.Navigation.MenuItems.Print.RootMenu";
			ribbonTab3.Caption = "Tools";
			ribbonGroup22.Caption = "Messaging";
			buttonTool103.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool104.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool105.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			ribbonGroup22.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool103,
            buttonTool104,
            buttonTool105});
			ribbonGroup21.Caption = "User Tools";
			buttonTool110.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool112.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool128.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool131.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool138.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool142.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool145.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool146.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool148.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			popupMenuTool5.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool150.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool153.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool154.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool155.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			ribbonGroup21.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool110,
            buttonTool112,
            buttonTool128,
            buttonTool131,
            buttonTool138,
            buttonTool142,
            buttonTool145,
            buttonTool146,
            buttonTool148,
            popupMenuTool5,
            buttonTool150,
            buttonTool153,
            buttonTool154,
            buttonTool155});
			ribbonGroup23.Caption = "Speech";
			buttonTool117.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool121.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			ribbonGroup23.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool117,
            buttonTool121});
			ribbonGroup4.Caption = "Customization";
			buttonTool122.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool123.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			ribbonGroup4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool122,
            buttonTool123});
			ribbonTab3.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup22,
            ribbonGroup21,
            ribbonGroup23,
            ribbonGroup4});
			ribbonTab3.Settings.Tag = "UI.Navigation.MenuItems.Tools.RootMenu";
			ribbonTab4.Caption = "Help";
			ribbonGroup16.Caption = "Help";
			buttonTool30.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool31.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			buttonTool16.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
			ribbonGroup16.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool30,
            buttonTool31,
            buttonTool16});
			ribbonTab4.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup16});
			ribbonTab4.Settings.Tag = "UI.Navigation.MenuItems.Help.RootMenu";
			this.ultraToolbarsManager1.Ribbon.NonInheritedRibbonTabs.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonTab[] {
            ribbonTab2,
            ribbonTab3,
            ribbonTab4});
			this.ultraToolbarsManager1.Ribbon.QuickAccessToolbar.Visible = false;
			controlContainerTool1.ControlName = "toolStrip1";
			controlContainerTool1.InstanceProps.Width = 511;
			this.ultraToolbarsManager1.Ribbon.TabItemToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            controlContainerTool1});
			this.ultraToolbarsManager1.Ribbon.Visible = true;
			this.ultraToolbarsManager1.SettingsKey = "RISShellView.ultraToolbarsManager1";
			this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
			this.ultraToolbarsManager1.ShowShortcutsInToolTips = true;
			this.ultraToolbarsManager1.ShowToolTips = false;
			this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2013;
			buttonTool2.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.ManagementReports";
			appearance11.Image = global::Velneto.LandeTor.UI.Properties.Resources.MangementReports_f;
			buttonTool2.SharedPropsInternal.AppearancesLarge.Appearance = appearance11;
			buttonTool2.SharedPropsInternal.Caption = "Management Reports";
			buttonTool13.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.LabelsAndForms";
			appearance12.Image = global::Velneto.LandeTor.UI.Properties.Resources.LabelsAndForms_f;
			buttonTool13.SharedPropsInternal.AppearancesLarge.Appearance = appearance12;
			buttonTool13.SharedPropsInternal.Caption = "Labels and Forms";
			buttonTool20.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.ClinicalQualityMeasure";
			appearance13.Image = global::Velneto.LandeTor.UI.Properties.Resources.ClinicalQualityMeasures_final;
			buttonTool20.SharedPropsInternal.AppearancesLarge.Appearance = appearance13;
			buttonTool20.SharedPropsInternal.Caption = "Clinical Quality Measures";
			buttonTool33.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.CorrespondanceLetters";
			appearance14.Image = global::Velneto.LandeTor.UI.Properties.Resources.CorrespondenceLetters_f;
			buttonTool33.SharedPropsInternal.AppearancesLarge.Appearance = appearance14;
			buttonTool33.SharedPropsInternal.Caption = "Correspondence Letters";
			buttonTool46.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.PrepLetter";
			appearance15.Image = global::Velneto.LandeTor.UI.Properties.Resources.PreperationLetters_f;
			buttonTool46.SharedPropsInternal.AppearancesLarge.Appearance = appearance15;
			buttonTool46.SharedPropsInternal.Caption = "Preparation Letters";
			popupMenuTool1.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.MammoLetters";
			appearance16.Image = global::Velneto.LandeTor.UI.Properties.Resources.MamoLetters_f;
			popupMenuTool1.SharedPropsInternal.AppearancesLarge.Appearance = appearance16;
			popupMenuTool1.SharedPropsInternal.Caption = "Mammo Letters";
			popupMenuTool1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool49,
            buttonTool51});
			buttonTool113.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.LayLetters";
			buttonTool113.SharedPropsInternal.Caption = "Lay Letters";
			buttonTool116.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.FollowUpLetters";
			buttonTool116.SharedPropsInternal.Caption = "Follow Up Letter";
			popupMenuTool2.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.MammoLetters";
			appearance17.Image = global::Velneto.LandeTor.UI.Properties.Resources.MamoLetters_f;
			popupMenuTool2.SharedPropsInternal.AppearancesLarge.Appearance = appearance17;
			popupMenuTool2.SharedPropsInternal.Caption = "Mammo Letters";
			popupMenuTool2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool54,
            buttonTool55,
            buttonTool56,
            buttonTool57,
            buttonTool58,
            buttonTool59});
			buttonTool60.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.InterpretationLayLetter";
			appearance18.Image = global::Velneto.LandeTor.UI.Properties.Resources.InterpretationLetters_f;
			buttonTool60.SharedPropsInternal.AppearancesLarge.Appearance = appearance18;
			buttonTool60.SharedPropsInternal.Caption = "Interpretation Lay Letters";
			buttonTool62.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.LayLetters";
			buttonTool62.SharedPropsInternal.Caption = "Lay Letter";
			buttonTool63.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.FirstReminderLetters";
			buttonTool63.SharedPropsInternal.Caption = "First Reminder Letter";
			buttonTool64.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.SecondReminderLetters";
			buttonTool64.SharedPropsInternal.Caption = "Second Reminder Letter";
			buttonTool67.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.ThirdReminderLetters";
			buttonTool67.SharedPropsInternal.Caption = "Third Reminder Letter";
			buttonTool68.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.FirstCertifiedLetters";
			buttonTool68.SharedPropsInternal.Caption = "First Certified Letter";
			buttonTool69.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.SecondCertifiedLetters";
			buttonTool69.SharedPropsInternal.Caption = "Second Certified Letter";
			buttonTool71.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Print.DistributionMonitor";
			appearance19.Image = global::Velneto.LandeTor.UI.Properties.Resources.DistrubutionMonitor_f;
			buttonTool71.SharedPropsInternal.AppearancesLarge.Appearance = appearance19;
			buttonTool71.SharedPropsInternal.Caption = "Distribution Monitor";
			controlContainerTool2.ControlName = "toolStrip1";
			controlContainerTool2.SharedPropsInternal.Caption = "ControlContainerTool1";
			controlContainerTool2.SharedPropsInternal.Width = 511;
			buttonTool23.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.UserPreferences";
			appearance20.Image = global::Velneto.LandeTor.UI.Properties.Resources.UserPreference_f;
			buttonTool23.SharedPropsInternal.AppearancesLarge.Appearance = appearance20;
			buttonTool23.SharedPropsInternal.AppearancesSmall.Appearance = appearance20;
			buttonTool23.SharedPropsInternal.Caption = "User Preferences";
			buttonTool25.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.ChangePassword";
			appearance21.Image = global::Velneto.LandeTor.UI.Properties.Resources.ChangePassword_final;
			buttonTool25.SharedPropsInternal.AppearancesLarge.Appearance = appearance21;
			buttonTool25.SharedPropsInternal.AppearancesSmall.Appearance = appearance21;
			buttonTool25.SharedPropsInternal.Caption = "Change Password";
			buttonTool28.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.LockWorkstation";
			appearance22.Image = global::Velneto.LandeTor.UI.Properties.Resources.LockWorkstation_f;
			buttonTool28.SharedPropsInternal.AppearancesLarge.Appearance = appearance22;
			buttonTool28.SharedPropsInternal.AppearancesSmall.Appearance = appearance22;
			buttonTool28.SharedPropsInternal.Caption = "Lock Workstation";
			buttonTool34.SharedPropsInternal.AccessibleName = "UI.DynamicWL.Editor.Open";
			appearance23.Image = global::Velneto.LandeTor.UI.Properties.Resources.DynamicWLSearch_f;
			buttonTool34.SharedPropsInternal.AppearancesLarge.Appearance = appearance23;
			buttonTool34.SharedPropsInternal.Caption = "Dynamic WL Search";
			buttonTool75.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.DefaultPrinters";
			appearance24.Image = global::Velneto.LandeTor.UI.Properties.Resources.DefaultPrinter_f;
			buttonTool75.SharedPropsInternal.AppearancesLarge.Appearance = appearance24;
			buttonTool75.SharedPropsInternal.AppearancesSmall.Appearance = appearance24;
			buttonTool75.SharedPropsInternal.Caption = "Default Printers";
			popupMenuTool6.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.EmergencyPrivileges";
			appearance25.Image = global::Velneto.LandeTor.UI.Properties.Resources.EmergencyPrivileges_f;
			popupMenuTool6.SharedPropsInternal.AppearancesLarge.Appearance = appearance25;
			popupMenuTool6.SharedPropsInternal.AppearancesSmall.Appearance = appearance25;
			popupMenuTool6.SharedPropsInternal.Caption = "Emergency Privileges";
			popupMenuTool6.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool81,
            buttonTool82});
			buttonTool84.SharedPropsInternal.AccessibleName = "UI.ProcedureSearch.Association.Open";
			appearance26.Image = global::Velneto.LandeTor.UI.Properties.Resources.ProcedureSearch_f;
			buttonTool84.SharedPropsInternal.AppearancesLarge.Appearance = appearance26;
			buttonTool84.SharedPropsInternal.AppearancesSmall.Appearance = appearance26;
			buttonTool84.SharedPropsInternal.Caption = "Procedure Search";
			buttonTool84.SharedPropsInternal.Shortcut = System.Windows.Forms.Shortcut.CtrlY;
			buttonTool86.SharedPropsInternal.AccessibleName = "UI.ApprovalRules.Association.Open";
			appearance27.Image = global::Velneto.LandeTor.UI.Properties.Resources.ApprovalRules_final;
			buttonTool86.SharedPropsInternal.AppearancesLarge.Appearance = appearance27;
			buttonTool86.SharedPropsInternal.AppearancesSmall.Appearance = appearance27;
			buttonTool86.SharedPropsInternal.Caption = "Approval Rules User Association";
			popupMenuTool7.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.DisplayLayout";
			appearance28.Image = global::Velneto.LandeTor.UI.Properties.Resources.DisplayLayout_f;
			popupMenuTool7.SharedPropsInternal.AppearancesLarge.Appearance = appearance28;
			popupMenuTool7.SharedPropsInternal.AppearancesSmall.Appearance = appearance28;
			popupMenuTool7.SharedPropsInternal.Caption = "Display Layout";
			buttonTool94.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.InitialTraining";
			appearance29.Image = global::Velneto.LandeTor.UI.Properties.Resources.SpeachInitialTraining_f;
			buttonTool94.SharedPropsInternal.AppearancesLarge.Appearance = appearance29;
			buttonTool94.SharedPropsInternal.Caption = "Initial Training";
			buttonTool95.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.AudioWizard";
			appearance30.Image = global::Velneto.LandeTor.UI.Properties.Resources.SpeachAudioWizard_f;
			buttonTool95.SharedPropsInternal.AppearancesLarge.Appearance = appearance30;
			buttonTool95.SharedPropsInternal.Caption = "Audio Wizard";
			buttonTool96.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.ConsoleOutput";
			appearance31.Image = global::Velneto.LandeTor.UI.Properties.Resources.ConsoleOutput_f;
			buttonTool96.SharedPropsInternal.AppearancesLarge.Appearance = appearance31;
			buttonTool96.SharedPropsInternal.Caption = "Console Output";
			buttonTool97.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.CustomizationStudio";
			appearance32.Image = global::Velneto.LandeTor.UI.Properties.Resources.CustomizeStudio_f;
			buttonTool97.SharedPropsInternal.AppearancesLarge.Appearance = appearance32;
			buttonTool97.SharedPropsInternal.Caption = "Customization Studio";
			appearance33.Image = global::Velneto.LandeTor.UI.Properties.Resources.LogOut;
			buttonTool98.SharedPropsInternal.AppearancesLarge.Appearance = appearance33;
			buttonTool98.SharedPropsInternal.Caption = "Logout";
			appearance34.Image = global::Velneto.LandeTor.UI.Properties.Resources.Exit;
			buttonTool99.SharedPropsInternal.AppearancesLarge.Appearance = appearance34;
			buttonTool99.SharedPropsInternal.Caption = "Exit";
			buttonTool100.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.DisplayLayout";
			buttonTool100.SharedPropsInternal.Caption = "undo";
			buttonTool108.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.DisplayLayout";
			appearance35.Image = global::Velneto.LandeTor.UI.Properties.Resources.Reset_f;
			buttonTool108.SharedPropsInternal.AppearancesSmall.Appearance = appearance35;
			buttonTool108.SharedPropsInternal.Caption = "Reset";
			buttonTool114.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.EmergencyPrivileges";
			buttonTool114.SharedPropsInternal.Caption = "Activate";
			buttonTool115.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.EmergencyPrivileges";
			buttonTool115.SharedPropsInternal.Caption = "Deactivate";
			buttonTool118.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Help.HelpTopics";
			appearance36.Image = global::Velneto.LandeTor.UI.Properties.Resources.Help;
			buttonTool118.SharedPropsInternal.AppearancesLarge.Appearance = appearance36;
			buttonTool118.SharedPropsInternal.Caption = "Help Topics";
			buttonTool119.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Help.ExportMissingLanguageTags";
			appearance37.Image = global::Velneto.LandeTor.UI.Properties.Resources.ExportMissingLanguageTags_f;
			buttonTool119.SharedPropsInternal.AppearancesLarge.Appearance = appearance37;
			buttonTool119.SharedPropsInternal.Caption = "Export Missing Language Tags";
			buttonTool120.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Help.About";
			appearance38.Image = global::Velneto.LandeTor.UI.Properties.Resources.About_final;
			buttonTool120.SharedPropsInternal.AppearancesLarge.Appearance = appearance38;
			buttonTool120.SharedPropsInternal.Caption = "About";
			appearance39.Image = global::Velneto.LandeTor.UI.Properties.Resources.Encrypt_f;
			buttonTool125.SharedPropsInternal.AppearancesLarge.Appearance = appearance39;
			buttonTool125.SharedPropsInternal.Caption = "Encrypt";
			appearance40.Image = global::Velneto.LandeTor.UI.Properties.Resources.Decrypt_f;
			buttonTool126.SharedPropsInternal.AppearancesLarge.Appearance = appearance40;
			buttonTool126.SharedPropsInternal.Caption = "Decrypt";
			labelTool1.SharedPropsInternal.Caption = "Click a patient to open the Patient History";
			buttonTool7.SharedPropsInternal.AccessibleName = "UI.InstantMessaging.Available";
			appearance41.Image = global::Velneto.LandeTor.UI.Properties.Resources.RISChat;
			buttonTool7.SharedPropsInternal.AppearancesLarge.Appearance = appearance41;
			appearance42.Image = global::Velneto.LandeTor.UI.Properties.Resources.RISChat;
			buttonTool7.SharedPropsInternal.AppearancesSmall.Appearance = appearance42;
			buttonTool7.SharedPropsInternal.Caption = "RIS Chat";
			buttonTool12.SharedPropsInternal.AccessibleName = "UI.InstantMessaging.Available";
			appearance43.Image = global::Velneto.LandeTor.UI.Properties.Resources.StudySpecificChat;
			buttonTool12.SharedPropsInternal.AppearancesLarge.Appearance = appearance43;
			appearance44.Image = global::Velneto.LandeTor.UI.Properties.Resources.StudySpecificChatSmall;
			buttonTool12.SharedPropsInternal.AppearancesSmall.Appearance = appearance44;
			buttonTool12.SharedPropsInternal.Caption = "Start Chat on Current Context";
			buttonTool24.SharedPropsInternal.AccessibleName = "UI.QA.Management.OpenForm";
			appearance45.Image = ((object)(resources.GetObject("appearance36.Image")));
			buttonTool24.SharedPropsInternal.AppearancesLarge.Appearance = appearance45;
			buttonTool24.SharedPropsInternal.AppearancesSmall.Appearance = appearance45;
			buttonTool24.SharedPropsInternal.Caption = "Coordinator Management";
			buttonTool27.SharedPropsInternal.AccessibleName = "UI.PPS.PeerReview.ConfigurationEditor.OpenForm";
			appearance46.Image = global::Velneto.LandeTor.UI.Properties.Resources.PeerReviewConfig_32;
			buttonTool27.SharedPropsInternal.AppearancesLarge.Appearance = appearance46;
			buttonTool27.SharedPropsInternal.Caption = "Peer Review Configuration Editor";
			buttonTool32.SharedPropsInternal.AccessibleName = "UI.BroadcastMessaging.Available";
			appearance47.Image = global::Velneto.LandeTor.UI.Properties.Resources.Broadcast_32;
			buttonTool32.SharedPropsInternal.AppearancesLarge.Appearance = appearance47;
			appearance48.Image = global::Velneto.LandeTor.UI.Properties.Resources.Broadcast_32;
			buttonTool32.SharedPropsInternal.AppearancesSmall.Appearance = appearance48;
			buttonTool32.SharedPropsInternal.Caption = "Broadcast";
			buttonTool40.SharedPropsInternal.AccessibleName = "UI.Navigation.MenuItems.Tools.ViewShortcuts";
			appearance49.Image = global::Velneto.LandeTor.UI.Properties.Resources.ShortCutManager;
			buttonTool40.SharedPropsInternal.AppearancesLarge.Appearance = appearance49;
			appearance50.Image = global::Velneto.LandeTor.UI.Properties.Resources.ShortCutManager16;
			buttonTool40.SharedPropsInternal.AppearancesSmall.Appearance = appearance50;
			buttonTool40.SharedPropsInternal.Caption = "View RIS Shortcuts";
			buttonTool8.SharedPropsInternal.AccessibleName = "UI.Dashboard.Open";
			appearance51.Image = global::Velneto.LandeTor.UI.Properties.Resources.DashboardRibbonLarge;
			buttonTool8.SharedPropsInternal.AppearancesLarge.Appearance = appearance51;
			appearance52.Image = global::Velneto.LandeTor.UI.Properties.Resources.DashboardRibbonSmall;
			buttonTool8.SharedPropsInternal.AppearancesSmall.Appearance = appearance52;
			buttonTool8.SharedPropsInternal.Caption = "Dashboard";
			this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool2,
            buttonTool13,
            buttonTool20,
            buttonTool33,
            buttonTool46,
            popupMenuTool1,
            buttonTool113,
            buttonTool116,
            popupMenuTool2,
            buttonTool60,
            buttonTool62,
            buttonTool63,
            buttonTool64,
            buttonTool67,
            buttonTool68,
            buttonTool69,
            buttonTool71,
            controlContainerTool2,
            buttonTool23,
            buttonTool25,
            buttonTool28,
            buttonTool34,
            buttonTool75,
            popupMenuTool6,
            buttonTool84,
            buttonTool86,
            popupMenuTool7,
            buttonTool94,
            buttonTool95,
            buttonTool96,
            buttonTool97,
            buttonTool98,
            buttonTool99,
            buttonTool100,
            buttonTool108,
            buttonTool114,
            buttonTool115,
            buttonTool118,
            buttonTool119,
            buttonTool120,
            buttonTool125,
            buttonTool126,
            labelTool1,
            buttonTool7,
            buttonTool12,
            buttonTool24,
            buttonTool27,
            buttonTool32,
            buttonTool40,
            buttonTool8});
			this.ultraToolbarsManager1.AfterRibbonTabSelected += new Infragistics.Win.UltraWinToolbars.RibbonTabEventHandler(this.ultraToolbarsManager1_AfterRibbonTabSelected);
			this.ultraToolbarsManager1.BeforeApplicationMenuDropDown += new System.ComponentModel.CancelEventHandler(this.ultraToolbarsManager1_BeforeApplicationMenuDropDown);
			this.ultraToolbarsManager1.BeforeToolbarListDropdown += new Infragistics.Win.UltraWinToolbars.BeforeToolbarListDropdownEventHandler(this.ultraToolbarsManager1_BeforeToolbarListDropdown);
			this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
			// 
			// _RISForm_Toolbars_Dock_Area_Left
			// 
			this._RISForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._RISForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this._RISForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._RISForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._RISForm_Toolbars_Dock_Area_Left.InitialResizeAreaExtent = 1;
			this._RISForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 178);
			this._RISForm_Toolbars_Dock_Area_Left.Name = "_RISForm_Toolbars_Dock_Area_Left";
			this._RISForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(1, 538);
			this._RISForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _RISForm_Toolbars_Dock_Area_Right
			// 
			this._RISForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._RISForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this._RISForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._RISForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._RISForm_Toolbars_Dock_Area_Right.InitialResizeAreaExtent = 1;
			this._RISForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(1021, 178);
			this._RISForm_Toolbars_Dock_Area_Right.Name = "_RISForm_Toolbars_Dock_Area_Right";
			this._RISForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(1, 538);
			this._RISForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _RISForm_Toolbars_Dock_Area_Top
			// 
			this._RISForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._RISForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this._RISForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._RISForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._RISForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._RISForm_Toolbars_Dock_Area_Top.Name = "_RISForm_Toolbars_Dock_Area_Top";
			this._RISForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(1022, 153);
			this._RISForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _RISForm_Toolbars_Dock_Area_Bottom
			// 
			this._RISForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._RISForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			this._RISForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._RISForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._RISForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 716);
			this._RISForm_Toolbars_Dock_Area_Bottom.Name = "_RISForm_Toolbars_Dock_Area_Bottom";
			this._RISForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(1022, 0);
			this._RISForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// RISShellView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(222)))), ((int)(((byte)(238)))));
			this.ClientSize = new System.Drawing.Size(1022, 742);
			this.Controls.Add(this._RISShellViewAutoHideControl);
			this.Controls.Add(this.dockableWindow5);
			this.Controls.Add(this.dockableWindow3);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.windowDockingArea1);
			this.Controls.Add(this.windowDockingArea2);
			this.Controls.Add(this._RISShellViewUnpinnedTabAreaBottom);
			this.Controls.Add(this._RISShellViewUnpinnedTabAreaTop);
			this.Controls.Add(this._RISShellViewUnpinnedTabAreaRight);
			this.Controls.Add(this._RISShellViewUnpinnedTabAreaLeft);
			this.Controls.Add(this._RISForm_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._RISForm_Toolbars_Dock_Area_Right);
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this._RISForm_Toolbars_Dock_Area_Bottom);
			this.Controls.Add(this.ultraStatusBar2);
			this.Controls.Add(this._RISForm_Toolbars_Dock_Area_Top);
			this.Font = new System.Drawing.Font("Trebuchet MS", 8.25F);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.MainMenuStrip = this.menuStrip1;
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.MinimumSize = new System.Drawing.Size(1022, 726);
			this.Name = "RISShellView";
			this.inboxControlStyler1.SetStyleSettings(this, new Infragistics.Win.AppStyling.Runtime.InboxControlStyleSettings(Infragistics.Win.DefaultableBoolean.Default));
			this.Text = "Vue RIS";
			this.risFormExtender1.SetUseGroupStyle(this, false);
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Activated += new System.EventHandler(this.RISShellView_Activated);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RISShellView_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RISShellView_FormClosed);
			this.Load += new System.EventHandler(this.RISShellView_Load);
			this.Shown += new System.EventHandler(this.RISShellView_Shown);
			this.SizeChanged += new System.EventHandler(this.RISShellView_SizeChanged);
			this.VisibleChanged += new System.EventHandler(this.RISShellView_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.ultraMdiManager)).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ultraStatusBar2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
			this.windowDockingArea1.ResumeLayout(false);
			this.dockableWindow2.ResumeLayout(false);
			this.dockableWindow7.ResumeLayout(false);
			this.dockableWindow6.ResumeLayout(false);
			this.dockableWindow1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.inboxControlStyler1)).EndInit();
			this.windowDockingArea2.ResumeLayout(false);
			this.contextMenuSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.timerCheckIdle2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
