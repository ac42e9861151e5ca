using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// In-place editing of a text or address object's text: a double click on the object puts a text field over it
	/// holding the object's text; what is typed becomes the object's text (its font kept); the edit ends when the
	/// field ends editing or the mouse goes down elsewhere, and the whole edit is one undo step.
	/// </summary>
	public partial class LabelEditControl
	{
		NSTextField _textEditor;
		ITextObject _editedText;
		ITransaction _textTransaction;

		/// <summary>The text field of the edit in progress, or null.</summary>
		public NSTextField TextEditor => _textEditor;

		/// <summary>Ends the edit in progress on a mouse down outside its field; a double click on a text object
		/// starts editing it. True where the mouse down is taken.</summary>
		bool MouseDownForTextEditing(NSEvent theEvent, CGPoint p)
		{
			if (_textEditor != null && _textEditor.Frame.Contains(p) && _textEditor.Superview == this)
				return true;
			EndTextEditing();
			if (theEvent.ClickCount != 2)
				return false;
			var text = ObjectAt(p) as ITextObject;
			if (text == null)
				return false;
			BeginTextEditing(text);
			return true;
		}

		void BeginTextEditing(ITextObject text)
		{
			_editedText = text;
			_textTransaction = ServiceLocator.Instance.CreateTypeFromInterface<IUndoService>()?.CreateTransaction(true);
			var editorDelegate = new MultiLineNSTextFieldDelegate();
			editorDelegate.TextChanged += (s, e) => SetEditedText();
			editorDelegate.TextEditingEnded += (s, e) => EndTextEditing();
			_textEditor = new NSTextField(_objectViews[text].Frame) { AttributedStringValue = ToEditedString(text.FormattedText), Delegate = editorDelegate };
			AddSubview(_textEditor);
			Window?.MakeFirstResponder(_textEditor);
		}

		void SetEditedText()
		{
			if (_editedText == null || _textEditor.StringValue == _editedText.FormattedText.Text)
				return;
			FontInfo font = _editedText.FormattedText.AllTextSpans.FirstOrDefault()?.FontInfo ?? new FontInfo();
			DYMOFormattedText formatted = _editedText.FormattedText.Clone();
			SetEditedString(formatted, font);
			_editedText.FormattedText = formatted;
		}

		void EndTextEditing()
		{
			if (_textEditor == null)
				return;
			SetEditedText();
			NSTextField editor = _textEditor;
			_textEditor = null;
			_editedText = null;
			editor.RemoveFromSuperview();
			_textTransaction?.Commit();
			_textTransaction = null;
		}
	}
}
