/*
 * Drives the Mac action bar. It binds the bar's custom buttons to an ActionBarViewModel through
 * property bindings and to commands on a separate ApplicationCommandsViewModel through command
 * bindings. It also answers help-tip events by publishing help bubbles anchored to its views.
 * Every constructor runs Initialize, and bindings are rebuilt whenever a view model is set, but
 * only once the view has loaded. Three small converters combine each button's "Can..." flag with
 * LayoutLocked, so that a locked layout turns alignment and arranging off.
 */
#region using

using AppKit;
using System;
using Foundation;

using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Services.Events;

using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.ViewModels;
using DYMO.Application.AllPlatforms.Enums;
using DYMO.Application.Mac;
using DYMO.Application.Mac.ViewControllers;

using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.Interfaces;


#endregion

namespace DYMO.DCDesktop.Mac.ViewControllers
{
	/// <summary>
	/// Exposes the class to Objective-C under this name so the nib can instantiate it.
	/// </summary>
	[Register("ActionBarViewController")]
	public class ActionBarViewController : BaseVMNoNewViewController<ActionBarViewModel>
	{
		#region Constructors

		#region Xib instantiation convenience
        /// <summary>
        /// Used when a native object already exists for this controller.
        /// </summary>
        public ActionBarViewController(nint handle) : base(handle) { Initialize(); }

        [Export("initWithCoder:")]
        public ActionBarViewController(NSCoder coder) : base(coder) { Initialize(); }

        /// <summary>
        /// Loads the "ActionBarView" nib from the main bundle.
        /// </summary>
        public ActionBarViewController() : base("ActionBarView", NSBundle.MainBundle) { Initialize(); }
        #endregion

        /// <summary>
        /// Shared by all three constructors so VMExtended exists before InitializeBindings reads
        /// its commands, and so the help-tip subscription is made whatever path created the
        /// controller.
        /// </summary>
        private void Initialize()
		{
            VMExtended = new ApplicationCommandsViewModel();
            EventService.GetEvent<CurrentHelpTipChangedEvent>().Subscribe(OnCurrentHelpTipChanged);
		}

        #endregion

        #region Private

        #region Properties

        /// <summary>
        /// Supplies the commands that button events execute; it is separate from ViewModel, which
        /// supplies the bound state.
        /// </summary>
        private ApplicationCommandsViewModel VMExtended { get; set; }

        #endregion

        /// <summary>
        /// Outlets are only connected after the nib loads, so bindings are built here only when the
        /// view is already loaded.
        /// </summary>
        protected override void OnViewModelSet()
		{
			if(ViewLoaded)
			{
				InitializeBindings();
			}
		}

		/// <summary>
		/// Clearing first keeps repeated calls, one per view model set, from stacking duplicate
		/// bindings on the same buttons.
		/// </summary>
		protected override void InitializeBindings()
		{
			ClearBindings();

            // Label objects flow one way into the add button's menu.
            Bindings.Add(Binding<System.Collections.Generic.IEnumerable<ILabelObjectCapabilities>>.Create().FromSource(ViewModel, "LabelObjects").ToDestination<System.Collections.Generic.IEnumerable<ILabelObjectCapabilities>>(this._addButton, "LabelObjects").OneWay().Bind());
            // Here the button is the source: its selection is pushed to the view model each time
            // it raises SelectedLabelObjectChanged.
            Bindings.Add(Binding<ILabelObjectCapabilities>.Create().FromSource(this._addButton, "SelectedLabelObject").OnSourceEvent(this._addButton, "SelectedLabelObjectChanged").ToDestination<ILabelObjectCapabilities>(ViewModel, "SelectedLabelObject").OneWay().Bind());
            // A locked layout disables the add button's pop-up menu.
            Bindings.Add(Binding<bool>.Create().FromSource<bool>(ViewModel, "LayoutLocked").ToDestination<bool>(this._addButton, "DisablePopUpMenu").OneWay().Bind());

            // Align to object
            Bindings.Add(Binding<bool>.Create().FromSource<bool>(ViewModel, "CanAlignObjects").ToDestination<bool>(this._alignToObjectButton.ButtonView, "Enabled").Bind());
            // Enabled has two bindings, so whichever updates last wins; the converter makes a
            // LayoutLocked change still respect CanAlignObjects, e.g. CanAlignObjects true and
            // LayoutLocked true gives Enabled false.
            Bindings.Add(Binding<bool>.Create().FromSource<bool>(ViewModel, "LayoutLocked").ToDestination<bool>(this._alignToObjectButton.ButtonView, "Enabled").
                WithConverter(new AlignObjectsBoolConverter(ViewModel)).OneWay().Bind());
            // Each LabelObjectAlignmentChanged event runs AlignToObjectCommand with the button's
            // current LabelAlignment as the parameter.
            Bindings.Add(CommandBinding.Create().OnEvent(this._alignToObjectButton, "LabelObjectAlignmentChanged").Execute(VMExtended.AlignToObjectCommand).
                WithBoundParameter(this._alignToObjectButton, "LabelAlignment").Bind());

            // Align to label
            Bindings.Add(Binding<bool>.Create().FromSource<bool>(ViewModel, "CanAlignToLabel").ToDestination<bool>(this._alignToLabelButton.ButtonView, "Enabled").Bind());
            // Same pairing as the align-to-object button, gated by CanAlignToLabel.
            Bindings.Add(Binding<bool>.Create().FromSource<bool>(ViewModel, "LayoutLocked").ToDestination<bool>(this._alignToLabelButton.ButtonView, "Enabled").
                WithConverter(new AlignLabelBoolConverter(ViewModel)).OneWay().Bind());
            Bindings.Add(CommandBinding.Create().OnEvent(this._alignToLabelButton, "LabelAlignmentChanged").Execute(VMExtended.AlignToLabelCommand).
                WithBoundParameter(this._alignToLabelButton, "LabelAlignment").Bind());

            // Arrange objects
            Bindings.Add(Binding<bool>.Create().FromSource<bool>(ViewModel, "CanArrange").ToDestination<bool>(this._arrangeObjectsButton.ButtonView, "Enabled").Bind());
            // Same pairing again, gated by CanArrange.
            Bindings.Add(Binding<bool>.Create().FromSource<bool>(ViewModel, "LayoutLocked").ToDestination<bool>(this._arrangeObjectsButton.ButtonView, "Enabled").
                WithConverter(new ArrangeObjectsBoolConverter(ViewModel)).OneWay().Bind());
            Bindings.Add(CommandBinding.Create().OnEvent(this._arrangeObjectsButton, "ObjectArrangeChanged").Execute(VMExtended.ArrangeObjectCommand).
                WithBoundParameter(this._arrangeObjectsButton, "ObjectArrange").Bind());

            // Locked layout button
            Bindings.Add(Binding<bool>.Create().FromSource<bool>(ViewModel, "LayoutLocked").ToDestination<bool>(this._lockedButton, "IsLocked").
        OnDestinationEvent(this._lockedButton, "IsLockedChanged").Bind());
        }

