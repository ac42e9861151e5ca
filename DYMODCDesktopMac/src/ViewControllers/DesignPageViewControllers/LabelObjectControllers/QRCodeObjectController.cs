/*
 * Builds the macOS property panel for a QR code label object. A type combo box selects the QR data
 * type, and an embedded ViewSwapController shows the entry form for that type. Six entry view
 * models are created lazily, and each is paired with a storyboard controller inside a
 * ViewSwapDelegate. That delegate is built once, as soon as both a swap controller is attached and
 * the builder method runs. Changing the label's QRDataType drives CurrentQRCodeType, which gives
 * the matching view model the label's DataHolder, resizes the panel and swaps the visible form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using AppKit;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI;
using DYMO.DCDesktop.Mac.CustomControllers;
using DYMO.DCDesktop.Mac.ViewModels;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
    [Register ("QRCodeObjectController")]
    public class QRCodeObjectController : BaseVMNoNewViewController<QRCodeLabelObjectViewModel>
    {
        /// <summary>
        /// Backing store for DataHolderViewModels, filled on first read.
        /// </summary>
        private List<BasePropertyNotify> _dataHolderViewModels;

        private ViewSwapController _mainViewSwap;
        private EQRCodeType _currentType;
        /// <summary>
        /// The setter builds the swap delegate immediately. The swap controller may be attached
        /// before or after InitializeBindings runs, and both paths call the same guarded builder.
        /// </summary>
        protected ViewSwapController MainViewSwap
        {
            get { return _mainViewSwap; }
            set { _mainViewSwap = value; InitializeViewSwapBindings(); }
        }
        public List<BasePropertyNotify> DataHolderViewModels
        {
            get { 
                // The same instances are used for delegate pairing, for the entry controllers'
                // ViewModel and for the lookup in CurrentQRCodeType, so all three share state.
                return _dataHolderViewModels ?? (_dataHolderViewModels = new List<BasePropertyNotify>
                {
                    new QRTextEntryViewModel (),
                    new QRPhoneEntryViewModel (),
                    new QREmailEntryViewModel (),
                    new QRSMSEntryViewModel (),
                    new QRVCardEntryViewModel (),
                    new QRWebPageEntryViewModel ()
                });
            }
        }

        public EQRCodeType CurrentQRCodeType 
        { 
            get 
            { 
                return _currentType;
            } 
            set 
            {
                _currentType = value;
                // First throws if no view model in the list reports the chosen type, so a new
                // EQRCodeType value needs a matching entry in DataHolderViewModels.
                var vm = DataHolderViewModels.OfType<BaseQRVM>().Where(v => v.QRCodeType == _currentType).First();
                ChangeSwapViewDataHolder(vm);
            } 
        }

        [Outlet]
        private NSStackView _comboBoxAndTextEntryContainer { get; set; }

        [Outlet]
        private ExpanderControl _formatExpanderControl { get; set; }

        [Outlet]
        private ExpanderControl _layoutExpanderControl { get; set; }

        [Outlet]
        private TitleTextField _qrcodeTitle { get; set; }

        [Outlet]
        private BarcodeSizeComboBox _qrSizeComboBox { get; set; }

        [Outlet]
        private QRTypeComboBox _qrTypeComboBox { get; set; }


        public QRCodeObjectController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public QRCodeObjectController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        public QRCodeObjectController () : base ("QRCodeObject", NSBundle.MainBundle)
        {
            Initialize ();
        }

        void Initialize ()
        {
        }

        public override void AddChildViewController(NSViewController childViewController)
        {
            base.AddChildViewController(childViewController);

            // Any ViewSwapController child becomes MainViewSwap, and the last one added wins.
            if (childViewController is ViewSwapController)
            {
                MainViewSwap = (ViewSwapController)childViewController;
            }
        }

        protected override void SetControlProperties ()
        {
            base.SetControlProperties ();

            _formatExpanderControl.HeaderText = EditPropertiesLoc.Format;
            // The Format section holds the type combo box and the entry container, while Layout
            // holds only the size combo box.
            _formatExpanderControl.ContentView = _comboBoxAndTextEntryContainer;
            _formatExpanderControl.OnValueChangeScroll += ExpanderValueChanged;
            _formatExpanderControl.IsExpanded = true;

            _layoutExpanderControl.HeaderText = EditPropertiesLoc.Layout;
            _layoutExpanderControl.ContentView = _qrSizeComboBox;
            _layoutExpanderControl.OnValueChangeScroll += ExpanderValueChanged;
            _layoutExpanderControl.IsExpanded = false;
        }

        void ChangeSwapViewDataHolder(BaseQRVM vm)
        {
            // The converter resolves the paired entry controller through the swap delegate, so the
            // delegate must already be built and MainViewSwap must be set.
            var conv = new ViewSwapConverter (MainViewSwap.ViewSwapDelegate);
            var controller = conv.PropertyGetConverter (vm);
            // The entry view model now works on the label object's DataHolder.
            vm.DataHolder = ViewModel.LabelObject.DataHolder;
            
            const float designPageViewHeight = 500f;
            const float headerFooterViewsHeights = 100f;
            const float expanderViewHeight = 85f;
            
            // _currentType is already updated when this runs. A 400-point form gives
            // 400+100+85=585, which is above 500, so ViewHeight becomes 585. A 250-point form
            // gives 435, so ViewHeight becomes 500, except for the business card type, where
            // ViewHeight keeps its previous value.
            if (controller.View.Frame.Size.Height + headerFooterViewsHeights + expanderViewHeight > designPageViewHeight)
            {
                ViewHeight = (float)controller.View.Frame.Size.Height + headerFooterViewsHeights + expanderViewHeight;
            }
            else if (CurrentQRCodeType != EQRCodeType.QR_DATA_TYPE_BIZCARD)
            {
                ViewHeight = designPageViewHeight;
            }

            // The form is swapped in after the height has been set.
            MainViewSwap.CurrentViewController = controller;
        }

        protected override void InitializeBindings ()
        {
            // This binding keeps the combo box selection and LabelObject.QRDataType in step.
            Bindings.Add(Binding<EQRCodeType>.Create().FromSource(ViewModel, "LabelObject.QRDataType").ToDestination(_qrTypeComboBox, "SelectedItem").Bind());
            // A second, one-way binding on the same source drives CurrentQRCodeType, so the entry
            // form follows the label's data type whether it is changed from the combo box or
            // elsewhere.
            Bindings.Add(Binding<EQRCodeType>.Create().FromSource(ViewModel, "LabelObject.QRDataType").ToDestination(this, "CurrentQRCodeType").IgnoreComparison().OneWay().Bind());

            // This also covers a swap controller that was attached earlier; the builder's
            // null-delegate guard stops the delegate from being built twice.
            InitializeViewSwapBindings();

            // Each EBarcodeSize in ViewModel.BarcodeSizes is drawn by GenerateQRSizeView.
            _qrSizeComboBox.SetDataSource(GenerateQRSizeView, ViewModel.BarcodeSizes);
            Bindings.Add(Binding<EBarcodeSize>.Create().FromSource(ViewModel, "LabelObject.BarcodeSize").ToDestination(_qrSizeComboBox, "SelectedItem").Bind()); 
        }

        protected void InitializeViewSwapBindings()
        {
            // Does nothing until a swap controller exists, and nothing again once its delegate has
            // been set.
            if (MainViewSwap != null && MainViewSwap.ViewSwapDelegate == null)
            {
                var swapDel = new ViewSwapDelegate();

                InitSwapDelegate<QRTextEntryViewModel>(DataHolderViewModels, swapDel, GetVC("QRTextEntry", "QRTextEntryRegion"));
                InitSwapDelegate<QRPhoneEntryViewModel>(DataHolderViewModels, swapDel, GetVC("QRPhoneEntry", "QRPhoneEntryRegion"));
                InitSwapDelegate<QREmailEntryViewModel>(DataHolderViewModels, swapDel, GetVC("QREmailEntry", "QREmailEntryRegion"));
                InitSwapDelegate<QRSMSEntryViewModel>(DataHolderViewModels, swapDel, GetVC("QRSMSEntry", "QRSMSEntryRegion"));
                InitSwapDelegate<QRVCardEntryViewModel>(DataHolderViewModels, swapDel, GetVC("QRVCardEntry", "QRVCardEntryRegion"));
                InitSwapDelegate<QRWebPageEntryViewModel>(DataHolderViewModels, swapDel, GetVC("QRWebPageEntry", "QRWebPageEntryRegion"));

                MainViewSwap.ViewSwapDelegate = swapDel;
            }
        }

        /// <summary>
        /// Pairs type T with the given controller. If the controller is typed for T, it receives
        /// the instance from DataHolderViewModels whose exact runtime type is T; when none matches,
        /// FirstOrDefault yields null and ViewModel is set to null.
        /// </summary>
        void InitSwapDelegate<T>(IList<BasePropertyNotify> coll, ViewSwapDelegate swapDelegate, NSViewController controller) where T : BaseViewModel
        {
            swapDelegate.AddPair<T>(coll, controller);

            var vc = controller as BaseVMNoNewViewController<T>;
            if (vc != null)
            {
                var vm = DataHolderViewModels.Where(m => m.GetType() == typeof(T)).FirstOrDefault();
                vc.ViewModel = (T)vm;
            }
        }

        NSView GenerateQRSizeView(EBarcodeSize barcodeSize)
        {
            NSTextField textField = new NSTextField ();
            textField.Cell = new VerticallyCenteredTextFieldCell ();
            // A size without a display name shows as an empty label.
            textField.StringValue = DisplayAttributeHelper.GetDisplayName(barcodeSize) ?? string.Empty;
            textField.Editable = false;
            textField.DrawsBackground = false;
            textField.Selectable = false;
            // The text field is pinned to the Aqua appearance whatever the system appearance is.
            textField.Appearance = NSAppearance.GetAppearance(NSAppearance.NameAqua);
            return textField;
        }

        private void ExpanderValueChanged(object sender, EventArgs e)
        {
            var expander = sender as ExpanderControl;
            if (expander != null)
            {
                // Adds the content height on expand and subtracts it on collapse. For example, a
                // 60-point size combo box adds 60 and later removes 60.
                ViewHeight += (expander.IsExpanded ? 1 : -1) * (float)expander.ContentView.Frame.Size.Height;
            }
        }

        /// <summary>
        /// Disposes each outlet and nulls it, so a repeated call skips outlets that are already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (_comboBoxAndTextEntryContainer != null) {
                _comboBoxAndTextEntryContainer.Dispose ();
                _comboBoxAndTextEntryContainer = null;
            }

            if (_formatExpanderControl != null) {
                _formatExpanderControl.Dispose ();
                _formatExpanderControl = null;
            }

            if (_layoutExpanderControl != null) {
                _layoutExpanderControl.Dispose ();
                _layoutExpanderControl = null;
            }

            if (_qrcodeTitle != null) {
                _qrcodeTitle.Dispose ();
                _qrcodeTitle = null;
            }

            if (_qrTypeComboBox != null) {
                _qrTypeComboBox.Dispose ();
                _qrTypeComboBox = null;
            }

            if (_qrSizeComboBox != null) {
                _qrSizeComboBox.Dispose ();
                _qrSizeComboBox = null;
            }
        }
    }
}
