// Stand-in for the AppKit controls and cells of the macOS SDK that the desktop app's UI uses, with the members of
// NSControl, NSButton, NSTextField and NSProgressIndicator it calls. Values are kept; the host's input side (TypeText,
// EndEditing in NSTextField.Input.cs, PerformClick) raises Changed, EditingEnded and Activated.
using System;
using System.Globalization;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSControl
	{
		public NSControl (CGRect frameRect) : base (frameRect) { }
		public NSControl (NSCoder coder) : base (coder) { }

		public virtual NSFont Font { get; set; }

		public virtual NSTextAlignment Alignment { get; set; }

		public virtual NSFormatter Formatter { get; set; }

		NSAttributedString _attributedStringValue;

		/// <summary>The value with its attributes, kept while the text stays the same.</summary>
		public virtual NSAttributedString AttributedStringValue {
			get => _attributedStringValue != null && _attributedStringValue.Value == StringValue ? _attributedStringValue : new NSAttributedString (StringValue);
			set {
				StringValue = value?.Value ?? "";
				_attributedStringValue = value;
			}
		}

		public virtual int IntValue {
			get => int.TryParse (StringValue, NumberStyles.Integer, CultureInfo.CurrentCulture, out var value) ? value : (int)DoubleValue;
			set => StringValue = value.ToString (CultureInfo.CurrentCulture);
		}

		public virtual double DoubleValue {
			get => double.TryParse (StringValue, NumberStyles.Float, CultureInfo.CurrentCulture, out var value) ? value : 0;
			set => StringValue = value.ToString (CultureInfo.CurrentCulture);
		}

		public virtual void SizeToFit () { }

		public virtual CGSize SizeThatFits (CGSize size) => Frame.Size;

		public virtual nint SendActionOn (NSEventType mask) => 0;
	}

	public partial class NSButton
	{
		public NSButton (CGRect frameRect) : base (frameRect) { }
		public NSButton (NSCoder coder) : base (coder) { }

		public virtual NSCellStateValue State { get; set; }

		public virtual NSImage Image { get; set; }

		public virtual NSCellImagePosition ImagePosition { get; set; }

		public virtual bool Bordered { get; set; } = true;

		public virtual NSBezelStyle BezelStyle { get; set; }

		public virtual NSColor ContentTintColor { get; set; }

		public virtual bool Transparent { get; set; }

		/// <summary>The title with its attributes; setting it does not go through Title, as on the host.</summary>
		public virtual NSAttributedString AttributedTitle {
			get => _attributedTitle ?? new NSAttributedString (Title);
			set => _attributedTitle = value;
		}
		NSAttributedString _attributedTitle;

		/// <summary>A switch or radio button flips its state when clicked, as on the host, and its cell shows the
		/// state by its content and does not dim its image.</summary>
		public virtual void SetButtonType (NSButtonType aType)
		{
			_buttonType = aType;
			Cell.SetButtonType (aType);
		}
		NSButtonType _buttonType;

		public virtual void Highlight (bool flag) { }

		partial void OnClicking ()
		{
			if (_buttonType == NSButtonType.Switch)
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			else if (_buttonType == NSButtonType.Radio) {
				State = NSCellStateValue.On;
				// As on the host, the radio buttons of one superview with one action are a group: the others go off.
				foreach (var other in Superview?.Subviews.OfType<NSButton> () ?? Enumerable.Empty<NSButton> ())
					if (other != this && other._buttonType == NSButtonType.Radio && other.Action?.Name == Action?.Name)
						other.State = NSCellStateValue.Off;
			}
		}
	}

	public partial class NSButtonCell
	{
		public virtual NSColor BackgroundColor { get; set; }

		public virtual NSBezelStyle BezelStyle { get; set; }

		public virtual string Title { get; set; } = "";

		public virtual NSCellStateValue State { get; set; }

		public virtual void SetButtonType (NSButtonType aType)
		{
			var isSwitch = aType == NSButtonType.Switch || aType == NSButtonType.Radio;
			ShowsStateBy = isSwitch ? 1 : 0;
			ImageDimsWhenDisabled = !isSwitch;
		}

		public event EventHandler Activated;
	}

	public partial class NSTextField
	{
		public NSTextField (CGRect frameRect) : base (frameRect) { }
		public NSTextField (NSCoder coder) : base (coder) { }

		public static NSTextField CreateLabel (string stringValue) => new NSTextField { StringValue = stringValue, Editable = false, Bordered = false, DrawsBackground = false };

		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual bool Bordered { get; set; } = true;
		public virtual bool Bezeled { get; set; } = true;
		public virtual NSTextFieldBezelStyle BezelStyle { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual NSColor BackgroundColor { get; set; }
		public virtual NSColor TextColor { get; set; }
		public virtual string PlaceholderString { get; set; }
		public virtual NSLineBreakMode LineBreakMode { get; set; }

		NSTextFieldCell _cell;
		public virtual NSTextFieldCell Cell {
			get => _cell ?? (_cell = new NSTextFieldCell ());
			set => _cell = value;
		}

		public override NSFormatter Formatter { get => Cell.Formatter; set => Cell.Formatter = value; }

		public virtual INSTextFieldDelegate Delegate { get; set; }

		/// <summary>The field editor while the field is being edited.</summary>
		public NSText CurrentEditor { get; private set; }

		public override bool BecomeFirstResponder ()
		{
			if (CurrentEditor == null) {
				CurrentEditor = new NSTextView ();
				AddSubview (CurrentEditor);
			}
			return true;
		}

		public virtual bool ResignFirstResponder ()
		{
			CurrentEditor?.RemoveFromSuperview ();
			CurrentEditor = null;
			return true;
		}
	}

	public partial class NSProgressIndicator
	{
		public virtual bool UsesThreadedAnimation { get; set; }

		public virtual void StartAnimation (NSObject sender) { }

		public virtual void StopAnimation (NSObject sender) { }
	}

	public partial class NSComboBox
	{
		public NSComboBox (CGRect frameRect) : base (frameRect) { }
		public NSComboBox (NSCoder coder) : base (coder) { }
	}

	public partial class NSCell : NSObject
	{
		public NSCell () { }
		public NSCell (IntPtr handle) : base (handle) { }
		public NSCell (NSCoder coder) { }
		public NSCell (string aString) { StringValue = aString; }

		public virtual string StringValue { get; set; } = "";
		public virtual string Title { get => StringValue; set => StringValue = value; }
		public virtual NSFormatter Formatter { get; set; }
		public virtual NSTextAlignment Alignment { get; set; }
		public virtual bool Wraps { get; set; }
		public virtual bool TruncatesLastVisibleLine { get; set; }
		public virtual bool Editable { get; set; }
	}

	public partial class NSActionCell : NSCell
	{
		public NSActionCell () { }
		public NSActionCell (IntPtr handle) : base (handle) { }
		public NSActionCell (NSCoder coder) : base (coder) { }
	}

	public partial class NSTextFieldCell : NSActionCell
	{
		public NSTextFieldCell () { }
		public NSTextFieldCell (IntPtr handle) : base (handle) { }
		public NSTextFieldCell (NSCoder coder) : base (coder) { }
	}

	public partial class NSTableHeaderCell : NSTextFieldCell
	{
		public NSTableHeaderCell () { }
		public NSTableHeaderCell (IntPtr handle) : base (handle) { }
		public NSTableHeaderCell (NSCoder coder) : base (coder) { }
	}

	public partial class NSTextAttachmentCell : NSCell
	{
		public NSTextAttachmentCell () { }
		public NSTextAttachmentCell (IntPtr handle) : base (handle) { }
		public NSTextAttachmentCell (string aString) : base (aString) { }
	}

	public partial class NSTextFieldDelegate : NSObject, INSTextFieldDelegate
	{
		public virtual void Changed (NSNotification notification) { }
		public virtual void EditingEnded (NSNotification notification) { }
		public virtual bool DoCommandBySelector (NSControl control, NSTextView textView, Selector commandSelector) => false;
	}
}
