/*
 * Edits a border through a show-border toggle, a width combo box, a dash-pattern combo box and a
 * color picker, each bound to a property of BorderContext, while the layout view's visibility
 * follows the toggle. Setting BorderContext drops all bindings and rebuilds them, but InitBindings
 * only acts once the view is loaded, so InitializeBindings covers a context that was set earlier.
 * FormattedBorderWidth pairs a width with a localized label, and FormattedBorderWidthConverter
 * maps the context's float thickness onto the closest offered width. Toggle changes are reported
 * through OnShowBorderValueChanged as a signed height change of 80.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common;
using DYMO.DCDesktop.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using DYMO.DCDesktop.Mac.Localization;

namespace DYMO.DCDesktop.Mac.ViewControllers.Shared
{
    public partial class BorderEditingViewController : BaseViewController
    {
        private ISupportsBorder _borderContext;
        
        private ILabel<ILayoutManager> _label;                

        /// <summary>
        /// Height of the layout controls when expanded, used both as an offset and as the size of
        /// the change reported when the toggle flips.
        /// </summary>
        private static readonly float _layoutViewExpandedHeight = 80;

        public ISupportsBorder BorderContext
        {
            get => _borderContext;
            set
            {
                _borderContext = value;

                // Clearing happens even for a null value, so bindings to a previous context never
                // outlive it.
                ClearBindings();

                if (value != null)
                {
                    InitBindings();
                }
		    }
        }

        public ILabel<ILayoutManager> Label
        {
            get => _label;
            set
            {
                _label = value;

                // The outlet exists only after the view loads, and ViewWillAppear copies Label
                // over again for a label set before that.
                if (_colorSelectionControl != null)
                {
                    _colorSelectionControl.Label = value;
                }
            }
        }

        /// <summary>
        /// Receives +80 when the toggle turns on and -80 when it turns off.
        /// </summary>
        public Action<float> OnShowBorderValueChanged { get; set; }

        public float HeightOfLayoutControlsView
        {
            get
            {
                // Gives 0 while the border is shown and -80 while it is hidden, and needs
                // BorderContext to be set.
                return BorderContext.ShowBorder ? 0 : _layoutViewExpandedHeight * -1;
            }
        }

        public BorderEditingViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public BorderEditingViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public BorderEditingViewController() : base("BorderEditing", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

	    protected override void SetControlProperties()
	    {
            _showBorderTextField.StringValue = EditPropertiesLoc.ShowOutline;
            _showBorderTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);
            _colorSelectionControl.Icon = "border-color-14";
            _colorSelectionControl.IsTransparentVisibility = false;
            _colorSelectionControl.PopOverPlacement = EPopOverPlacement.BottomRight;

            // For example, turning the toggle on reports 1 × 80 = 80 and turning it off reports -1
            // × 80 = -80; nothing is sent when no handler is set.
            _showBorderToggleSwitch.OnValueChanged += (s, e) => OnShowBorderValueChanged?.Invoke((_showBorderToggleSwitch.Checked ? 1 : -1) * _layoutViewExpandedHeight);
	    }

        protected override void InitializeBindings()
        {
            InitBindings();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            if (Label != null)
            {
                _colorSelectionControl.Label = Label;
            }
        }

        private void InitBindings()
        {
            // The BorderContext setter can call this before the outlets exist, so bindings are
            // made only once the view is loaded and a context is present.
            if (ViewLoaded && BorderContext != null )
            {
                // The InitializeBindings path does not clear first, so old bindings are removed
                // here before new ones are added.
                ClearBindings();

                // MARK: - Show Border

                Bindings.Add(Binding<bool>.Create()
                                    .FromSource(BorderContext, "ShowBorder")
                                    .ToDestination(_showBorderToggleSwitch, "Checked")
                                    .Bind());

                // MARK: - Border Width

                var borderWidths = new List<FormattedBorderWidth>
                {
                    new FormattedBorderWidth(1),
			        new FormattedBorderWidth(3),
			        new FormattedBorderWidth(5),
                    new FormattedBorderWidth(7),
                };

                // The combo box shows each entry's DisplayName, and the same list goes to the
                // converter so the item it returns is one the combo box holds.
                _borderWidthComboBox.SetDataSource("DisplayName", borderWidths);

			    Bindings.Add(Binding<FormattedBorderWidth>.Create()
                                                      .FromSource(BorderContext, "BorderThickness")
                                                      .ToDestination(_borderWidthComboBox, "SelectedItem")
                                                      .WithConverter(new FormattedBorderWidthConverter(borderWidths))
			                                 		  .Bind());

                // MARK: - Border Style

   			    Bindings.Add(Binding<EDashPattern>.Create()
                                                   .FromSource(BorderContext, "BorderStyle")
                                                   .ToDestination(_dashPatternComboBox, "SelectedItem")
                                                   .Bind());

                // MARK: - Border Color

			    Bindings.Add(Binding<DYMOColor>.Create()
                                                    .FromSource(BorderContext, "BorderColor")
                                                    .ToDestination(_colorSelectionControl, "CurrentSelectedColor")
                                                    .WithConverter(new BrushToColorConverter())
                                                    .Quiet()
			                                 		.Bind());

                // MARK: - Layout View

                Bindings.Add(Binding<bool>.Create()
                                                   .FromSource(_showBorderToggleSwitch, "Checked")
                                                   .ToDestination(_layoutView, "Hidden")
                                                   .WithConverter(new InverseBoolConverter())
                                                   .OneWay()
			                                 		.Bind());
            }
        }
    }

    /// <summary>
    /// Wraps one selectable border width, stored as a float, with the text the combo box displays.
    /// </summary>
    public class FormattedBorderWidth
    {
        public float Width { get; private set; }

        public FormattedBorderWidth(int width)
        {
            this.Width = width;
        }

        public string DisplayName
        {
            get
            {
                // Fills the localized points format string with the width.
                return string.Format(EditPropertiesLoc.Points, Width);
            }
        }
    }

    public class FormattedBorderWidthConverter : IValueConverter<FormattedBorderWidth>
    {
        IEnumerable<FormattedBorderWidth> _widths;

        public FormattedBorderWidthConverter(IEnumerable<FormattedBorderWidth> widths)
        {
            _widths = widths;
        }

        /// <summary>
        /// Picks an exact match first and otherwise the closest width; for 4 the distances to 1, 3,
        /// 5 and 7 are 3, 1, 1 and 3, and the strict &lt; keeps the first closest, so 3 is chosen.
        /// obj must be a boxed float for the casts to succeed.
        /// </summary>
        public Func<object, FormattedBorderWidth> PropertyGetConverter => obj =>
        {
            var existingWidth = _widths.Where(w =>
            {
                return w.Width.Equals((float)obj);
            }).FirstOrDefault();

            if (existingWidth == null)
            {
                // First() throws on an empty list, so at least one width must be supplied; it is
                // also the result when no width is closer than the 10000 starting distance.
                existingWidth = _widths.First();
                var minDistance = 10000f;

                foreach (var fw in _widths)
                {
                    var distance = Math.Abs(fw.Width - (float)obj);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        existingWidth = fw;
                    }
                }
            }

            return existingWidth;
        };

        /// <summary>
        /// Writes the chosen entry's float width back to the source.
        /// </summary>
        public Func<FormattedBorderWidth, object> PropertySetConverter => (FormattedBorderWidth f) => f.Width;
    }

    /// <summary>
    /// The Register name lets the designer outlet of this type be created from the interface file.
    /// </summary>
    [Register("FormattedBorderWidthComboBox")]
    public class FormattedBorderWidthComboBox: GenericComboBox<FormattedBorderWidth>
    {
        public FormattedBorderWidthComboBox(CGRect rect) : base(rect)
        {
        }

        public FormattedBorderWidthComboBox(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public FormattedBorderWidthComboBox(NSCoder coder) : base(coder)
        {
        }
    }
}
