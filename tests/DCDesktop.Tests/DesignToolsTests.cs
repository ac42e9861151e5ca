using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;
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
	}
}
