/*
 * Shows the properties panel for the selected label objects. It has a row of tab buttons, one per
 * object kind plus one for label settings, and a swap controller that shows the editor view
 * matching the current selection. Pressing a tab runs the view model's SelectCommand. A change of
 * SelectedLabelObject then flows back two ways: a one-way binding with ViewSwapConverter picks the
 * editor controller, and a PropertyChanged handler highlights the matching tab. The swap
 * controller must be added as a child before InitializeBindings runs, or Swapper stays null and no
 * editor binding is made. Help tip events for this panel are turned into a help bubble anchored to
 * its view.
 */
using AppKit;
using SkiaSharp;
using System;
using System.Linq;
using Foundation;
using DYMO.DCDesktop.ViewModels;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers;
using DYMO.LabelAPI.Enums;
using DYMO.LabelAPI.Extensions;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Models;
using DYMO.LabelAPI.Objects;
using DYMO.Application.AllPlatforms.Enums;
using DYMO.Application.Mac.Styles;
using CoreGraphics;
using DYMO.CrossPlatform.Services.Events;
using System.Collections.Generic;

namespace DYMO.DCDesktop.Mac.ViewControllers
{
    [Register ("LabelObjectPropertiesViewController")]
    public class LabelObjectPropertiesViewController : BaseVMViewController<LabelObjectPropertiesViewModel>
    {
        /// <summary>
        /// Holds the ten tab buttons. It is filled in InitializeLaelPropertyTabControl and searched
        /// by ViewDidAppear and ViewModel_PropertyChanged, so both depend on it being set first.
        /// </summary>
        TabButtonControl[] tabs;
		/// <summary>
		/// Recomputed on every access. Only LabelObjectEditHolder entries contribute, so
		/// EditLabelPropertiesViewModel entries in LabelObjects have no capabilities here.
		/// </summary>
		private IEnumerable<ILabelObjectCapabilities> Capabilities =>
			ViewModel.LabelObjects.OfType<LabelObjectEditHolder>().Select(x => x.Capabilities);

