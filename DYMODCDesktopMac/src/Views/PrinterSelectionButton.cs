/*
 * Shows the current printer in a popup button and lists the available printers in its menu. The
 * header holds the printer's image, name, connection status, battery and a labels-detected area.
 * Setting Printers rebuilds the menu and falls back to the first printer when the current one is
 * missing; setting CurrentPrinter raises CurrentPrinterChanged, moves the check mark and refreshes
 * the header. Connection, label-detection and battery notifications may arrive on any thread, so
 * every view change is marshalled onto the main thread. The chevron follows the menu's open state,
 * and each open or close is reported through IsOpenChanged.
 */
using System;
using System.Linq;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.DCDesktop.Mac.CustomControls.MenuItems;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Resources.Localization;
using AppKit;
using CoreGraphics;
using Foundation;

namespace DYMO.DCDesktop.Mac.Views
{
	[Register("PrinterSelectionButton")]
	public class PrinterSelectionButton: BasePopUpButton
	{
		[Outlet]
		NSImageView _batteryImageview { get; set; }

		[Outlet]
		NSTextField _batteryLevelLabel { get; set; }
		
		[Outlet]
		NSImageView _chevronImageView { get; set;}

		[Outlet]
		NSView _contentView { get; set; }
		
				
		[Outlet]
		NSTextField _DYMOLabelsDetectedString { get; set; }
		
		[Outlet]
		NSTextField _DYMOLabelsDetectedString2 { get; set; }

		[Outlet]
		NSStackView _labelsDetectedView { get; set; }
		
		[Outlet]
		NSImageView _printerImageView { get; set; }
				
		[Outlet]
		NSTextField _printerNameTextField { get; set; }
		
		[Outlet]
		NSImageView _printerStatusImageView { get; set; }
		
		[Outlet]
		NSTextField _printerStatusTextField { get; set; }
		
		[Outlet]
		NSBox _verticalLineBox { get; set; }
		
		/// <summary>
		/// Stays null until first assigned; UpdateViews and UpdateBatteryInfo both assume it is
		/// set.
		/// </summary>
		private IPrinter _currentPrinter;
	    private EnumerableCollection<IPrinter> _printers;
		/// <summary>
		/// A factory rather than an item, because BuildMenu needs a fresh menu item on every
		/// rebuild.
		/// </summary>
		private Func<NSMenuItem> _extraMenuItem;
		private bool _disableLabelsDetectedView;
		
		/// <summary>
		/// Raised from PopupVisibilityChanged with true when the menu opens and false when it
		/// closes.
		/// </summary>
		public event EventHandler<bool> IsOpenChanged;

		public PrinterSelectionButton(IntPtr handle) : base (handle)
		{
			Initialize();
		}
		
