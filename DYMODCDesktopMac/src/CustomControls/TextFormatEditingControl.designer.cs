namespace DYMO.DCDesktop.Mac.CustomControls
{
	using System;
	using System.Collections.Generic;

	using Foundation;
	using AppKit;
	using DYMO.LabelAPI;
	using DYMO.LabelAPI.Interfaces;
	using DYMO.DCDesktop.Mac.Styles;
	using CoreGraphics;
	using DYMO.DCDesktop.Mac.Localization;

	[Register ("TextFormatEditingControl")]
	public class TextFormatEditingControl : NSControl
	{
		private FontComboBox fontComboBox;
		private GenericComboBox<string> sizeComboBox;
		private ToggleSwitch toggleAutoFit;
		private NSTextField autoFitLabel;
		private SegmentedControl<EFontStyle> segmentedFontStyleCtrl;
		private SegmentedControl<bool> segmentedObjectAlignmentCtrl;
		private SegmentedControl<EHorizAlignment> segmTextHorizontalCtrl;
		private SegmentedControl<EVertAlignment> segmTextVerticalCtrl;

		private SegmentedControlItem<EFontStyle> segmBoldItem;
		private SegmentedControlItem<EFontStyle> segmItalicItem;
		private SegmentedControlItem<EFontStyle> segmUnderlineItem;

		private ColorSelectionControl colorTextCtrl;
		private ColorSelectionControl colorFillCtrl;


		string _currentFontName;

		public string CurrentFontName {
			get { return _currentFontName; }
			set {
				if (!value.Equals (_currentFontName)) {
					_currentFontName = value;
					CurrentFontInfoChanged?.Invoke (this, EventArgs.Empty);

					fontComboBox.SelectedItem = _currentFontName;
				}

			}
		}

		string _currentFontSize;

		public string CurrentFontSize {
			get { return _currentFontSize; }
			set {
				if (!value.Equals (_currentFontSize)) {
					_currentFontSize = value;
					CurrentFontSizeChanged?.Invoke (this,EventArgs.Empty);
					CurrentFitMode = (CurrentFontSize == EditPropertiesLoc.Auto);
				}

				sizeComboBox.SelectedItem = value;
			}
		}
			
		DYMO.CrossPlatform.Common.EnumerableCollection<string> _fontSizes;
		public DYMO.CrossPlatform.Common.EnumerableCollection<string> FontSizes
		{
			get { return _fontSizes; }
			set {
				_fontSizes = value;
				PopulateFontSizesCombo ();
			}
		}


		bool _fitMode;

		public bool CurrentFitMode {
			get { return _fitMode; }
			set {
				_fitMode = value;
				CurrentAutoFitChanged?.Invoke (this, EventArgs.Empty);
				toggleAutoFit.Checked = _fitMode;
			}
		}

		bool _isBoldStyle = false;

		public bool IsBoldStyle {
			get { return _isBoldStyle; }
			set { 
				if (!value.Equals (_isBoldStyle)) {
					_isBoldStyle = value;
					segmBoldItem.IsSelected = _isBoldStyle;
					CurrentFontStyleChanged?.Invoke (this,EventArgs.Empty);
				}

			}
		}

		bool _isItalicStyle = false;

		public bool IsItalicStyle {
			get { return _isItalicStyle; }
			set {
				if (!value.Equals (_isItalicStyle)) {
					_isItalicStyle = value;
					segmItalicItem.IsSelected = _isItalicStyle;
					CurrentFontStyleChanged?.Invoke (this,EventArgs.Empty);
				}

			}
		}

		bool _isUnderlineStyle = false;

		public bool IsUnderlineStyle {
			get { return _isUnderlineStyle; }
			set {
				if (!value.Equals (_isUnderlineStyle)) {
					_isUnderlineStyle = value;
					segmUnderlineItem.IsSelected = _isUnderlineStyle;
					CurrentFontStyleChanged?.Invoke (this,EventArgs.Empty);
				}

			}
		}



		bool _isVerticalAlignment = false;

		public bool IsVerticalAlignment {
			get { return _isVerticalAlignment; }
			set {
				if (!value.Equals (_isVerticalAlignment)) {
					_isVerticalAlignment = value;
					CurrentObjectAlignmentChanged?.Invoke (this,EventArgs.Empty);
					segmentedObjectAlignmentCtrl.SetItemSelected (_isVerticalAlignment);
				}
			}
		}

		EHorizAlignment _currentHorizontalAlignment;

		public EHorizAlignment CurrentHorizontalAlignment {
			get { return _currentHorizontalAlignment; }
			set {
				if (!value.Equals (_currentHorizontalAlignment)) {
					_currentHorizontalAlignment = value;
					CurrentHorizontalAlignmentChanged?.Invoke (this, EventArgs.Empty);
					segmTextHorizontalCtrl.SetItemSelected (_currentHorizontalAlignment);
				}
			}
		}

		EVertAlignment _currentVericalAlignment;

		public EVertAlignment CurrentVerticalAlignment {
			get { return _currentVericalAlignment; }
			set {
				if (!value.Equals (_currentVericalAlignment)) {
					_currentVericalAlignment = value;
					CurrentVerticalAlignmentChanged?.Invoke (this, EventArgs.Empty);
					segmTextVerticalCtrl.SetItemSelected(_currentVericalAlignment);
				}
			}
		}

		ILabel<DYMO.LabelAPI.Interfaces.ILayoutManager> _label;
		public ILabel<DYMO.LabelAPI.Interfaces.ILayoutManager> Label {
			get { return _label; }
			set {
				_label = value;
				if(colorTextCtrl!=null)
				{
					colorTextCtrl.Label = Label;					
				}
				if(colorFillCtrl!=null)
				{
					colorFillCtrl.Label = Label;
				}
			}
		}

		IDYMOBrush _textBrush;
		public IDYMOBrush TextBrush {
			get { return _textBrush; }
			set {
				_textBrush = value;
				colorTextCtrl.CurrentSelectedColor = ((DYMOSolidColorBrush)_textBrush).Color;
				CurrentTextBrushColorChanged?.Invoke (this, System.EventArgs.Empty);
			}
		}

		IDYMOBrush _fillBrush;
		public IDYMOBrush FillBrush {
			get { return _fillBrush; }
			set {
				_fillBrush = value;
				colorFillCtrl.CurrentSelectedColor = ((DYMOSolidColorBrush)_fillBrush).Color;
				CurrentFillBrushColorChanged?.Invoke(this,System.EventArgs.Empty);
			}
		}

		public event EventHandler CurrentFontInfoChanged;
		public event EventHandler CurrentFontSizeChanged;
		public event EventHandler CurrentAutoFitChanged;
		public event EventHandler CurrentFontStyleChanged;
		public event EventHandler CurrentObjectAlignmentChanged;

		public event EventHandler CurrentHorizontalAlignmentChanged;
		public event EventHandler CurrentVerticalAlignmentChanged;

		public event EventHandler CurrentTextBrushColorChanged;
		public event EventHandler CurrentFillBrushColorChanged;

		public TextFormatEditingControl ()
		{
			LocalInitialize ();
		}

		public TextFormatEditingControl (IntPtr handle) : base (handle)
		{
			LocalInitialize ();
		}

		[Export ("initWithCoder:")]
		public TextFormatEditingControl (NSCoder coder) : base (coder)
		{
			LocalInitialize ();
		}

		void LocalInitialize()
		{
			const int itemHeigth=30;
			const float ratio = 0.96f;

			fontComboBox = new FontComboBox (new CGRect (new CGPoint (2, Frame.Height - (itemHeigth * 1.2f)), new CGSize (240 * ratio, itemHeigth)));

			fontComboBox.SelectedItemChanged += SelectedFonNameComboboxChanged;
			this.AddSubview (fontComboBox);



			sizeComboBox = new GenericComboBox<string>(new CGRect (new CGPoint (2, Frame.Height - (itemHeigth * 2.5f)), new CGSize (110 * ratio, 30)));
			sizeComboBox.SelectedItemChanged += SelectedFonSizeComboBoxChanged;
			this.AddSubview (sizeComboBox);

			toggleAutoFit = new ToggleSwitch (new CGRect (new CGPoint (129 * ratio, Frame.Height - (itemHeigth * 2.4f)), new CGSize (44 * ratio, 20)));
			toggleAutoFit.OnValueChanged += AutoFitModeChanged;

			this.AddSubview (toggleAutoFit);

			autoFitLabel = new NSTextField (new CGRect (new CGPoint (180 * ratio, Frame.Height - (itemHeigth * 2.5f)), new CGSize (59 * ratio, 20)));

			autoFitLabel.SetLabelStyle (NSTextFieldExtension.EStyles.SmallBody);
			autoFitLabel.StringValue = EditPropertiesLoc.AutoFit;
			this.AddSubview (autoFitLabel);


			segmentedFontStyleCtrl = new SegmentedControl<EFontStyle> (new CGRect (new CGPoint (2, Frame.Height - (2.6f * itemHeigth) * 1.5f), new CGSize (240*ratio, itemHeigth)));
			segmentedFontStyleCtrl.AllowMultipleSelection = true;
			segmentedFontStyleCtrl.OnValueChanged += FontItemStyleChanged;
			this.AddSubview (segmentedFontStyleCtrl);

			segmentedObjectAlignmentCtrl = new SegmentedControl<bool>(new CGRect (new CGPoint (2, Frame.Height - (itemHeigth * 5.2f)), new CGSize (240*ratio, itemHeigth)));
			segmentedObjectAlignmentCtrl.OnValueChanged += ObjectAlignmentChanged;
			this.AddSubview (segmentedObjectAlignmentCtrl);



			segmTextHorizontalCtrl = new SegmentedControl<EHorizAlignment> (new CGRect (new CGPoint (2, Frame.Height - (itemHeigth * 6.5f)), new CGSize (240 * ratio, itemHeigth)));
			segmTextHorizontalCtrl.OnValueChanged += HorizontalAlignmentChanged;
			this.AddSubview (segmTextHorizontalCtrl);


			segmTextVerticalCtrl = new SegmentedControl<EVertAlignment> (new CGRect (new CGPoint (2, Frame.Height - (itemHeigth * 7.8f)), new CGSize (240 * ratio, itemHeigth))); 
			segmTextVerticalCtrl.OnValueChanged += VerticalAlignmentChanged;
			this.AddSubview (segmTextVerticalCtrl);

			PopulateSegmentedControls();

			colorTextCtrl = new ColorSelectionControl(new CGRect(new CGPoint(2, Frame.Height - (itemHeigth * 9.0f)), new CGSize(110*ratio, itemHeigth)),false);
			colorTextCtrl.Icon = "text-14";
			colorTextCtrl.PopOverPlacement = EPopOverPlacement.BottomLeft;
			colorTextCtrl.OnValueChanged += ColorTextChanged;
			this.AddSubview(colorTextCtrl);

			colorFillCtrl = new ColorSelectionControl(new CGRect (new CGPoint (130 * ratio, Frame.Height - (itemHeigth * 9.0f)), new CGSize (110*ratio, itemHeigth)),true);
			colorFillCtrl.Icon = "fill-14";
			colorFillCtrl.PopOverPlacement = EPopOverPlacement.BottomRight;
			colorFillCtrl.CurrentSelectedColor = new DYMOColor (0, 0, 0, 0);
			colorFillCtrl.OnValueChanged += ColorFillChanged;
			this.AddSubview(colorFillCtrl);
		}

		void ColorFillChanged (object sender, EventArgs e)
		{
			if (FillBrush == null || !colorFillCtrl.CurrentSelectedColor.Equals (((DYMOSolidColorBrush)FillBrush).Color)) {
				this.FillBrush = new DYMOSolidColorBrush (colorFillCtrl.CurrentSelectedColor);
			}

			if (colorFillCtrl != null) {
				colorFillCtrl.Label = Label;
			}
		}

		void ColorTextChanged(object sender, EventArgs e)
		{
			if(TextBrush==null || !colorTextCtrl.CurrentSelectedColor.Equals(((DYMOSolidColorBrush)TextBrush).Color))
			{
				this.TextBrush = new DYMOSolidColorBrush(colorTextCtrl.CurrentSelectedColor);
			}
			if(colorTextCtrl!=null)
			{
				colorTextCtrl.Label = Label;
			}
		}

		void VerticalAlignmentChanged(object sender, EventArgs e)
		{
			CurrentVerticalAlignment = segmTextVerticalCtrl.SelectedValueItem;
		}

		void HorizontalAlignmentChanged(object sender, EventArgs e)
		{
			CurrentHorizontalAlignment = segmTextHorizontalCtrl.SelectedValueItem;
		}

		void ObjectAlignmentChanged(object sender, EventArgs e)
		{
			this.IsVerticalAlignment = segmentedObjectAlignmentCtrl.SelectedValueItem;
		}

		void FontItemStyleChanged(object sender, EventArgs e)
		{
			foreach(var item in segmentedFontStyleCtrl.Items)
			{
				switch (item.Value) {
				case EFontStyle.Bold:
					this.IsBoldStyle = item.IsSelected;
					break;
				case EFontStyle.Italic:
					this.IsItalicStyle = item.IsSelected;
					break;
				case EFontStyle.Underline:
					this.IsUnderlineStyle = item.IsSelected;
					break;
				}

			}
		}

		void AutoFitModeChanged (object sender, EventArgs e)
		{
			CurrentFitMode = toggleAutoFit.Checked;
		}

		void SelectedFonNameComboboxChanged(object sender, EventArgs e)
		{
			CurrentFontName = fontComboBox.SelectedItem;
		}

		void SelectedFonSizeComboBoxChanged (object sender, EventArgs e)
		{
			CurrentFontSize = sizeComboBox.SelectedItem;
		}

		void PopulateFontSizesCombo()
		{
			if (FontSizes != null) {
				sizeComboBox.Items = FontSizes;
				sizeComboBox.RefreshComboBox ();
			}
		}

		void PopulateSegmentedControls()
		{
			
			this.segmBoldItem = new SegmentedControlItem<EFontStyle> ("Bold", this.IsBoldStyle, "bold-20","bold-20-reversed", EFontStyle.Bold);
			this.segmUnderlineItem = new SegmentedControlItem<EFontStyle> ("Underline", this.IsUnderlineStyle, "underline-20","underline-20-reversed", EFontStyle.Underline);
			this.segmItalicItem = new SegmentedControlItem<EFontStyle> ("Italic", this.IsItalicStyle, "italic-20","italic-20-reversed", EFontStyle.Italic);
			this.segmentedFontStyleCtrl.Items = new List<SegmentedControlItem<EFontStyle>> {segmBoldItem,segmUnderlineItem,segmItalicItem};



			// Object Aligmnemt
			SegmentedControlItem<bool> segmHorizontalItem = 
				new SegmentedControlItem<bool>("Horizontal",!IsVerticalAlignment,"horizontal-text","horizontal-text-reversed",false);

			SegmentedControlItem<bool> segmVerticalItem = 
				new SegmentedControlItem<bool>("Vertical",IsVerticalAlignment,"vertical-text","vertical-text-reversed",true);

			this.segmentedObjectAlignmentCtrl.Items = new List<SegmentedControlItem<bool>> {segmHorizontalItem,segmVerticalItem};

			// Horizontal Alignment
			SegmentedControlItem<EHorizAlignment> segmTextLeftItem = 
				new SegmentedControlItem<EHorizAlignment> ("Left", CurrentHorizontalAlignment == EHorizAlignment.Left, "paragraph-left","paragraph-left-reversed",EHorizAlignment.Left);
			SegmentedControlItem<EHorizAlignment> segmTextCenterItem = 
				new SegmentedControlItem<EHorizAlignment> ("Center", CurrentHorizontalAlignment == EHorizAlignment.Middle, "paragraph-center","paragraph-center-reversed",EHorizAlignment.Middle);
			SegmentedControlItem<EHorizAlignment> segmTextRightItem = 
				new SegmentedControlItem<EHorizAlignment> ("Right", CurrentHorizontalAlignment == EHorizAlignment.Right, "paragraph-right","paragraph-right-reversed",EHorizAlignment.Right);
			this.segmTextHorizontalCtrl.Items = new List<SegmentedControlItem<EHorizAlignment>> { segmTextLeftItem, segmTextCenterItem, segmTextRightItem };


			//Vertical Alignment

			SegmentedControlItem<EVertAlignment> segmTextTopItem = 
				new SegmentedControlItem<EVertAlignment> ("Top", CurrentVerticalAlignment == EVertAlignment.Top, "vertical-align-top-20","vertical-align-top-20-reversed",EVertAlignment.Top);
			SegmentedControlItem<EVertAlignment> segmTextMiddleItem = 
				new SegmentedControlItem<EVertAlignment> ("Middle", CurrentVerticalAlignment == EVertAlignment.Middle, "vertical-align-middle-20","vertical-align-middle-20-reversed",EVertAlignment.Middle);
			SegmentedControlItem<EVertAlignment> segmTextBottomItem = 
				new SegmentedControlItem<EVertAlignment> ("Bottom", CurrentVerticalAlignment == EVertAlignment.Bottom, "vertical-align-bottom-20","vertical-align-bottom-20-reversed",EVertAlignment.Bottom);
			this.segmTextVerticalCtrl.Items = new List<SegmentedControlItem<EVertAlignment>> { segmTextTopItem, segmTextMiddleItem, segmTextBottomItem };

		}

        public void HideAutoTextSize()
        {
            toggleAutoFit.Hidden = true;
            autoFitLabel.Hidden = true;
        }

    }
}
