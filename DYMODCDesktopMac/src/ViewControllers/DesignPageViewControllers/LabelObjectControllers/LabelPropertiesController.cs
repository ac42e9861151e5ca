/*
 * Shows the label-properties panel: it sets a bold localized title and a view height of 270, and
 * passes the view model's current label to an embedded BorderEditingViewController. The child
 * controller is captured in PrepareForSegue when "borderEditingSegue" fires, and it gets the label
 * at once. The two bindings then feed the child's BorderContext and Label from the same
 * CurrentLabel property. Because the bindings target the field that the segue sets, the segue has
 * to run before InitializeBindings for them to reach the child.
 */
using System;
using Foundation;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.ViewModels;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.LabelAPI.Interfaces;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
    [Register("LabelPropertiesController")]
    public class LabelPropertiesController : BaseVMNoNewViewController<EditLabelPropertiesViewModel>
    {
        /// <summary>
        /// Child controller reached through the border-editing segue; it stays null until
        /// PrepareForSegue assigns it.
        /// </summary>
        BorderEditingViewController _borderEditingController;

        #region Constructors

        public LabelPropertiesController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LabelPropertiesController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public LabelPropertiesController() : base("LabelProperties", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        #endregion

        [Outlet]
        TitleTextField _labelPropTitle { get; set; }

        protected override void SetControlProperties()
        {
            _labelPropTitle.Font = UIFonts.UIFont(EFontStyle.BaseBold);
            _labelPropTitle.StringValue = EditPropertiesLoc.LabelProperties;
            
            ViewHeight = 270;
        }

        protected override void InitializeBindings()
        {
            // The same CurrentLabel object goes to the child twice: as ISupportsBorder for
            // BorderContext and as ILabel<ILayoutManager> for Label.
            Bindings.Add(
            Binding<ISupportsBorder>.Create().FromSource(ViewModel, "CurrentLabel")
                                                .ToDestination(_borderEditingController, "BorderContext")
                .IgnoreComparison().OneWay()
                .Bind());

            Bindings.Add(
            Binding<ILabel<ILayoutManager>>.Create().FromSource(ViewModel, "CurrentLabel")
                                    .ToDestination(_borderEditingController, "Label")
                .IgnoreComparison().OneWay()
                .Bind());
        }

        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            // Only the border-editing segue is handled; any other segue passes through with
            // nothing done.
            if (segue.Identifier == "borderEditingSegue")
            {
                _borderEditingController = segue.DestinationController as BorderEditingViewController;
                // Setting the context directly gives the child a label as soon as the segue runs,
                // without waiting for a binding to push a value.
                _borderEditingController.BorderContext = ViewModel.CurrentLabel;
            }
        }

        void ReleaseDesignerOutlets()
        {
            if (_labelPropTitle != null)
            {
                _labelPropTitle.Dispose();
                _labelPropTitle = null;
            }
        }
    }
}
