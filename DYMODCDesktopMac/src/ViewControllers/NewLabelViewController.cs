/*
 * Drives the page for creating a new label. It embeds three child controllers for the printer,
 * paper and template regions, which storyboard segues create, and gives each one its part of the
 * CreateNewLabelViewModel. Its own buttons run the view model's printer-status, cancel and
 * edit-label commands. Every constructor subscribes to two events: one keeps the
 * TaskCompletionSource passed with a main-window dialog request, and the other raises help bubbles
 * over the printer box or the label-type box. The printer error row follows the printer view
 * model's current communication state, through the two converters declared at the end of the file.
 */
using System;
using System.Threading.Tasks;
using AppKit;
using DYMO.Application.AllPlatforms.Enums;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Services.Events;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
	/// <summary>
	/// Registers the class with the Objective-C runtime under this name, so a storyboard or XIB can
	/// create it.
	/// </summary>
	[Register("NewLabelViewController")]
	public class NewLabelViewController : BaseVMNoNewViewController<CreateNewLabelViewModel>
	{
		/// <summary>
		/// The three child controllers are assigned in PrepareForSegue. InitBindings uses all three
		/// without a null check, so it relies on their segues having already run.
		/// </summary>
		private PrinterRegionController _printerVC;
		private PaperRegionViewController _paperVC;
		private TemplateSelectionViewController _templateVC;

		public NewLabelViewController(IntPtr handle) :
			base(handle)
		{
			// Each constructor calls Initialize, so every instance subscribes once, whichever way
			// it is created.
			Initialize();
		}

		// Called when created from unmanaged code
		[Export("initWithCoder:")]
		public NewLabelViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		public NewLabelViewController() :
			base("NewLabelView", NSBundle.MainBundle)
		{
			Initialize();
		}

		/// <summary>
		/// Both handlers are subscribed here and never unsubscribed in this file.
		/// </summary>
		void Initialize()
		{
			// Custom initialization
			EventService.GetEvent<MainWindowDialogRequested>().Subscribe(this.OnDialogRequested);
			EventService.GetEvent<CurrentHelpTipChangedEvent>().Subscribe(this.OnCurrentHelpTipChanged);
		}

		/// <summary>
		/// Matches each embed segue by its identifier string and gives the child the matching view
		/// model. Segues with any other identifier are ignored.
		/// </summary>
		public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
		{
			if (segue.Identifier == "templateSelectionSegue")
			{
				// The cast uses "as", so a destination of another type leaves the field null and
				// the next line throws.
				_templateVC = segue.DestinationController as TemplateSelectionViewController;
				_templateVC.ViewModel = ViewModel.TemplateSelectionVM;
			}
			else if (segue.Identifier == "paperRegionSegue")
			{
				_paperVC = segue.DestinationController as PaperRegionViewController;
				_paperVC.ViewModel = ViewModel.PaperRegionVM;
			}
			else if (segue.Identifier == "printerRegionSegue")
			{
				_printerVC = segue.DestinationController as PrinterRegionController;
				_printerVC.ViewModel = ViewModel.PrintRegionVM;
			}
		}

		/// <summary>The page's help tips show on its first use, once its view is in the window.</summary>
		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// The help service is resolved from the service locator on each load. Queuing the call
			// on the main thread runs it after ViewDidLoad returns.
			BeginInvokeOnMainThread(() => CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<CrossPlatform.Services.Interfaces.IHelpService>().ShowTips(DYMO.DCDesktop.Services.HelpService.NewLabelPageTips));
		}

		public override bool ShouldPerformSegue(string identifier, NSObject sender)
		{
			// Adds nothing to the base decision on whether a segue may run.
			return base.ShouldPerformSegue(identifier, sender);
		}

		protected override void SetControlProperties()
		{
			// Texts are set before styles.
			this.SetStrings();
			SetStyles();
		}

		protected override void InitializeBindings()
		{
			InitBindings();
		}

		#region interface

		/// <summary>
		/// Set by OnDialogRequested. Each request replaces the previous source, so only the latest
		/// one is kept.
		/// </summary>
		protected TaskCompletionSource<bool> TaskCompletionSource { get; set; }
		#endregion

		#region events

		private void OnDialogRequested(TaskCompletionSource<bool> obj)
		{
			TaskCompletionSource = obj;
		}

		#endregion events

		/// <summary>
		/// Fills the headings and button captions from the CreateNewLabelLoc localized strings.
		/// </summary>
		private void SetStrings()
		{
			this._printerTextField.StringValue = CreateNewLabelLoc.Printer;
			this._labelTypeTextField.StringValue = CreateNewLabelLoc.LabelType;

			this._printerStatusButton.Title = CreateNewLabelLoc.PrinterStatus;
			this._createButton.Text = CreateNewLabelLoc.EditLabel;
			this._cancelButton.Text = CreateNewLabelLoc.Cancel;
		}

		/// <summary>
		/// Colors the top area, the two selection boxes and the bottom border, and gives the error
		/// label the small error text style.
		/// </summary>
		private void SetStyles()
		{
			this._topBox.FillColor = Application.Mac.Styles.UIColors.UIDetailColor;
			this._topLine.FillColor = Application.Mac.Styles.UIColors.BorderBrush;

            this._printerTextField.SetLabelStyle(Styles.NSTextFieldExtension.EStyles.HeadLine, Application.Mac.Styles.UIColors.Transparent, Application.Mac.Styles.UIColors.TextColor);
			this._labelTypeTextField.SetLabelStyle(Styles.NSTextFieldExtension.EStyles.HeadLine, Application.Mac.Styles.UIColors.Transparent, Application.Mac.Styles.UIColors.TextColor);

			this._printerStatusButton.ContentTintColor = Application.Mac.Styles.UIColors.TextColor;
			this._cancelButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;

			this._printerBox.BorderColor = Application.Mac.Styles.UIColors.BorderBrush;
			this._printerBox.FillColor = Application.Mac.Styles.UIColors.UIMain;
			this._labelTypeBox.BorderColor = Application.Mac.Styles.UIColors.BorderBrush;
			this._labelTypeBox.FillColor = Application.Mac.Styles.UIColors.UIMain;
			this._bottomBox.BorderColor = Application.Mac.Styles.UIColors.BorderBrush;

			this._printerErrorLabel.SetLabelStyle(Styles.NSTextFieldExtension.EStyles.SmallBodyError);
		}

		/// <summary>
		/// Binds the three buttons to their commands, then sets the child view models again (as
		/// PrepareForSegue does) before the printer error bindings read _printerVC.ViewModel.
		/// </summary>
		private void InitBindings()
		{
			Bindings.Add(CommandBinding.Create()
						 .WhenButtonPressed(this._printerStatusButton).Execute(ViewModel.PrinterStatusCommand).Bind());

			Bindings.Add(CommandBinding.Create()
			.When(_cancelButton).Execute(ViewModel.CancelCommand).Bind());

			Bindings.Add(CommandBinding.Create()
			.When(_createButton).Execute(ViewModel.EditLabelCommand).Bind());

			this._printerVC.ViewModel = ViewModel.PrintRegionVM;
			this._paperVC.ViewModel = ViewModel.PaperRegionVM;
			this._templateVC.ViewModel = ViewModel.TemplateSelectionVM;

			// Follows the nested path CurrentPrinter.PrinterCommunication, one way and on the main
			// thread. For example, an IPrinterError whose Error is "Offline" shows "Offline",
			// while null shows an empty string.
			Bindings.Add(Binding<String>.Create().FromSource(_printerVC.ViewModel, "CurrentPrinter.PrinterCommunication").ToDestination(this._printerErrorLabel, "StringValue").WithConverter(new NullToEmptyStringConverterNewLabel()).OnMainThread().OneWay().Quiet().Bind());
			// Same source as the label binding, but it drives the row's Hidden flag. With an error
			// text present the converter gives false and the row shows; with null or empty text it
			// gives true and the row is hidden.
			Bindings.Add(Binding<Boolean>.Create().FromSource(_printerVC.ViewModel, "CurrentPrinter.PrinterCommunication").ToDestination(this._printerErrorView, "Hidden").WithConverter(new NullToBoolInvertedConverterNewLabel()).OnMainThread().OneWay().Quiet().Bind());
		}

		#region handlers

		/// <summary>
		/// Chooses the anchor view from the tip token's name: "SelectPrinter" anchors above the
		/// printer box and "SelectConsumable" above the label-type box. Any other name, a null name
		/// or a null bundle publishes nothing.
		/// </summary>
		private void OnCurrentHelpTipChanged(HelpTipBundle bundle)
		{
			if (bundle == null) { return; }
			string button = bundle.HelpTipToken.Name;
			if (button != null)
			{
				if (button.Equals("SelectPrinter"))
				{
					EventService.GetEvent<MacHelpBubbleEvent>().Publish(new MacHelpBubbleInfo(bundle, this._printerBox, EBubblePlacement.Above));
					return;
				}
				else if (button.Equals("SelectConsumable"))
				{
					EventService.GetEvent<MacHelpBubbleEvent>().Publish(new MacHelpBubbleInfo(bundle, this._labelTypeBox, EBubblePlacement.Above));
					return;
				}
			}
		}

		#endregion handlers

		#region Outlets

