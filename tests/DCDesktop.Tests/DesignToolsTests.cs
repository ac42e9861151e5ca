using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.Controls.AllPlatforms.SnapLines;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The design page's tools around the label editor: zoom, rulers, lock, the label menu, align and arrange.</summary>
	public class DesignToolsTests
	{
		/// <summary>The mouse pressed on the middle of the object's view, dragged by so many points and let go.</summary>
		static void Drag (LabelEditControl editor, ILabelObject labelObject, double dx, double dy)
		{
			var view = editor.Subviews.OfType<SkiaLabelObject> ().Single (v => v.LabelObject == labelObject);
			var at = editor.ConvertPointToView (new CGPoint (view.Frame.GetMidX (), view.Frame.GetMidY ()), null);
			MouseDrag (editor, at, new CGPoint (at.X + dx, at.Y + dy));
		}
		/// <summary>A right click on the object (on the label's corner where there is none) and the label menu it opens.</summary>
		static LabelMenuController RightClick (LabelEditControl editor, ILabelObject labelObject)
		{
			var frame = labelObject == null ? editor.Subviews.OfType<SkiaLabelFrame> ().Single ().Frame
				: editor.Subviews.OfType<SkiaLabelObject> ().Single (v => v.LabelObject == labelObject).Frame;
			var at = editor.ConvertPointToView (new CGPoint (frame.Right - 1, frame.Bottom - 1), null);
			MainThread.Invoke (() => editor.RightMouseDown (new NSEvent (NSEventType.RightMouseDown, at, 1)));
			Assert.True (editor.LabelMenu.Shown);
			return (LabelMenuController)editor.LabelMenu.ContentViewController;
		}

		static ILabelService LabelService => ServiceLocator.Instance.CreateTypeFromInterface<ILabelService> ();

		[Fact]
		public void TheZoomBarScalesTheEditor ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
			var zoomBar = page.ChildViewControllers.OfType<ZoomBarViewController> ().Single ();
			var labelWidth = editor.Subviews.OfType<SkiaLabelFrame> ().Single ().Frame.Width;

			Click (Outlet<NSButton> (zoomBar, "_zoomInButton"));
			Assert.Equal (1.5f, editor.ScaleFactor);
			Assert.Equal (labelWidth * 1.5, editor.Subviews.OfType<SkiaLabelFrame> ().Single ().Frame.Width, 3);
			MainThread.Invoke (() => Outlet<NSSlider> (zoomBar, "_zoomSlider").SlideTo (3));
			Assert.Equal (3f, editor.ScaleFactor);
			Click (Outlet<NSButton> (zoomBar, "_zoomOutButton"));
			Assert.Equal (2f, editor.ScaleFactor);
			Assert.Equal (2, Outlet<NSSlider> (zoomBar, "_zoomSlider").DoubleValue);

			// Fit: the label with its margins fills the scroll view the window gives the editor.
			var scrollView = Outlet<NSScrollView> (page, "_scrollbarMainView");
			MainThread.Invoke (() => scrollView.Frame = new CGRect (0, 0, 2 * editor.OffsetPoint.X + labelWidth * 2.5, 2000));
			Click (Outlet<NSButton> (zoomBar, "_zoomToFitButton"));
			Assert.Equal (2.5f, editor.ScaleFactor, 3);

			Quit (thread, window);
		}

		[Fact]
		public void AlignAndArrangeMoveAndReorderTheSelectionInOneUndoStepEach ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			var actionBar = page.ChildViewControllers.OfType<ActionBarViewController> ().Single ();
			var alignToLabel = Outlet<AlignToLabelButton> (actionBar, "_alignToLabelButton");
			var alignObjects = Outlet<AlignToObjectButton> (actionBar, "_alignToObjectButton");
			var arrange = Outlet<ArrangeObjectButton> (actionBar, "_arrangeObjectsButton");
			AddObject (page, EditPropertiesLoc.ObjectText);
			Assert.False (((ISupportsEnabled)arrange.ButtonView).Enabled);
			AddObject (page, EditPropertiesLoc.ObjectShape);
			var label = (DYMOLabel)page.ViewModel.CurrentLabel;
			var text = label.LayoutManager.LabelObjects [0];
			var shape = label.LayoutManager.LabelObjects [1];
			// The shape, just added, is selected: it can be aligned to the label and arranged, not aligned to others.
			Assert.True (((ISupportsEnabled)alignToLabel.ButtonView).Enabled);
			Assert.True (((ISupportsEnabled)arrange.ButtonView).Enabled);
			Assert.False (((ISupportsEnabled)alignObjects.ButtonView).Enabled);

			Choose (alignToLabel.PayloadDictionary.Single (p => Equals (p.Value.MenuItemData, EAlignToLabel.Right)).Key);
			Assert.Equal (label.LayoutBounds.Right, shape.Layout.Rect.Right, 3);
			Choose (alignToLabel.PayloadDictionary.Single (p => Equals (p.Value.MenuItemData, EAlignToLabel.Middle)).Key);
			Assert.Equal (label.LayoutBounds.Top + label.LayoutBounds.Size.Height / 2, shape.Layout.Rect.Top + shape.Layout.Rect.Size.Height / 2, 3);
			Assert.Equal (label.LayoutBounds.Right, shape.Layout.Rect.Right, 3);

			Choose (arrange.PayloadDictionary.Single (p => Equals (p.Value.MenuItemData, EObjectArrange.SendToBack)).Key);
			Assert.Equal (new [] { shape, text }, label.LayoutManager.LabelObjects);
			var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
			Assert.Equal (new [] { shape, text }, editor.Subviews.OfType<SkiaLabelObject> ().Select (v => v.LabelObject));
			var xml = label.ToXml ();
			Assert.True (xml.IndexOf ("<ShapeObject") < xml.IndexOf ("<TextObject"));
			Assert.Same (shape, Assert.Single (ServiceLocator.Instance.CreateTypeFromInterface<ILabelService> ().SelectedObjects));

			// One undo step puts the order back, the next the middle alignment.
			MainThread.Invoke (() => ServiceLocator.Instance.CreateTypeFromInterface<IUndoService> ().Undo ());
			Assert.IsType<TextObject> (page.ViewModel.CurrentLabel.LayoutManager.LabelObjects [0]);
			Assert.Equal (shape.Layout.Rect.Top, page.ViewModel.CurrentLabel.LayoutManager.LabelObjects [1].Layout.Rect.Top, 3);

			Quit (thread, window);
		}
	
		[Fact]
		public void TheLockButtonAndTheLockSettingLockTheLayout ()
		{
			var prefs = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ();
			var thread = Start (out var window);
			try {
				var main = (MainViewController)window.ContentViewController;
				var page = (LabelDesignViewController)ShownPage (main);
				var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
				var lockButton = Outlet<LockedButton> (page.ChildViewControllers.OfType<ActionBarViewController> ().Single (), "_lockedButton");
				AddObject (page, EditPropertiesLoc.ObjectText);
				var text = Assert.Single (page.ViewModel.CurrentLabel.LayoutManager.LabelObjects);
				var start = text.Layout.Location;

				Click (lockButton);
				Assert.True (prefs.LayoutLocked);
				Drag (editor, text, 20, 20);
				Assert.Equal (start.X, text.Layout.Location.X);
				AddObject (page, EditPropertiesLoc.ObjectShape);
				Assert.Single (page.ViewModel.CurrentLabel.LayoutManager.LabelObjects);

				// The setting unlocks it again.
				Click (Outlet<NSView> (main, "_settingsButton"));
				var settings = Assert.IsType<SettingsViewController> (ShownPage (main));
				Click (Outlet<NSView> (settings, "LockLabelButton"));
				var toggle = Outlet<ToggleSwitch> (Assert.IsType<LockLabelSettingsViewController> (ShownPage (settings)), "_lockLabelToggleSwitch");
				Assert.True (toggle.Checked);
				Click (toggle);
				Click (Outlet<NSView> (settings, "SaveButton"));
				Assert.False (lockButton.IsLocked);
				Drag (editor, text, 20, 20);
				Assert.NotEqual (start.X, text.Layout.Location.X);
			} finally {
				prefs.LayoutLocked = false;
			}
			Quit (thread, window);
		}
	
		[Fact]
		public void TheLabelMenuCopiesPastesAndDeletesTheObjectRightClicked ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
			AddObject (page, EditPropertiesLoc.ObjectText);
			var objects = page.ViewModel.CurrentLabel.LayoutManager.LabelObjects;
			var text = Assert.Single (objects);
			MainThread.Invoke (() => LabelService.SelectedObjects = new System.Collections.Generic.List<ILabelObject> ());

			var menu = RightClick (editor, text);
			Assert.Same (text, Assert.Single (LabelService.SelectedObjects));
			Click (Outlet<DYMOButton> (menu, "_copyButton"));
			Assert.False (editor.LabelMenu.Shown);
			Click (Outlet<DYMOButton> (RightClick (editor, null), "_pasteButton"));
			Assert.Equal (2, objects.Count);
			var pasted = Assert.Single (LabelService.SelectedObjects);
			Assert.NotSame (text, pasted);
			Click (Outlet<DYMOButton> (RightClick (editor, pasted), "_deleteButton"));
			Assert.Same (text, Assert.Single (objects));

			Quit (thread, window);
		}

		[Fact]
		public void ObjectsChosenInTheSelectDialogAreSelectedAndEditedTogether ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
			AddObject (page, EditPropertiesLoc.ObjectText);
			AddObject (page, EditPropertiesLoc.ObjectShape);
			var objects = page.ViewModel.CurrentLabel.LayoutManager.LabelObjects;
			Drag (editor, objects [1], 40, 30);
			Assert.NotEqual (objects [0].Layout.Rect.Left, objects [1].Layout.Rect.Left);

			Click (Outlet<DYMOButton> (RightClick (editor, null), "_selectButton"));
			var dialog = WaitFor (() => NSApplication.SharedApplication.KeyWindow?.ContentViewController as SelectObjectsViewController);
			var boxes = Outlet<NSStackView> (dialog, "_stackView").Subviews.OfType<DYMOCheckBox> ().ToList ();
			Assert.Equal (2, boxes.Count);
			foreach (var box in boxes.Where (b => !b.IsChecked))
				MainThread.Invoke (() => box.GestureRecognizers.OfType<NSClickGestureRecognizer> ().Single ().Click (1));
			Click (Outlet<DYMOButton> (dialog, "_okButton"));
			WaitFor (() => LabelService.SelectedObjects.Count == 2 ? window : null);
			Assert.Equal (objects, LabelService.SelectedObjects);
			Assert.Equal (2, editor.Subviews.OfType<NSBox> ().Count ());

			var actionBar = page.ChildViewControllers.OfType<ActionBarViewController> ().Single ();
			var alignObjects = Outlet<AlignToObjectButton> (actionBar, "_alignToObjectButton");
			Assert.True (((ISupportsEnabled)alignObjects.ButtonView).Enabled);
			Choose (alignObjects.PayloadDictionary.Single (p => Equals (p.Value.MenuItemData, EAlignToLabel.Left)).Key);
			Assert.Equal (objects [0].Layout.Rect.Left, objects [1].Layout.Rect.Left, 3);

			// A right click on one of them keeps both selected: delete removes both, in one undo step.
			Click (Outlet<DYMOButton> (RightClick (editor, objects [1]), "_deleteButton"));
			Assert.Empty (objects);
			MainThread.Invoke (() => ServiceLocator.Instance.CreateTypeFromInterface<IUndoService> ().Undo ());
			Assert.Equal (2, page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Count);

			Quit (thread, window);
		}
	
		/// <summary>Whether the ruler's painting is dark at that point.</summary>
		static bool Dark (Ruler ruler, int x, int y)
		{
			using (var bitmap = SkiaSharp.SKBitmap.FromImage (ruler.Snapshot))
				return bitmap.GetPixel (x, y).Red < 200;
		}

		[Fact]
		public void TheRulersShowTicksInTheUnitsAtTheZoom ()
		{
			var prefs = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ();
			var thread = Start (out var window);
			try {
				var main = (MainViewController)window.ContentViewController;
				var page = (LabelDesignViewController)ShownPage (main);
				var ruler = Outlet<Ruler> (page, "_horizontalRuler");
				var vertical = Outlet<Ruler> (page, "_verticalRuler");
				// The window lays the rulers out along the editor.
				MainThread.Invoke (() => { ruler.Frame = new CGRect (0, 0, 500, 20); vertical.Frame = new CGRect (0, 0, 20, 300); });
				var zoomBar = page.ChildViewControllers.OfType<ZoomBarViewController> ().Single ();
				Click (Outlet<NSButton> (zoomBar, "_zoomInButton"));
				Click (Outlet<NSButton> (zoomBar, "_zoomInButton"));
				Assert.Equal (2f, ruler.ScaleFactor);
				// The units setting's radio, saved.
				void ChooseUnits (string radio)
				{
					Click (Outlet<NSView> (main, "_settingsButton"));
					var settings = Assert.IsType<SettingsViewController> (ShownPage (main));
					Click (Outlet<NSView> (settings, "UnitsOfMeasureButton"));
					Click (Outlet<NSButton> (Assert.IsType<UnitOfMeasureSettingsViewController> (ShownPage (settings)), radio));
					Click (Outlet<NSView> (settings, "SaveButton"));
				}
				ChooseUnits ("_englishRadioButton");
				// Imperial at 200%: an inch is 192 points, long ticks at the inches, middle ones at the halves, short at the eighths.
				Assert.True (Dark (ruler, 192, 2) && Dark (ruler, 384, 2));
				Assert.True (Dark (ruler, 96, 18) && !Dark (ruler, 96, 5));
				Assert.True (Dark (ruler, 24, 18) && !Dark (ruler, 24, 12) && !Dark (ruler, 30, 18));
				Assert.True (Dark (vertical, 2, 192) && !Dark (vertical, 2, 150));

				ChooseUnits ("_metricRadioButton");
				// A centimetre at 200% is 75.6 points, a millimetre 7.56.
				Assert.True (Dark (ruler, 75, 2) && Dark (ruler, 151, 2) && !Dark (ruler, 192, 10));
				Assert.True (Dark (ruler, 37, 18) && !Dark (ruler, 37, 5));
			} finally {
				prefs.RestoreFactorySettings ();
			}
			Quit (thread, window);
		}
	
		[Fact]
		public void ADraggedObjectSnapsToAnotherObjectsEdgeAndShowsTheSnapLine ()
		{
			var prefs = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ();
			var thread = Start (out var window);
			try {
				var main = (MainViewController)window.ContentViewController;
				var page = (LabelDesignViewController)ShownPage (main);
				var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
				AddObject (page, EditPropertiesLoc.ObjectText);
				AddObject (page, EditPropertiesLoc.ObjectShape);
				var text = page.ViewModel.CurrentLabel.LayoutManager.LabelObjects [0];
				var shape = page.ViewModel.CurrentLabel.LayoutManager.LabelObjects [1];
				Drag (editor, text, 50, 5);
				// The shape's left edge dragged to 2 points right of the text's right edge, below it.
				float ppi = 96 * editor.ScaleFactor;
				void DragShapeNearText (bool check)
				{
					var view = editor.Subviews.OfType<SkiaLabelObject> ().Single (v => v.LabelObject == shape);
					var at = editor.ConvertPointToView (new CGPoint (view.Frame.GetMidX (), view.Frame.GetMidY ()), null);
					var to = new CGPoint (at.X + (text.Layout.Rect.Right - shape.Layout.Rect.Left) * ppi + 2, at.Y + (text.Layout.Rect.Bottom - shape.Layout.Rect.Top) * ppi + 12);
					MainThread.Invoke (() => {
						editor.MouseDown (new NSEvent (NSEventType.LeftMouseDown, at, 1));
						editor.MouseDragged (new NSEvent (NSEventType.LeftMouseDown, to, 1));
					});
					if (check) {
						var line = Assert.Single (Outlet<System.Collections.Generic.List<SnapLineViewModel>> (editor.SnapFrame, "Snaps"), l => l.Payload.ResponderSnapLine == ESnapLine.Left);
						Assert.False (line.Payload.IsLabelEdge);
						Assert.Equal (text.Layout.Rect.Right, line.Point1.X, 3);
					}
					MainThread.Invoke (() => editor.MouseUp (new NSEvent (NSEventType.LeftMouseUp, to, 1)));
				}
				DragShapeNearText (true);
				Assert.Equal (text.Layout.Rect.Right, shape.Layout.Rect.Left, 4);
				Assert.Empty (Outlet<System.Collections.Generic.List<SnapLineViewModel>> (editor.SnapFrame, "Snaps"));

				// With the guides switched off in the rulers and guides setting, nothing snaps.
				Click (Outlet<NSView> (main, "_settingsButton"));
				var settings = Assert.IsType<SettingsViewController> (ShownPage (main));
				Click (Outlet<NSView> (settings, "RulersAndGuidesButton"));
				Click (Outlet<ToggleSwitch> (Assert.IsType<RulerSettingsViewController> (ShownPage (settings)), "_showGuidesToggleSwitch"));
				Click (Outlet<NSView> (settings, "SaveButton"));
				Assert.False (prefs.ShowGuides);
				DragShapeNearText (false);
				Assert.Equal (text.Layout.Rect.Right + 2 / ppi, shape.Layout.Rect.Left, 3);
			} finally {
				prefs.RestoreFactorySettings ();
			}
			Quit (thread, window);
		}
	}
}
