/*
 * A dialog that searches for network printers, lets the user pick one and name it, then shows
 * install progress and outcome. Showing the view runs SearchForPrintersCommand. Found printers
 * appear in a collection view whose data source is rebuilt from DiscoveredPrinters on every
 * change, and the chosen item is written to SelectedPrinter. One-way bindings hide the first-page
 * controls when IsOnFirstPage turns false. They also copy IsInstalling and IsComplete into this
 * controller's own properties, whose setters rewrite the instructions text, run the progress
 * indicator and shrink the view.
 */
using System;
using System.Linq;
using System.Collections.Specialized;

using CoreGraphics;
using Foundation;
using AppKit;

using DYMO.Application.Mac.Helpers;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.DataSources;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
	public partial class AddNetworkPrinterController : Application.Mac.ViewControllers.BaseVMNoNewViewController<AddNetworkPrinterViewModel>
	{
		#region Constructors
		private bool _isInstalling;
		private bool _isComplete;

		/// <summary>
		/// Set by the IsInstalling binding. True changes the text, starts the indicator and resizes
		/// the view, while false only stops the indicator.
		/// </summary>
		public bool IsInstalling 
		{ 
			get 
			{ 
				return _isInstalling; 
			}
			set 
			{
				_isInstalling = value;

				if (value)
				{
					// ViewModel.SelectedPrinter must be non-null once installing starts, since its
					// DisplayName goes into the progress text.
					_instructionsTextField.StringValue = String.Format (InstallationPageLoc.Install_Progress_1, ViewModel.SelectedPrinter.DisplayName);
					_progressIndicator.StartAnimation (this);
					// Height becomes 150 and Y rises by half the removed height, keeping the
					// vertical centre: a frame at Y 100 with height 450 becomes Y 250, height 150.
					// A second true leaves it as is, since (150 - 150) / 2 is 0.
					View.Frame = new CGRect (View.Frame.Left, View.Frame.Top + (View.Frame.Height - 150) / 2, View.Frame.Width, 150);
				}
				else
				{
					_progressIndicator.StopAnimation (this);
				}
			}
		}

		public bool IsComplete {
			get {
				return _isComplete;
			}
			set {
				_isComplete = value;

				if (value)
				{
					// HasError picks the error text; otherwise the success text names the selected
					// printer. Setting false only stores the value.
					_instructionsTextField.StringValue = ViewModel.HasError ? InstallationPageLoc.Install_Error_1 : String.Format (InstallationPageLoc.Install_Success_1, ViewModel.SelectedPrinter.DisplayName);
				}
			}
		}

		public AddNetworkPrinterController(IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		[Export("initWithCoder:")]
		public AddNetworkPrinterController(NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public AddNetworkPrinterController() : base ("AddNetworkPrinter", NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}
		#endregion

		#region Overrides
		protected override void SetControlProperties()
		{
			_mainView.WantsLayer = true;
			_mainView.Layer.BackgroundColor = Application.Mac.Styles.UIColors.UIMain.CGColor;
			_mainView.Layer.CornerRadius = 5;

			// Registers the item nib under the identifier networkPrinterItem before the delegate
			// and data source are attached.
			_printersCollectionView.RegisterNib (new NSNib ("NetworkPrinterCollectionViewItem", NSBundle.MainBundle), "networkPrinterItem");

			CollectionViewChangedDelegate collDelegate = new CollectionViewChangedDelegate ();
			collDelegate.SelectionChanged += CollDelegate_SelectionChanged;
			_printersCollectionView.Delegate = collDelegate;
			// This first data source is replaced by DiscoveredPrinters_CollectionChanged each time
			// the list changes.
			_printersCollectionView.DataSource = new NetworkPrinterDataSource (ViewModel.DiscoveredPrinters);
			ViewModel.DiscoveredPrinters.CollectionChanged += DiscoveredPrinters_CollectionChanged;

			_scanningTextField.StringValue = PrinterSelectPageLoc.NoPrinters;
			_scanningTextField.SetLabelStyle (NSTextFieldExtension.EStyles.Body, Application.Mac.Styles.UIColors.Transparent, Application.Mac.Styles.UIColors.TextColor);

			_titleTextField.StringValue = MainWindowLoc.Window_Caption;
			_titleTextField.SetLabelStyle (NSTextFieldExtension.EStyles.Title);

			_instructionsTextField.StringValue = PrinterSelectPageLoc.PrinterInstructions;
			_instructionsTextField.SetLabelStyle (NSTextFieldExtension.EStyles.Body);

			_availableTitleTextField.StringValue = PrinterSelectPageLoc.AvailablePrinters;
			_availableTitleTextField.SetLabelStyle (NSTextFieldExtension.EStyles.HeadLine);

			_nextButton.Text = MainWindowLoc.Footer_Next;
			_nextButton.Style = DYMOButton.EDYMOButtonStyle.Primary;
			_cancelButton.Text = MainWindowLoc.Footer_Cancel;
			_cancelButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
			_finishedButton.Text = MainWindowLoc.Footer_Finish;
			_finishedButton.Style = DYMOButton.EDYMOButtonStyle.Primary;
		}

		protected override void InitializeBindings ()
		{
			Bindings.Add (Binding
				.Create<bool> ().FromSource (((AddNetworkPrinterViewModel)ViewModel), vm => vm.PrintersFound).ToDestination (_scanningTextField, vw => vw.Hidden).OneWay ().Bind ());
			Bindings.Add (Binding
				.Create<bool> ().FromSource (((AddNetworkPrinterViewModel)ViewModel), vm => vm.IsInstalling).ToDestination (this, vw => vw.IsInstalling).OneWay ().Bind ());
			Bindings.Add (Binding
				.Create<bool> ().FromSource (((AddNetworkPrinterViewModel)ViewModel), vm => vm.IsComplete).ToDestination (this, vw => vw.IsComplete).OneWay ().Bind ());
			// InverseBoolConverter makes Hidden the opposite of IsComplete, so the finish button
			// shows only once IsComplete is true.
			Bindings.Add (Binding
				.Create<bool> ().FromSource (((AddNetworkPrinterViewModel)ViewModel), vm => vm.IsComplete).ToDestination (_finishedButton, vw => vw.Hidden).WithConverter (new InverseBoolConverter ()).OneWay ().Bind ());
			// This binding has no OneWay, unlike the others. Edits in the name field (each change
			// of the field) flow into DesiredPrinterName.
			Bindings.Add (Binding
				.Create<string> ().FromSource (_printerNameTextField, c => c.StringValue).OnSourceEvent (_printerNameTextField, "Changed").ToDestination (ViewModel, vm => vm.DesiredPrinterName).Bind ());
			Bindings.Add (CommandBinding.Create ()
				.WhenButtonPressed (_nextButton).Execute (ViewModel.NextCommand).Bind ());
			Bindings.Add (CommandBinding.Create ()
				.WhenButtonPressed (_cancelButton).Execute (ViewModel.CancelCommand).Bind ());
			// The finish button runs the same CancelCommand as the cancel button.
			Bindings.Add (CommandBinding.Create ()
				.WhenButtonPressed (_finishedButton).Execute (ViewModel.CancelCommand).Bind ());

			// All seven views are hidden once IsOnFirstPage turns false, because the inverse
			// converter maps false to Hidden true.
			NSView [] firstPageViews = { _availableTitleTextField, _scrollView, _changePrinterTitleTextField, _changePrinterDescTextField, _printerNameTextField, _cancelButton, _nextButton };
			foreach (NSView nsv in firstPageViews)
			{
				Bindings.Add (Binding
					.Create<bool> ().FromSource (ViewModel, vm => vm.IsOnFirstPage).ToDestination (nsv, vw => vw.Hidden).WithConverter (new InverseBoolConverter ()).OneWay ().Bind ());
			}
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear ();
			this.View.Window.MakeTransparent ();

			// The printer search starts again every time the view is about to appear.
			ViewModel.SearchForPrintersCommand.Execute (null);
		}
		#endregion

		#region Methods
		private void CollDelegate_SelectionChanged (object sender, EventArgs e)
		{
			// With nothing selected, SelectedPrinter is cleared. NSSet has no order, so with
			// several selections whichever index path enumerates first is used. If the lookup
			// yields no NetworkPrinterCollectionViewItem, the previous SelectedPrinter stays.
			NSSet indexSet = _printersCollectionView.SelectionIndexPaths;

			if (indexSet.Count == (nuint)0)
			{
				ViewModel.SelectedPrinter = null;
			}
			else
			{
				NSIndexPath index = indexSet.First () as NSIndexPath;
				NetworkPrinterCollectionViewItem item = _printersCollectionView.ItemAtIndex (index.Item) as NetworkPrinterCollectionViewItem;
				if (item != null)
				{
					ViewModel.SelectedPrinter = item.Printer;
				}
			}
			// Runs in every branch so the command manager re-queries command state after any
			// selection change.
			DYMOCommandManager.Instance.InvalidateRequerySuggested ();
		}

		private void DiscoveredPrinters_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
		{
			// A fresh data source over the same collection replaces the old one on every change
			// notification, whatever kind of change it reports.
			_printersCollectionView.DataSource = new NetworkPrinterDataSource (ViewModel.DiscoveredPrinters);
		}
		#endregion
	}
}
