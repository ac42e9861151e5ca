// Part of the stand-in for AppKit.NSTextField of the macOS SDK, its host input side: typing into the field sets its
// text and raises Changed (and tells its delegate); ending the edit raises EditingEnded (and tells its delegate).
using System;

namespace AppKit
{
	public partial class NSTextField
	{
		public event EventHandler Changed;

		public event EventHandler EditingEnded;

		/// <summary>What the host does when the user types: the field's text becomes the given text.</summary>
		public virtual void TypeText (string text)
		{
			StringValue = text;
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