        #region Constructors
        /// <summary>
        /// Every constructor path calls Initialize, so the help tip subscription exists however the
        /// controller is created.
        /// </summary>
        public LabelObjectPropertiesViewController (IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export ("initWithCoder:")]
        public LabelObjectPropertiesViewController (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "LabelObjectPropertiesView" nib from the main bundle.
        /// </summary>
        public LabelObjectPropertiesViewController () : base ("LabelObjectPropertiesView", NSBundle.MainBundle)
        {
            Initialize();
        }
        #endregion

        private void Initialize()
        {
            // The handler ignores every help tip token except "ObjectProperties".
            EventService.GetEvent<CurrentHelpTipChangedEvent>().Subscribe(OnCurrentHelpTipChanged);
        }
        /// <summary>
        /// Tab setup runs first, so the tabs array and the PropertyChanged handler exist before the
        /// selection binding is created in InitializeSwapController.
        /// </summary>
        protected override void InitializeBindings()
        {
            InitializeLaelPropertyTabControl();
			InitializeCommandBinding();
            InitializeSwapController();

            // In AppKit a view gets a backing layer only once WantsLayer is true, so the
            // background color below needs this step first.
            View.WantsLayer = true;
            View.Layer.BackgroundColor = UIColors.UIDetailColor.CGColor;
        }

        public override void AddChildViewController(NSViewController childViewController)
        {
            base.AddChildViewController(childViewController);

            // This is the only place Swapper is set; InitializeSwapController skips all editor
            // wiring while it is null.
            if(childViewController is ViewSwapController)
            {
                Swapper = childViewController as ViewSwapController;
            }
        }

        public override void ViewDidAppear ()
        {
            // Used as the fallback when the selection is not a LabelObjectEditHolder, so the label
            // properties tab is chosen. It matches the value given to _labelPropButton.
            var selectedLabelObjectTypeName = "EditLabelPropertiesViewModel";

            if (ViewModel.SelectedLabelObject is LabelObjectEditHolder labelObject)
            {
                selectedLabelObjectTypeName = labelObject.DefaultLabelObject.GetType().Name;
            }
            // First throws when no tab value contains the name, so the type name of every
            // DefaultLabelObject must appear inside one tab value. For example, a type named
            // "TextObject" would match the "ITextObject" value by substring.
            var tabControl = tabs.First(t => t.SelectedValue.Contains(selectedLabelObjectTypeName));
            // IsSelected is set only when it changes, which avoids redundant selection work on a
            // tab that is already active.
            if(tabControl != null && !tabControl.IsSelected)
            {
                tabControl.IsSelected = true;
            }

        }

        #region Initialize Binding
        private void InitializeCommandBinding()
		{
            // Each tab press runs the same SelectCommand, passing the object interface type as the
            // parameter. The label properties tab instead passes the EditLabelPropertiesViewModel
            // type.
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_textButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(ITextObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_addressButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(IAddressObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_imageButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(IImageObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_shapeButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(IShapeObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_lineButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(ILineObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_barcodeButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(IBarcodeObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_qrcodeButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(IQRCodeObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_datetimeButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(IDateTimeObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_counterButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(ICounterObject)).Bind());
            Bindings.Add(CommandBinding.Create().WhenButtonPressed(_labelPropButton).Execute(ViewModel.SelectCommand).WithParameter(typeof(EditLabelPropertiesViewModel)).Bind());
		}

        protected ViewSwapController Swapper { get; set; }
		protected void InitializeSwapController()
        {
			// Without a swap controller, no editor views are set up and the selection binding is
			// never created.
			if (Swapper != null)
			{
				// Hands the swapper the height constraint of the scroll content so it can size
				// that area for the editor it shows.
				Swapper.ScrollContentViewHeightConst = _scrollViewHeightConst;

				// The delegate is built only once. If one is already assigned, it is kept and only
				// the binding below is added again.
				if (Swapper.ViewSwapDelegate == null)
				{
					// Merges each holder's inner view model with every label properties view
					// model, giving one list that AddPair receives for every editor type.
					var allVms = ViewModel.LabelObjects.OfType<LabelObjectEditHolder>().Select(x => x.LabelObjectVM as BasePropertyNotify).ToList();
					var propVms = ViewModel.LabelObjects.OfType<EditLabelPropertiesViewModel>().Cast<BasePropertyNotify>();
                    allVms.AddRange(propVms);

					var swapDelegate = new ViewSwapDelegate();
					// Must name the holder property read just above (LabelObjectVM).
					swapDelegate.InnerPropertyName = "LabelObjectVM";

					// The cast throws InvalidCastException if GetVC returns another controller
					// type. Each editor gets the first view model of its type from allVms, or null
					// when none exists.
					var textObjController = (TextObjectController)GetVC("TextObject", "TextObject");
					textObjController.ViewModel = allVms.OfType<TextLabelObjectViewModel>().FirstOrDefault();
                    // GetCapabilities throws when no holder of that type exists. So the text,
                    // shape, line and date-time editors need a matching holder in LabelObjects,
                    // while the other editors do not ask.
                    textObjController.Capabilities = GetCapabilities("ITextObject");
					swapDelegate.AddPair<TextLabelObjectViewModel>(allVms, textObjController);

					var addressObjController = (AddressObjectController)GetVC("AddressObject", "AddressObject");
					addressObjController.ViewModel = allVms.OfType<AddressLabelObjectViewModel>().FirstOrDefault();
					swapDelegate.AddPair<AddressLabelObjectViewModel>(allVms, addressObjController);

					var imageObjController = (ImageObjectController)GetVC("ImageObject", "ImageObject");
					imageObjController.ViewModel = allVms.OfType<ImageLabelObjectViewModel>().FirstOrDefault();
					swapDelegate.AddPair<ImageLabelObjectViewModel>(allVms, imageObjController);

					var shapeObjController = (ShapeObjectController)GetVC("ShapeObject", "ShapeObject");
					shapeObjController.ViewModel = allVms.OfType<ShapeLabelObjectViewModel>().FirstOrDefault();
                    shapeObjController.Capabilities = GetCapabilities("IShapeObject");
					swapDelegate.AddPair<ShapeLabelObjectViewModel>(allVms, shapeObjController);

					var lineObjController = (LineObjectController)GetVC("LineObject", "LineObject");
					lineObjController.ViewModel = allVms.OfType<LineLabelObjectViewModel>().FirstOrDefault();
                    lineObjController.Capabilities = GetCapabilities("ILineObject");
					swapDelegate.AddPair<LineLabelObjectViewModel>(allVms, lineObjController);

					var barcodeObjController = (BarcodeObjectController)GetVC("BarcodeObject", "BarcodeObject");
					barcodeObjController.ViewModel = allVms.OfType<BarcodeLabelObjectViewModel>().FirstOrDefault();
					swapDelegate.AddPair<BarcodeLabelObjectViewModel>(allVms, barcodeObjController);

					var qrcodeObjController = (QRCodeObjectController)GetVC("QRCodeObject", "QRCodeObject");
					qrcodeObjController.ViewModel = allVms.OfType<QRCodeLabelObjectViewModel>().FirstOrDefault();
					swapDelegate.AddPair<QRCodeLabelObjectViewModel>(allVms, qrcodeObjController);

					var  dtObjController = (DatetimeObjectController)GetVC("DatetimeObject", "DateTimeObject");
					dtObjController.ViewModel = allVms.OfType<DateTimeLabelObjectViewModel>().FirstOrDefault();
                    dtObjController.Capabilities = GetCapabilities("IDateTimeObject");
					swapDelegate.AddPair<DateTimeLabelObjectViewModel>(allVms, dtObjController);

					var cObjController = (CounterObjectController)GetVC("CounterObject", "CounterObject");
					cObjController.ViewModel = allVms.OfType<CounterLabelObjectViewModel>().FirstOrDefault();
					swapDelegate.AddPair<CounterLabelObjectViewModel>(allVms, cObjController);

					var labelPropertiesController = (LabelPropertiesController)GetVC("LabelProperties", "LabelProperties");
					labelPropertiesController.ViewModel = allVms.OfType<EditLabelPropertiesViewModel>().FirstOrDefault();
					swapDelegate.AddPair<EditLabelPropertiesViewModel>(allVms, labelPropertiesController);

					// Assigned only after all ten pairs are added, so the converter below sees the
					// full mapping.
					Swapper.ViewSwapDelegate = swapDelegate;

				}

                // One-way only: a selection change is passed through ViewSwapConverter, and the
                // resulting controller becomes Swapper.CurrentViewController. Changes on the
                // swapper side do not flow back.
                Bindings.Add(Binding<NSViewController>.Create().FromSource(this.ViewModel, "SelectedLabelObject")
                             .ToDestination(Swapper, "CurrentViewController")
                             .WithConverter(new ViewSwapConverter(Swapper.ViewSwapDelegate))
                             .OneWay()
                             .Bind());
			}
        }

		/// <summary>
		/// Does a linear search comparing the Name of LabelObjectType with a string such as
		/// "ITextObject". The first match wins, and a plain Exception is thrown if nothing matches.
		/// </summary>
		private ILabelObjectCapabilities GetCapabilities(string objectType)
		{
			foreach (var cap in Capabilities)
			{
				if (cap.LabelObjectType.Name == objectType)
				{
					return cap;
				}
			}
			throw new Exception("Capabilities not found");
		}

        private void InitializeLaelPropertyTabControl()
        {
            // Every button is listed here and also passed to its own SetTabButton call, so each
            // one receives the full group.
            tabs = new TabButtonControl[] {_textButton, _addressButton, _imageButton, _shapeButton, _lineButton,
            _barcodeButton, _qrcodeButton, _datetimeButton, _counterButton, _labelPropButton};
            
            _textButton.SetTabButton("text-20", "ITextObject", tabs);
            _addressButton.SetTabButton("address-20", "IAddressObject", tabs);
            _imageButton.SetTabButton("image-20", "IImageObject", tabs);
            _shapeButton.SetTabButton("shape-20", "IShapeObject", tabs);
            _lineButton.SetTabButton("line-20", "ILineObject", tabs);
            _barcodeButton.SetTabButton("barcode-20", "IBarcodeObject", tabs);
            _qrcodeButton.SetTabButton("qr-20", "IQRCodeObject", tabs);
            _datetimeButton.SetTabButton("datetime-20", "IDateTimeObject", tabs);
            _counterButton.SetTabButton("counter-20", "ICounterObject", tabs);
            // Uses the "border" icon and the view model type name as its value, which matches the
            // fallback name used in ViewDidAppear and the handler below.
            _labelPropButton.SetTabButton("border", "EditLabelPropertiesViewModel", tabs);

            // Removes the border of the spacer box and fills it with the disabled color.
            _boxforSpace.BorderType = NSBorderType.NoBorder;
            _boxforSpace.BorderWidth = 0;
            _boxforSpace.FillColor = UIColors.Disabled;

            // Subscribing here keeps the highlighted tab in line with selections made elsewhere,
            // not only with tab presses.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }

		private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.SelectedLabelObject))
            {
                // Stays empty when the selection is neither kind, for example null. The early
                // return then leaves the current tab unchanged instead of letting First throw.
                var selectedLabelObjectTypeName = "";
                if(ViewModel.SelectedLabelObject is EditLabelPropertiesViewModel)
                {
                    selectedLabelObjectTypeName = "EditLabelPropertiesViewModel";
                }
                if (ViewModel.SelectedLabelObject is LabelObjectEditHolder labelObject)
                {
                    selectedLabelObjectTypeName = labelObject.DefaultLabelObject.GetType().Name;
                }
                if(string.IsNullOrEmpty(selectedLabelObjectTypeName))
                {
                    return;
                }
                // Same matching rule as in ViewDidAppear: a substring match on SelectedValue,
                // where a missing match throws.
                var tabControl = tabs.First(t => t.SelectedValue.Contains(selectedLabelObjectTypeName));
                if (tabControl != null && !tabControl.IsSelected)
                {
                    tabControl.IsSelected = true;
                }
            }
        }
        #endregion
        #region HelpTip
        /// <summary>
        /// Called for every help tip change. A null bundle is ignored.
        /// </summary>
        void OnCurrentHelpTipChanged(HelpTipBundle bundle)
        {
            if (bundle == null)
                return;

            switch (bundle.HelpTipToken.Name)
            {
                case "ObjectProperties":
                    // Publishes a bubble anchored to this controller's whole view, placed using
                    // EBubblePlacement.LeftLowerHelf.
                    EventService.GetEvent<MacHelpBubbleEvent>()
                        .Publish(new MacHelpBubbleInfo(
                            bundle, View,
                            EBubblePlacement.LeftLowerHelf));
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Outlets
        [Outlet]
        TabButtonControl _addressButton { get; set; }

        [Outlet]
        TabButtonControl _barcodeButton { get; set; }

        [Outlet]
        NSBox _boxforSpace { get; set; }

        [Outlet]
        NSView _contentView { get; set; }

        [Outlet]
        TabButtonControl _counterButton { get; set; }

        [Outlet]
        TabButtonControl _datetimeButton { get; set; }

        [Outlet]
        TabButtonControl _imageButton { get; set; }

        [Outlet]
        TabButtonControl _labelPropButton { get; set; }

        [Outlet]
        TabButtonControl _lineButton { get; set; }

        [Outlet]
        TabButtonControl _qrcodeButton { get; set; }

        [Outlet]
        NSView _scrollViewContent { get; set; }

        [Outlet]
        NSLayoutConstraint _scrollViewHeightConst { get; set; }

        [Outlet]
        TabButtonControl _shapeButton { get; set; }

        [Outlet]
        NSStackView _tabStackView { get; set; }

        [Outlet]
        TabButtonControl _textButton { get; set; }

        /// <summary>
        /// Each outlet is disposed and then set to null. The null checks make repeated calls skip
        /// outlets that are already released.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (_addressButton != null) {
                _addressButton.Dispose ();
                _addressButton = null;
            }

            if (_barcodeButton != null) {
                _barcodeButton.Dispose ();
                _barcodeButton = null;
            }

            if (_boxforSpace != null) {
                _boxforSpace.Dispose ();
                _boxforSpace = null;
            }

            if (_contentView != null) {
                _contentView.Dispose ();
                _contentView = null;
            }

            if (_counterButton != null) {
                _counterButton.Dispose ();
                _counterButton = null;
            }

            if (_datetimeButton != null) {
                _datetimeButton.Dispose ();
                _datetimeButton = null;
            }

            if (_imageButton != null) {
                _imageButton.Dispose ();
                _imageButton = null;
            }

            if (_labelPropButton != null) {
                _labelPropButton.Dispose ();
                _labelPropButton = null;
            }

            if (_lineButton != null) {
                _lineButton.Dispose ();
                _lineButton = null;
            }

            if (_qrcodeButton != null) {
                _qrcodeButton.Dispose ();
                _qrcodeButton = null;
            }

            if (_shapeButton != null) {
                _shapeButton.Dispose ();
                _shapeButton = null;
            }

            if (_tabStackView != null) {
                _tabStackView.Dispose ();
                _tabStackView = null;
            }

            if (_textButton != null) {
                _textButton.Dispose ();
                _textButton = null;
            }

            if (_scrollViewContent != null) {
                _scrollViewContent.Dispose ();
                _scrollViewContent = null;
            }

            if (_scrollViewHeightConst != null) {
                _scrollViewHeightConst.Dispose ();
                _scrollViewHeightConst = null;
            }
        }
        #endregion
    }
}
