// Part of the stand-in for AppKit.NSTextField of the macOS SDK, its host input side: typing into the field sets its
// text (keeping the attachments it holds) and raises Changed (and tells its delegate); ending the edit raises EditingEnded (and tells its delegate).
using System;
using System.Linq;
using Foundation;

namespace AppKit
{
	public partial class NSTextField
	{
		public event EventHandler Changed;

		public event EventHandler EditingEnded;

		/// <summary>What the host does when the user types: the field's text becomes the given text. Where the field
		/// holds attachments, each attachment character of the text keeps the next of them, in order.</summary>
		public virtual void TypeText (string text)
		{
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
			EditingEnded?.Invoke (this, EventArgs.Empty);
			(Delegate as NSTextFieldDelegate)?.EditingEnded (new Foundation.NSNotification ("NSControlTextDidEndEditingNotification", this));
		}
	}
}
