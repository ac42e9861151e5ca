/*
 * Connects a text-formatting panel's controls (font, size, style, auto-fit, position, alignment,
 * text and fill colour) to a text view model through property bindings. The view model is held as
 * a plain object and reached only through property-path strings and reflection, so any model
 * exposing those property names can be bound. Assigning the model and the base controller's
 * binding hook both run the same routine. That routine clears old bindings, fills in missing font
 * info, and then adds one binding per control. Outlets are disposed and nulled one by one when
 * released.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI;
using DYMO.LabelAPI.EventArg;
using DYMO.LabelAPI.Hardware;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Json;
using DYMO.LabelAPI.Object;
using DYMO.LabelAPI.Printing;

namespace DYMO.DCDesktop.Mac.ViewControllers.Shared
{
    /// <summary>
    /// The registered name is the class name the Objective-C runtime and the nib use to find this
    /// controller.
    /// </summary>
    [Register("TextFormatEditingController")]
    public class TextFormatEditingController : BaseViewController
    {
        #region Outlets
        [Outlet]
        ColorSelectionControl _fillColorSelCtrl { get; set; }

        [Outlet]
        FontComboBox _fontComboBox { get; set; }

        [Outlet]
        StringComboBox _fontSizeComboBox { get; set; }

        [Outlet]
        HorizontalAlignmentSegmentControl _horizontalAlignSegmCtrl { get; set; }

        [Outlet]
        NSTextField _labelAutoFit { get; set; }

        [Outlet]
        ColorSelectionControl _textColorSelCtrl { get; set; }

        [Outlet]
        TextPositionSegmentedControl _textPositionSegmCtrl { get; set; }

        [Outlet]
        TextStyleSegmentedControl _textStyleSegmCtrl { get; set; }

        [Outlet]
        ToggleSwitch _toggleAutoFit { get; set; }

        [Outlet]
        VerticalAlignmentSegmentControl _verticalAlignSegmCtrl { get; set; }
        #endregion

        /// <summary>
        /// Backing field for the bound view model; binding paths such as "FontInfo.FontName" are
        /// resolved against it at run time.
        /// </summary>
        object _textvm;
        public object TextViewModel
        {
            get { return _textvm; }
            // Assigning a model rebuilds every binding at once. Assigning null skips the rebuild,
            // so the bindings made for the previous model are kept.
            set
            {
                _textvm = value;
                InitBindings();
            }
        }

        /// <summary>
        /// Called when the runtime wraps an existing native controller by its handle.
        /// </summary>
        public TextFormatEditingController(nint handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Called when the controller is unarchived from a nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public TextFormatEditingController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the "TextFormatEditing" nib from the main bundle.
        /// </summary>
        public TextFormatEditingController() : base("TextFormatEditing", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        private void Initialize()
        {
        }

        /// <summary>
        /// Sets static control appearance that the bindings do not touch. The two colour pickers
        /// open their popovers toward opposite corners.
        /// </summary>
        protected override void SetControlProperties()
        {
            base.SetControlProperties();

            _labelAutoFit.StringValue = EditPropertiesLoc.Auto;

            _textColorSelCtrl.Icon = "text-14";
            _textColorSelCtrl.PopOverPlacement = EPopOverPlacement.BottomLeft;

            _fillColorSelCtrl.Icon = "fill-14";
            _fillColorSelCtrl.PopOverPlacement = EPopOverPlacement.BottomRight;
        }

        /// <summary>
        /// The base controller's binding hook goes through the same routine as the TextViewModel
        /// setter, so both paths produce the same set of bindings.
        /// </summary>
        protected override void InitializeBindings()
        {
            InitBindings();
        }

        /// <summary>
        /// Inits the bindings.
        /// </summary>
        private void InitBindings()
        {
            // With no model assigned, nothing is cleared or bound.
            if (TextViewModel != null)
            {
                // Clearing first means that rebinding to a new model drops the old model's
                // bindings instead of adding a second set.
                ClearBindings();

                // Must run before the bindings below, because several of their source paths start
                // at FontInfo.
                PreventEmptyFontInfo();

                // FontName binding
                Bindings.Add(Binding<string>.Create()
                    .FromSource(TextViewModel, "FontInfo.FontName")
                    .ToDestination(_fontComboBox, "SelectedItem")
                    .OnDestinationEvent(_fontComboBox, "OnValueChanged")
                    .Bind());

                // FontSize binding
                _fontSizeComboBox.SetDataSource(String.Empty, TextViewModel.GetType().GetProperty("FontSizes").GetValue(TextViewModel) as IEnumerable<string>);
                // The size list is read by reflection just before this binding. If the model has
                // no "FontSizes" property, GetProperty returns null and the GetValue call throws.
                // If the value is not an IEnumerable<string>, the data source gets null.
                Bindings.Add(Binding<string>.Create()
                    .FromSource(TextViewModel, "SelectedFontSize")
                    .ToDestination(_fontSizeComboBox, "SelectedItem")
                    .OnDestinationEvent(_fontSizeComboBox, "OnValueChanged")
                    .Bind());

                // Font style buttons states binding
                Bindings.Add(Binding<bool>.Create()
                    .FromSource(TextViewModel, "FontInfo.IsBold")
                    .ToDestination(_textStyleSegmCtrl, "IsBoldSelected")
                    .OnDestinationEvent(_textStyleSegmCtrl, "CurrentFontStyleChanged")
                    .Bind());
                // The bold, italic and underline bindings all listen to the same
                // CurrentFontStyleChanged event. One style change on the control therefore
                // triggers all three, and each one reads back only its own flag.
                Bindings.Add(Binding<bool>.Create()
                    .FromSource(TextViewModel, "FontInfo.IsItalic")
                    .ToDestination(_textStyleSegmCtrl, "IsItalicSelected")
                    .OnDestinationEvent(_textStyleSegmCtrl, "CurrentFontStyleChanged")
                    .Bind());
                // Underline completes the three flags that share the segmented style control.
                Bindings.Add(Binding<bool>.Create()
                    .FromSource(TextViewModel, "FontInfo.IsUnderline")
                    .ToDestination(_textStyleSegmCtrl, "IsUnderlineSelected")
                    .OnDestinationEvent(_textStyleSegmCtrl, "CurrentFontStyleChanged")
                    .Bind());

                // AutoFitText property bindings
                Bindings.Add(Binding<bool>.Create()
                    .FromSource(TextViewModel, "LabelObject.FitMode")
                    .ToDestination(_toggleAutoFit, "Checked")
                    .OnDestinationEvent(_toggleAutoFit, "OnValueChanged")
                    .WithConverter(new FitModeToBoolConverter())
                    .Bind());

                // IsVertical property bindings
                Bindings.Add(Binding<bool>.Create()
                    .FromSource(TextViewModel, "LabelObject.IsVertical")
                    .ToDestination(_textPositionSegmCtrl, "SelectedValueItem")
                    .OnDestinationEvent(_textPositionSegmCtrl, "OnValueChanged")
                    .Bind());

                // HorizontalAlignment property binding
                Bindings.Add(Binding<EHorizAlignment>.Create()
                    .FromSource(TextViewModel, "LabelObject.HorizontalAlignment")
                    .ToDestination(_horizontalAlignSegmCtrl, "SelectedValueItem")
                    .OnDestinationEvent(_horizontalAlignSegmCtrl, "OnValueChanged")
                    .Bind());
                // VerticalAlignment property binding
                Bindings.Add(Binding<EVertAlignment>.Create()
                    .FromSource(TextViewModel, "LabelObject.VerticalAlignment")
                    .ToDestination(_verticalAlignSegmCtrl, "SelectedValueItem")
                    .OnDestinationEvent(_verticalAlignSegmCtrl, "OnValueChanged")
                    .Bind());

                // FontBrush property binding
                Bindings.Add(Binding<DYMOColor>.Create()
                    .FromSource(TextViewModel, "FontInfo.FontBrush")
                    .ToDestination(_textColorSelCtrl, "CurrentSelectedColor")
                    .OnDestinationEvent(_textColorSelCtrl, "OnValueChanged")
                    .WithConverter(new BrushToColorConverter())
                    .Quiet()
                    .Bind());

                // FillColor property binding
                _fillColorSelCtrl.IsTransparentVisibility = true;
                // Built like the text-colour binding, but the source is the label object's
                // background brush. The transparent choice enabled on the line above lets the fill
                // be cleared.
                Bindings.Add(Binding<DYMOColor>.Create()
                    .FromSource(TextViewModel, "LabelObject.BackgroundBrush")
                    .ToDestination(_fillColorSelCtrl, "CurrentSelectedColor")
                    .OnDestinationEvent(_fillColorSelCtrl, "OnValueChanged")
                    .WithConverter(new BrushToColorConverter())
                    .Quiet()
                    .Bind());

                // Label property bindings
                Bindings.Add(Binding<ILabel<ILayoutManager>>.Create()
                            .FromSource(TextViewModel, "CurrentLabel")
                            .ToDestination(_textColorSelCtrl, "Label")
                            .OneWay()
                            .Bind());
                // CurrentLabel flows one way, from model to control, into both colour pickers; the
                // pickers never write a label back.
                Bindings.Add(Binding<ILabel<ILayoutManager>>.Create()
                            .FromSource(TextViewModel, "CurrentLabel")
                            .ToDestination(_fillColorSelCtrl, "Label")
                            .OneWay()
                            .Bind());
            }
        }

        /// <summary>
        /// Fills FontInfo from the first text span when a text or address view model has none. A
        /// class derives from only one closed form of the base type, so at most one of the two
        /// casts succeeds. A model of any other type is left unchanged.
        /// </summary>
        private void PreventEmptyFontInfo()
        {
            var textLabelVM = TextViewModel as BaseTextLabelObjectViewModel<ITextObject>;
            // All three conditions are needed. An existing FontInfo is never overwritten, and text
            // with zero spans leaves FontInfo null because there is no first span to copy from.
            if (textLabelVM != null && textLabelVM.FontInfo == null && textLabelVM.LabelObject.FormattedText.AllTextSpans.Count > 0)
            {
                textLabelVM.SetFontInfoFromFirstTextSpan();
            }
            // The address variant repeats the same check. Both casts are needed because, with
            // class generics, a BaseTextLabelObjectViewModel<IAddressObject> is not a
            // BaseTextLabelObjectViewModel<ITextObject>.
            var addressTextLabelVM = TextViewModel as BaseTextLabelObjectViewModel<IAddressObject>;
            if (addressTextLabelVM != null && addressTextLabelVM.FontInfo == null && addressTextLabelVM.LabelObject.FormattedText.AllTextSpans.Count > 0)
            {
                addressTextLabelVM.SetFontInfoFromFirstTextSpan();
            }
        }

        #region Memory management

        /// <summary>
        /// Disposes each outlet and sets its property to null. Because each one is null-checked
        /// first, a second call finds every outlet null and does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_fillColorSelCtrl != null)
            {
                _fillColorSelCtrl.Dispose();
                _fillColorSelCtrl = null;
            }

            if (_fontComboBox != null)
            {
                _fontComboBox.Dispose();
                _fontComboBox = null;
            }

            if (_fontSizeComboBox != null)
            {
                _fontSizeComboBox.Dispose();
                _fontSizeComboBox = null;
            }

            if (_horizontalAlignSegmCtrl != null)
            {
                _horizontalAlignSegmCtrl.Dispose();
                _horizontalAlignSegmCtrl = null;
            }

            if (_labelAutoFit != null)
            {
                _labelAutoFit.Dispose();
                _labelAutoFit = null;
            }

            if (_textColorSelCtrl != null)
            {
                _textColorSelCtrl.Dispose();
                _textColorSelCtrl = null;
            }

            if (_textPositionSegmCtrl != null)
            {
                _textPositionSegmCtrl.Dispose();
                _textPositionSegmCtrl = null;
            }

            if (_textStyleSegmCtrl != null)
            {
                _textStyleSegmCtrl.Dispose();
                _textStyleSegmCtrl = null;
            }

            if (_toggleAutoFit != null)
            {
                _toggleAutoFit.Dispose();
                _toggleAutoFit = null;
            }

            if (_verticalAlignSegmCtrl != null)
            {
                _verticalAlignSegmCtrl.Dispose();
                _verticalAlignSegmCtrl = null;
            }
        }
        #endregion
    }
}
