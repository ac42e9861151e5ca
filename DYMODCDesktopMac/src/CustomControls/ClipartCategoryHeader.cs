/*
 * Draws a clickable category header with a title, a chevron button and a bottom border, and shows
 * or hides an attached ContentView as it expands or collapses. A click on the header or on the
 * chevron flips IsExpanded, which swaps the chevron image and the content's visibility. It then
 * raises OnCommandInitiated, then OnValueChanged, and finally sends the control's Action to its
 * Target when an Action is set.
 */
using System;
using System.Drawing;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;
using ObjCRuntime;
namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("ClipartCategoryHeader")]
	public class ClipartCategoryHeader : MouseViewTrackingArea, ICommandInitiated, IPropertyChangedNotification
	{
		private NSButton arrowBtn;
		
		private NSTextField headerTF;
		private string _headerText = "Header something";

		private bool _isExpanded;

		public string HeaderText
		{
			get => _headerText;
			set
            {
				_headerText = value;
				headerTF.StringValue = value;
			}
		}

		public bool IsExpanded
		{
			get => _isExpanded;
			set
			{
				_isExpanded = value;
				ShowHideView();
			}
		}

		public NSView ContentView { get; set; }
		public NSCollectionView CollectionView { get; set; }

		/// <summary>
		/// HeaderText is set after LocalInitialize creates headerTF.
		/// </summary>
		public ClipartCategoryHeader(string Header)
		{
			LocalInitialize();
			HeaderText = Header;
		}

		public ClipartCategoryHeader(IntPtr handle) : base(handle)
		{
			LocalInitialize();
		}

		[Export("initWithCoder:")]
		public ClipartCategoryHeader(NSCoder coder) : base(coder)
		{
			LocalInitialize();
		}

		/// <summary>
		/// Layout is computed from the frame width at construction. With the height forced to 28
		/// and width W, the border sits at y 25 (28 minus 2 x 1.5) and is W+15 wide, the 15x15
		/// chevron sits at x W-17, y 2.8, and the title sits at x 2 with width W-25.
		/// </summary>
		private void LocalInitialize()
        {
            nfloat offset = 2f;
            nfloat h = 15f;
			SetFrameSize(new CGSize(Frame.Width, 28f));
            var bottomBorderView = new NSView(
                new CGRect(new CGPoint(offset, (Frame.Height-(offset*1.5f))), new CGSize(Frame.Width + h, 1))
            );
            bottomBorderView.WantsLayer = true;
            bottomBorderView.Layer.BorderColor = NSColor.FromDeviceCymk(0, 0, 0, 0.15f).CGColor;
            bottomBorderView.Layer.BorderWidth = offset;
            AddSubview(bottomBorderView);
            arrowBtn = new NSButton(new CGRect(new CGPoint(Frame.Width - h - offset, Frame.Height * .1f), new CGSize(h,h)));
			arrowBtn.WantsLayer = true;
			arrowBtn.Layer.BackgroundColor = NSColor.Clear.CGColor;
			arrowBtn.Bordered = false;
			arrowBtn.Activated += (s,e) => ExpanderChecked();
			// Runs before headerTF exists but needs only arrowBtn; ContentView is still null here,
			// so only the chevron image is set.
			ShowHideView();
			AddSubview(arrowBtn);
			headerTF = new NSTextField(new CGRect(new CGPoint(offset, Frame.Height * 0.1f), new CGSize(Frame.Width - 25f, h)));
			headerTF.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent, UIColors.TextColor);
			AddSubview(headerTF);
		}

		private void ShowHideView()
		{
			arrowBtn.Image = NSImage.ImageNamed(IsExpanded ? "chevron-down" : "chevron-right");
			// A ContentView assigned after the last toggle keeps its own visibility until
			// IsExpanded is set again.
			if (ContentView != null)
            {
				ContentView.Hidden = !IsExpanded;
            }
		}

		public override void MouseDown(NSEvent theEvent)
		{
			ExpanderChecked();
		}

		private void ExpanderChecked()
		{
			IsExpanded = !IsExpanded;
			RaiseEvents();
		}

		void RaiseEvents()
		{
			RaiseCommandInitiated();
			RaiseValueChanged();

			if (Action != null)
			{
				NSApplication.SharedApplication.SendAction(Action, Target, this);
			}
		}

		public event EventHandler OnCommandInitiated;

		void RaiseCommandInitiated()
		{
			if (OnCommandInitiated != null)
			{
				OnCommandInitiated(this, EventArgs.Empty);
			}
		}
		public event EventHandler OnValueChanged;

		void RaiseValueChanged()
		{
			if (OnValueChanged != null)
			{
				OnValueChanged(this, EventArgs.Empty);
			}
		}

	}
}
