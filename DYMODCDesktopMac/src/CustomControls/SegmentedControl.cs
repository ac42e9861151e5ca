/*
 * Builds a segmented selector whose segments are plain views laid out side by side, each bound to
 * a SegmentedControlItem holding its value, images and selection flag. Setting Items,
 * SelectedValueItem or the frame size removes the segment views and builds new ones of equal
 * width. A click toggles the segment's item and reports it through Clicked. The control then
 * either makes that item the only selected one or, with multiple selection, keeps each item's own
 * flag. In both cases it stores the clicked value, fires OnValueChanged and rebuilds. The
 * subclasses fill Items with fixed choice lists.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.DYMOEvents;
using Xamarin.Mac.iOSApiCompatibility;

using DYMO.DCDesktop.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	public class SegmentedControl<T> : NSControl, IPropertyChangedNotification where T: struct
	{
		List<SegmentedControlItem<T>> _items;
		/// <summary>
		/// Assigning a list rebuilds the segments at once, so ItemWidth and AllowMultipleSelection
		/// must already be set, as AddressOptionsSegmentControl and TextStyleSegmentedControl do.
		/// </summary>
		public List<SegmentedControlItem<T>> Items
        {
			get
            {
				return _items;
            }
			set
            {
				_items = value;
				RefreshSegments();
            }
        }

		T _selectedValueItem;
		/// <summary>
		/// Setting this always raises OnValueChanged, even for the current value, and then rebuilds
		/// the segments; in single-selection mode the rebuild derives every item's IsSelected from
		/// this value.
		/// </summary>
		public T SelectedValueItem
        {
			get
            {
				return _selectedValueItem;
            }
			set
            {
				_selectedValueItem = value;

				//we need to notify parent
				OnValueChanged?.Invoke(this, EventArgs.Empty);

				RefreshSegments();
            }
		}

		/// <summary>
		/// When true, clicks toggle items independently and rebuilds leave IsSelected alone; when
		/// false, only items equal to SelectedValueItem stay selected.
		/// </summary>
		public bool AllowMultipleSelection { get; set; }

		/// <summary>
		/// Width hint passed to each segment view; above 100 the view switches to its label layout
		/// and moves the image off centre to make room for text.
		/// </summary>
		public float ItemWidth { get; set; }

        //to support two way binding
        public event EventHandler OnValueChanged;

        public SegmentedControl(CGRect frameRect):base(frameRect)
		{
			LocalInitialize();
		}

		public SegmentedControl(IntPtr handle):base(handle)
		{
			LocalInitialize();
		}

		[Export("initWithCoder:")]
		public SegmentedControl(NSCoder coder) :base(coder)
        {
            LocalInitialize();
        }

		void LocalInitialize()
        {
            //initialize border
            WantsLayer = true;
			Layer.BorderColor = UIColors.BorderBrush.CGColor;
			Layer.BorderWidth = 1;

            // 100 is the largest value that still gives centred, icon-only segments in
            // SegmentItemView.
            ItemWidth = 100;
		}

        /// <summary>
        /// Creates a fresh view for every item on each call; views from earlier calls are removed
        /// first.
        /// </summary>
        void RefreshSegments()
        {
            // Old views are unhooked from SegmentItemClicked before removal, so discarded views no
            // longer reach the handler.
            foreach (var old in Subviews)
            {
                if (old is SegmentItemView<T> oldView)
                {
                    oldView.Clicked -= SegmentItemClicked;
                    oldView.RemoveFromSuperview();
                }
            }

            //calculate with
            double width = Convert.ToDouble(Frame.Width / Items.Count);

			// Each segment gets an equal share of the frame: a 300-point control with 3 items
			// gives 100-point segments placed at x 0, 100 and 200.
			double startPoint = 0;
            foreach (var it in Items)
            {
				CGRect rect = new CGRect(startPoint, 0, width, Frame.Height);
                var itemView = new SegmentItemView<T>(it, rect, ItemWidth);
                itemView.Clicked += SegmentItemClicked;

				// ContentView is linked before IsSelected is set below, so a changed flag repaints
				// this new view through UpdateSelectedView.
				it.ContentView = itemView;

                if(!AllowMultipleSelection)
                {
                    // Overwrites any flag set by a click or a constructor, so in single mode the
                    // stored value alone decides selection.
                    it.IsSelected = it.Value.Equals(SelectedValueItem);
                }

				AddSubview(itemView);

				startPoint += width;
            }
        }

		void SegmentItemClicked(object sender, EventArgs e)
        {
			// Clicked passes the item, not the view, as sender; a null or disabled item is
			// ignored.
			var segItem = sender as SegmentedControlItem<T>;
			if(segItem?.Disabled == false)
			{
				if (AllowMultipleSelection)
				{
                    // In multiple mode the item already toggled its own flag in
                    // SegmentItemView.MouseDown; only the value is recorded here.
                    SelectedValueItem = segItem.Value;
				}
				else
                {
                    foreach (var it in Items)
                    {
						// Clicking an already selected segment toggled it off in MouseDown; this
						// loop turns it back on, so a repeated click leaves it selected.
						it.IsSelected = segItem.Value.Equals(it.Value);
                    }
                    SelectedValueItem = segItem.Value;
                }
			}
		}

		/// <summary>
		/// Changes only the item flags and their views; SelectedValueItem and OnValueChanged are
		/// left untouched, and a later rebuild in single mode resets the flags from
		/// SelectedValueItem.
		/// </summary>
		public void SetItemSelected(T value)
        {
            foreach (var it in Items)
            {
				it.IsSelected = it.Value.Equals(value);
            }
        }

		public override void SetFrameSize(CGSize newSize)
		{
			// Segments are sized from Frame when they are built, so a resize rebuilds them; the
			// null check covers resizes that happen before Items is assigned.
			base.SetFrameSize(newSize);
			if (Items != null)
				RefreshSegments();
		}

	}

	/// <summary>
	/// Model for one segment: the value it stands for, its normal and selected image names,
	/// optional label text, and a selection flag that pushes changes to the view currently showing
	/// it.
	/// </summary>
	public class SegmentedControlItem<T> where T : struct
    {
		public string Name { get; set; }
		public string ImageName { get; set; }
		public string ImageReversed { get; set; }

		bool _isSelected = false;
		public bool IsSelected
        {
			get => _isSelected;

			set
            {
				// Only real changes repaint; ContentView stays null until RefreshSegments links a
				// view, so the constructors just store the flag.
				if(value != _isSelected)
                {
					_isSelected = value;
					ContentView?.UpdateSelectedView();
				}
			}
        }

        public bool ShowLabel { get; set; }
        public bool Disabled { get; set; }

		public string LabelText { get; set; }

		public T Value { get; set; }

		internal SegmentItemView<T> ContentView { get; set; }

        public SegmentedControlItem(string name, bool selected, string imageName, string imageNameReversed, T value)
        {
			Name = name;
			IsSelected = selected;
			ImageName = imageName;
			ImageReversed = imageNameReversed;
            Value = value;
        }

        public SegmentedControlItem(string name, bool selected, string imageName, string imageNameReversed, T value, bool showLabel, string labelText)
        {
            Name = name;
            IsSelected = selected;
            ImageName = imageName;
            ImageReversed = imageNameReversed;
            Value = value;
            ShowLabel = showLabel;
            LabelText = labelText;
        }
    }

    /// <summary>
    /// View for one segment, built by RefreshSegments around the item it shows; it paints
    /// background, image and optional label from the item and raises Clicked with the item as
    /// sender.
    /// </summary>
    public class SegmentItemView<T> : MouseViewTrackingArea where T: struct
    {
		SegmentedControlItem<T> item;
        NSImageView imgView;
		NSTextField labelView;

        float itemWidth = 0;

        public EventHandler Clicked;

        public SegmentItemView(SegmentedControlItem<T> item, CGRect itemRect, float specialItemWidth) : base(itemRect)
        {
			this.item = item;
			itemWidth = specialItemWidth;
			SetView();
		}

        void SetView()
        {
            // The 20-point image is centred: in a 100 by 30 segment, left is 50 - 10 = 40 and top
            // is 15 - 10 = 5.
            var imgSize = 20;

			WantsLayer = true;
			Layer.BorderColor = UIColors.BorderBrush.CGColor;
			Layer.BorderWidth = 0.5f;
			Layer.BackgroundColor = UIColors.UIMain.CGColor;

            //set image
			var imageLeft = (Frame.Width * 0.5f) - imgSize * 0.5f;
			var imageTop = (Frame.Height * 0.5f) - imgSize * 0.5f;

            // With a wider item width the image starts where a centred block of itemWidth points
            // would start, e.g. x 20 in a 200-point segment with width 160.
            if(itemWidth > 100)//has label
            {
                imageLeft = (Frame.Width - itemWidth) / 2;
			}

			imgView = new NSImageView(new CGRect(imageLeft, imageTop, imgSize, imgSize));
			imgView.Image = NSImage.ImageNamed(item.IsSelected ? item.ImageReversed : item.ImageName);
			AddSubview(imgView);

            //set label
            if(item.ShowLabel)
            {
                // The label starts 30 points right of the image and 3 points higher, and it is
                // itemWidth wide.
                imageLeft += 30;
				labelView = new NSTextField(new CGRect(imageLeft, imageTop - 3, itemWidth, 20));

				labelView.Editable = false;
				labelView.Bordered = false;
				labelView.StringValue = item.LabelText;

				labelView.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent);

                AddSubview(labelView);
            }

            // Applies the selected look right away, since the item may already be selected when
            // the view is built.
            UpdateSelectedView();
        }

        /// <summary>
        /// Derives background, image and label colour from item.IsSelected; the item's setter and
        /// MouseDown both call it.
        /// </summary>
        public void UpdateSelectedView()
        {
			Layer.BackgroundColor = item.IsSelected ? UIColors.DYMOColor.CGColor : UIColors.UIMain.CGColor;

            if (imgView != null)
            {
                imgView.Image = NSImage.ImageNamed(item.IsSelected ? item.ImageReversed : item.ImageName);
            }

            if (labelView != null)
            {
                labelView.TextColor = item.IsSelected ? UIColors.UIDetailColor : UIColors.TextColor;
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // Only the first click of a sequence counts, so a double-click toggles once; disabled
            // items ignore clicks.
            if(theEvent.ClickCount == 1 && item?.Disabled != true)
            {
                // Read before Clicked, because the handler's rebuild detaches this view from its
                // superview.
                var control = Superview;
                // Multiple selection keeps this toggle; in single mode the control's handler
                // resets every flag afterwards.
                item.IsSelected = !item.IsSelected;
				UpdateSelectedView();
				Clicked?.Invoke(item, EventArgs.Empty);

                // The click rebuilds the segments and removes this view, so focus goes to the
                // control, which stays.
                control?.Window?.MakeFirstResponder(control);
            }
		}

		public override void MouseEntered(NSEvent theEvent)
		{
            base.MouseEntered(theEvent);

			// Only selected segments take the hover colour, and MouseExited restores the selected
			// colour, so unselected segments keep their background.
			if (item.IsSelected)
            {
				Layer.BackgroundColor = UIColors.Ocean.CGColor;
			}         
		}

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);

            if (item.IsSelected)
            {
				Layer.BackgroundColor = UIColors.DYMOColor.CGColor;
			}
		}
    }

    /// <summary>
    /// The flags passed here are compared against SelectedValueItem before anything sets it, and
    /// the rebuild triggered by Items recomputes them from that same value.
    /// </summary>
    [Register(nameof(RotationSegmentedControl))]
    public class RotationSegmentedControl : SegmentedControl<DYMO.LabelAPI.ERotation>
    {
        public RotationSegmentedControl(CGRect rect) : base(rect) => Initialize();
		public RotationSegmentedControl(IntPtr handle) : base(handle) => Initialize();
        [Export("initWithCoder:")]
		public RotationSegmentedControl(NSCoder coder) : base(coder) => Initialize();


        void Initialize()
        {
            Items = new List<SegmentedControlItem<DYMO.LabelAPI.ERotation>>
            {
                new SegmentedControlItem<LabelAPI.ERotation>("None",SelectedValueItem == DYMO.LabelAPI.ERotation.Rotate0 ? true : false , "text-small-0-20","text-small-0-20-reversed", DYMO.LabelAPI.ERotation.Rotate0),
				new SegmentedControlItem<LabelAPI.ERotation>("90", SelectedValueItem == DYMO.LabelAPI.ERotation.Rotate90 ? true : false , "text-small-90-20","text-small-90-20-reversed",  DYMO.LabelAPI.ERotation.Rotate90),
                 new SegmentedControlItem<LabelAPI.ERotation>("180",SelectedValueItem == DYMO.LabelAPI.ERotation.Rotate180 ? true : false , "text-small-180-20","text-small-180-20-reversed" , DYMO.LabelAPI.ERotation.Rotate180),
                new SegmentedControlItem<LabelAPI.ERotation>("270",SelectedValueItem == DYMO.LabelAPI.ERotation.Rotate270 ? true : false , "text-small-270-20","text-small-270-20-reversed" , DYMO.LabelAPI.ERotation.Rotate270),
            };
        }

    }

    [Register(nameof(HorizontalAlignmentSegmentControl))]
    public class HorizontalAlignmentSegmentControl : SegmentedControl<DYMO.LabelAPI.EHorizAlignment>
    {
        public HorizontalAlignmentSegmentControl(CGRect rect) : base(rect) => Initialize();
        public HorizontalAlignmentSegmentControl(IntPtr handle) : base(handle) => Initialize();
        [Export("initWithCoder:")]
		public HorizontalAlignmentSegmentControl(NSCoder coder) : base(coder) => Initialize();

        void Initialize()
        {
            Items = new List<SegmentedControlItem<DYMO.LabelAPI.EHorizAlignment>>
            {
                new SegmentedControlItem<LabelAPI.EHorizAlignment>("Left",SelectedValueItem == LabelAPI.EHorizAlignment.Left ? true : false,"paragraph-left", "paragraph-left-reversed" , DYMO.LabelAPI.EHorizAlignment.Left),
                new SegmentedControlItem<LabelAPI.EHorizAlignment>("Center",SelectedValueItem == LabelAPI.EHorizAlignment.Center ? true : false,"paragraph-center", "paragraph-center-reversed" , DYMO.LabelAPI.EHorizAlignment.Center),
                new SegmentedControlItem<LabelAPI.EHorizAlignment>("Right",SelectedValueItem == LabelAPI.EHorizAlignment.Right ? true : false,"paragraph-right", "paragraph-right-reversed" , DYMO.LabelAPI.EHorizAlignment.Right),
            };
        }
    }

    /// <summary>
    /// Top, middle and bottom choices, selected one at a time like the other single-selection
    /// subclasses.
    /// </summary>
    [Register(nameof(VerticalAlignmentSegmentControl))]
    public class VerticalAlignmentSegmentControl : SegmentedControl<DYMO.LabelAPI.EVertAlignment>
    {
        public VerticalAlignmentSegmentControl(CGRect rect) : base(rect) => Initialize();
		public VerticalAlignmentSegmentControl(IntPtr handle) : base(handle) => Initialize();
        [Export("initWithCoder:")]
		public VerticalAlignmentSegmentControl(NSCoder coder) : base(coder) => Initialize();

        void Initialize()
        {
            Items = new List<SegmentedControlItem<DYMO.LabelAPI.EVertAlignment>>
            {
                new SegmentedControlItem<LabelAPI.EVertAlignment>("Top",SelectedValueItem == LabelAPI.EVertAlignment.Top ? true : false,"vertical-align-top-20", "vertical-align-top-20-reversed" , DYMO.LabelAPI.EVertAlignment.Top),
                new SegmentedControlItem<LabelAPI.EVertAlignment>("Middle",SelectedValueItem == LabelAPI.EVertAlignment.Middle ? true : false,"vertical-align-middle-20", "vertical-align-middle-20-reversed" , DYMO.LabelAPI.EVertAlignment.Middle),
                new SegmentedControlItem<LabelAPI.EVertAlignment>("Bottom",SelectedValueItem == LabelAPI.EVertAlignment.Bottom ? true : false,"vertical-align-bottom-20", "vertical-align-bottom-20-reversed" , DYMO.LabelAPI.EVertAlignment.Bottom),
            };
        }
    }

    /// <summary>
    /// Same values as HorizontalAlignmentSegmentControl, shown with different icons.
    /// </summary>
    [Register("HorizontalImageAlignmentSegmentControl")]
    public class HorizontalImageAlignmentSegmentControl : SegmentedControl<DYMO.LabelAPI.EHorizAlignment>
    {
        public HorizontalImageAlignmentSegmentControl(CGRect rect) : base(rect) => Initialize();
        public HorizontalImageAlignmentSegmentControl(IntPtr handle) : base(handle) => Initialize();
        [Export("initWithCoder:")]
        public HorizontalImageAlignmentSegmentControl(NSCoder coder) : base(coder) => Initialize();

        void Initialize()
        {
            Items = new List<SegmentedControlItem<DYMO.LabelAPI.EHorizAlignment>>
            {
                new SegmentedControlItem<LabelAPI.EHorizAlignment>("Left", SelectedValueItem == LabelAPI.EHorizAlignment.Left ? true : false,"horizontal-align-left-20","horizontal-align-left-20-reversed" , DYMO.LabelAPI.EHorizAlignment.Left),
                new SegmentedControlItem<LabelAPI.EHorizAlignment>("Center", SelectedValueItem == LabelAPI.EHorizAlignment.Center ? true : false,"horizontal-align-middle-20","horizontal-align-middle-20-reversed", DYMO.LabelAPI.EHorizAlignment.Center),
                new SegmentedControlItem<LabelAPI.EHorizAlignment>("Right",SelectedValueItem == LabelAPI.EHorizAlignment.Right ? true : false,"horizontal-align-right-20","horizontal-align-right-20-reversed" , DYMO.LabelAPI.EHorizAlignment.Right),
            };
        }
    }

    /// <summary>
    /// Multiple-selection control for bold, underline and italic: each style has a bool property
    /// mirroring its item's flag, and CurrentFontStyleChanged fires whenever one of them actually
    /// changes.
    /// </summary>
    [Register("TextStyleSegmentedControl")]
    public class TextStyleSegmentedControl : SegmentedControl<DYMO.LabelAPI.EFontStyle>
    {
        bool _isBoldSelected=false;
		public bool IsBoldSelected 
        {
			get => _isBoldSelected;
            set
            {
				if (!value.Equals(_isBoldSelected))
				{
                    _isBoldSelected = value;
					
                    // Setting the property from code also repaints the segment through the item's
                    // setter, without raising OnValueChanged.
                    segmBoldItem.IsSelected = _isBoldSelected;

					CurrentFontStyleChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		bool _isUnderlineSelected = false;
        public bool IsUnderlineSelected 
        {
            get => _isUnderlineSelected;
            set
            {
                if (!value.Equals(_isUnderlineSelected))
                {
                    _isUnderlineSelected = value;
                    
                    segmUnderlineItem.IsSelected = _isUnderlineSelected;

					CurrentFontStyleChanged?.Invoke(this, EventArgs.Empty);
				}
            }

        }

		bool _isItalicSelected = false;
        public bool IsItalicSelected 
        {
			get => _isItalicSelected;
			set
			{
				if (!value.Equals(_isItalicSelected))
				{
					_isItalicSelected = value;
					
					segmItalicItem.IsSelected = _isItalicSelected;
					
					CurrentFontStyleChanged?.Invoke(this, EventArgs.Empty);
				}
			}
        }

		SegmentedControlItem<DYMO.LabelAPI.EFontStyle> segmBoldItem;
        SegmentedControlItem<DYMO.LabelAPI.EFontStyle> segmItalicItem;
        SegmentedControlItem<DYMO.LabelAPI.EFontStyle> segmUnderlineItem;

        public event EventHandler CurrentFontStyleChanged;

        public TextStyleSegmentedControl(CGRect rect) : base(rect) => Initialize();
		public TextStyleSegmentedControl(IntPtr handle) : base(handle) => Initialize();
        [Export("initWithCoder:")]
        public TextStyleSegmentedControl(NSCoder coder) : base(coder) => Initialize();

		void Initialize()
        {
            // Set before Items, because its setter builds the segments and reads this flag.
            AllowMultipleSelection = true;

            segmBoldItem = new SegmentedControlItem<LabelAPI.EFontStyle>("Bold", _isBoldSelected, "bold-20", "bold-20-reversed", DYMO.LabelAPI.EFontStyle.FontBold);
			segmUnderlineItem = new SegmentedControlItem<LabelAPI.EFontStyle>("Underline", SelectedValueItem == LabelAPI.EFontStyle.FontUnderline ? true : false, "underline-20", "underline-20-reversed", DYMO.LabelAPI.EFontStyle.FontUnderline);
			segmItalicItem = new SegmentedControlItem<LabelAPI.EFontStyle>("Italic", SelectedValueItem == LabelAPI.EFontStyle.FontItalic ? true : false, "italic-20", "italic-20-reversed", DYMO.LabelAPI.EFontStyle.FontItalic);
			
            Items = new List<SegmentedControlItem<DYMO.LabelAPI.EFontStyle>>
            {
                segmBoldItem,
				segmUnderlineItem,
                segmItalicItem,
            };

            // Every click sets SelectedValueItem, which raises OnValueChanged; this handler then
            // copies each item's flag into the matching bool property.
            OnValueChanged += FontItemStyleChanged;
        }

        void FontItemStyleChanged(object sender, EventArgs e)
        {
			// Example: clicking Bold while it is off turns its item on in MouseDown, so this loop
			// sets IsBoldSelected to true and raises CurrentFontStyleChanged once; underline and
			// italic are unchanged and raise nothing.
			foreach (var it in Items)
			{
                switch(it.Value)
                {
                    case LabelAPI.EFontStyle.FontBold:
                        IsBoldSelected = it.IsSelected;
                        break;
                    case LabelAPI.EFontStyle.FontItalic:
                        IsItalicSelected = it.IsSelected;
                        break;
                    case LabelAPI.EFontStyle.FontUnderline:
                        IsUnderlineSelected = it.IsSelected;
                        break;
                }
			}
		}

    }

    /// <summary>
    /// Two bool segments, false for horizontal and true for vertical; because default(bool) is
    /// false, Horizontal is built selected.
    /// </summary>
    [Register("TextPositionSegmentedControl")]
    public class TextPositionSegmentedControl : SegmentedControl<bool>
    {
        public TextPositionSegmentedControl(CGRect rect) : base(rect) => Initialize();
		public TextPositionSegmentedControl(IntPtr handle) : base(handle) => Initialize();
        [Export("initWithCoder:")]
        public TextPositionSegmentedControl(NSCoder coder) : base(coder) => Initialize();

        void Initialize()
        {
            Items = new List<SegmentedControlItem<bool>>
            {
                new SegmentedControlItem<bool>("Horizontal", !SelectedValueItem, "horizontal-text", "horizontal-text-reversed", false),
                new SegmentedControlItem<bool>("Vertical", SelectedValueItem, "vertical-text", "vertical-text-reversed", true),

            };
        }
    }

    [Register("AddressOptionsSegmentControl")]
    public class AddressOptionsSegmentControl : SegmentedControl<DYMO.LabelAPI.EContactMode>
    {
        public AddressOptionsSegmentControl(CGRect rect) : base(rect) => Initialize();
		public AddressOptionsSegmentControl(IntPtr handle) : base(handle) => Initialize();
        [Export("initWithCoder:")]
        public AddressOptionsSegmentControl(NSCoder coder) : base(coder) => Initialize();

        bool _disableItems = false;
        /// <summary>
        /// Marks every current item disabled or enabled, which makes both SegmentItemView.MouseDown
        /// and SegmentItemClicked ignore clicks on them.
        /// </summary>
        public bool DisableItems
        {
            get => _disableItems;
            set
            {
                _disableItems = value;
                if (Items != null)
                {
                    foreach (var it in Items)
                    {
                        it.Disabled = value;
                    }
                }
            }
        }

        void Initialize()
        {
            // Set before Items, so every segment is built with the label layout that
            // SegmentItemView uses for widths above 100.
            ItemWidth = 160;

			// Each item carries a localized label that is shown beside its image.
			Items = new List<SegmentedControlItem<DYMO.LabelAPI.EContactMode>>()
			{
				new SegmentedControlItem<DYMO.LabelAPI.EContactMode>("DYMO", true, "", "", DYMO.LabelAPI.EContactMode.None, true, Resources.Localization.ManageContactsLoc.DYMOLists),
				new SegmentedControlItem<DYMO.LabelAPI.EContactMode>("Google", false, "group-6", "group-4", DYMO.LabelAPI.EContactMode.Google, true, Resources.Localization.ManageContactsLoc.GoogleContacts),
				new SegmentedControlItem<DYMO.LabelAPI.EContactMode>("Outlook", false, "group-9", "microsoft-outlook-icon-138383", DYMO.LabelAPI.EContactMode.Outlook, true, Resources.Localization.ManageContactsLoc.MicrosoftOutlook)
			};
        }
    }
}
