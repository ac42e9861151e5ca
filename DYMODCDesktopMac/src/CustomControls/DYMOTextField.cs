/*
 * A text field with a rounded layered border that acts as its own delegate and wraps each editing
 * session in one undo transaction. It raises OnValueChanged both when the user types and when
 * StringValue is set in code. Taking focus changes the border colour. When editing ends, the field
 * commits the transaction, restores the border and hands first responder to the current label edit
 * control.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.CustomControls.LabelEditControl;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register("DYMOTextField")]
    public class DYMOTextField : NSTextField, INSTextFieldDelegate, IPropertyChangedNotification
    {
        public event EventHandler OnValueChanged;

        private ITransaction _undoTransaction;

		#region Constructors


        public DYMOTextField()
        {
            Initialize();
        }

        public DYMOTextField(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

		[Export("initWithFrame:")]
        public DYMOTextField(CGRect frameRect)
            : base(frameRect)
        {
            Initialize(); 
        }
        private void Initialize()
        {
            BezelStyle = NSTextFieldBezelStyle.Rounded;
            
            WantsLayer = true;
            Layer.CornerRadius = 3;
            Layer.BorderWidth = 1;
            Layer.BorderColor = UIColors.BorderBrush.CGColor;
            // Setting itself as delegate routes the controlTextDid notifications to the exported
            // methods below.
            Delegate = this;
        }

        #endregion

        /// <summary>
        /// Restyles the border and then defers to the base implementation to accept
        /// focus.
        /// </summary>
        public override bool BecomeFirstResponder()
        {
            // The border switches to the Disabled colour on focus and is set back in EditingEnded.
            Layer.BorderColor = UIColors.Disabled.CGColor;
            return base.BecomeFirstResponder();  
        }


        /// <summary>
        /// An editing session has begun
        /// </summary>
        [Export("controlTextDidBeginEditing:")]
        public void EditingBegan(NSNotification notification)
        {
            // Each editing session opens a new undo transaction, so everything changed while
            // editing is committed together when editing ends.
            _undoTransaction = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value.CreateTransaction(true);
        }

        /// <summary>
        /// An editing session has ended
        /// </summary>
        [Export("controlTextDidEndEditing:")]
        public void EditingEnded (NSNotification notification)
        {
            Layer.BorderColor = UIColors.BorderBrush.CGColor;
            if (_undoTransaction != null)
            {
                _undoTransaction.Commit();
                _undoTransaction = null;
            }
            // Focus moves to the current label edit control after every editing session, whether
            // or not a transaction was open.
            Window.MakeFirstResponder(LabelEditControl.LabelEditControl.CurrentLabelEditControl);
        }

        /// <summary>
        /// The string value of the text field has changed
        /// </summary>
        [Export("controlTextDidChange:")]
        public void OnTextChanged(NSNotification notification)
        {
            if (OnValueChanged != null)
            {
                OnValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Override so we can invoke our own value changed event
        /// </summary>
        public override string StringValue
        {
            get
            {
                return base.StringValue;
            }
            set
            {
                // Setting the value in code does not send controlTextDidChange, so the event is
                // raised here to cover that path too.
                base.StringValue = value;

                if (OnValueChanged != null)
                {
                    OnValueChanged(this, EventArgs.Empty);
                }
            }
        }
	}
}
