/*
 * Builds the property panel for a counter label object: three expandable sections, styled fields
 * for start number, increment, prefix, suffix and digit count, and bindings that link those fields
 * to the view model's LabelObject. Storyboard segues pass the border and text-format child
 * controllers to PrepareForSegue, which stores them in fields that InitializeBindings later uses
 * as binding destinations. SetControlProperties styles the controls and attaches the toggle
 * handlers once. Prefix and suffix visibility is kept in step in three places: the toggle
 * bindings, RefreshCheckedItems, and the toggle handlers, which also collapse each row's height
 * constraint to 0 when its toggle is off.
 */
using AppKit;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewControllers.Shared;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Labels.Interfaces;
using Foundation;
using System;
using static DYMO.DCDesktop.Mac.Styles.NSTextFieldExtension;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
	[Register("CounterObjectController")]
	public partial class CounterObjectController : DYMO.Application.Mac.ViewControllers.BaseVMNoNewViewController<DYMO.DCDesktop.ViewModels.CounterLabelObjectViewModel>
    {
        #region Constructors

        public CounterObjectController (nint handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public CounterObjectController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the view from the nib named CounterObject in the main bundle, unlike the other two
		/// constructors, which receive a handle or an archive.
		/// </summary>
		public CounterObjectController () : base ("CounterObject", NSBundle.MainBundle)
        {
			Initialize();
        }

		/// <summary>
		/// All three constructors call this, and it is empty, so all real setup happens in
		/// SetControlProperties and InitializeBindings.
		/// </summary>
		void Initialize()
        {
            
		}
		#endregion

        #region Overrides

        /// <summary>
        /// Assigned only when the border segue runs and null before that; the same holds for the
        /// text-format controller below through its own segue.
        /// </summary>
        private BorderEditingViewController _borderEditingController;
        private TextFormatEditingController _textFormatEditingController;
        /// <summary>
        /// Lets SubscribeEventsChanged run only once, so a second SetControlProperties call does
        /// not attach a second pair of toggle handlers.
        /// </summary>
        private bool EventsCheckSuscribed;

        protected override void SetControlProperties()
        {
            base.SetControlProperties();

            // Options opens expanded and Format and Layout start collapsed; all three report
            // expand and collapse through ExpanderValueChanged, which adjusts ViewHeight.
            _optionsExpander.HeaderText = EditPropertiesLoc.Options;
            _optionsExpander.ContentView = _counterOptionsStackView;
            _optionsExpander.OnValueChangeScroll += ExpanderValueChanged;
            _optionsExpander.IsExpanded = true;
            _formatExpander.HeaderText = EditPropertiesLoc.Format;
            _formatExpander.ContentView = _textFormatEditingViewController;
            _formatExpander.OnValueChangeScroll += ExpanderValueChanged;
            _formatExpander.IsExpanded = false;
            _layoutExpander.HeaderText = EditPropertiesLoc.Layout;
            _layoutExpander.ContentView = _layoutContainerStackView;
            _layoutExpander.OnValueChangeScroll += ExpanderValueChanged;
            _layoutExpander.IsExpanded = false;


            _startNumberLabel.StringValue = EditPropertiesLoc.StartNumber;
            _startNumberLabel.SetLabelStyle(EStyles.SmallBody);
            _startNumberTextField.SetStyle(EStyles.DYMOTextBox);
            _startNumberTextField.FocusRingType = NSFocusRingType.None;
            _startNumberTextField.Layer.CornerRadius = 3;
            // Start number and increment use the formatter's parameterless form, while the digit
            // count below passes explicit bounds of 0 and int.MaxValue.
            _startNumberTextField.Formatter = new IntegerOnlyFormatter();

            _incrementLabel.StringValue = EditPropertiesLoc.Increment;
            _incrementLabel.SetLabelStyle(EStyles.SmallBody);
            _incrementTextField.SetStyle(EStyles.DYMOTextBox);
            _incrementTextField.FocusRingType = NSFocusRingType.None;
            _incrementTextField.Layer.CornerRadius = 3;
            _incrementTextField.Formatter = new IntegerOnlyFormatter();

            // Prefix and suffix get no formatter, so any text is accepted.
            _prefixLabel.StringValue = EditPropertiesLoc.AddPrefix;
            _prefixLabel.SetLabelStyle(EStyles.SmallBody);
            _prefixTextField.SetStyle(EStyles.DYMOTextBox);
            _prefixTextField.FocusRingType = NSFocusRingType.None;
            _prefixTextField.Layer.CornerRadius = 3;

            _suffixLabel.StringValue = EditPropertiesLoc.AddSuffix;
            _suffixLabel.SetLabelStyle(EStyles.SmallBody);
            _suffixTextField.SetStyle(EStyles.DYMOTextBox);
            _suffixTextField.FocusRingType = NSFocusRingType.None;
            _suffixTextField.Layer.CornerRadius = 3;

            _leadingZerosLabel.StringValue = EditPropertiesLoc.PrintZeros;
            _leadingZerosLabel.SetLabelStyle(EStyles.SmallBody);

            _numDigitsLabel.StringValue = EditPropertiesLoc.NumDigits;
            _numDigitsLabel.SetLabelStyle(EStyles.SmallBody);
            _numDigitsTextField.SetStyle(EStyles.DYMOTextBox);
            _numDigitsTextField.FocusRingType = NSFocusRingType.None;
            _numDigitsTextField.Layer.CornerRadius = 3;
            _numDigitsTextField.Formatter = new IntegerOnlyFormatter(0, int.MaxValue);

            if (!EventsCheckSuscribed)
            {
                SubscribeEventsChanged();
                EventsCheckSuscribed = true;
            }
        }
        protected override void InitializeBindings()
        {
            Bindings.Add(Binding<int>.Create().FromSource(ViewModel, "LabelObject.StartAt")
                    .ToDestination(_startNumberTextField, "IntValue").Quiet().Bind());
            Bindings.Add(Binding<int>.Create().FromSource(ViewModel, "LabelObject.Increment")
                .ToDestination(_incrementTextField, "IntValue").Quiet().Bind());
            // One-way from the toggle: InverseBoolConverter turns Checked into Hidden, so checking
            // the switch shows the prefix field; the suffix binding below does the same.
            Bindings.Add(Binding<bool>.Create().FromSource(_prefixToggleSwitch, "Checked")
                .ToDestination(_prefixTextField, "Hidden")
                .WithConverter(new InverseBoolConverter()).OneWay()
                .Bind());
            Bindings.Add(Binding<string>.Create().FromSource(ViewModel, "LabelObject.Prefix")
                .ToDestination(_prefixTextField, "StringValue").Quiet().Bind());
            Bindings.Add(Binding<bool>.Create().FromSource(_suffixToggleSwitch, "Checked")
                .ToDestination(_suffixTextField, "Hidden")
                .WithConverter(new InverseBoolConverter()).OneWay()
                .Bind());
            Bindings.Add(Binding<string>.Create().FromSource(ViewModel, "LabelObject.Postfix")
                .ToDestination(_suffixTextField, "StringValue").Quiet().Bind());

            // The model's leading-zeros flag sets the toggle, and the next binding then shows the
            // digit-count view only while that toggle is checked.
            Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, "LabelObject.PrintLeadingZeros")
                .ToDestination(_leadingZerosToggleSwitch, "Checked").Bind());

            Bindings.Add(Binding<bool>.Create().FromSource(_leadingZerosToggleSwitch, "Checked")
                .ToDestination(_numberOfDigitsView, "Hidden")
                .WithConverter(new InverseBoolConverter()).OneWay()
                .Bind());

            Bindings.Add(Binding<int>.Create().FromSource(ViewModel, "LabelObject.TextWidth")
                .ToDestination(_numDigitsTextField, "IntValue").Quiet().Bind());                       
            // Prefix and suffix toggles have no model property of their own, so their state is set
            // here from whether the text is empty, before the remaining bindings are created.
            RefreshCheckedItems();
            #region CustomControls
            // Uses this controller's own ViewModel property as the source, so the text-format
            // controller receives the whole counter view model as its TextViewModel.
            Bindings.Add(Binding<DYMO.DCDesktop.ViewModels.BaseTextLabelObjectViewModel<ICounterObject>>.Create()
                .FromSource(this, "ViewModel")
                .ToDestination(_textFormatEditingController, "TextViewModel").OneWay().Bind());
            
            // Model rotation sets the segment control, and OnDestinationEvent picks up the user's
            // picks when the control raises OnValueChanged.
            Bindings.Add(Binding<DYMO.LabelAPI.ERotation>.Create().FromSource(ViewModel, "LabelObject.Rotation")
            .ToDestination(_rotationSegmentControl, "SelectedValueItem").OnDestinationEvent(_rotationSegmentControl, "OnValueChanged").Bind()
);                     
            // The border controller gets the label object as its border context and the current
            // label as its Label; PrepareForSegue set both once already.
            Bindings.Add(Binding<ISupportsBorder>.Create().FromSource(ViewModel, "LabelObject").ToDestination(_borderEditingController, "BorderContext").OneWay().Bind());
            Bindings.Add(Binding<ILabel<ILayoutManager>>.Create().FromSource(ViewModel, "CurrentLabel").ToDestination(_borderEditingController, "Label").OneWay().Bind());

            #endregion

        }
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            // Segue identifiers are compared as exact strings; any other segue is ignored.
            if (segue.Identifier == "borderEditingSegue")
            {
                _borderEditingController = segue.DestinationController as BorderEditingViewController;
                // Fills the border controller as soon as it exists, before InitializeBindings has
                // created the bindings that keep it updated.
                _borderEditingController.BorderContext = ViewModel.LabelObject;
                _borderEditingController.Label = ViewModel.CurrentLabel;
                return;
            }

            if (segue.Identifier == "textFormatSegue")
            {
                _textFormatEditingController = segue.DestinationController as TextFormatEditingController;
                return;
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Example: a Prefix of "No. " checks the toggle, shows "No. " in a visible field and gives
        /// the row a height of 30; a null or empty Prefix unchecks it, shows an empty string, hides
        /// the field and sets the height to 0.
        /// </summary>
        private void RefreshCheckedItems()
        {
            _startNumberTextField.IntValue = ViewModel.LabelObject.StartAt;
            _prefixToggleSwitch.Checked = !String.IsNullOrEmpty(ViewModel.LabelObject.Prefix);
            _prefixTextField.StringValue = ViewModel.LabelObject.Prefix ?? String.Empty;
            _prefixTextField.Hidden = !_prefixToggleSwitch.Checked;
            _suffixToggleSwitch.Checked = !String.IsNullOrEmpty(ViewModel.LabelObject.Postfix);
            _suffixTextField.StringValue = ViewModel.LabelObject.Postfix ?? String.Empty;
            _suffixTextField.Hidden = !_suffixToggleSwitch.Checked;
            UpdateHeightConstraints();
        }
        private void SubscribeEventsChanged()
        {
            // Switching a toggle off clears both the model text and the field, so a hidden prefix
            // or suffix does not stay on the label; switching it on leaves the text empty until
            // the user types.
            _prefixToggleSwitch.OnValueChanged += (o, s) =>
            {
                if (!_prefixToggleSwitch.Checked)
                {
                    ViewModel.LabelObject.Prefix = String.Empty;
                    _prefixTextField.StringValue = String.Empty;
                }
                UpdateHeightConstraints();
            };
            _suffixToggleSwitch.OnValueChanged += (o, s) =>
            {
                if (!_suffixToggleSwitch.Checked)
                {
                    ViewModel.LabelObject.Postfix = String.Empty;
                    _suffixTextField.StringValue = String.Empty;
                }
                UpdateHeightConstraints();
            };
        }
        /// <summary>
        /// Sets a row height of 30 when checked and 0 when unchecked, so a hidden field takes up no
        /// vertical space in the stack.
        /// </summary>
        private void UpdateHeightConstraints()
        {
            const float TEXT_FIELD_HEIGHT = 30;
            _prefixHeightConst.Constant = _prefixToggleSwitch.Checked ? TEXT_FIELD_HEIGHT : 0;
            _suffixHeightConst.Constant = _suffixToggleSwitch.Checked ? TEXT_FIELD_HEIGHT : 0;
        }
        void ExpanderValueChanged(object sender, EventArgs e)
        {
            // Example: expanding a section whose content view is 120 high adds 120 to ViewHeight,
            // and collapsing it subtracts 120; senders that are not an ExpanderControl change
            // nothing.
            if (sender is ExpanderControl exp) ViewHeight += (exp.IsExpanded ? 1 : -1) * (float)exp.ContentView.Frame.Size.Height;
        }
        #endregion

    }
}
