using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppKit;
using DYMO.LabelAPI;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// Mapped fields in the in-place text editing: each shows as an attachment in the text field (an
	/// NSMappingTextAttachementCell with the column's name drawn by MapEditBoxHelper); the text typed around them goes
	/// back into the object with the fields kept, showing the current row's values.
	/// </summary>
	public partial class LabelEditControl
	{
		static NSAttributedString ToEditedString(DYMOFormattedText formattedText)
		{
			var edited = new NSMutableAttributedString("");
			for (int i = 0; i < formattedText.Lines.Count; i++)
			{
				if (i > 0)
					edited.Append(new NSAttributedString("\n"));
				foreach (TextSpan span in formattedText.Lines[i])
				{
					if (span is DataMappingTextSpan field)
					{
						var cell = new NSMappingTextAttachementCell(field.ColumnName, field.ColumnName) { Image = new TextSpan(field.ColumnName, field.FontInformation, field.FitMode).ToImage() };
						edited.Append(NSAttributedString.FromAttachment(new NSTextAttachment { AttachmentCell = cell }));
					}
					else
						edited.Append(new NSAttributedString(span.Text));
				}
			}
			return edited;
		}

		/// <summary>Puts the editor's text into the formatted text in the font, one line per line feed.</summary>
		void SetEditedString(DYMOFormattedText formatted, FontInfo font)
		{
			NSAttributedString edited = _textEditor.AttributedStringValue;
			Dictionary<string, string> values = _editedText.FormattedText.AllTextSpans.OfType<DataMappingTextSpan>()
				.GroupBy(s => s.ColumnName).ToDictionary(g => g.Key, g => g.First().Text);
			if (values.Count == 0)
			{
				formatted.SetString(_textEditor.StringValue, font);
				return;
			}
			formatted.Lines.Clear();
			var line = new List<TextSpan>();
			var plain = new StringBuilder();
			void EndSpan()
			{
				if (plain.Length > 0 || line.Count == 0)
					line.Add(new TextSpan(plain.ToString(), font.Clone() as FontInfo, formatted.FitMode));
				plain.Clear();
			}
			for (int i = 0; i < edited.Length; i++)
			{
				char c = edited.Value[i];
				var cell = c == NSAttributedString.AttachmentCharacter ? (edited.GetAttribute(NSStringAttributeKey.Attachment, i, out _) as NSTextAttachment)?.AttachmentCell as NSMappingTextAttachementCell : null;
				if (cell != null)
				{
					if (plain.Length > 0)
						EndSpan();
					line.Add(new DataMappingTextSpan(cell.ColumnName, font.Clone() as FontInfo, formatted.FitMode) { Text = values.TryGetValue(cell.ColumnName, out string value) ? value : "" });
				}
				else if (c == '\n')
				{
					EndSpan();
					formatted.Lines.Add(line);
					line = new List<TextSpan>();
				}
				else if (c != '\r')
					plain.Append(c);
			}
			EndSpan();
			formatted.Lines.Add(line);
		}
	}
}
