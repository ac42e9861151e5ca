/*
 * Drives a printer status dialog with two collapsible sections: one for the Bluetooth discovery
 * mode and one for hiding or exposing the cutter. SetControlProperties sets titles, expands both
 * expanders and hooks their change events. InitializeBindings links each expander to its section's
 * height and visibility, links view-model flags to the radio buttons' state and Enabled values,
 * and links button presses to view-model commands. Each expander change recomputes the container
 * height as Originalsize minus the heights of any collapsed sections. HeightContainerConstraint
 * must be assigned before SetControlProperties runs, because that method dereferences it.
 */
using AppKit;
using CoreFoundation;
using DYMO.Application.Mac;
using DYMO.Application.Mac.MVVM.Binding;
using DYMO.Application.Mac.MVVM.Binding.Converters;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Printers;
using Foundation;
using System;
using System.Linq;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs.PrinterStatus
{
	#region class MLStatusController : BaseVMNoNewViewController<MLStatusViewModel>

	[Register("MLStatusController")]
	public class MLStatusController : BaseVMNoNewViewController<MLStatusViewModel>
	{
		#region Fields
		/// <summary>
		/// Section heights in points; each is both the converter's expanded value in the bindings
		/// and the amount subtracted from Originalsize on collapse, so the two stay in step.
		/// </summary>
		const float BTVIEWHEIGHT = 100;
		const float CCVIEWHEIGHT = 75;
		const float ERRORVIEWHEIGHT = 35;
		#endregion


		#region Properties
		/// <summary>
		/// Assigned from outside this class; UpdateErrorsConstraints writes its Constant on every
		/// expander change.
		/// </summary>
		public NSLayoutConstraint HeightContainerConstraint { get; set; }
		/// <summary>
		/// Full container height with both sections expanded, for example 300, which gives 200 with
		/// Bluetooth collapsed and 125 with both collapsed.
		/// </summary>
		public float Originalsize { get; set; }
		#endregion


		#region Constructors
		// Called when created from unmanaged code
		public MLStatusController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public MLStatusController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public MLStatusController() : base("MLStatus", NSBundle.MainBundle)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
		}
		#endregion


		#region Methods
		protected override void SetControlProperties()
		{
			_btDiscoveryExp.HeaderText = PrinterStatusLoc.BluetoothDisc;
			_btDiscoveryExp.HideSeparator = true;
			_btDiscoveryExp.ContentView = _btDiscoveryView;
			// Both expanders share one handler, so either one collapsing or expanding triggers a
			// height recompute.
			_btDiscoveryExp.OnValueChangeScroll += ExpanderValueChanged;
			_btDiscoveryExp.IsExpanded = true;

			_cutterCleaningExp.HeaderText = PrinterStatusLoc.CutterCleaning;
			_cutterCleaningExp.ContentView = _cutterCleaningView;
			_cutterCleaningExp.OnValueChangeScroll += ExpanderValueChanged;
			_cutterCleaningExp.IsExpanded = true;

			_alwaysDiscRadBtn.Title = PrinterStatusLoc.BTGeneral;
			_limitedDiscRadBtn.Title = PrinterStatusLoc.BTLimited;
			_noDiscRadBtn.Title = PrinterStatusLoc.BTOff;
			_hideCutterRadBtn.Title = PrinterStatusLoc.HideCutter;
			_exposeCutterRadBtn.Title = PrinterStatusLoc.ExposeCutter;

			// Starts hidden; the error bindings show it later only when an error is present.
			_errorMessageView.Hidden = true;
			// Sets Enabled directly so the buttons are right before the bindings exist; the
			// bindings keep them updated afterwards.
			_exposeCutterRadBtn.Enabled = _hideCutterRadBtn.Enabled = ViewModel.CanConnectToPrinter; 

			// With both expanders just set to expanded, this yields Originalsize unchanged.
			UpdateErrorsConstraints();
		}

		protected override void InitializeBindings()
		{
			// Runs before any Add, so calling this method again starts from the cleared collection
			// instead of stacking bindings.
			ClearBindings();
			// Maps IsExpanded to 0 or BTVIEWHEIGHT on the section's height constraint, re-read on
			// each OnValueChanged event from the expander.
			Bindings.Add(Binding<nfloat>.Create().FromSource(_btDiscoveryExp, "IsExpanded").ToDestination(_btDiscHeightConst, "Constant").OnSourceEvent(_btDiscoveryExp, "OnValueChanged").WithConverter(new BoolToNFloatConverter(0, BTVIEWHEIGHT)).OneWay().Bind());
			// Inverted so a collapsed expander hides its content view.
			Bindings.Add(Binding<bool>.Create().FromSource(_btDiscoveryExp, "IsExpanded").ToDestination(_btDiscoveryView, "Hidden").WithConverter(new InverseBoolConverter()).OneWay().Bind());

			Bindings.Add(Binding<nfloat>.Create().FromSource(_cutterCleaningExp, "IsExpanded").ToDestination(_cutterCleanHeightConst, "Constant").OnSourceEvent(_cutterCleaningExp, "OnValueChanged").WithConverter(new BoolToNFloatConverter(0, CCVIEWHEIGHT)).OneWay().Bind());
			Bindings.Add(Binding<bool>.Create().FromSource(_cutterCleaningExp, "IsExpanded").ToDestination(_cutterCleaningView, "Hidden").WithConverter(new InverseBoolConverter()).OneWay().Bind());

			// One bool-to-NSCellStateValue converter is shared by the four radio bindings that use
			// a plain mapping.
			IValueConverter<NSCellStateValue> cellValueConverter = ValueConverterFactory<NSCellStateValue>.CreateValueConverter( typeof(NSCellStateValue), typeof(bool) );

			// Updates are marshalled to the main thread, since AppKit controls must be changed
			// there.
			Bindings.Add(Binding<NSCellStateValue>.Create().FromSource(ViewModel, "IsBTGeneral").ToDestination(_alwaysDiscRadBtn, "State").WithConverter(cellValueConverter).OnMainThread().Bind());
			Bindings.Add(Binding<NSCellStateValue>.Create().FromSource(ViewModel, "IsBTLimited").ToDestination(_limitedDiscRadBtn, "State").WithConverter(cellValueConverter).OnMainThread().Bind());
			Bindings.Add(Binding<NSCellStateValue>.Create().FromSource(ViewModel, "IsBTNotDiscoverable").ToDestination(_noDiscRadBtn, "State").WithConverter(cellValueConverter).OnMainThread().Bind());
			Bindings.Add(Binding<NSCellStateValue>.Create().FromSource(ViewModel, "IsCutterExposed").ToDestination(_exposeCutterRadBtn, "State").WithConverter(cellValueConverter).OnMainThread().Bind());
			// The hide button reads the same IsCutterExposed flag through an inverting converter,
			// so exactly one of the two cutter buttons shows as on.
			Bindings.Add(Binding<NSCellStateValue>.Create().FromSource(ViewModel, "IsCutterExposed").ToDestination(_hideCutterRadBtn, "State").WithConverter(new BoolToNSCellValueInverseConverter(ViewModel.IsCutterExposed)).OnMainThread().Bind());

			// Presses run the commands; the buttons' on state then follows back from
			// IsCutterExposed through the bindings above.
			Bindings.Add(CommandBinding.Create().WhenButtonPressed(_hideCutterRadBtn).Execute(ViewModel.HideCutterCommand).Bind());
			Bindings.Add(CommandBinding.Create().WhenButtonPressed(_exposeCutterRadBtn).Execute(ViewModel.ExposeCutterCommand).Bind());

			// Each of the five radio buttons is enabled only while the view model reports the
			// printer can be connected.
			Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "CanConnectToPrinter").ToDestination(_hideCutterRadBtn, "Enabled").OneWay().OnMainThread().Bind());
			Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "CanConnectToPrinter").ToDestination(_exposeCutterRadBtn, "Enabled").OneWay().OnMainThread().Bind());

			Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "CanConnectToPrinter").ToDestination(_alwaysDiscRadBtn, "Enabled").OneWay().OnMainThread().Bind());
			Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "CanConnectToPrinter").ToDestination(_limitedDiscRadBtn, "Enabled").OneWay().OnMainThread().Bind());
			Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "CanConnectToPrinter").ToDestination(_noDiscRadBtn, "Enabled").OneWay().OnMainThread().Bind());

			// For a DummyPrinterCommunication no error bindings are made, so the error view keeps
			// the Hidden value SetControlProperties gave it.
			if(!(ViewModel.Printer.PrinterCommunication is DummyPrinterCommunication) ) 
			{
				// A null error is shown as empty text instead of null.
				Bindings.Add(Binding<string>.Create().FromSource(ViewModel, "Printer.PrinterCommunication.Error").ToDestination(_errorMessageLabel, "StringValue").WithConverter(new NullToEmptyStringConverter()).OnMainThread().Bind());
				// Whether the error is null decides whether the error view is hidden.
				Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "Printer.PrinterCommunication.Error").ToDestination(_errorMessageView, "Hidden").WithConverter(new NullToBoolConverter()).OnMainThread().Bind());
			}
		}

		private void ExpanderValueChanged(object sender, EventArgs e)
		{
			UpdateErrorsConstraints();
		}

		/// <summary>
		/// Recomputes the container height from scratch on each call instead of adjusting it. For
		/// example, with Originalsize 300 and only the cutter section collapsed, the result is 300
		/// - 75 = 225.
		/// </summary>
		void UpdateErrorsConstraints()
		{
			float newSize = Originalsize;

			if(!_btDiscoveryExp.IsExpanded) {
				newSize -= BTVIEWHEIGHT;
			}

			if(!_cutterCleaningExp.IsExpanded) {
				newSize -= CCVIEWHEIGHT;
			}

			HeightContainerConstraint.Constant = newSize;
		}

		/// <summary>
		/// Re-syncs only the two cutter buttons with CanConnectToPrinter; the discovery buttons
		/// rely on their bindings alone.
		/// </summary>
		public void UpdateControlsAfterWindowResignsKey()
		{
			_exposeCutterRadBtn.Enabled = _hideCutterRadBtn.Enabled = ViewModel.CanConnectToPrinter;
		}
		#endregion


		#region Outlets
		[Outlet]
		NSButton _alwaysDiscRadBtn { get; set; }

		[Outlet]
		NSLayoutConstraint _btDiscHeightConst { get; set; }

		[Outlet]
		ExpanderControl _btDiscoveryExp { get; set; }

		[Outlet]
		NSView _btDiscoveryView { get; set; }

		[Outlet]
		NSLayoutConstraint _cutterCleanHeightConst { get; set; }

		[Outlet]
		ExpanderControl _cutterCleaningExp { get; set; }

		[Outlet]
		NSView _cutterCleaningView { get; set; }

		[Outlet]
		NSTextField _errorMessageLabel { get; set; }

		[Outlet]
		NSView _errorMessageView { get; set; }

		[Outlet]
		NSLayoutConstraint _errorViewHeightConst { get; set; }

		[Outlet]
		NSButton _exposeCutterRadBtn { get; set; }

		[Outlet]
		NSButton _hideCutterRadBtn { get; set; }

		[Outlet]
		NSButton _limitedDiscRadBtn { get; set; }

		[Outlet]
		NSButton _noDiscRadBtn { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if(_alwaysDiscRadBtn != null) {
				_alwaysDiscRadBtn.Dispose();
				_alwaysDiscRadBtn = null;
			}

			if(_btDiscHeightConst != null) {
				_btDiscHeightConst.Dispose();
				_btDiscHeightConst = null;
			}

			if(_btDiscoveryExp != null) {
				_btDiscoveryExp.Dispose();
				_btDiscoveryExp = null;
			}

			if(_btDiscoveryView != null) {
				_btDiscoveryView.Dispose();
				_btDiscoveryView = null;
			}

			if(_cutterCleanHeightConst != null) {
				_cutterCleanHeightConst.Dispose();
				_cutterCleanHeightConst = null;
			}

			if(_cutterCleaningExp != null) {
				_cutterCleaningExp.Dispose();
				_cutterCleaningExp = null;
			}

			if(_cutterCleaningView != null) {
				_cutterCleaningView.Dispose();
				_cutterCleaningView = null;
			}

			if(_exposeCutterRadBtn != null) {
				_exposeCutterRadBtn.Dispose();
				_exposeCutterRadBtn = null;
			}

			if(_hideCutterRadBtn != null) {
				_hideCutterRadBtn.Dispose();
				_hideCutterRadBtn = null;
			}

			if(_limitedDiscRadBtn != null) {
				_limitedDiscRadBtn.Dispose();
				_limitedDiscRadBtn = null;
			}

			if(_noDiscRadBtn != null) {
				_noDiscRadBtn.Dispose();
				_noDiscRadBtn = null;
			}

			if(_errorMessageLabel != null) {
				_errorMessageLabel.Dispose();
				_errorMessageLabel = null;
			}

			if(_errorMessageView != null) {
				_errorMessageView.Dispose();
				_errorMessageView = null;
			}

			if(_errorViewHeightConst != null) {
				_errorViewHeightConst.Dispose();
				_errorViewHeightConst = null;
			}
		}
		#endregion
	}

	/// <summary>
	/// Inverse bool-to-cell-state converter for the hide button: reads turn the bool into an
	/// inverted state through MacCustomConverters, and writes turn a state back into a bool.
	/// </summary>
	internal class BoolToNSCellValueInverseConverter : IValueConverter<NSCellStateValue>
	{
		bool isCutterExposed;
		public BoolToNSCellValueInverseConverter(bool isCutterExposed)
		{
			this.isCutterExposed = isCutterExposed;
		}

		public Func<object, NSCellStateValue> PropertyGetConverter 
		{
			get 
			{
				return MacCustomConverters.ConvertBoolToStateInverse;
			}
		}

		public Func<NSCellStateValue, object> PropertySetConverter 
		{
			get 
			{
				return MacCustomConverters.ConvertStateToBool;
			}
		}
	}
	#endregion

}
