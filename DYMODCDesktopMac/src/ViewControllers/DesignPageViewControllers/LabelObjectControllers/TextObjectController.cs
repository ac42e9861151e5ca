/*
 * Builds the properties panel for a text object on a label: a title, a rotation control, and two
 * expandable sections holding the format and layout editors. The border and text format editors
 * are child controllers captured in PrepareForSegue, and InitializeBindings then feeds them the
 * view model, the label object and the current label, so the segues must run before the bindings
 * are created. Rotation is bound both ways, and expanding or collapsing a section grows or shrinks
 * ViewHeight by that section's content height.
 */
using System;
using AppKit;
using DYMO.Application.Mac.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
    [Register("TextObjectController")]
    public class TextObjectController : DYMO.Application.Mac.ViewControllers.BaseVMNoNewViewController<DYMO.DCDesktop.ViewModels.TextLabelObjectViewModel>
    {
        #region Computed Properties

        /// <summary>
        /// Assigned from outside; it must be set before SetControlProperties runs to produce a
        /// title, and null leaves the title empty.
        /// </summary>
        public ILabelObjectCapabilities Capabilities { get; set; }

        #region Outlets

        [Outlet]
        NSView _formatEditingContainerView { get; set; }

        [Outlet]
        ExpanderControl _formatExpanderCtrl { get; set; }

        [Outlet]
        NSView _layoutEditingView { get; set; }

        [Outlet]
        ExpanderControl _layoutExpanderCtrl { get; set; }

        [Outlet]
        RotationSegmentedControl _rotationSegmCtrl { get; set; }

        [Outlet]
        NSTextField _titleLabel { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// Child editors assigned in PrepareForSegue; they stay null if the matching segue never
        /// runs or its destination has another type.
        /// </summary>
        private BorderEditingViewController _borderEditingVC;
        private TextFormatEditingController _textFormatEditingVC;
        #region Constructors

        public TextObjectController (IntPtr handle) : base (handle)
		{
            Initialize();
		}

		[Export("initWithCoder:")]
		public TextObjectController (NSCoder coder) : base (coder)
		{
            Initialize();
		}

        public TextObjectController() : base("TextObject", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }
        #endregion
        protected override void SetControlProperties()
        {
            base.SetControlProperties();
            _titleLabel.StringValue = Capabilities != null ? Capabilities.DisplayName : "" ;
            _titleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Title, UIColors.Transparent, UIColors.TextColor);

            _formatExpanderCtrl.HeaderText = Localization.EditPropertiesLoc.Format;
            // The expander takes ownership of showing and hiding the outlet view, and both
            // expanders report toggles to ExpanderValueChanged to resize the panel.
            _formatExpanderCtrl.ContentView = _formatEditingContainerView;
            _formatExpanderCtrl.OnValueChangeScroll += ExpanderValueChanged;
            // Format starts open and layout closed, so the panel's initial height includes only
            // the format content.
            _formatExpanderCtrl.IsExpanded = true;

            _layoutExpanderCtrl.HeaderText = Localization.EditPropertiesLoc.Layout;
            _layoutExpanderCtrl.ContentView = _layoutEditingView;
            _layoutExpanderCtrl.OnValueChangeScroll += ExpanderValueChanged;
            _layoutExpanderCtrl.IsExpanded = false;
        }

        protected override void InitializeBindings()
        {
            // Cleared first so that a repeated call replaces the existing bindings instead of
            // adding duplicates.
            ClearBindings();

            // The source is this controller's own ViewModel property, so assigning a new view
            // model forwards it to the text format editor.
            Bindings.Add(Binding<BaseTextLabelObjectViewModel<ITextObject>>.Create()
                               .FromSource(this).Member(t => t.ViewModel)
                               .ToDestination().Member(_textFormatEditingVC, m => m.TextViewModel)
                               .OneWay().Bind());

            // No OneWay here: the OnValueChanged event of the segmented control writes the
            // selected rotation back into LabelObject.Rotation.
            Bindings.Add(Binding<ERotation>.Create()
                               .FromSource(ViewModel).Member(m => m.LabelObject.Rotation)
                               .ToDestination().Member(_rotationSegmCtrl, m => m.SelectedValueItem)
                               .OnDestinationEvent(_rotationSegmCtrl,"OnValueChanged").Bind());

            // The label object itself acts as the border context, giving the border editor direct
            // access to its border settings.
            Bindings.Add(Binding<ISupportsBorder>.Create()
                               .FromSource(ViewModel).Member(m => m.LabelObject)
                               .ToDestination().Member(_borderEditingVC, m => m.BorderContext)
                               .OneWay().Bind());

            Bindings.Add(Binding<ILabel<ILayoutManager>>.Create()
                               .FromSource(ViewModel).Member(m => m.CurrentLabel)
                               .ToDestination().Member(_borderEditingVC, m => m.Label)
                               .OneWay().Bind());
        }

        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            // Identifiers must match the storyboard; any other segue is ignored.
            switch (segue.Identifier)
            {
                case "borderEditingSegue":
                    _borderEditingVC = segue.DestinationController as BorderEditingViewController;
                    break;
                case "textEditingSegue":
                    _textFormatEditingVC = segue.DestinationController as TextFormatEditingController;
                    break;
            }
        }

        #region Implementation

        private void ExpanderValueChanged(object sender, EventArgs e)
        {
            var senderExpanderCtrl = sender as ExpanderControl;
            if (senderExpanderCtrl != null)
            {
                // Expanding a section whose content is 120 points tall adds 120 to ViewHeight and
                // collapsing it subtracts 120; the int cast drops any fractional part of the
                // height.
                ViewHeight += (senderExpanderCtrl.IsExpanded ? 1 : -1) * (int) senderExpanderCtrl.ContentView.Frame.Size.Height;
            }
        }

        #endregion

        /// <summary>
        /// Releases each connected outlet and clears the reference so that a later call skips it.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_formatExpanderCtrl != null)
            {
                _formatExpanderCtrl.Dispose();
                _formatExpanderCtrl = null;
            }

            if (_layoutEditingView != null)
            {
                _layoutEditingView.Dispose();
                _layoutEditingView = null;
            }

            if (_layoutExpanderCtrl != null)
            {
                _layoutExpanderCtrl.Dispose();
                _layoutExpanderCtrl = null;
            }

            if (_rotationSegmCtrl != null)
            {
                _rotationSegmCtrl.Dispose();
                _rotationSegmCtrl = null;
            }

            if (_titleLabel != null)
            {
                _titleLabel.Dispose();
                _titleLabel = null;
            }

            if (_formatEditingContainerView != null)
            {
                _formatEditingContainerView.Dispose();
                _formatEditingContainerView = null;
            }
        }
    }
}