		[Export("initWithCoder:")]
		public PrinterSelectionButton(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		[Export("initWithFrame:")]
		public PrinterSelectionButton(CGRect frameRect) : base(frameRect)
		{
			Initialize();
		}
		
		void Initialize()
		{
			NSArray objects;
			NSBundle.MainBundle.LoadNibNamed("PrinterSelectionButton",this,out objects);
			
			// The nib's content view becomes the button's visible view, sized to the bounds and
			// resizing with them.
			ButtonView = _contentView;
			
			_contentView.Frame = Bounds;
			_contentView.AutoresizingMask = NSViewResizingMask.HeightSizable|NSViewResizingMask.WidthSizable;
			
			SetStyles();

			// The handler runs for every printer's connection change, not only the current
			// printer's.
			var eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
			((DYMOEvent<IPrinterCommunication>) eventService.GetEvent<PrinterConnectionChangedEvent>()).Subscribe(OnPrinterConnectionChanged, default(EDYMOEventType));
		}
		
		public IPrinter CurrentPrinter
		{
			get { return _currentPrinter; }
			set
			{
				// A null value throws here. Assigning the same printer again raises nothing and
				// refreshes nothing. The event fires before the check marks and header are
				// updated.
				if (!value.Equals(_currentPrinter))
				{
					_currentPrinter = value;
					if(CurrentPrinterChanged!= null)
					{
						CurrentPrinterChanged(this, EventArgs.Empty);
					}
					
					UpdateCheckMarks();
					UpdateViews();
				}
			}
		}
		
		public event EventHandler CurrentPrinterChanged;
		
		public EnumerableCollection<IPrinter> Printers
		{
			get { return _printers; }
			set
			{
				// An empty list throws at First() whenever the current printer is not in it, so
				// callers must supply at least one printer.
				if (!value.Equals(_printers))
				{
					_printers = value;
					BuildMenu();

					// Example: current A, new list [B, C]: the menu is rebuilt first, then
					// CurrentPrinter becomes B, so the check mark lands on the new row for B. On
					// the first assignment the current printer is still null and is normally
					// replaced by the first printer.
					if (!_printers.Contains(CurrentPrinter))
					{
						CurrentPrinter = _printers.First();
					}
				}
			}
		}
		
		public Func<NSMenuItem> ExtraMenuItem
		{
			get { return _extraMenuItem; }
			set
			{
				// Rebuilding walks Printers, so Printers must be set before this; a null list
				// makes the foreach throw.
				_extraMenuItem = value;
				BuildMenu();
			}
		}
		
		/// <summary>
		/// A second row under the extra row (adding a network printer); its factory is also called on every rebuild.
		/// </summary>
		public Func<NSMenuItem> AddNetworkPrinterMenuItem { get; set; }

		/// <summary>
		/// True hides the labels-detected stack and shows the vertical line and the second string;
		/// false does the reverse. Outlets are null-checked so the setter also works while they are
		/// unset or released.
		/// </summary>
		public bool DisableLabelsDetectedview
		{
			get { return _disableLabelsDetectedView; }
			set
			{
				_disableLabelsDetectedView =value;
				if(_labelsDetectedView != null)
				{
					_labelsDetectedView.Hidden =value;
				}
				
				if(_verticalLineBox != null)
				{
					_verticalLineBox.Hidden = !value;
				}
				
				if(_DYMOLabelsDetectedString2 != null)
				{
					_DYMOLabelsDetectedString2.Hidden = !value;
				}
			}
		}
		
		/// <summary>
		/// The payload is the printer registered for that row in BuildMenu.
		/// </summary>
		private void MenuSelected(object payload)
		{
			CurrentPrinter = (IPrinter) payload;
		}
		
		private void BuildMenu()
		{
			// Rows are 458 wide: 110 high for printers that report roll status, 60 for others, and
			// 46 for the extra rows.
			PopUpMenu.RemoveAllItems();
			var rectSingle =  new CGRect( new CGPoint(), new CGSize(458,60));
			var rectMulti =  new CGRect( new CGPoint(), new CGSize(458,110));
			
			foreach (IPrinter printer in Printers)
			{
				var printerMenuItem = new PrinterMenuItem(printer,printer.PrinterCommunication is IRollStatus? rectMulti : rectSingle);
				var printerMenuItemView = printerMenuItem.View as PrinterMenuItemView;
				// Each new row view reports label-detection changes here; only the current
				// printer's changes reach the header.
				printerMenuItemView.OnLabelsDetectedChanged += LabelsDetectedChanged;
				 AddMenuItem(printerMenuItem, MenuSelected, printer);
			}
			
			if(ExtraMenuItem !=null)
			{
				var extra = ExtraMenuItem();
				extra.View.Frame = new CGRect( new CGPoint(), new CGSize(458,46));
				// Extra rows carry no callback or payload and are not PrinterMenuItems, so
				// UpdateCheckMarks skips them.
				AddMenuItem(extra, null, null);
			}

			if (AddNetworkPrinterMenuItem != null)
			{
				var add = AddNetworkPrinterMenuItem();
				add.View.Frame = new CGRect(new CGPoint(), new CGSize(458, 46));
				AddMenuItem(add, null, null);
			}
			
			// The rows are new objects, so the check mark has to be set again.
			UpdateCheckMarks();
		}
		
		private void SetStyles()
		{
			_printerNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine);
			_printerStatusTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
			_printerNameTextField.TextColor = UIColors.TextColor;
			_printerStatusTextField.TextColor = UIColors.TextColor;
			_batteryLevelLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
			_batteryLevelLabel.TextColor = UIColors.TextColor;
			_DYMOLabelsDetectedString.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
			// Default text until a printer reports a roll validity name.
			_DYMOLabelsDetectedString.StringValue = PrinterStatusLoc.LabelsDetected;
			_DYMOLabelsDetectedString2.StringValue = PrinterStatusLoc.LabelsDetected;
		}

