/*
 * Hosts a paper selection button and keeps it bound to a PaperRegionViewModel. SetMode records
 * whether the button is used for printing, which decides which view model commands its OK and
 * Cancel actions run. Each time a new view model is assigned after the first, OnViewModelSet
 * disposes every existing binding and builds them again. InitializeBindings also reapplies the
 * commands, so they always come from the current view model.
 */
using System;
using System.Windows.Input;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using CoreGraphics;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.LabelAPI.Public.Interfaces;

using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers
{
	public partial class PaperRegionViewController : BaseVMNoNewViewController<PaperRegionViewModel>
	{
		#region Fields

		/// <summary>
		/// Lets OnViewModelSet skip rebinding on the first view model assignment only.
		/// </summary>
		private bool _firstVM = true;
		/// <summary>
		/// Read by the CancelCommand and OKCommand getters to choose between the printing commands
		/// and the default ones.
		/// </summary>
		private LabelSelectionMenuItem.ELabelSelectionMode _mode;

		#endregion

		#region Constructors

		// Called when created from unmanaged code
		public PaperRegionViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PaperRegionViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public PaperRegionViewController () : base ("PaperRegion", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		#region Implementation

		public void SetLabelPreviewVisibility(bool isVisible)
		{
			_paperSelectionButton.SetLabelPreviewVisibility (isVisible);
		}

		/// <summary>
		/// _mode must be stored before the commands are read, because both getters branch on it;
		/// reading them earlier would hand the button commands for the previous mode.
		/// </summary>
		public void SetMode(LabelSelectionMenuItem.ELabelSelectionMode mode)
		{
			_paperSelectionButton.SetMode (mode);
			_mode = mode;

			_paperSelectionButton.CancelCommand = CancelCommand;
			_paperSelectionButton.OKCommand = OKCommand;
		}

		public void SetPopupLocation(BasePopUpButton.EPopUpLocation location)
		{
			_paperSelectionButton.PopUpLocation = location;
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Opening the button runs the view model's ClearCommand with a null parameter before
			// the user picks anything.
			this._paperSelectionButton.ButtonOpened += (sender, args) =>
			{
				this.ViewModel.ClearCommand.Execute (null);
			};
		}

		/// <summary>
		/// In Printing mode, Cancel maps to the view model's CancelCommand; in every other mode it
		/// maps to ClearCommand.
		/// </summary>
		public ICommand CancelCommand
		{ 
			get
			{
				if (_mode == LabelSelectionMenuItem.ELabelSelectionMode.Printing)
				{
					return ViewModel.CancelCommand;
				}

				return ViewModel.ClearCommand;
			}	
		}

		/// <summary>
		/// In Printing mode, OK sets the label through SetLabelCommand; in every other mode it runs
		/// OkCommand.
		/// </summary>
		public ICommand OKCommand 
		{ 
			get
			{
				if (_mode == LabelSelectionMenuItem.ELabelSelectionMode.Printing)
				{
   					return ViewModel.SetLabelCommand;
				}

				return ViewModel.OkCommand;
			}		
		}

		#endregion

		#region Override BaseVMNoNewViewController

		/// <summary>
		/// From the second assignment on, the old bindings still point at the previous view model,
		/// so they are disposed and cleared before new ones are made.
		/// </summary>
		protected override void OnViewModelSet()
		{
			if (_firstVM)
			{
				_firstVM = false;
				return;
			}

			foreach (IDisposable binding in Bindings)
			{
				binding.Dispose ();
			}

			Bindings.Clear();

			InitializeBindings();
		}

		protected override void InitializeBindings()
		{
			// Papers flows only to the button, sorted by the converter on the way.
			Bindings.Add (Binding<EnumerableCollection<MultipleLabelInfoWrapper>>.Create ()
				.FromSource (ViewModel, "Papers")
				.ToDestination (this._paperSelectionButton, "Wrappers")
				.WithConverter(new MultiLabelInfoWrapperSortConverter())
				.OneWay ()
				.Bind ());

			// Changes in either direction are carried: the view model updates the button, and the
			// button's CurrentLabelInfoChanged event pushes its value back.
			Bindings.Add(Binding<ILabelInfo<IPaperInfo>>.Create()
				.FromSource(ViewModel, "CurrentLabelInfo")
				.ToDestination(_paperSelectionButton, "CurrentLabelInfo")
				.OnDestinationEvent(_paperSelectionButton, "CurrentLabelInfoChanged")
				.Bind());

			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, "SearchCriteria")
				.ToDestination(_paperSelectionButton, "SearchText")
				.OnDestinationEvent(_paperSelectionButton, "SearchTextChanged")
				.Bind());

			Bindings.Add(Binding<MultipleLabelInfoWrapper>.Create()
				.FromSource(ViewModel, "SelectedPaperWrapper")
				.ToDestination(_paperSelectionButton, "SelectedWrapper")
				.OnDestinationEvent(_paperSelectionButton, "SelectionChanged")
				.Bind());

			Bindings.Add (Binding<IPrinterCommunication>.Create ()
				.FromSource (ViewModel, "PrinterCommunication")
				.ToDestination (_paperSelectionButton, "PrinterCommunication")
				.OneWay ()
				.IgnoreComparison ()
				.Bind ());	

			Bindings.Add (Binding<ICommand>.Create ()
				.FromSource (ViewModel, "SwitchToDetectedCommand")
				.ToDestination (_paperSelectionButton, "SwitchLabelsCommand")
				.OneWay ()	
				.Bind ());	

			// This binding runs the other way: the button's menu item is the source and the view
			// model's ViewDetails is the target, updated on IsShowingDetailsChanged.
			Bindings.Add (Binding<bool>.Create ()
				.FromSource (_paperSelectionButton, "LabelSelectionMenuItem.IsShowingDetails")
				.ToDestination (ViewModel, "ViewDetails")
				.OnSourceEvent(this._paperSelectionButton.LabelSelectionMenuItem, "IsShowingDetailsChanged")
				.Bind ());

			// Reassigned after every rebuild, because both getters read ViewModel, which may now
			// be a different instance.
			this._paperSelectionButton.CancelCommand = CancelCommand;
			this._paperSelectionButton.OKCommand = OKCommand;
		}

		#endregion
	}
}
