// Part of the stand-in for AppKit.NSTextField of the macOS SDK, its host input side: typing into the field sets its
// text (keeping the attachments it holds; a character its formatter rejects is refused) and raises Changed (and tells its
// delegate, at an edit's first typing also that the edit began); ending the edit raises EditingEnded (and tells its
// delegate).
using System;
using System.Linq;
using System.Reflection;
using Foundation;

namespace AppKit
{
	public partial class NSTextField
	{
		public event EventHandler Changed;

		public event EventHandler EditingEnded;

		bool _editing;

		/// <summary>What the host does when the user types: the field's text becomes the given text. Where the field
		/// holds attachments, each attachment character of the text keeps the next of them, in order. The field's formatter
		/// is asked at each character typed (IsPartialStringValid), and a character it rejects is refused; where it
		/// rejects them all, the field keeps its value.</summary>
		public virtual void TypeText (string text)
		{
			if (Formatter != null) {
				var kept = "";
				foreach (var c in text)
					if (Formatter.IsPartialStringValid (kept + c, out _, out _))
						kept += c;
				if (kept.Length == 0 && text.Length > 0)
					return;
				text = kept;
			}
			if (!_editing) {
				_editing = true;
				Tell ("controlTextDidBeginEditing:", "NSControlTextDidBeginEditingNotification");
			}
			var old = AttributedStringValue;
			var attachments = Enumerable.Range (0, (int)old.Length).Where (i => old.Value [i] == NSAttributedString.AttachmentCharacter)
				.Select (i => old.GetAttribute (NSStringAttributeKey.Attachment, i, out _) as NSTextAttachment).Where (a => a != null).ToList ();
			if (attachments.Count == 0) {
				StringValue = text;
			} else {
				var typed = new NSMutableAttributedString ("");
				foreach (var c in text)
					if (c == NSAttributedString.AttachmentCharacter && attachments.Count > 0) {
						typed.Append (NSAttributedString.FromAttachment (attachments [0]));
						attachments.RemoveAt (0);
					} else
						typed.Append (new NSAttributedString (c.ToString ()));
				AttributedStringValue = typed;
			}
			Changed?.Invoke (this, EventArgs.Empty);
			(Delegate as NSTextFieldDelegate)?.Changed (new Foundation.NSNotification ("NSControlTextDidChangeNotification", this));
		}

		/// <summary>What the host does when the user leaves the field.</summary>
		public virtual void EndEditing ()
		{
			_editing = false;
			EditingEnded?.Invoke (this, EventArgs.Empty);
			if (Delegate is NSTextFieldDelegate textFieldDelegate)
				textFieldDelegate.EditingEnded (new Foundation.NSNotification ("NSControlTextDidEndEditingNotification", this));
			else
				Tell ("controlTextDidEndEditing:", "NSControlTextDidEndEditingNotification");
		}

		/// <summary>Calls the delegate's method exported under the selector, where it has one.</summary>
		void Tell (string selector, string notification) =>
			Delegate?.GetType ().GetMethods ().FirstOrDefault (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == selector)
				?.Invoke (Delegate, new object [] { new Foundation.NSNotification (notification, this) });
	}
}