		private void OnPrinterConnectionChanged(IPrinterCommunication printerCommunication)
		{
			// All view work runs on the main thread. Every printer row is told about the change,
			// but the header is refreshed only when the change belongs to the current printer's
			// communication object.
			NSApplication.SharedApplication.InvokeOnMainThread(()=>
			{
				foreach (var item in PopUpMenu.Items)
				{
					if (item is PrinterMenuItem)
					{
						var printerMenuItem = (PrinterMenuItem)item;
						var printerMenuItemView = printerMenuItem.View as PrinterMenuItemView;
						
						printerMenuItemView.OnPrinterConnectionChanged(printerCommunication);
					}
				}

				if (CurrentPrinter != null && CurrentPrinter.PrinterCommunication == printerCommunication)
				{
					_printerStatusImageView.Image = NSImage.ImageNamed(PrinterImageHelper.ConnectionImageName(CurrentPrinter));
					_printerStatusTextField.StringValue = PrinterImageHelper.ConnectionStatusString(CurrentPrinter);
					_printerNameTextField.StringValue = CurrentPrinter.Name;
					UpdateBatteryInfo();
				}
			});
		}
		
		public void LabelsDetectedChanged(object sender, EventArgs e)
		{
			// A sender that is not an IPrinter becomes null and cannot match a printer that has
			// been set.
			IPrinter printer = sender as IPrinter;
			if(printer == CurrentPrinter)
			{
				var text = "";
				var result = false;

				var detector = printer.PrinterCommunication as IRollStatus;
				if (detector != null)
				{
					// The stack is shown only if a consumable is present and the view is not
					// disabled. A printer without roll status hides it and leaves the text
					// unchanged. The values are computed on the calling thread and applied on the
					// main thread.
					result = detector.CurrentConsumable != null && !DisableLabelsDetectedview;
					text = DisplayAttributeHelper.GetDisplayName(detector.RollValidity);
				}

				NSApplication.SharedApplication.InvokeOnMainThread(()=>
				{
					_labelsDetectedView.Hidden = !result;
					if(!string.IsNullOrEmpty(text))
					{
						_DYMOLabelsDetectedString.StringValue =text;
						_DYMOLabelsDetectedString2.StringValue =text;
					}
				});
			}
		}
		
		private void UpdateViews()
		{
			// Requires CurrentPrinter to be non-null; this runs only from its setter after the
			// value is stored.
			_printerImageView.Image = NSImage.ImageNamed( PrinterImageHelper.ImageName(CurrentPrinter,false, true) );
			_printerNameTextField.StringValue = CurrentPrinter.Name;
			_printerStatusTextField.StringValue = PrinterImageHelper.ConnectionStatusString(CurrentPrinter);
			_printerStatusImageView.Image = NSImage.ImageNamed( PrinterImageHelper.ConnectionImageName(CurrentPrinter));
			
			var battery = CurrentPrinter.PrinterCommunication as IBattery;
			if (battery != null)
			{
			    // Removing before adding keeps a single subscription when the same printer is
			    // shown again.
			    battery.BatteryLevelChanged -= BatteryChanged;
			    battery.BatteryLevelChanged += BatteryChanged;
			}
			
			// Here result means "hide". Example: a roll printer with the view enabled and a
			// consumable present gives false, so the stack is shown. A disabled view or a printer
			// without roll status keeps true and hides it.
			var result = true;
			var detector = CurrentPrinter.PrinterCommunication as IRollStatus;
			if (detector!= null)
			{
				if (!DisableLabelsDetectedview)
				{
					result = detector.CurrentConsumable == null;
				}
				
				var text = DisplayAttributeHelper.GetDisplayName(detector.RollValidity);
				if(!string.IsNullOrEmpty(text))
				{
					_DYMOLabelsDetectedString.StringValue =text;
					_DYMOLabelsDetectedString2.StringValue =text;
				}
			}
			_labelsDetectedView.Hidden = result;
			
			UpdateBatteryInfo();

		}

		/// <summary>
		/// Battery events can come from any thread; UpdateBatteryInfo marshals to the main thread
		/// itself.
		/// </summary>
		private void BatteryChanged(object sender, int e)
		{
		    UpdateBatteryInfo();
		}
		
