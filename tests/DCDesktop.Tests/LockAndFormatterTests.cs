using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using Xunit;
using static DCDesktop.Tests.DesktopApp;

namespace DCDesktop.Tests
{
	/// <summary>The design page's controls that a locked layout disables, and number fields that refuse other text.</summary>
	public class LockAndFormatterTests
	{
		[Fact]
		public void AlignAndArrangeStayDisabledWhileTheLayoutIsLockedWhateverIsSelected ()
		{
			var prefs = ServiceLocator.Instance.CreateTypeFromInterface<IDesktopPreferenceService> ();
			var thread = Start (out var window);
			try {
				var main = (MainViewController)window.ContentViewController;
				var page = (LabelDesignViewController)ShownPage (main);
				var actionBar = page.ChildViewControllers.OfType<ActionBarViewController> ().Single ();
				var alignToLabel = (ISupportsEnabled)Outlet<AlignToLabelButton> (actionBar, "_alignToLabelButton").ButtonView;
				var alignObjects = (ISupportsEnabled)Outlet<AlignToObjectButton> (actionBar, "_alignToObjectButton").ButtonView;
				var arrange = (ISupportsEnabled)Outlet<ArrangeObjectButton> (actionBar, "_arrangeObjectsButton").ButtonView;
				AddObject (page, EditPropertiesLoc.ObjectText);
				AddObject (page, EditPropertiesLoc.ObjectShape);

				// The lock label layout setting, saved.
				Click (Outlet<NSView> (main, "_settingsButton"));
				var settings = Assert.IsType<SettingsViewController> (ShownPage (main));
				Click (Outlet<NSView> (settings, "LockLabelButton"));
				Click (Outlet<ToggleSwitch> (Assert.IsType<LockLabelSettingsViewController> (ShownPage (settings)), "_lockLabelToggleSwitch"));
				Click (Outlet<NSView> (settings, "SaveButton"));
				page = Assert.IsType<LabelDesignViewController> (ShownPage (main));
				// A click on the text selects it.
				var editor = Outlet<LabelEditControl> (page, "_labelEditControl");
				var frame = editor.Subviews.OfType<SkiaLabelObject> ().Single (v => v.LabelObject == page.ViewModel.CurrentLabel.LayoutManager.LabelObjects [0]).Frame;
				var at = editor.ConvertPointToView (new CGPoint (frame.GetMidX (), frame.GetMidY ()), null);
				MouseDrag (editor, at, at);
				Assert.False (alignToLabel.Enabled || alignObjects.Enabled || arrange.Enabled);

				// The lock button unlocks it: the text can be aligned to the label and arranged.
				Click (Outlet<LockedButton> (actionBar, "_lockedButton"));
				Assert.True (alignToLabel.Enabled && arrange.Enabled);
				Assert.False (alignObjects.Enabled);
			} finally {
				prefs.LayoutLocked = false;
			}
			Quit (thread, window);
		}

		[Fact]
		public void LettersTypedInTheCountersStartAndAMarginFieldAreRefused ()
		{
			var thread = Start (out var window);
			var page = (LabelDesignViewController)ShownPage ((MainViewController)window.ContentViewController);
			AddObject (page, EditPropertiesLoc.ObjectCounter);
			var counter = (ICounterObject)page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();
			var start = Outlet<NSTextField> (Assert.IsType<CounterObjectController> (PropertyPane (page)), "_startNumberTextField");
			var was = (counter.StartAt, start.StringValue);
			MainThread.Invoke (() => start.TypeText ("abc"));
			Assert.Equal (was, (counter.StartAt, start.StringValue));

			AddObject (page, EditPropertiesLoc.ObjectLine);
			var line = page.ViewModel.CurrentLabel.LayoutManager.LabelObjects.Last ();
			var left = Outlet<NSTextField> (PropertyPane (page).ChildViewControllers.OfType<MarginEditingViewController> ().Single (), "_leftMarginTextField");
			MainThread.Invoke (() => left.TypeText ("0.1"));
			MainThread.Invoke (() => left.TypeText ("abc"));
			Assert.Equal (0.1f, line.Margin.Left, 4);

			Quit (thread, window);
		}
	}
}
