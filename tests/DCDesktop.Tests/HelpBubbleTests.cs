using System;
using System.Linq;
using AppKit;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The help bubbles that the pages show on their first appearance.</summary>
	public class HelpBubbleTests
	{
		static HelpBubbleView Bubble (NSWindow window) => window.ContentViewController.View.Subviews.OfType<HelpBubbleView> ().SingleOrDefault ();

		static string Title (NSWindow window) => Bubble (window) is HelpBubbleView bubble ? Outlet<NSTextField> (bubble, "_titleTextField").StringValue : null;

		static void Next (NSWindow window) => Click (Outlet<NSButton> (Bubble (window), "_nextButton"));

		[Fact]
		public void TheTipsStepForthAndBackAndATipClosedForGoodStaysClosedAtTheNextStart ()
		{
			try {
				var thread = Start (out var window);
				Assert.Equal ("Add Objects", Title (window));
				Next (window);
				Assert.Equal ("Align Objects", Title (window));
				Click (Outlet<NSButton> (Bubble (window), "_previousButton"));
				Assert.Equal ("Add Objects", Title (window));
				Next (window);
				Next (window);
				Assert.Equal ("Object Properties", Title (window));
				Assert.Equal (440, Bubble (window).Frame.Width);
				Click (Outlet<NSButton> (Bubble (window), "_dontShowCheckBox"));
				Assert.True (Outlet<NSButton> (Bubble (window), "_nextButton").Hidden);
				// A click beside the bubble closes it.
				MainThread.Invoke (() => window.ContentViewController.View.Subviews.First (v => v.GetType ().Name == "HelpBubbleBackgroundView")
					.MouseDown (new NSEvent (NSEventType.LeftMouseDown, default, 1)));
				Assert.Null (Bubble (window));
				Quit (thread, window);

				thread = Start (out window, false);
				Assert.Equal ("Add Objects", Title (window));
				Next (window);
				// The last tip left: next closes it.
				Next (window);
				Assert.Null (Bubble (window));
				// The new label page's tips are placed above its boxes.
				Click (TopBarButton ((MainViewController)window.ContentViewController, "New"));
				Assert.NotNull (WaitFor (() => Title (window) == "Printer" ? "shown" : null));
				Assert.Equal (440, Bubble (window).Frame.Width);
				Quit (thread, window);
			} finally {
				ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ().RestoreFactorySettings ();
			}
		}
	}
}
