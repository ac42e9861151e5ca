/*
 * Shows how many labels remain on the current roll, or a not-in-printer message, for the label
 * described by LabelInfoWrapper. The view comes from the RollStatusControl nib. Each property
 * setter, and each RollStatusChanged event from the assigned IRollStatus, calls UpdateUI, which
 * recomputes visibility, count text, fill color and the small or large layout on the main thread.
 */
using System;
using System.Windows.Input;
using AppKit;
using DYMO.Application.Mac.Styles;
using CoreGraphics;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("RollStatusControl")]
    public class RollStatusControl : NSView
	{
		private bool _isLarge;
		/// <summary>
		/// Typed as object because IsSKUInWrapper accepts several wrapper shapes; any other type
		/// never matches a SKU.
		/// </summary>
		private object _labelInfoWrapper;
		private bool _showNotInPrinterMessage;
		private bool _showSwitchText;
		private IRollStatus _rollStatus;

		public bool IsLarge
		{
			get => _isLarge;
			set
			{
				_isLarge = value;

				UpdateUI();
			}
		}

		public object LabelInfoWrapper
		{
			get => _labelInfoWrapper;
			set
			{
				_labelInfoWrapper = value;

				UpdateUI();
			}
		}

		public bool ShowNotInPrinterMessage
		{
			get => _showNotInPrinterMessage;
			set
			{
				_showNotInPrinterMessage = value;

				UpdateUI();
			}
		}

		public bool ShowSwitchText
		{
			get => _showSwitchText;
			set
			{
				_showSwitchText = value;

				UpdateUI();
			}
		}

		public IRollStatus RollStatus
		{
			get => _rollStatus;
			set
			{
				// Detaching from the old status first keeps a replaced status from updating this
				// view.
				if (_rollStatus != null)
				{
					_rollStatus.RollStatusChanged -= _rollStatus_RollStatusChanged;
				}

				_rollStatus = value;

				if (_rollStatus != null)
				{
					_rollStatus.RollStatusChanged += _rollStatus_RollStatusChanged;

					// Called once directly so the view reflects the new status at once; assigning
					// null only detaches and leaves the view unchanged until another setter runs
					// UpdateUI.
					_rollStatus_RollStatusChanged(null, null);
				}
			}
		}

		public ICommand SwitchCommand { get; set; }

		public RollStatusControl(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public RollStatusControl(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		[Export("initWithFrame:")]
		public RollStatusControl(CoreGraphics.CGRect frameRect) : base(frameRect)
		{
			Initialize();
		}

		private void Initialize()
		{
			// Loading the nib with this control as owner fills the Outlet properties, so it must
			// come before any of them is used below.
			NSBundle.MainBundle.LoadNibNamed("RollStatusControl", this, out var x);
			//Add UI elements to the control and position correctly
			_mainView.Frame = new CGRect(new CGPoint(), new CGSize(Frame.Width, Frame.Height));
			_mainView.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

			AddSubview(_mainView);

			//Color the status graphic green
			_remainingBox.FillColor = UIColors.Green;
			_countTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.UIMain);
			_labelsRemainingTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);

			_labelsRemainingTextField.StringValue = PaperSelectionLoc.LabelRemaining;
			_switchButton.StringValue = PaperSelectionLoc.SwitchLabel;
			_notInPrinterTextField.StringValue = PaperSelectionLoc.NotInPrinter;
		}

		private void _rollStatus_RollStatusChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void UpdateUI()
		{
			// All view changes go through InvokeOnMainThread, since AppKit views must be changed
			// on the main thread.
			NSApplication.SharedApplication.InvokeOnMainThread((Action)(() =>
			{
				if (RollStatus == null)
				{
					_stackView.Hidden = true;
					_notInPrinterView.Hidden = true;
					return;
				}

				// A match needs a valid roll, a known consumable and a SKU equal to the label's;
				// then only the count stack shows.
				var rollOrRibbonMatchesLabelSKU = RollStatus.RollValidity == ERollValidity.Okey && RollStatus.CurrentConsumable != null && IsSKUInWrapper(RollStatus.CurrentConsumable.SKU);
				if (rollOrRibbonMatchesLabelSKU)
				{
					_stackView.Hidden = false;
					_notInPrinterView.Hidden = true;
					_switchButton.Hidden = true;
				}
				else
				{
					// On a mismatch, ShowNotInPrinterMessage chooses between the count stack and
					// the message. The switch text shows only when it is enabled and the roll is
					// valid with a known consumable, which leaves a differing SKU as the cause.
					_stackView.Hidden = ShowNotInPrinterMessage;
					_notInPrinterView.Hidden = !ShowNotInPrinterMessage;
					_switchButton.Hidden = (!ShowSwitchText || RollStatus.CurrentConsumable == null || RollStatus.RollValidity != ERollValidity.Okey);
				}

				// Below 20 remaining, the count reads as the localized Low text and the box takes
				// the low color; at 20 or more it shows the number.
				_countTextField.StringValue = RollStatus.LabelsRemaining < 20 ? PaperSelectionLoc.Low : RollStatus.LabelsRemaining.ToString();

				_remainingBox.FillColor = RollStatus.LabelsRemaining < 20 ? UIColors.LowLabels : UIColors.Green;

				// For SKU 30270 the count is shown as a length, replacing the Low text even below
				// 20 while the low color stays. In imperial units, 250 remaining gives 250 x
				// 0.393701 = 98.4, which is truncated to 98 with an inch mark; otherwise it shows
				// 250cm.
				if (RollStatus.CurrentConsumable != null && RollStatus.CurrentConsumable.SKU == "30270")
				{
					var service = ServiceLocator.Instance.CreateServiceFromInterface<IDesktopPreferenceService>().Value;
					if (service.CurrentMeasurementType == CrossPlatform.Common.Enums.EMeasurementType.Imperial)
					{
						//convert values to Imperial
						var count = (int)(RollStatus.LabelsRemaining * 0.3937010000d);
						_countTextField.StringValue = $"{count}\"";
					}
					else
					{
						_countTextField.StringValue = $"{RollStatus.LabelsRemaining}cm";
					}
				}

				_countTextField.Font = NSFont.SystemFontOfSize(IsLarge ? 16 : 12, NSFontWeight.Bold);

				_boxWidthContraint.Constant = IsLarge ? 38 : 30;
				_boxHeightContraint.Constant = IsLarge ? 21 : 16;

				// In the large layout the stack items sit side by side, centered vertically, with
				// no gap; in the small layout they stack vertically, centered, 8 points apart.
				_stackView.Orientation = IsLarge ? NSUserInterfaceLayoutOrientation.Horizontal : NSUserInterfaceLayoutOrientation.Vertical;
				_stackView.Alignment = IsLarge ? NSLayoutAttribute.CenterY : NSLayoutAttribute.CenterX;
				_stackView.Spacing = IsLarge ? 0 : 8;

				// SwitchCommand is copied on each update, so assigning it alone takes effect only
				// at the next UpdateUI.
				_switchButton.Command = SwitchCommand;
			}));
		}

		/// <summary>
		/// Favorite wrappers compare their LabelInfo and multiple wrappers compare their displayed
		/// label. Both wrapper cases are tested before the general label info case, and null or any
		/// other object returns false.
		/// </summary>
		private bool IsSKUInWrapper(string sku)
		{
			switch (LabelInfoWrapper)
			{
				case FavoriteLabelInfoWrapper favoriteLabelInfoWrapper:
					return favoriteLabelInfoWrapper.LabelInfo.SKU == sku;
				case MultipleLabelInfoWrapper multipleLabelInfoWrapper:
					return multipleLabelInfoWrapper.DisplayedLabelInfo.SKU == sku;
				case ILabelInfo<IPaperInfo> labelInfo:
					return labelInfo.SKU == sku;
				default:
					return false;
			}
		}

		[Outlet]
		private NSLayoutConstraint _boxHeightContraint { get; set; }

		[Outlet]
		private NSLayoutConstraint _boxWidthContraint { get; set; }

		[Outlet]
		private NSTextField _countTextField { get; set; }

		[Outlet]
		private NSTextField _labelsRemainingTextField { get; set; }

		[Outlet]
		private NSView _mainView { get; set; }

		[Outlet]
		private NSTextField _notInPrinterTextField { get; set; }

		[Outlet]
		private NSStackView _notInPrinterView { get; set; }

		[Outlet]
		private NSBox _remainingBox { get; set; }

		[Outlet]
		private NSStackView _stackView { get; set; }

		[Outlet]
		private DYMOTextButton _switchButton { get; set; }

		/// <summary>
		/// Disposes each nib outlet and clears it; the null checks skip outlets that are missing or
		/// already released.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_boxHeightContraint != null)
			{
				_boxHeightContraint.Dispose();
				_boxHeightContraint = null;
			}

			if (_boxWidthContraint != null)
			{
				_boxWidthContraint.Dispose();
				_boxWidthContraint = null;
			}

			if (_countTextField != null)
			{
				_countTextField.Dispose();
				_countTextField = null;
			}

			if (_labelsRemainingTextField != null)
			{
				_labelsRemainingTextField.Dispose();
				_labelsRemainingTextField = null;
			}

			if (_mainView != null)
			{
				_mainView.Dispose();
				_mainView = null;
			}

			if (_notInPrinterView != null)
			{
				_notInPrinterView.Dispose();
				_notInPrinterView = null;
			}

			if (_remainingBox != null)
			{
				_remainingBox.Dispose();
				_remainingBox = null;
			}

			if (_stackView != null)
			{
				_stackView.Dispose();
				_stackView = null;
			}

			if (_switchButton != null)
			{
				_switchButton.Dispose();
				_switchButton = null;
			}

			if (_notInPrinterTextField != null)
			{
				_notInPrinterTextField.Dispose();
				_notInPrinterTextField = null;
			}
		}
    }

}
