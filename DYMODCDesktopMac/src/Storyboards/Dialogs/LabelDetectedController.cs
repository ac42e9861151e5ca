/*
 * Drives the dialog that shows a detected label. One-way bindings copy three values from the view
 * model's LabelWrapper into the view: the label itself to the viewer control, the long name to the
 * headline field and the details line to the body field. The roll status control gets the printer
 * communication object once, by direct assignment. SetControlProperties styles the text and routes
 * the window's own close button through the view model's interaction service instead of letting
 * AppKit close the window.
 */
using System;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.Storyboards.Dialogs
{
	[Register("LabelDetectedController")]
	public class LabelDetectedController : BaseVMNoNewViewController<LabelDetectedViewModel>
	{
		#region Constructors

		public LabelDetectedController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public LabelDetectedController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public LabelDetectedController() : base("LabelDetected", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		#endregion

		#region Protected methods

		protected override void SetControlProperties()
		{
			// Scaling is on here, so the whole label fits the viewer; the preview dialog turns it
			// off and caps the size instead.
			_labelViewerControl.ScaleToFit = true;

			_nameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.Transparent, UIColors.TextColor);
			_detailsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.Body, UIColors.Transparent, UIColors.TextColor);
			// Long names end in an ellipsis on one line instead of wrapping into the details text
			// below.
			_nameTextField.LineBreakMode = NSLineBreakMode.TruncatingTail;
			// The window's close button ends the dialog (the lightbox hidden, the next dialog allowed).
			View.Window.StyleMask |= NSWindowStyle.Closable;
			// Returning false stops AppKit from closing the window itself, so the interaction
			// service stays the only path that takes the dialog down.
			View.Window.WindowShouldClose = sender => { ViewModel.UserInteractionService.CloseActiveWindow(); return false; };
		}

		protected override void InitializeBindings()
		{
			// The source path is dotted ("LabelWrapper.Label"), so the binding reads the nested
			// property; OneWay means the view model feeds the control and edits never flow back.
			Bindings.Add(BindingExtensions.ToDestination(FluentExtensions.FromSource(
				Binding<DYMO.LabelAPI.Interfaces.ILabel<DYMO.LabelAPI.Interfaces.ILayoutManager>>.Create(),
				ViewModel, nameof(ViewModel.LabelWrapper) + "." + nameof(ViewModel.LabelWrapper.Label)), _labelViewerControl,
				nameof(_labelViewerControl.Label)).OneWay().Bind());

			Bindings.Add(BindingExtensions.ToDestination(FluentExtensions.FromSource(
				Binding<string>.Create(),
				ViewModel, nameof(ViewModel.LabelWrapper) + "." + nameof(ViewModel.LabelWrapper.DisplayLongName)), _nameTextField,
				nameof(_nameTextField.StringValue)).OneWay().Bind());

			Bindings.Add(BindingExtensions.ToDestination(FluentExtensions.FromSource(
				Binding<string>.Create(),
				ViewModel, nameof(ViewModel.LabelWrapper) + "." + nameof(ViewModel.LabelWrapper.DetailsLineForListDisplay)), _detailsTextField,
				nameof(_detailsTextField.StringValue)).OneWay().Bind());

			// This is a plain assignment, not a binding, so a later change of PrinterCommunication
			// is not picked up. The as-cast gives null when the object does not implement
			// IRollStatus.
			_rollStatusControl.RollStatus = ViewModel.PrinterCommunication as LabelAPI.Public.Interfaces.IRollStatus;
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSTextField _detailsTextField { get; set; }

		[Outlet]
		private LabelViewerControl _labelViewerControl { get; set; }

		[Outlet]
		private NSTextField _nameTextField { get; set; }

		[Outlet]
		private RollStatusControl _rollStatusControl { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and clears it; the null checks let a second call
		/// pass without touching disposed objects.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_labelViewerControl != null)
			{
				_labelViewerControl.Dispose();
				_labelViewerControl = null;
			}

			if (_nameTextField != null)
			{
				_nameTextField.Dispose();
				_nameTextField = null;
			}

			if (_detailsTextField != null)
			{
				_detailsTextField.Dispose();
				_detailsTextField = null;
			}

			if (_rollStatusControl != null)
			{
				_rollStatusControl.Dispose();
				_rollStatusControl = null;
			}
		}

		#endregion
	}
}