        /// <summary>
        /// A null bundle is ignored; the token name picks the anchor view and bubble placement, and
        /// any other name publishes nothing.
        /// </summary>
        private void OnCurrentHelpTipChanged(HelpTipBundle bundle)
		{
			if (bundle is null)
				return;

            switch (bundle.HelpTipToken.Name)
			{
                case "AddButton":
				{
                    EventService.GetEvent<MacHelpBubbleEvent>().Publish(new MacHelpBubbleInfo(bundle, _addButton, EBubblePlacement.Right));
					break;
				}

				// The bubble anchors to the container holding the alignment buttons rather than to
				// a single button.
				case "AlignButtons":
				{
                    EventService.GetEvent<MacHelpBubbleEvent>().Publish(new MacHelpBubbleInfo(bundle, _alignmentView, EBubblePlacement.Bottom));
					break;
				}
			}
		}
        #endregion

        #region Outlets

        [Outlet]
        private NSBox _actionBarBox { get; set; }

        [Outlet]
        private AddButton _addButton { get; set; }

        [Outlet]
        private NSView _alignmentView { get; set; }

        [Outlet]
        private AlignToLabelButton _alignToLabelButton { get; set; }

        [Outlet]
        private AlignToObjectButton _alignToObjectButton { get; set; }

        [Outlet]
        private ArrangeObjectButton _arrangeObjectsButton { get; set; }

        [Outlet]
        private LockedButton _lockedButton { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null, so a second call skips everything and later
        /// reads see null instead of a disposed object.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_actionBarBox != null)
            {
                _actionBarBox.Dispose();
                _actionBarBox = null;
            }

            if (_addButton != null)
            {
                _addButton.Dispose();
                _addButton = null;
            }

            if (_alignToLabelButton != null)
            {
                _alignToLabelButton.Dispose();
                _alignToLabelButton = null;
            }

            if (_alignToObjectButton != null)
            {
                _alignToObjectButton.Dispose();
                _alignToObjectButton = null;
            }

            if (_arrangeObjectsButton != null)
            {
                _arrangeObjectsButton.Dispose();
                _arrangeObjectsButton = null;
            }

            if (_lockedButton != null)
            {
                _lockedButton.Dispose();
                _lockedButton = null;
            }

            if (_alignmentView != null)
            {
                _alignmentView.Dispose();
                _alignmentView = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Enabled for the align-to-object button is CanAlignObjects AND NOT locked, so a locked layout
    /// always disables it.
    /// </summary>
    class AlignObjectsBoolConverter : IValueConverter<bool>
    {
        private ActionBarViewModel viewModel;

        public AlignObjectsBoolConverter(ActionBarViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        /// <summary>
        /// The incoming value is LayoutLocked cast to bool, so a non-bool value throws
        /// InvalidCastException; CanAlignObjects is read live from the view model at conversion
        /// time.
        /// </summary>
        public Func<object, bool> PropertyGetConverter =>
            obj => viewModel.CanAlignObjects && !(bool)obj;

        /// <summary>
        /// The reverse direction simply inverts the value, with no view-model check.
        /// </summary>
        public Func<bool, object> PropertySetConverter =>
            b => !b;
    }

    /// <summary>
    /// Same rule as the align-to-object converter, using CanAlignToLabel: e.g. CanAlignToLabel true
    /// and LayoutLocked false gives true.
    /// </summary>
    class AlignLabelBoolConverter : IValueConverter<bool>
    {
        private ActionBarViewModel viewModel;

        public AlignLabelBoolConverter(ActionBarViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public Func<object, bool> PropertyGetConverter =>
            obj => viewModel.CanAlignToLabel && !(bool)obj;

        public Func<bool, object> PropertySetConverter =>
            b => !b;
    }

    /// <summary>
    /// Same rule, using CanArrange to enable the arrange button only when arranging is possible and
    /// the layout is unlocked.
    /// </summary>
    class ArrangeObjectsBoolConverter : IValueConverter<bool>
    {
        private ActionBarViewModel viewModel;

        public ArrangeObjectsBoolConverter(ActionBarViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public Func<object, bool> PropertyGetConverter =>
            obj => viewModel.CanArrange && !(bool)obj;

        public Func<bool, object> PropertySetConverter =>
            b => !b;
    }
}
