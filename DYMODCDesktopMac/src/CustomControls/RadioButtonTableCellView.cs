/*
 * A table cell holding one radio button centred in it. It forwards the button's Activated event
 * with the cell as sender and exposes the button's state as its own. Row is stored here but not
 * set or read.
 */
using System;
using AppKit;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Foundation.Register("RadioButtonTableCellView")]
    public class RadioButtonTableCellView : NSTableCellView
    {
        public int Row { get; set; }
        private DYMORadioButton _rb;

        public event EventHandler Activated;

        public RadioButtonTableCellView(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [Foundation.Export("initWithCoder:")]
        public RadioButtonTableCellView(Foundation.NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            _rb = new DYMORadioButton();
            _rb.Activated += _rb_Activated;
            AddSubview(_rb);
            UpdateRadioFrame();
        }

        void _rb_Activated(object sender, EventArgs e)
        {
            if (Activated != null)
            {
                // Passing the cell rather than the button lets a handler read Row from the sender.
                Activated(this, EventArgs.Empty);
            }
        }

        public NSCellStateValue State
        {
            get
            {
                return _rb.State;
            }
            set
            {
                _rb.State = value;
            }
        }

        public override void SetFrameSize(CGSize newSize)
        {
            base.SetFrameSize(newSize);
            UpdateRadioFrame();
        }


        private void UpdateRadioFrame()
        {
            // The 18 by 18 button is re-centred on every resize; a 40 by 20 cell puts it at (11,
            // 1).
            CGRect rec = new CGRect(Frame.Width / 2 - 9, Frame.Height / 2 - 9, 18, 18);

            _rb.Frame = rec;
        }
    }
}
