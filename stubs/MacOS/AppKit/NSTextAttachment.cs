// Part of the stand-in for AppKit of the macOS SDK: text attachments (an object shown in text, such as an image in a
// cell, standing at one object replacement character) and the attributed strings that hold them. Nothing is drawn.
using System.Linq;
using Foundation;

namespace AppKit
{
	public partial class NSTextAttachment : NSObject
	{
		public virtual NSTextAttachmentCell AttachmentCell { get; set; }
	}

	public partial class NSTextAttachmentCell
	{
		public virtual NSImage Image { get; set; }
	}

	public static partial class NSStringAttributeKey
	{
		public static NSString Attachment { get; } = new NSString ("NSAttachment");
	}
}

namespace Foundation
{
	public partial class NSAttributedString
	{
		/// <summary>The character of an attachment in the text.</summary>
		public const char AttachmentCharacter = '\uFFFC';

		/// <summary>One attachment character holding the attachment.</summary>
		public static NSAttributedString FromAttachment (AppKit.NSTextAttachment attachment)
		{
			var text = new NSMutableAttributedString (AttachmentCharacter.ToString ());
			text.AddAttribute (AppKit.NSStringAttributeKey.Attachment, attachment, new NSRange (0, 1));
			return text;
		}

		/// <summary>The attribute's value at the location (null where it has none) and the range it covers.</summary>
		public virtual NSObject GetAttribute (string attribute, nint location, out NSRange effectiveRange)
		{
			effectiveRange = new NSRange (0, Length);
			return null;
		}
	}

	public partial class NSMutableAttributedString
	{
		public void Append (NSAttributedString attrString)
		{
			var start = Length;
			Value += attrString.Value;
			if (attrString is NSMutableAttributedString other)
				_attributes.AddRange (other._attributes.Select (a => (a.Key, a.Value, new NSRange (a.Range.Location + start, a.Range.Length))));
		}

		public override NSObject GetAttribute (string attribute, nint location, out NSRange effectiveRange)
		{
			var found = _attributes.LastOrDefault (a => (string)a.Key == attribute && location >= a.Range.Location && location < a.Range.Location + a.Range.Length);
			effectiveRange = found.Key == null ? new NSRange (location, 1) : found.Range;
			return found.Value;
		}
	}
}
