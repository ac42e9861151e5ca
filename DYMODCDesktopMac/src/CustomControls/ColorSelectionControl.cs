/*
 * A color picker control. A small bar shows the current color, and clicking it opens or closes a
 * popover with three ways to choose a color: a gradient slider between the label's background and
 * foreground colors, an optional transparency switch, and a grid of swatches gathered from colors
 * already used on the label. Every choice, from any of the three, is written to
 * CurrentSelectedColor. Its setter repaints the bar, moves the gradient marker, highlights the
 * matching swatch, raises OnValueChanged and, when a Label is set, rebuilds the swatch list.
 * Setting Label first is what gives the gradient its real endpoints and fills the swatches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;
using DYMO.CrossPlatform.Common.MVVM.Binding;
namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// Registered with the Objective-C runtime so it can be created from nib or storyboard files
    /// through the handle and coder constructors.
    /// </summary>
    [Register("ColorSelectionControl")]
    public class ColorSelectionControl : MouseViewTrackingArea, IPropertyChangedNotification
    {
        private string _icon;
        private ILabel<ILayoutManager> _label;
        private DYMOColor _currentSelectedColor;
        private bool _isTransparentVisibility;
        private bool _isTransparent;
        /// <summary>
        /// Gradient endpoints copied from the label's background and foreground colors in
        /// AddColorsToCollection. FloatFromColor measures every candidate swatch color against
        /// them, so they must be filled before SmartAdd runs.
        /// </summary>
        DYMOColor ColorStart;
        DYMOColor ColorEnd;
        /// <summary>
        /// Static, so every instance shares one pattern color, built the first time
        /// TransparentPatternColor is read.
        /// </summary>
        private static NSColor _transparentPatternColor;
        NSImageView iconBtn;
        NSView viewColor;
        NSView viewColorBar;
        DYMOPopOver dymoPO;
        PopOverController popoverVC;
        NSView viewGradient;
        GradientColorControl gradientCtrl;
        ToggleSwitch transparentSwitch;
        ColorsCollectionControl colorsCollectionCtrl;
        NSTextField colorsOnLabel;
        /// <summary>
        /// Raised on every assignment to CurrentSelectedColor, even when the new value equals the
        /// old one.
        /// </summary>
        public event EventHandler OnValueChanged;

        public string Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                this.iconBtn.Image = NSImage.ImageNamed(Icon);
            }
        }

        public ILabel<ILayoutManager> Label
        {
            get { return _label; }
            set
            {
                // A null assignment is ignored and the previous label stays, so the swatches are
                // not cleared.
                if (value != null)
                {
                    this._label = value;
                    this.UpdateCollectionColors();
                }
            }
        }

        /// <summary>
        /// All selection paths go through this setter, and the order matters: the transparency flag
        /// is derived first, then the bar, gradient and swatch highlight are updated, then
        /// listeners are notified.
        /// </summary>
        public DYMOColor CurrentSelectedColor
        {
            get { return _currentSelectedColor; }
            set
            {
                _currentSelectedColor = value;
                // Alpha 0 is the only value treated as transparent. Through IsTransparent this
                // also moves the switch, if one exists.
                this.IsTransparent = CurrentSelectedColor.A == 0;
                this.FillColorBar();
                this.UpdateGradientControlColors();
                this.colorsCollectionCtrl.ColorSelected = CurrentSelectedColor;
                OnValueChanged?.Invoke(this, new EventArgs());
                if (Label != null)
                {
                    this.UpdateCollectionColors();
                    // Rebuilding the swatch collection can replace the swatch views, which drops
                    // their highlight, so the selection is applied again afterwards.
                    this.colorsCollectionCtrl.SetColorViewSelected(CurrentSelectedColor);
                }
            }
        }

        public bool IsTransparentVisibility
        {
            get { return _isTransparentVisibility; }
            set
            {
                // Only a real change does any work, because the popover is resized and may gain
                // controls.
                if (!value.Equals(_isTransparentVisibility))
                {
                    _isTransparentVisibility = value;
                    // The rect constructor sets this flag before LocalInitialize, when dymoPO is
                    // still null. In that case the popover is sized and laid out with the flag
                    // already in effect during LocalInitialize.
                    if (dymoPO != null)
                    {
                        // popoverHeight reads the flag just stored, so the popover becomes 150
                        // points tall when it is on and 120 when it is off.
                        this.dymoPO.SetWindowSize(this.popoverWidth, this.popoverHeight);
                        this.ShowTransparentToggle();
                    }
                }
            }
        }

        public EPopOverPlacement PopOverPlacement { get; set; }

        public EnumerableCollection<DYMOColor> ColorsOnLabel { get; set; }

        /// <summary>
        /// Private mirror of whether the current color has alpha 0. It keeps the switch in step
        /// without raising its change handler logic here.
        /// </summary>
        bool IsTransparent
        {
            get
            {
                return _isTransparent;
            }
            set
            {
                _isTransparent = value;
                // The switch exists only when transparency was visible at layout time or when
                // ShowTransparentToggle added it later.
                if (transparentSwitch != null)
                {
                    this.transparentSwitch.Checked = IsTransparent;
                }
            }
        }

        NSColor TransparentPatternColor
        {
            get
            {
                if (_transparentPatternColor == null)
                {
                    var image = NSImage.ImageNamed("transparent-pattern");
                    // The pattern image is scaled to 20 by 20 points before it becomes a tiled
                    // color, which sets the size of the checkerboard cells.
                    image.Size = new CGSize(20, 20);
                    _transparentPatternColor = NSColor.FromPatternImage(image);
                }

                return _transparentPatternColor;
            }
        }

        private int popoverWidth = 240;

        /// <summary>
        /// 120 points fits the gradient bar and the swatch grid. The extra 30 makes room for the
        /// transparency switch row.
        /// </summary>
        private int popoverHeight
        {
            get
            {
                return (IsTransparentVisibility ? 120 + 30 : 120);
            }
        }

        /// <summary>
        /// The flag is set before LocalInitialize so that SetPopOverControls lays out the popover
        /// with the switch already included.
        /// </summary>
        public ColorSelectionControl(CGRect rect, bool transparentVisible) : base(rect)
        {
            IsTransparentVisibility = transparentVisible;
            LocalInitialize();
        }

        public ColorSelectionControl(IntPtr handle) : base(handle)
        {
            LocalInitialize();
        }

        [Export("initWithCoder:")]
        public ColorSelectionControl(NSCoder coder) : base(coder)
        {
            LocalInitialize();
        }

        /// <summary>
        /// Builds the collapsed control: a 30-point icon strip at the left, then the color area
        /// starting 1 point to its right. For a frame 100 points wide, the color area sits at x 31
        /// and is 70 points wide.
        /// </summary>
        void LocalInitialize()
        {
            float iconY = 0; // Bottom Left
            var widthButton = 30;
            var widthViewColor = (float)Frame.Width - widthButton;

            WantsLayer = true;

            Layer.CornerRadius = 5;
            Layer.BorderColor = UIColors.BorderBrush.CGColor;
            Layer.BorderWidth = 1;

            iconBtn = new NSImageView(new CGRect(0, iconY, widthButton, Frame.Height));
            iconBtn.WantsLayer = true;
            iconBtn.Layer.BackgroundColor = UIColors.UIMain.CGColor;
            AddSubview(iconBtn);

            viewColor = new NSView(new CGRect(widthButton + 1, 0, widthViewColor, Frame.Height));
            viewColor.WantsLayer = true;
            // The checkered pattern sits behind viewColorBar, so a translucent or fully
            // transparent selection shows the pattern through it.
            viewColor.Layer.BackgroundColor = TransparentPatternColor.CGColor;
            this.AddSubview(viewColor);

            viewColorBar = new NSView(viewColor.Bounds);
            viewColorBar.WantsLayer = true;
            this.viewColor.AddSubview(this.viewColorBar);

            var popoverStoryboard = NSStoryboard.FromName("PopOver", null);
            popoverVC = (PopOverController)popoverStoryboard.InstantiateControllerWithIdentifier("PopOver");
            // The popover is created with the current popoverHeight, which already reflects
            // IsTransparentVisibility when the rect constructor is used.
            dymoPO = new DYMOPopOver(popoverWidth, popoverHeight, true);
            dymoPO.SetViewController(popoverVC);

            this.SetPopOverControls();
        }

        /// <summary>
        /// Lays out the popover content in AppKit's bottom-left coordinates. For height 120: the
        /// bar width is 240 - 20 = 220, the gradient sits at y 80 and is 30 tall, and the switch
        /// row would be at y 40. For height 150 these move to y 110 and y 70. The caption always
        /// sits at y 45, with the 40-point swatch grid below it at y 5.
        /// </summary>
        void SetPopOverControls()
        {
            var offsetX = 10;
            var offsetY = 30;
            var barHeight = 20;
            var barWidth = popoverWidth - offsetX * 2;
            var widthTransparent = 44;
            var posBarY = popoverHeight - offsetY - 10;
            var posTransparentY = posBarY - barHeight - 20;
            var posColorCollectionControlY = 5;
            var heightColorCollectionControl = 40;

            viewGradient = new NSView(new CGRect(offsetX, posBarY, barWidth, offsetY));
            viewGradient.WantsLayer = true;
            viewGradient.Layer.BackgroundColor = TransparentPatternColor.CGColor;
            dymoPO.AddSubView(viewGradient);

            // White and black are only initial endpoints. UpdateGradientControlColors replaces
            // them with the label's colors once a Label is present.
            gradientCtrl = new GradientColorControl(viewGradient.Bounds, DYMOColor.White, DYMOColor.Black);
            // This 0 to 1 range is also the filter SmartAdd uses to decide which label colors
            // appear as swatches.
            gradientCtrl.Maximum = 1;
            gradientCtrl.Minimum = 0;
            gradientCtrl.ColorSelectionChanged += ColorFromGradientSelected;
            viewGradient.AddSubview(gradientCtrl);

            if (IsTransparentVisibility)
            {
                transparentSwitch = new ToggleSwitch(new CGRect(offsetX, posTransparentY, widthTransparent, barHeight));
                transparentSwitch.OnValueChanged += transparentSwitch_Changed;
                dymoPO.AddSubView(transparentSwitch);

                var transparentLabel = new NSTextField(new CGRect(offsetX + widthTransparent + 10, posTransparentY - 3, 100, barHeight));
                transparentLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
                transparentLabel.StringValue = EditPropertiesLoc.Transparent;
                dymoPO.AddSubView(transparentLabel);
            }

            colorsOnLabel = new NSTextField(new CGRect(offsetX, heightColorCollectionControl + posColorCollectionControlY, barWidth, 15));
            colorsOnLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
            colorsOnLabel.StringValue = EditPropertiesLoc.ColorsOnLabel;
            dymoPO.AddSubView(colorsOnLabel);

            colorsCollectionCtrl = new ColorsCollectionControl(new CGRect(offsetX, posColorCollectionControlY, barWidth, heightColorCollectionControl));
            colorsCollectionCtrl.ColorSelectedChanged += ColorFromCollectionChanged;
            dymoPO.AddSubView(colorsCollectionCtrl);
        }

        /// <summary>
        /// Adds the switch and its caption after construction, when transparency becomes visible
        /// later. The null check on transparentSwitch means this happens at most once. The gradient
        /// bar is moved to the new, higher posBarY: 110 for a height of 150.
        /// </summary>
        void ShowTransparentToggle()
        {
            var offsetX = 10;
            var offsetY = 30;
            var barHeight = 20;
            var widthTransparent = 44;
            var posBarY = popoverHeight - offsetY - 10;
            var posTransparentY = posBarY - barHeight - 20;
            var posColorCollectionControlY = 5;
            var heightColorCollectionControl = 40;


            if (IsTransparentVisibility && this.dymoPO != null && transparentSwitch == null)
            {
                this.viewGradient.SetFrameOrigin(new CGPoint(offsetX, posBarY));

                transparentSwitch = new ToggleSwitch(new CGRect(offsetX, posTransparentY, widthTransparent, barHeight));
                transparentSwitch.OnValueChanged += transparentSwitch_Changed;
                dymoPO.AddSubView(transparentSwitch);

                var transparentLabel = new NSTextField(new CGRect(offsetX + widthTransparent + 10, posTransparentY - 3, 100, barHeight));
                transparentLabel.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
                transparentLabel.StringValue = EditPropertiesLoc.Transparent;
                dymoPO.AddSubView(transparentLabel);

                this.colorsOnLabel.SetFrameOrigin(new CGPoint(offsetX, heightColorCollectionControl + posColorCollectionControlY));
                this.colorsCollectionCtrl.SetFrameOrigin(new CGPoint(offsetX, posColorCollectionControlY));
            }
        }

        /// <summary>
        /// Without a Label the gradient keeps whatever endpoints it had before.
        /// </summary>
        void UpdateGradientControlColors()
        {
            if (this.Label == null)
            {
                return;
            }

            this.gradientCtrl.ColorStart = this.Label.LabelInfo.BackgroundColor;
            this.gradientCtrl.ColorEnd = this.Label.LabelInfo.ForegroundColor;
            this.gradientCtrl.ColorSelected = this.CurrentSelectedColor;
        }

        /// <summary>
        /// A checked switch sets alpha to 0, and an unchecked switch sets alpha to 1. Each branch
        /// changes a Clone of the current color and assigns it back, so the full
        /// CurrentSelectedColor update runs.
        /// </summary>
        void transparentSwitch_Changed(object sender, EventArgs e)
        {
            if (transparentSwitch.Checked)
            {
                var colorNonTransparency = (DYMOColor)CurrentSelectedColor.Clone();
                colorNonTransparency.A = 0;
                CurrentSelectedColor = colorNonTransparency;
            }
            else
            {
                var colorTransparency = (DYMOColor)CurrentSelectedColor.Clone();
                colorTransparency.A = 1;
                CurrentSelectedColor = colorTransparency;
            }
        }

        /// <summary>
        /// Handler for a swatch click. The explicit gradient assignment moves the marker even when
        /// no Label is set, a case in which the property setter skips UpdateGradientControlColors.
        /// </summary>
        void ColorFromCollectionChanged(object sender, EventArgs e)
        {
            this.CurrentSelectedColor = colorsCollectionCtrl.ColorSelected;
            this.gradientCtrl.ColorSelected = CurrentSelectedColor;
        }

        /// <summary>
        /// Handler for a gradient click or drag. The swatch highlight is refreshed so that only a
        /// swatch equal to the picked color stays marked.
        /// </summary>
        void ColorFromGradientSelected(object sender, EventArgs e)
        {
            this.CurrentSelectedColor = gradientCtrl.ColorSelected;
            colorsCollectionCtrl.SetColorViewSelected(CurrentSelectedColor);
        }

        /// <summary>
        /// ColorsOnLabel is rebuilt from the label first, then handed to the swatch grid, which
        /// redraws only if the new collection differs by Equals.
        /// </summary>
        void UpdateCollectionColors()
        {
            this.AddColorsToCollection();
            this.colorsCollectionCtrl.Colors = this.ColorsOnLabel;
        }

        void FillColorBar()
        {
            var currentColor = this.CurrentSelectedColor;
            // Components are passed straight through as calibrated RGBA, so they are expected in
            // the 0 to 1 range; the transparency switch itself uses alpha 1 for opaque.
            this.viewColorBar.Layer.BackgroundColor = NSColor.FromCalibratedRgba((nfloat)currentColor.R, (nfloat)currentColor.G, (nfloat)currentColor.B, (nfloat)currentColor.A).CGColor;
        }

        /// <summary>
        /// Takes the solid color carried by the brush and applies the same filtering as for a plain
        /// color.
        /// </summary>
        void SmartAdd(EnumerableCollection<DYMOColor> colors, IDYMOBrush brush)
        {
            this.SmartAdd(colors, ((DYMOSolidColorBrush)brush).Color);
        }

        /// <summary>
        /// A color is kept only if its gradient position lies within the slider's Minimum to
        /// Maximum range, 0 to 1. Opaque colors are added once, with duplicates detected by
        /// Contains. At most one alpha-0 color is added, and none when transparency is hidden. For
        /// example, if two different transparent colors occur, only the first one encountered is
        /// listed.
        /// </summary>
        void SmartAdd(EnumerableCollection<DYMOColor> colors, DYMOColor color)
        {
            var colorValue = FloatFromColor(color);

            if (colorValue <= gradientCtrl.Maximum && colorValue >= gradientCtrl.Minimum)
            {
                if (!IsTransparentVisibility && color.A == 0) // transparency off
                {
                    return;
                }

                if (!colors.Contains(color) && color.A != 0)
                {
                    colors.Add(color);
                }

                if (color.A == 0)
                {
                    var transparentColor = colors.FirstOrDefault(c => { return c.A == 0; });
                    if (transparentColor == null)
                    {
                        colors.Add(color);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers every color used on the label: its background and foreground colors, its border,
        /// and each object's background, fill, border, stroke and text-span font brushes. Borders
        /// count only when they are shown and thicker than zero. The background and foreground are
        /// added directly rather than through SmartAdd, so both are always present.
        /// </summary>
        void AddColorsToCollection()
        {
            if (this.Label != null)
            {
                // These fields become the reference endpoints for FloatFromColor, so they must be
                // assigned before any SmartAdd call below.
                ColorEnd = this.Label.LabelInfo.ForegroundColor;
                ColorStart = this.Label.LabelInfo.BackgroundColor;

                var colors = new EnumerableCollection<DYMOColor>
                    {
                        ColorStart,
                        ColorEnd
                    };

                if (this.Label.ShowBorder && this.Label.BorderThickness > 0)
                {
                    this.SmartAdd(colors, this.Label.BorderColor);
                }

                foreach (ILabelObject labelObject in this.Label.LayoutManager.LabelObjects)
                {
                    this.SmartAdd(colors, labelObject.BackgroundBrush);
                    this.SmartAdd(colors, labelObject.FillBrush);

                    if (labelObject.BorderThickness > 0 && labelObject.ShowBorder)
                    {
                        this.SmartAdd(colors, labelObject.BorderColor);
                    }

                    this.SmartAdd(colors, labelObject.StrokeBrush);

                    if (labelObject is ITextObject)
                    {
                        foreach (TextSpan textSpan in ((ITextObject)labelObject).FormattedText.AllTextSpans)
                        {
                            this.SmartAdd(colors, textSpan.FontInformation.FontBrush);
                        }
                    }
                }

                // Colors are sorted by gradient position, and the order is then reversed, so the
                // highest FloatFromColor value comes first in the swatch grid.
                var coltores = colors.OrderBy(x => FloatFromColor(x));
                this.ColorsOnLabel = new EnumerableCollection<DYMOColor>(coltores.Reverse());
            }
        }

        /// <summary>
        /// Uses this class's ColorStart and ColorEnd fields, not the slider's, so it reflects the
        /// label colors captured by the last AddColorsToCollection call.
        /// </summary>
        float FloatFromColor(DYMOColor color)
        {
            var valueColor = ColorUtility.GetGradientValue(ColorStart, ColorEnd, color);

            return valueColor;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            // Only the first click of a sequence toggles the popover. The second event of a
            // double-click has ClickCount 2 and is ignored, so the popover does not open and then
            // close again.
            if (theEvent.ClickCount == 1)
            {
                if (dymoPO.Showing)
                {
                    dymoPO.CloseWindow();
                }
                else
                {
                    dymoPO.ShowWindow(this, PopOverPlacement, 0f, 0f);
                }
            }
        }

        /// <summary>
        /// Shows a pointing hand while the pointer is over the control. Tracking comes from the
        /// MouseViewTrackingArea base class.
        /// </summary>
        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            NSCursor.PointingHandCursor.Set();
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            NSCursor.ArrowCursor.Set();
        }
    }

    /// <summary>
    /// Horizontal gradient slider. Clicking or dragging turns the pointer's x position into a 0 to
    /// 1 fraction and then into a color through ColorUtility.GetGradientColor. Setting
    /// ColorSelected from outside does the reverse, using GetGradientValue to place the circle
    /// marker.
    /// </summary>
    [Register("GradientColorControl")]
    public class GradientColorControl : MouseViewTrackingArea
    {
        bool MousePushed = false;
        bool IsDragging = false;
        /// <summary>
        /// Holds exactly two entries, start at index 0 and end at index 1, which DrawRect turns
        /// into the gradient.
        /// </summary>
        NSColor[] ColorsArray;
        NSView circle;
        DYMOColor _colorSelected;
        DYMOColor _colorStart;
        DYMOColor _colorEnd;
        /// <summary>
        /// Raised only by user clicks and drags in SetClickPosition, not when ColorSelected is
        /// assigned from code.
        /// </summary>
        public EventHandler ColorSelectionChanged;

        public DYMOColor ColorSelected
        {
            get { return _colorSelected; }
            // Assigning a color only moves the marker and raises no event, which lets the owner
            // push selections in without feedback loops.
            set
            {
                _colorSelected = value;
                SetCirclePosition(ColorSelected);
            }
        }

        public DYMOColor ColorStart
        {
            get { return _colorStart; }
            set
            {
                _colorStart = value;
                // Only the start entry of the array is refreshed. A redraw is then requested so
                // DrawRect rebuilds the gradient.
                ColorsArray[0] = NSColor.FromCalibratedRgba((nfloat)_colorStart.R, (nfloat)_colorStart.G, (nfloat)_colorStart.B, (nfloat)_colorStart.A);
                this.SetNeedsDisplay();
            }
        }

        public DYMOColor ColorEnd
        {
            get { return _colorEnd; }
            set
            {
                _colorEnd = value;
                ColorsArray[1] = NSColor.FromCalibratedRgba((nfloat)_colorEnd.R, (nfloat)_colorEnd.G, (nfloat)_colorEnd.B, (nfloat)_colorEnd.A);
                this.SetNeedsDisplay();
            }
        }

        public float Maximum { get; set; }
        public float Minimum { get; set; }

        public GradientColorControl(CGRect frame, DYMOColor startColor, DYMOColor endColor) : base(frame)
        {
            // The array must exist before the ColorStart and ColorEnd setters run, because they
            // write into it. The ColorEnd assignment below rewrites index 1 from endColor.
            ColorsArray = new NSColor[]
            {
                NSColor.FromCalibratedRgba((nfloat)startColor.R, (nfloat)startColor.G, (nfloat)startColor.B, (nfloat)startColor.A),
                NSColor.FromCalibratedRgba((nfloat)endColor.R, (nfloat)endColor.G, (nfloat)endColor.B, (nfloat)startColor.A)
            };
            ColorStart = startColor;
            ColorEnd = endColor;
            LocalInitialize();
        }

        public GradientColorControl(NSCoder coder) : base(coder)
        {
            LocalInitialize();
        }

        public GradientColorControl(IntPtr handle) : base(handle)
        {
            LocalInitialize();
        }

        private void LocalInitialize()
        {
            WantsLayer = true;
            Layer.BorderColor = UIColors.BorderBrush.CGColor;
            Layer.BorderWidth = 1;

            // A 10 by 10 marker with a 2-point white ring and a clear fill, so the gradient color
            // shows through its center.
            circle = new NSView(new CGRect(0, 0, 10, 10));
            circle.WantsLayer = true;
            circle.Layer.BorderWidth = 2;
            circle.Layer.BorderColor = NSColor.White.CGColor;
            circle.Layer.BackgroundColor = NSColor.Clear.CGColor;
            circle.Layer.CornerRadius = 7;
            AddSubview(circle);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            base.DrawRect(dirtyRect);
            // Color stops at 0 and 1 with an angle of 0 give a left-to-right blend from ColorStart
            // to ColorEnd across the whole bounds.
            NSGradient gradient = new NSGradient(ColorsArray, new double[] { 0, 1 }, NSColorSpace.GenericRGBColorSpace);
            gradient.DrawInRect(Bounds, 0);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            MousePushed = true;
            // Passing null converts the event's window coordinates into this view's local
            // coordinates.
            this.SetClickPosition(this.ConvertPointFromView(theEvent.LocationInWindow, null));
        }

        public override void MouseUp(NSEvent theEvent)
        {
            base.MouseUp(theEvent);
            NSCursor.ArrowCursor.Set();
            // Both flags are cleared so the next CursorUpdate no longer shows the closed-hand
            // cursor.
            MousePushed = IsDragging = false;
        }

        public override NSDraggingSession BeginDraggingSession(NSDraggingItem[] items, NSEvent evnt, INSDraggingSource source)
        {
            IsDragging = true;
            return base.BeginDraggingSession(items, evnt, source);
        }

        public override void MouseDragged(NSEvent theEvent)
        {
            // Marks a drag so CursorUpdate switches to the closed hand. The color keeps tracking
            // the pointer while the button is held.
            IsDragging = true;
            base.MouseDragged(theEvent);
            if (MousePushed)
            {
                SetClickPosition(ConvertPointFromView(theEvent.LocationInWindow, null));
            }
        }

        public override void CursorUpdate(NSEvent theEvent)
        {
            base.CursorUpdate(theEvent);
            if (MousePushed && IsDragging)
            {
                NSCursor.ClosedHandCursor.Set();
            }
        }

        /// <summary>
        /// The raw x value places the marker, and x divided by the width picks the color. For a
        /// width of 220, a click at x 55 gives a fraction of 0.25, which places the color a quarter
        /// of the way from the start color to the end color. The ColorSelected setter then places
        /// the marker again from that color.
        /// </summary>
        void SetClickPosition(CGPoint point)
        {
            var colorX = (float)point.X;
            var colorFX = (float)(point.X / Bounds.Width);

            this.SetCirclePosition(colorX);
            // A drag past either edge yields a fraction below 0 or above 1, which ColorFromFloat
            // clamps to the end colors.
            this.ColorSelected = ColorFromFloat(colorFX);
            ColorSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        void SetCirclePosition(DYMOColor color)
        {
            var value = FloatFromColor(color);
            // Turns a 0 to 1 gradient value into an x offset: 0.5 on a bar 220 points wide gives
            // 110.
            var ccX = (float)Bounds.Width * value;

            this.SetCirclePosition(ccX);
        }

        void SetCirclePosition(float posX)
        {
            // Centers the marker on x, then clamps it inside the bar. For a width of 220 and a
            // 10-point marker, x 0 gives -5, clamped to 0, and x 220 gives 215, clamped to 210.
            // Vertically, a bar 30 points tall puts the marker at y 10.
            var posXCircle = (nfloat)posX - circle.Bounds.Width / 2;
            var posYCircle = (Bounds.Height - circle.Bounds.Height) / 2;
            posXCircle = NMath.Min(NMath.Max(0, posXCircle), Bounds.Width - circle.Bounds.Width);
            circle.SetFrameOrigin(new CGPoint(posXCircle, posYCircle));
        }

        private DYMOColor ColorFromFloat(float fcolor)
        {
            if (fcolor > 1) { fcolor = 1; }
            if (fcolor < 0) { fcolor = 0; }

            var valueColor = ColorUtility.GetGradientColor(ColorStart, ColorEnd, fcolor);

            return valueColor;
        }

        /// <summary>
        /// The inverse of ColorFromFloat, measured against this slider's current endpoints.
        /// </summary>
        float FloatFromColor(DYMOColor color)
        {
            var valueColor = ColorUtility.GetGradientValue(ColorStart, ColorEnd, color);

            return valueColor;
        }
    }

    /// <summary>
    /// Grid of color swatches. A new Colors collection rebuilds all swatch views. Clicking a swatch
    /// highlights it, stores its color and raises ColorSelectedChanged.
    /// </summary>
    [Register("ColorsCollectionControl")]
    public class ColorsCollectionControl : NSView
    {
        EnumerableCollection<DYMOColor> _colors;
        DYMOColor _colorSelected;
        public EventHandler ColorSelectedChanged;
        NSView contentView;
        /// <summary>
        /// The swatch views currently shown, kept so selection can be applied to each of them.
        /// ClearContentView replaces this list.
        /// </summary>
        List<ColorCollectionItemView> colorsViewCollection;

        public EnumerableCollection<DYMOColor> Colors
        {
            get { return _colors; }
            set
            {
                // Only a collection that differs by Equals triggers a redraw. Assigning the same
                // collection keeps the existing views and their highlight.
                if (!value.Equals(_colors))
                {
                    _colors = value;
                    this.DrawColorsView();
                }
            }
        }

        public DYMOColor ColorSelected
        {
            get { return _colorSelected; }
            // Changes only the highlight and raises no event, so the owner can set it without a
            // callback.
            set
            {
                _colorSelected = value;
                this.SetColorViewSelected(ColorSelected);
            }
        }

        public ColorsCollectionControl(CGRect frame) : base(frame)
        {
            LocalInitialize();
        }

        public ColorsCollectionControl(IntPtr handle) : base(handle)
        {
            LocalInitialize();
        }

        [Export("initWithCoder:")]
        public ColorsCollectionControl(NSCoder coder) : base(coder)
        {
            LocalInitialize();
        }

        private void LocalInitialize()
        {
            this.colorsViewCollection = new List<ColorCollectionItemView>();
            this.WantsLayer = true;

            // The content view is inset by 1 point from the control's edges.
            this.contentView = new NSView(new CGRect(1, 1, this.Frame.Width - 1, this.Frame.Height - 1));
            this.contentView.WantsLayer = true;
            this.contentView.Layer.BackgroundColor = NSColor.Clear.CGColor;
            this.AddSubview(contentView);
        }

        /// <summary>
        /// Lays out 15-point swatches with 5-point gaps, eight per row. The first row starts at x
        /// 1, at a y of the content height minus 20. After every eighth swatch, x restarts at 5 and
        /// y drops by 20. For a content height of 39, the first row sits at y 19 and its swatches
        /// start at x 1, 21, 41 and so on up to 141.
        /// </summary>
        void DrawColorsView()
        {
            float colorWidth = 15;
            var offSetX = 5;
            float colorX = 1;
            float colorY = (float)contentView.Frame.Height - colorWidth - offSetX;
            var cont = 0;

            // Old swatch views are removed before drawing, so the grid never stacks duplicates.
            this.ClearContentView();

            foreach (DYMOColor color in Colors)
            {
                var colorView = new ColorCollectionItemView(new CGRect(colorX, colorY, colorWidth, colorWidth), color);
                colorView.Clicked += ColorItemView_Clicked;

                colorX += colorWidth + offSetX;
                this.colorsViewCollection.Add(colorView);
                this.contentView.AddSubview(colorView);

                cont++;
                if (cont % 8 == 0)
                {
                    colorX = 5;
                    colorY = colorY - colorWidth - offSetX;
                }
            }
        }

        private void ColorItemView_Clicked(object sender, EventArgs e)
        {
            // Every swatch whose color equals the clicked one is highlighted and the rest are
            // cleared. The event is raised last, so the owner reads the updated ColorSelected.
            var miniColorView = sender as ColorCollectionItemView;
            foreach (ColorCollectionItemView colorView in this.colorsViewCollection)
            {
                colorView.SetSelected(colorView.BGColor == miniColorView.BGColor);
            }

            ColorSelected = miniColorView.BGColor;
            ColorSelectedChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Highlights swatches using Equals. A color that is not in the grid leaves every swatch
        /// unhighlighted.
        /// </summary>
        public void SetColorViewSelected(DYMOColor color)
        {
            foreach (ColorCollectionItemView colorView in colorsViewCollection)
            {
                colorView.SetSelected(colorView.BGColor.Equals(color));
            }
        }

        void ClearContentView()
        {
            colorsViewCollection = new List<ColorCollectionItemView>();
            // Replacing the subviews array with an empty one removes every swatch from the content
            // view.
            this.contentView.Subviews = new NSView[0];
        }
    }

    /// <summary>
    /// A single clickable swatch that shows one color and reports clicks through Clicked.
    /// </summary>
    public class ColorCollectionItemView : NSView
    {
        public EventHandler Clicked;
        public DYMOColor BGColor { get; set; }

        public ColorCollectionItemView(CGRect frame, DYMOColor color) : base(frame)
        {
            this.Frame = frame;
            this.BGColor = color;
            LocalInitialize();
        }

        void LocalInitialize()
        {
            WantsLayer = true;
            Shadow = new NSShadow();

            // A swatch with non-zero alpha is drawn fully opaque from its RGB values alone. Alpha
            // 0 gets the checkered pattern, scaled to the swatch's own size.
            if (this.BGColor.A != 0)
            {
                Layer.BackgroundColor = NSColor.FromRgb((float)this.BGColor.R, (float)this.BGColor.G, (float)this.BGColor.B).CGColor;
            }
            else
            {
                var image = NSImage.ImageNamed("transparent-pattern");
                image.Size = new CGSize(this.Frame.Width, this.Frame.Height);
                Layer.BackgroundColor = NSColor.FromPatternImage(image).CGColor;
            }

            Layer.CornerRadius = 3f;
            Layer.BorderColor = NSColor.LightGray.CGColor;
            Layer.BorderWidth = 1;
        }

        /// <summary>
        /// Selection is shown as a 2-point glow with no offset in the Ocean color. Clearing it
        /// removes the glow and also switches the border from its initial light gray to the
        /// standard border color.
        /// </summary>
        public void SetSelected(bool selected)
        {
            if (selected)
            {
                Layer.ShadowOpacity = 1;
                Layer.ShadowOffset = new CGSize(0, 0);
                Layer.ShadowRadius = 2f;
                Layer.ShadowColor = UIColors.Ocean.CGColor;
            }
            else
            {
                Layer.BorderColor = UIColors.BorderBrush.CGColor;
                Layer.ShadowOpacity = 0;
                Layer.ShadowOffset = new CGSize(0, 0);
                Layer.ShadowRadius = 0f;
                Layer.ShadowColor = UIColors.Transparent.CGColor;
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            // Only a single click raises Clicked. The second event of a double-click is ignored.
            if (theEvent.ClickCount == 1)
            {
                Clicked?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
