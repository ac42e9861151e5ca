/*
 * Shows which roll is loaded in a printer: a SKU-and-display-name line, a long-name line and a
 * RollStatusControl, all fed from RollStatus.CurrentConsumable. InitializeBindings sends the text
 * through the two converters at the bottom of the file. It drives the three controls' Hidden flags
 * from the consumable through NullToBoolConverter and hands RollStatus to the roll control
 * directly. SetControlProperties subscribes to RollStatusChanged, whose handler shows _mainView
 * only while the printer is connected and the roll validity is still Unknown.
 */
using System;
using AppKit;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs.PrinterStatus
{
    [Register("RollDetectionStatusController")]
    public class RollDetectionStatusController : BaseVMNoNewViewController<RollDetectionStatusViewModel>
    {
        public RollDetectionStatusController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public RollDetectionStatusController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public RollDetectionStatusController()
            : base("RollDetectionStatus", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void SetControlProperties()
		{
			_longNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);

			_skuTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);

			// Dereferences ViewModel.RollStatus with no null check, so RollStatus must already be
			// set when this runs.
			ViewModel.RollStatus.RollStatusChanged += RollStatus_RollStatusChanged;
	    }

		private void RollStatus_RollStatusChanged(object sender, EventArgs e)
		{
			// The cast reads Connected through a second interface of the same roll status object.
			var rollStatus = ViewModel.RollStatus as IPrinterConnected;

			// _mainView is visible only when Connected is true and RollValidity equals Unknown. A
			// disconnected printer or any known validity hides it.
			_mainView.Hidden = !rollStatus.Connected ||
								ViewModel.RollStatus.RollValidity != PrinterConsumableValidity.Unknown;
		}

	    protected override void InitializeBindings()
	    {
		    // Clearing first means a repeat call rebuilds the bindings instead of stacking a
		    // second set on top.
		    ClearBindings();

		    // The two text bindings are added only when RollStatus exists, while the three Hidden
		    // bindings below are added either way.
		    if (ViewModel.RollStatus != null)
		    {
			    Bindings.Add(Binding<string>.Create()
				    .FromSource(ViewModel, "RollStatus.CurrentConsumable")
				    .ToDestination(_skuTextField, "StringValue")
				    .WithConverter(new ConsumableFormattedNameConverter())
				    .OneWay()
				    .Quiet()
				    .Bind());

			    Bindings.Add(Binding<string>.Create()
				    .FromSource(ViewModel, "RollStatus.CurrentConsumable")
				    .ToDestination(_longNameTextField, "StringValue")
				    .WithConverter(new ConsumableLongNameConverter())
				    .OneWay()
				    .Quiet()
				    .Bind());
		    }

			Bindings.Add(Binding<bool>.Create()
				.FromSource(ViewModel, "RollStatus.CurrentConsumable")
				.ToDestination(_skuTextField, "Hidden")
				.WithConverter(new NullToBoolConverter())
				.OneWay()
				.Quiet()
				.Bind());

		    Bindings.Add(Binding<bool>.Create()
			    .FromSource(ViewModel, "RollStatus.CurrentConsumable")
			    .ToDestination(_longNameTextField, "Hidden")
			    .WithConverter(new NullToBoolConverter())
			    .OneWay()
			    .Quiet()
			    .Bind());

		    Bindings.Add(Binding<bool>.Create()
			    .FromSource(ViewModel, "RollStatus.CurrentConsumable")
			    .ToDestination(_rollStatusControl, "Hidden")
			    .WithConverter(new NullToBoolConverter())
			    .OneWay()
			    .Quiet()
			    .Bind());

		    // The roll control gets the RollStatus object itself rather than a binding. If
		    // RollStatus is replaced later, this method must run again to update the control.
		    _rollStatusControl.RollStatus = ViewModel.RollStatus;
		}

		[Outlet]
		private NSTextField _longNameTextField { get; set; }

		[Outlet]
		private NSView _mainView { get; set; }

		[Outlet]
		private RollStatusControl _rollStatusControl { get; set; }

		[Outlet]
		private NSTextField _skuTextField { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_longNameTextField != null)
			{
				_longNameTextField.Dispose();
				_longNameTextField = null;
			}

			if (_mainView != null)
			{
				_mainView.Dispose();
				_mainView = null;
			}

			if (_skuTextField != null)
			{
				_skuTextField.Dispose();
				_skuTextField = null;
			}

			if (_rollStatusControl != null)
			{
				_rollStatusControl.Dispose();
				_rollStatusControl = null;
			}
		}
	}



	/// <summary>
	/// Turns the current consumable into "#SKU | DisplayName". For example, SKU 1234 and
	/// DisplayName "Small" give "#1234 | Small". Null, or any object that is not an
	/// ILabelInfo&lt;IPaperInfo&gt;, gives an empty string.
	/// </summary>
	class ConsumableFormattedNameConverter : IValueConverter<string>
	{
		public Func<object, string> PropertyGetConverter
		{
			get
			{
				return p =>
				{
					if (p != null)
					{
						var label = p as ILabelInfo<IPaperInfo>;
						if (label != null)
						{
							return "#" + label.SKU + " | " + label.DisplayName;
						}
					}
					return string.Empty;
				};
			}
		}

		/// <summary>
		/// The reverse direction returns the string unchanged as an object; the text fields using
		/// this converter are bound OneWay.
		/// </summary>
		public Func<string, object> PropertySetConverter
		{
			get
			{
				return p => p;
			}
		}
	}

	/// <summary>
	/// Uses the same null and type checks as the converter above but returns only LongName, with an
	/// empty string otherwise.
	/// </summary>
	class ConsumableLongNameConverter : IValueConverter<string>
	{
		public Func<object, string> PropertyGetConverter
		{
			get
			{
				return p =>
				{
					if (p != null)
					{
						var label = p as ILabelInfo<IPaperInfo>;
						if (label != null)
						{
							return label.LongName;
						}
					}
					return string.Empty;
				};
			}
		}

		public Func<string, object> PropertySetConverter
		{
			get
			{
				return p => p;
			}
		}
	}
}
