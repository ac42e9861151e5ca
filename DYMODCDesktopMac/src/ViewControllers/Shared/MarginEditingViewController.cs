/*
 * Edits the four margins of a label object: each margin text field is bound to LabelObject's
 * Margin.Left, Right, Top or Bottom, and all text fields and their captions hide while the
 * show-margins toggle is off. The bindings are rebuilt whenever LabelObject changes after the view
 * has loaded; before that, the first InitializeBindings picks up whatever object is set. The
 * preference service, resolved in every constructor, decides between the imperial and metric
 * heading. Strings and styles are applied again on each ViewWillAppear, so a change of measurement
 * type shows up the next time the view appears.
 */
using AppKit;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Enums;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Interfaces;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using System;

namespace DYMO.DCDesktop.Mac.ViewControllers.Shared
{
	public partial class MarginEditingViewController : BaseViewController
    {
        private IDesktopPreferenceService _preferenceService;
        
        private ILabelObject _labelObject;

		public ILabelObject LabelObject
        {
			get => _labelObject;
			set
			{
				_labelObject = value;
				// The margin fields bind to the object's margins: a new object, handed in after the view has
				// loaded, gets its bindings anew.
				if (ViewLoaded)
				{
					ClearBindings();
					InitializeBindings();
				}
			}
        }

        public MarginEditingViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public MarginEditingViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        
        public MarginEditingViewController() : base("MarginEditingView", NSBundle.MainBundle)
        {
            Initialize();
        }
        
        private void Initialize()
        {
            // Each constructor path resolves the service from the service locator and keeps its
            // Value for the life of the controller.
            _preferenceService = DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateServiceFromInterface<IDesktopPreferenceService>().Value;
        }
        
        protected override void InitializeBindings()
        {
            // Every one of the eight fields gets its own binding, and the inverse converter turns
            // Checked true into Hidden false.
            NSTextField[] fields = { _leftMarginTextField, _leftLabel, _rightMarginTextField, _rightLabel, _topMarginTextField, _topLabel, _bottomMarginTextField, _bottomLabel };
            foreach (var field in fields)
            {
                Bindings.Add(Binding<bool>.Create().FromSource(_showMarginsToggleSwitch, "Checked").ToDestination(field, "Hidden").WithConverter(new InverseBoolConverter()).OneWay().Bind());
            }

            // FloatValue is the text field's numeric value, bound to the margin path built in
            // CreateMarginBinding.
            Bindings.Add(CreateMarginBinding(_leftMarginTextField, "FloatValue", "Left"));
            Bindings.Add(CreateMarginBinding(_rightMarginTextField, "FloatValue", "Right"));
            Bindings.Add(CreateMarginBinding(_topMarginTextField, "FloatValue", "Top"));
            Bindings.Add(CreateMarginBinding(_bottomMarginTextField, "FloatValue", "Bottom"));
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            SetStrings();
            SetStyles();
        }

        private void SetStrings()
        {
            // Read at appearance time; any measurement type other than Imperial gets the metric
            // text.
            _setMarginsTextField.StringValue = _preferenceService.CurrentMeasurementType == EMeasurementType.Imperial ? EditPropertiesLoc.SetMarginsImperial : EditPropertiesLoc.SetMarginsMetric;

			_leftLabel.StringValue = EditPropertiesLoc.MarginLeft;
			_rightLabel.StringValue = EditPropertiesLoc.MarginRight;
			_topLabel.StringValue = EditPropertiesLoc.MarginTop;
			_bottomLabel.StringValue = EditPropertiesLoc.MarginBottom;
        }

        private void SetStyles()
        {
            NSTextField[] inputFields = { _topMarginTextField, _bottomMarginTextField, _leftMarginTextField, _rightMarginTextField };
            foreach (var field in inputFields)
            {
                field.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);
                field.SetStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
                field.FocusRingType = NSFocusRingType.None;
                field.Layer.CornerRadius = 3f;

                // Each input field gets a formatter with the bounds 0 and float.MaxValue.
                field.Formatter = new FloatOnlyFormatter(0f, float.MaxValue);
            }
            
            NSTextField[] labels = { _leftLabel, _rightLabel, _topLabel, _bottomLabel };
            foreach (var label in labels)
            {
                label.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain, UIColors.TextColor);
            }
        }

        private IDisposable CreateMarginBinding(NSTextField tf, string ctrlPropName, string marginName)
        {
			// The source path goes through Margin, so for example "Left" becomes "Margin.Left" on
			// the current LabelObject.
			return Binding<float>.Create().FromSource(LabelObject, $"Margin.{marginName}")
															  .ToDestination(tf, ctrlPropName)
															  .Bind();
        }
    }
}