		/// <summary>
		/// hideInfo is set and read inside the main-thread block, so the views only change on the
		/// main thread.
		/// </summary>
		private void UpdateBatteryInfo()
		{
			var hideInfo = true;
			NSApplication.SharedApplication.InvokeOnMainThread(()=>
			{
				var battery = CurrentPrinter.PrinterCommunication as IBattery;
				// Battery details appear only for a battery-capable printer that reports itself
				// connected; otherwise both battery views stay hidden.
				if (battery != null && (CurrentPrinter.PrinterCommunication as IPrinterConnected).Connected)
				{
					// The localized format string receives the battery level as its argument.
					_batteryLevelLabel.StringValue =  string.Format(Localization.PrinterSelectionLoc.BatteryPercentage, battery.BatteryLevel);
					_batteryImageview.Image = NSImage.ImageNamed(PrinterImageHelper.BatteryImageName(battery));
					hideInfo = false;
				}

				_batteryImageview.Hidden = _batteryLevelLabel.Hidden = hideInfo;
				// The line shows when battery info is visible or the labels-detected view is
				// disabled. Example: no battery and not disabled gives hidden. This overrides the
				// visibility set by the DisableLabelsDetectedview setter.
				_verticalLineBox.Hidden = hideInfo && !DisableLabelsDetectedview;
			});
		}
		
		private void UpdateCheckMarks()
		{
			// Only printer rows are visited; exactly the row whose payload is the current printer
			// (by reference) ends up checked.
			foreach (PrinterMenuItem printerItem in PayloadDictionary.Keys.OfType<PrinterMenuItem>())
			{
				var printer = (IPrinter)PayloadDictionary[printerItem].MenuItemData;
				if (printer != CurrentPrinter)
				{
					((PrinterMenuItemView)printerItem.View).Checked = false;
				}
				else
				{
					((PrinterMenuItemView)printerItem.View).Checked = true;
				}
			}
		}

		protected override void PopupVisibilityChanged(bool isOpen)
		{
			// With no chevron outlet the method returns early, so IsOpenChanged is not raised
			// either.
			if (_chevronImageView == null)
			{
				return;
			}

			// For a menu below the button, an open menu shows chevron-up and a closed one
			// chevron-down; a menu above swaps the two.
			if (PopUpLocation == EPopUpLocation.Below)
			{
				_chevronImageView.Image = NSImage.ImageNamed(isOpen ? "chevron-up" : "chevron-down");
			}
			else
			{
				_chevronImageView.Image = NSImage.ImageNamed(isOpen ? "chevron-down" : "chevron-up");
			}

			IsOpenChanged?.Invoke(this, isOpen);
		}

		/// <summary>
		/// Disposes each connected outlet and clears its field; a null check skips outlets that are
		/// already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
		   if (_batteryImageview != null) {
				_batteryImageview.Dispose ();
				_batteryImageview = null;
			}
		   if (_batteryLevelLabel != null) {
				_batteryLevelLabel.Dispose ();
				_batteryLevelLabel = null;
			}	
			if(_chevronImageView != null) {
				_chevronImageView.Dispose();
				_chevronImageView= null;
			}
			if (_contentView != null) {
				_contentView.Dispose ();
				_contentView = null;
			}
			if (_printerImageView != null) {
				_printerImageView.Dispose ();
				_printerImageView = null;
			}
			if (_printerNameTextField != null) {
				_printerNameTextField.Dispose ();
				_printerNameTextField = null;
			}
			if (_printerStatusImageView != null) {
				_printerStatusImageView.Dispose ();
				_printerStatusImageView = null;
			}
			if (_printerStatusTextField != null) {
				_printerStatusTextField.Dispose ();
				_printerStatusTextField = null;
			}
			if (_verticalLineBox != null) {
				_verticalLineBox.Dispose ();
				_verticalLineBox = null;
			}
			if (_labelsDetectedView != null) {
				_labelsDetectedView.Dispose ();
				_labelsDetectedView = null;
			}
			if (_DYMOLabelsDetectedString != null) {
				_DYMOLabelsDetectedString.Dispose ();
				_DYMOLabelsDetectedString = null;
			}
						if (_DYMOLabelsDetectedString2 != null) {
				_DYMOLabelsDetectedString2.Dispose ();
				_DYMOLabelsDetectedString2 = null;
			}
		}
   }
}
