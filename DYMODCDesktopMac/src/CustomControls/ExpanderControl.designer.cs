using System;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("ExpanderControl")]
    public class ExpanderControl : MouseViewTrackingArea, ICommandInitiated, IPropertyChangedNotification
    {
        private NSButton arrowBtn;
        private NSTextField headerTF;
        private NSView separatorVW;
        private string _headerText= "Header something";
        private bool? _isExpanded = null;
        private bool _hideSeparator;

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                _headerText = value.ToUpper();
                headerTF.StringValue = _headerText;
            }
        }

		public event EventHandler OnValueChangeScroll;


        public bool IsExpanded
        {
            get { return _isExpanded == true; }
            set
            {
                if (_isExpanded == value)
                    return;

                _isExpanded = value;
				if (ShowHideView())
				{
                    OnValueChangeScroll?.Invoke(this, EventArgs.Empty);
				}
            }
        }

        public bool HideSeparator
        {
            get { return _hideSeparator; }
            set
            {
                _hideSeparator = value;
                if (separatorVW != null)
                {
                    separatorVW.Hidden = HideSeparator;
                }
            }
        }

        public NSView ContentView { get; set; }

        public ExpanderControl(string Header)
        {
            LocalInitialize();

            HeaderText = Header;
        }

        public ExpanderControl(IntPtr handle) : base(handle)
        {
            LocalInitialize();
        }

        [Export("initWithCoder:")]
        public ExpanderControl(NSCoder coder) : base(coder)
        {
            LocalInitialize();
        }

        void LocalInitialize()
        {
            nfloat margin = 2;
            nfloat height = 15;
            this.SetFrameSize(new CGSize(this.Frame.Width, 28));


            separatorVW = new NSView(
                new CGRect(new CGPoint(margin, this.Frame.Height - 3), 
                           new CGSize(this.Frame.Width + 15, 1)));
            
            separatorVW.WantsLayer = true;
            separatorVW.Layer.BorderColor = NSColor.FromDeviceCymk(0,0,0,0.15f).CGColor;
            separatorVW.Layer.BorderWidth = 2;
            this.AddSubview(separatorVW);

            arrowBtn = new NSButton(new CGRect(new CGPoint(margin, this.Frame.Height * 0.1f),
                                           new CGSize(15, height)));
            
            arrowBtn.WantsLayer = true;
            arrowBtn.Layer.BackgroundColor = NSColor.Clear.CGColor;
            arrowBtn.Bordered = false;
            arrowBtn.Activated += (s,e)=>
            {
				ExpanderChecked();
			};

            ShowHideView();

            this.AddSubview(arrowBtn);

            headerTF = new NSTextField(new CGRect(new CGPoint(20, this.Frame.Height * 0.1f),
                                              new CGSize(this.Frame.Width - 25, height)));
                

            headerTF.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine2, UIColors.Transparent, UIColors.TextColor);
            this.AddSubview(headerTF);

        }

        bool ShowHideView()
		{
			arrowBtn.Image = NSImage.ImageNamed(IsExpanded ? "chevron-down" : "chevron-right");

            if(ContentView!=null && ContentView.Hidden==IsExpanded)
            {
				ContentView.Hidden = !IsExpanded;
                return true;
            }
            return false;

        }

        public override void MouseDown(NSEvent theEvent)
        {
            ExpanderChecked();
        }

        void ExpanderChecked()
        {
			IsExpanded = !IsExpanded;
            RaiseEvents();
        }

        void RaiseEvents()
        {
            RaiseCommandInitiated();
            RaiseValueChanged();

            if(Action!=null)
            {
                NSApplication.SharedApplication.SendAction(Action, Target, this);
            }
        }

        public event EventHandler OnCommandInitiated;

        void RaiseCommandInitiated()
        {
            if (OnCommandInitiated != null)
                OnCommandInitiated(this, EventArgs.Empty);
        }

        public event EventHandler OnValueChanged;

        void RaiseValueChanged()
        {
            if (OnValueChanged != null)
                OnValueChanged(this, EventArgs.Empty);
        }

        private void ReleaseDesignerOutlets()
        {
           
        }
    }
}
