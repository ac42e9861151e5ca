/*
 * Runs the zoom toolbar. It binds ZoomBarViewModel's list of zoom steps and its current zoom to a
 * custom zoom button and a slider, and its zoom-in, zoom-out and fit buttons to the matching
 * commands. SetControlProperties takes the slider's range from the first and last entries of
 * ZoomValues.
 */
using System;
using AppKit;
using DYMO.Application.AllPlatforms;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
	/// <summary>
	/// Registers the class with the Objective-C runtime so a storyboard or XIB can create it by
	/// this name.
	/// </summary>
	[Register("ZoomBarViewController")]
	public class ZoomBarViewController : BaseVMViewController<ZoomBarViewModel>
	{
		public ZoomBarViewController(IntPtr handle) :
		base(handle)
		{
			Initialize();
		}

		// Called when created from unmanaged code
		[Export("initWithCoder:")]
		public ZoomBarViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		public ZoomBarViewController() :
		base("ZoomBarView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
			// Custom initialization
		}

		protected override void InitializeBindings()
		{
			{
				// Only the source-to-button direction is bound for the zoom step list.
				Bindings.Add(Binding<System.Collections.Generic.List<Double>>.Create().FromSource(ViewModel, "ZoomValues").ToDestination(_zoomButton, "ZoomValues").OneWay().Bind());

				// Naming ZoomLevelChanged as the destination event is how a zoom chosen in the
				// button is pushed back to CurrentZoom.
				Bindings.Add(Binding<Double>.Create().FromSource(ViewModel, "CurrentZoom").ToDestination(_zoomButton, "CurrentZoom").OnDestinationEvent(_zoomButton, "ZoomLevelChanged").Bind());
				// The slider shares the same CurrentZoom source, so a zoom set through the button
				// or a command also moves the slider.
				Bindings.Add(Binding<Double>.Create().FromSource(ViewModel, "CurrentZoom").ToDestination(_zoomSlider, "DoubleValue").Bind());

				Bindings.Add(CommandBinding.Create()
				             .WhenButtonPressed(_zoomToFitButton).Execute(ViewModel.ZoomToFitCommand)
				             .Bind());

				Bindings.Add(CommandBinding.Create()
				             .WhenButtonPressed(_zoomInButton).Execute(ViewModel.ZoomInCommand)
				             .Bind());

				Bindings.Add(CommandBinding.Create()
				             .WhenButtonPressed(_zoomOutButton).Execute(ViewModel.ZoomOutCommand)
				             .Bind());
			}
		}

		protected override void SetControlProperties()
		{
			base.SetControlProperties();

			// Layer-backing has to be on before Layer is read; without it, Layer is null.
			_zoomBarView.WantsLayer = true;
			_zoomBarView.Layer.BackgroundColor = Application.Mac.Styles.UIColors.UIDetailColor.CGColor;

			_zoomInButton.ToolTip = ZoomBarLoc.ZoomIn;
			_zoomOutButton.ToolTip = ZoomBarLoc.ZoomOut;
			_zoomToFitButton.ToolTip = ZoomBarLoc.FitToScreen;
			_zoomSlider.ToolTip = ZoomBarLoc.ZoomLabel;
			// Assumes ZoomValues is non-empty and in ascending order. For steps 0.25 through 4.0,
			// the slider spans 0.25 to 4.0. An empty list throws here.
			_zoomSlider.MinValue = ViewModel.ZoomValues[0];
			_zoomSlider.MaxValue = ViewModel.ZoomValues[ViewModel.ZoomValues.Count - 1];
		}

		#region Outlets
#pragma warning disable 0169, 0649 // Potential disable
		[Outlet]
		private AppKit.NSView _zoomBarView { get; set; }

		[Outlet]
		private DYMO.DCDesktop.Mac.CustomControls.ZoomButton _zoomButton { get; set; }

		[Outlet]
		private AppKit.NSButton _zoomInButton { get; set; }

		[Outlet]
		private AppKit.NSButton _zoomOutButton { get; set; }

		[Outlet]
		private AppKit.NSSlider _zoomSlider { get; set; }

		[Outlet]
		private AppKit.NSButton _zoomToFitButton { get; set; }
#pragma warning restore 0169, 0649 // Restore warning

		/// <summary>
		/// Disposes each outlet that is set and clears its reference, so a repeat call does
		/// nothing.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_zoomBarView != null)
			{
				_zoomBarView.Dispose();
				_zoomBarView = null;
			}
			if (_zoomButton != null)
			{
				_zoomButton.Dispose();
				_zoomButton = null;
			}
			if (_zoomSlider != null)
			{
				_zoomSlider.Dispose();
				_zoomSlider = null;
			}
			if (_zoomToFitButton != null)
			{
				_zoomToFitButton.Dispose();
				_zoomToFitButton = null;
			}
			if (_zoomOutButton != null)
			{
				_zoomOutButton.Dispose();
				_zoomOutButton = null;
			}
			if (_zoomInButton != null)
			{
				_zoomInButton.Dispose();
				_zoomInButton = null;
			}
		}
		#endregion
	}
}
