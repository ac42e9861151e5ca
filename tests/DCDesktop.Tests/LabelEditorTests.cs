using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The label editor of the design page: select, move, resize.</summary>
	public class LabelEditorTests
	{
		[Fact]
		public void AClickSelectsAnObjectAndADragMovesItInOneUndoStep ()
		{
			var thread = Start (out var window);
			var main = Assert.IsType<MainViewController> (window.ContentViewController);
			var page = (LabelDesignViewController)ShownPage (main);
			var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
			var labelService = ServiceLocator.Instance.CreateTypeFromInterface<ILabelService> ();
			AddObject (page, EditPropertiesLoc.ObjectText);
			var text = Assert.Single (page.ViewModel.CurrentLabel.LayoutManager.LabelObjects);
			var start = text.Layout.Location;
			MainThread.Invoke (() => labelService.SelectedObjects = new System.Collections.Generic.List<DYMO.LabelAPI.Interfaces.ILabelObject> ());

			var view = editor.Subviews.OfType<SkiaLabelObject> ().Single (v => v.LabelObject == text);
			var at = editor.ConvertPointToView (new CGPoint (view.Frame.X + 2, view.Frame.Y + 2), null);
			// Far enough (over 5 points) from the label's and its own guides that nothing snaps.
			MouseDrag (editor, at, new CGPoint (at.X + 9.6 * editor.ScaleFactor, at.Y + 9.6 * editor.ScaleFactor));
			Assert.Same (text, Assert.Single (labelService.SelectedObjects));
			Assert.Equal (start.X + 0.1f, text.Layout.Location.X, 3);
			Assert.Equal (start.Y + 0.1f, text.Layout.Location.Y, 3);

			MainThread.Invoke (() => ServiceLocator.Instance.CreateTypeFromInterface<IUndoService> ().Undo ());
			Assert.Equal (start.X, Assert.Single (editor.Label.LayoutManager.LabelObjects).Layout.Location.X, 3);

			Quit (thread, window);
		}

		[Fact]
		public void ADoubleClickedTextObjectTakesTheTypedTextInOneUndoStep ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
			AddObject (page, EditPropertiesLoc.ObjectAddress);
			var address = (ITextObject)page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();
			var before = address.FormattedText.Text;

			var view = editor.Subviews.OfType<SkiaLabelObject> ().Single (v => v.LabelObject == address);
			var at = editor.ConvertPointToView (new CGPoint (view.Frame.X + 2, view.Frame.Y + 2), null);
			MainThread.Invoke (() => {
				editor.MouseDown (new NSEvent (NSEventType.LeftMouseDown, at, 1));
				editor.MouseUp (new NSEvent (NSEventType.LeftMouseUp, at, 1));
				editor.MouseDown (new NSEvent (NSEventType.LeftMouseDown, at, 2));
				Assert.Equal (before, editor.TextEditor.StringValue);
				editor.TextEditor.TypeText ("Ann Smith");
				editor.TextEditor.TypeText ("Ann Smith\n1 Main St");
				editor.TextEditor.EndEditing ();
			});
			Assert.Null (editor.TextEditor);
			Assert.Equal ("Ann Smith\n1 Main St", address.FormattedText.Text);
			Assert.Contains ("1 Main St", ((DYMOLabel)page.ViewModel.CurrentLabel).ToXml ());

			MainThread.Invoke (() => ServiceLocator.Instance.CreateTypeFromInterface<IUndoService> ().Undo ());
			Assert.Equal (before, ((ITextObject)editor.Label.LayoutManager.LabelObjects.Last ()).FormattedText.Text);

			Quit (thread, window);
		}
	}
}
