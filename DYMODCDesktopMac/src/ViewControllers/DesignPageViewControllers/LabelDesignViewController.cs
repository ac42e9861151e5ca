/*
 * Hosts the label design page: a label edit control framed by horizontal and vertical rulers, a
 * print button, and child controllers for workspace configuration, the action bar and the zoom
 * bar. PrepareForSegue connects those child controllers, keeping the workspace and action bar
 * controllers in fields that InitializeBindings later binds to, and giving the zoom bar a callback
 * into the edit control. InitializeBindings pushes the LabelDesignRegionViewModel's label, scale,
 * units, ruler visibility, guides and lock state into the controls. It also feeds the edit
 * control's scroll offset to both rulers so they follow the visible area. On each appearance the
 * edit control takes keyboard focus, and the design page help tips are shown the first time only.
 */
using System;
using Foundation;
using AppKit;
using DYMO.Application.AllPlatforms.Helpers;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Layouts.Element;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers
{
	[Register("LabelDesignViewController")]
	public class LabelDesignViewController : BaseVMNoNewViewController<LabelDesignRegionViewModel>
	{
		#region Private members

		/// <summary>
		/// Child controller stored by PrepareForSegue on the action bar segue; InitializeBindings
		/// binds ActionBarViewModel into it.
		/// </summary>
		private ActionBarViewController _actionBarController;
		/// <summary>
		/// Child controller stored by PrepareForSegue on the workspace configuration segue; a
		/// binding keeps its ViewModel in step with WorkspaceVM.
		/// </summary>
		private WorkspaceConfigurationController _workspaceController;
		/// <summary>
		/// Per-instance flag so ViewDidAppear shows the design page tips only on this controller's
		/// first appearance, not on later ones.
		/// </summary>
		private bool _helpTipsShown;

		#endregion
		/// <summary>
		/// Initializes a new instance of the <see cref="LabelDesignViewController"/> class.
		/// </summary>
		/// <param name="handle">Handle.</param>
		public LabelDesignViewController(nint handle) : base(handle)
		{
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelDesignViewController"/> class.
		/// </summary>
		/// <param name="coder">Coder.</param>
		[Export("initWithCoder:")]
		public LabelDesignViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}


        /// <summary>
        /// Loads the "LabelDesignView" nib from the main bundle; all three constructors end in the
        /// empty Initialize.
        /// </summary>
        public LabelDesignViewController() : 
			base("LabelDesignView", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		protected override void OnViewModelSet()
		{
			//- If we need to set ViewModel after the view has already appeared, we must clear the previous bindings and likely initialize the bindings again,
			if (IsAlreadyAppeared) {
				// Clearing must come first because InitializeBindings only appends to Bindings;
				// without it each new view model would leave the old bindings live beside a second
				// set.
				ClearBindings();
				InitializeBindings();
			}
		}

		/// <summary>
		/// Initializes the bindings.
		/// </summary>
		protected override void InitializeBindings()
		{
			// The same EditorScale also drives both rulers further down, so label drawing and
			// ruler tick spacing stay at one zoom.
			Bindings.Add(Binding<float>.Create()
				.FromSource(ViewModel, "EditorScale").ToDestination(_labelEditControl, "ScaleFactor").OneWay().Bind());

			// Only this binding uses IgnoreComparison, so the label is pushed to the edit control
			// even when the new CurrentLabel compares equal to the old one.
			Bindings.Add(Binding<ILabel<ILayoutManager>>.Create()
				.FromSource(ViewModel, "CurrentLabel").ToDestination(_labelEditControl,
							   "Label").OneWay().IgnoreComparison().Bind());


			// Here the source is the edit control rather than the view model, so the value is
			// re-read when the control raises OffsetPointChanged; the next binding sends the same
			// offset to the vertical ruler, letting both rulers scroll with the label.
			Bindings.Add(Binding<DYMOPoint>.Create()
						.FromSource(_labelEditControl, "OffsetPoint")
						                                               .OnSourceEvent(_labelEditControl, "OffsetPointChanged").ToDestination(_horizontalRuler,
												  "OffsetPoint").OneWay().Bind());

			Bindings.Add(Binding<DYMOPoint>.Create()
						.FromSource(_labelEditControl, "OffsetPoint")
																	   .OnSourceEvent(_labelEditControl, "OffsetPointChanged").ToDestination(_verticalRuler,
												  "OffsetPoint").OneWay().Bind());

			Bindings.Add(Binding<EMeasurementType>.Create()
						.FromSource(ViewModel, "CurrentUnits").ToDestination(_horizontalRuler,
												  "Units").OneWay().Bind());

			Bindings.Add(Binding<EMeasurementType>.Create()
						.FromSource(ViewModel, "CurrentUnits").ToDestination(_verticalRuler,
														 "Units").OneWay().Bind());

			Bindings.Add(Binding<bool>.Create()
						.FromSource(ViewModel, "ShowRulers").ToDestination(_horizontalRuler,
										 "IsVisible").OneWay().Bind());

			Bindings.Add(Binding<bool>.Create()
						.FromSource(ViewModel, "ShowRulers").ToDestination(_verticalRuler,
										 "IsVisible").OneWay().Bind());

			Bindings.Add(Binding<float>.Create()
						.FromSource(ViewModel, "EditorScale").ToDestination(_horizontalRuler,
											  "ScaleFactor").OneWay().Bind());

			Bindings.Add(Binding<float>.Create()
						.FromSource(ViewModel, "EditorScale").ToDestination(_verticalRuler,
											  "ScaleFactor").OneWay().Bind());

			// Unlike the other value bindings in this method, this one has no OneWay() call.
			Bindings.Add(Binding<string>.Create()
			             .FromSource(ViewModel, "NumLabelText").ToDestination(_printButton,
							   "NumLabelText").Bind());

			// Direct print runs the application-wide PrintCommand, while the settings button below
			// runs the page view model's own PrintSettingsCommand.
			Bindings.Add(CommandBinding.Create()
			             .WhenButtonPressed(_printButton.DirectPrintButton).Execute(ApplicationCommands.Instance.PrintCommand).Bind());

			Bindings.Add(CommandBinding.Create()
			             .WhenButtonPressed(_printButton.PrintSettingsButton).Execute(ViewModel.PrintSettingsCommand).Bind());

			// PrepareForSegue already assigned WorkspaceVM once; this binding re-sends it to the
			// controller held in _workspaceController when it changes.
			Bindings.Add(Binding<WorkspaceConfigurationViewModel>.Create()
			             .FromSource(ViewModel, "WorkspaceVM")
			             .ToDestination(_workspaceController, "ViewModel").OneWay().Bind());

			Bindings.Add(Binding<bool>.Create()
			             .FromSource(ViewModel, "ShowGuides")
			             .ToDestination(_labelEditControl, "ShowGuides").OneWay().Bind());

			// Nested source path: LayoutLocked is read through the view model's ActionBarViewModel
			// property.
			Bindings.Add(Binding<bool>.Create()
			             .FromSource(ViewModel, "ActionBarViewModel.LayoutLocked")
			             .ToDestination(_labelEditControl, "LayoutLocked").OneWay().Bind());

			Bindings.Add(Binding<ActionBarViewModel>.Create()
			             .FromSource(ViewModel, "ActionBarViewModel")
			             .ToDestination(_actionBarController, "ViewModel").OneWay().Bind());
		}

		protected override void SetControlProperties()
		{
			// Base setup runs first; the edit control is then handed the scroll content view, its
			// width constraint and the outer scroll view to size and scroll its content with.
			base.SetControlProperties();

			_horizontalRuler.Orientation = EOrientation.Horizontal;
			_verticalRuler.Orientation = EOrientation.Vertical;
			_labelEditControl.ScrollContentView = _scrollbarViewLEC;
			_labelEditControl.ScrollViewWidthConstraint = _scrollbarLECWidthConstraint;
			_labelEditControl.ScrollMainView = _scrollbarMainView;
		}

		public override void ViewDidAppear()
		{
			// Focus moves only when the edit control is already in a window; as first responder it
			// receives the keyboard events.
			if (_labelEditControl.Window != null) {
				_labelEditControl.Window.MakeFirstResponder(_labelEditControl);
			}
			// The page's help tips show on its first appearance.
			if (!_helpTipsShown) {
				// The flag is set before the help service is resolved from the service locator and
				// asked for the design page tips.
				_helpTipsShown = true;
				CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<CrossPlatform.Services.Interfaces.IHelpService>().ShowTips(DYMO.DCDesktop.Services.HelpService.DesignPageTips);
			}
		}

		#region Public methods
		/// <summary>
		/// Each embedded segue passes through here; identifiers not matched below are ignored.
		/// </summary>
		public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
		{
			if (segue.Identifier == "WorkspaceConfigurationSegue")
			{
				// Kept in a field because InitializeBindings binds WorkspaceVM to this controller
				// later.
				_workspaceController = segue.DestinationController as WorkspaceConfigurationController;
				_workspaceController.ViewModel = this.ViewModel.WorkspaceVM;
			}
			else if (segue.Identifier == "ActionBarSegue")
			{
				_actionBarController = segue.DestinationController as ActionBarViewController;
				_actionBarController.ViewModel = ViewModel.ActionBarViewModel;
			}
			else if (segue.Identifier == "ZoomBarSegue")
			{
				// The zoom bar controller itself is not kept; its view model gets this page's view
				// model as its design region.
				var zoomBar = ((ZoomBarViewController)segue.DestinationController).ViewModel;
				zoomBar.DesignRegion = ViewModel;
				// A lambda rather than a value, so each call asks the edit control for the
				// zoom-to-fit delta at that moment.
				zoomBar.ZoomToFitDelta = () => _labelEditControl.GetZoomToFitDelta();
			}
		}

		#endregion
		#region Designer generated outlets

		[Outlet]
		NSBox _cornerBox { get; set; }

		[Outlet]
		Ruler _horizontalRuler { get; set; }

		[Outlet]
		LabelEditControl _labelEditControl { get; set; }

		[Outlet]
		PrintButton _printButton { get; set; }

		[Outlet]
		NSLayoutConstraint _scrollbarLECWidthConstraint { get; set; }

		[Outlet]
		NSScrollView _scrollbarMainView { get; set; }

		[Outlet]
		ScrollContentView _scrollbarViewLEC { get; set; }

		[Outlet]
		Ruler _verticalRuler { get; set; }

		/// <summary>
		/// Disposes every outlet that is set and nulls the property, so a second call skips outlets
		/// already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (_cornerBox != null) {
				_cornerBox.Dispose();
				_cornerBox = null;
			}
			if (_horizontalRuler != null) {
				_horizontalRuler.Dispose();
				_horizontalRuler = null;
			}
			if (_labelEditControl != null) {
				_labelEditControl.Dispose();
				_labelEditControl = null;
			}
			if (_printButton != null) {
				_printButton.Dispose();
				_printButton = null;
			}
			if (_verticalRuler != null) {
				_verticalRuler.Dispose();
				_verticalRuler = null;
			}
			if (_scrollbarViewLEC != null) {
				_scrollbarViewLEC.Dispose();
				_scrollbarViewLEC = null;
			}
			if (_scrollbarLECWidthConstraint != null) {
				_scrollbarLECWidthConstraint.Dispose();
				_scrollbarLECWidthConstraint = null;
			}
			if (_scrollbarMainView != null) {
				_scrollbarMainView.Dispose();
				_scrollbarMainView = null;
			}
		}
		#endregion
	}
}
