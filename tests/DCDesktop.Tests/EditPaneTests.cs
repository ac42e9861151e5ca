using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AppKit;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using Xunit;

// The app is one per process (its shared application, main thread and services): its tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace DCDesktop.Tests
{
	/// <summary>The object properties panel of the design page: the pane of the selected object, whose controls edit it.</summary>
	public class EditPaneTests
	{
		static object Outlet (object owner, string name) =>
			owner.GetType ().GetProperty (name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (owner);

		static void Choose (NSMenuItem item) => MainThread.Invoke (() => NSApplication.SharedApplication.SendAction (item.Action, item.Target, item));

		[Fact]
		public void AnAddedBarcodeShowsItsPaneAndAnotherTypeChosenThereChangesIt ()
		{
			var home = Path.Combine (Path.GetTempPath (), "dcdesktop-" + Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (Path.Combine (home, "Documents"));
			Environment.SetEnvironmentVariable ("HOME", home);
			var before = NSApplication.SharedApplication.KeyWindow;
			var thread = new Thread (() => typeof (AppDelegate).Assembly.EntryPoint.Invoke (null, new object [] { new string [0] }));
			thread.Start ();
			NSWindow window;
			var waited = 0;
			while (((window = NSApplication.SharedApplication.KeyWindow) == before || window == null || !MainThread.IsRunning) && waited++ < 200)
				Thread.Sleep (50);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = (LabelDesignViewController)main.ChildViewControllers.OfType<ViewSwapController> ().Single ().CurrentViewController;
			var addButton = (AddButton)Outlet (page.ChildViewControllers.OfType<ActionBarViewController> ().Single (), "_addButton");
			var panes = page.ChildViewControllers.OfType<LabelObjectPropertiesViewController> ().Single ().ChildViewControllers.OfType<ViewSwapController> ().Single ();

			Choose (addButton.PopUpMenu.Items.Single (i => i.Title == EditPropertiesLoc.ObjectBarcode));
			var barcode = Assert.IsAssignableFrom<IBarcodeObject> (Assert.Single (page.ViewModel.CurrentLabel.LayoutManager.LabelObjects));
			var pane = Assert.IsType<BarcodeObjectController> (panes.CurrentViewController);
			Assert.Same (barcode, pane.ViewModel.LabelObject);

			var list = (BarcodeComboBox)Outlet (pane, "_barcodeComboBox");
			Assert.Equal (EBarcodeType.Code128Auto, list.SelectedItem);
			Choose (list.PopUpMenu.Items [list.Items.IndexOf (EBarcodeType.Code39)]);
			Assert.Equal (EBarcodeType.Code39, barcode.BarcodeType);

			MainThread.Invoke (() => window.PerformClose (null));
			YesNoCancelMessageBoxViewController dialog = null;
			for (waited = 0; (dialog = NSApplication.SharedApplication.KeyWindow?.ContentViewController as YesNoCancelMessageBoxViewController) == null && waited < 100; waited++)
				Thread.Sleep (50);
			MainThread.Invoke (() => dialog.View.Subviews.OfType<DYMOButton> ().Single (b => b.Text == DialogLoc.DontSave).PerformClick (null));
			Assert.True (thread.Join (5000));
		}
	}
}