#pragma warning disable 0169, 0649 // Potential disable

		[Outlet]
		private AppKit.NSBox _bottomBox { get; set; }

		[Outlet]
		private DYMO.DCDesktop.Mac.CustomControls.DYMOButton _cancelButton { get; set; }

		[Outlet]
		private DYMO.DCDesktop.Mac.CustomControls.DYMOButton _createButton { get; set; }

		[Outlet]
		private AppKit.NSBox _labelTypeBox { get; set; }

		[Outlet]
		private AppKit.NSTextField _labelTypeTextField { get; set; }

		[Outlet]
		private AppKit.NSBox _printerBox { get; set; }

		[Outlet]
		private AppKit.NSTextField _printerErrorLabel { get; set; }

		[Outlet]
		private AppKit.NSStackView _printerErrorView { get; set; }

		[Outlet]
		private DYMO.DCDesktop.Mac.Views.PrinterSelectionButton _printerSelectionButton { get; set; }

		[Outlet]
		private AppKit.NSButton _printerStatusButton { get; set; }

		[Outlet]
		private AppKit.NSTextField _printerTextField { get; set; }

		[Outlet]
		private AppKit.NSBox _topBox { get; set; }

		[Outlet]
		private AppKit.NSBox _topLine { get; set; }

#pragma warning restore 0169, 0649 // Restore warning

		/// <summary>
		/// Disposes each outlet that is set and clears its reference, so repeat calls skip the ones
		/// already released.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_bottomBox != null)
			{
				_bottomBox.Dispose();
				_bottomBox = null;
			}
			if (_cancelButton != null)
			{
				_cancelButton.Dispose();
				_cancelButton = null;
			}
			if (_createButton != null)
			{
				_createButton.Dispose();
				_createButton = null;
			}
			if (_labelTypeBox != null)
			{
				_labelTypeBox.Dispose();
				_labelTypeBox = null;
			}
			if (_labelTypeTextField != null)
			{
				_labelTypeTextField.Dispose();
				_labelTypeTextField = null;
			}
			if (_printerBox != null)
			{
				_printerBox.Dispose();
				_printerBox = null;
			}
			if (_printerSelectionButton != null)
			{
				_printerSelectionButton.Dispose();
				_printerSelectionButton = null;
			}
			if (_printerStatusButton != null)
			{
				_printerStatusButton.Dispose();
				_printerStatusButton = null;
			}
			if (_printerTextField != null)
			{
				_printerTextField.Dispose();
				_printerTextField = null;
			}
			if (_topBox != null)
			{
				_topBox.Dispose();
				_topBox = null;
			}
			if (_topLine != null)
			{
				_topLine.Dispose();
				_topLine = null;
			}
			if (_printerErrorView != null)
			{
				_printerErrorView.Dispose();
				_printerErrorView = null;
			}
			if (_printerErrorLabel != null)
			{
				_printerErrorLabel.Dispose();
				_printerErrorLabel = null;
			}
		}
		#endregion
	}

	#region Converter

	/// <summary>
	/// Null to empty string converter
	/// </summary>
	/// <seealso cref="DYMO.CrossPlatform.Common.MVVM.Binding.IValueConverter{System.String}"/>
	public class NullToEmptyStringConverterNewLabel : DYMO.CrossPlatform.Common.MVVM.Binding.IValueConverter<string>
	{
		/// <summary>
		/// Builds a new delegate on every get. Any value that is not an IPrinterError, including
		/// null, maps to an empty string, as does an error whose text is null or empty.
		/// </summary>
		public Func<object, string> PropertyGetConverter
		{
			get
			{
				return obj =>
				{
					LabelAPI.Public.Interfaces.IPrinterError error = obj as LabelAPI.Public.Interfaces.IPrinterError;
					if (error != null)
					{
						if (!string.IsNullOrEmpty(error.Error))
						{ return error.Error; }
						return string.Empty;
					}
					return string.Empty;
				};
			}
		}

		public Func<string, object> PropertySetConverter
		{
			get
			{
				// In the reverse direction, null becomes an empty string and other strings pass
				// through unchanged.
				return s => (s ?? string.Empty);
			}
		}
	}

	/// <summary>
	/// Null to bool converter
	/// </summary>
	/// <seealso cref="DYMO.CrossPlatform.Common.MVVM.Binding.IValueConverter{System.Boolean}"/>
	public class NullToBoolInvertedConverterNewLabel : DYMO.CrossPlatform.Common.MVVM.Binding.IValueConverter<bool>
	{
		/// <summary>
		/// Inverted sense: true (hide) when there is no IPrinterError or its text is empty, and
		/// false only when error text exists.
		/// </summary>
		public Func<object, bool> PropertyGetConverter
		{
			get
			{
				return obj =>
				{
					LabelAPI.Public.Interfaces.IPrinterError error = obj as LabelAPI.Public.Interfaces.IPrinterError;
					return (error == null || string.IsNullOrEmpty(error.Error));
				};
			}
		}

		public Func<bool, object> PropertySetConverter
		{
			get
			{
				// In the reverse direction, the boolean passes through unchanged.
				return s => (s);
			}
		}
	}

	#endregion Converter
}
