using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Services
{
	/// <summary>
	/// The imported data and the row of it that the design page shows. An object's fields name a column: the mapped
	/// text spans of a text or address object, the mapped parts of a barcode's or text QR code's data. The current
	/// label's fields show the current row's values.
	/// </summary>
	[DYMOServiceExport(typeof(IDataService))]
	public class DataService : IDataService
	{
		DataTable _currentDataTable;
		int _currentLabelIndex;

		public DataService()
		{
			LabelService.CurrentLabelChanged += (s, e) => FillFields(LabelService.CurrentLabel, _currentLabelIndex);
		}

		static ILabelService LabelService => ServiceLocator.Instance.CreateTypeFromInterface<ILabelService>();

		/// <summary>Setting it tells of the new data (DataTableChangedEvent), whose first label is then the current.</summary>
		public DataTable CurrentDataTable
		{
			get { return _currentDataTable; }
			set
			{
				_currentDataTable = value;
				CurrentLabelIndex = 0;
				ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>().GetEvent<DataTableChangedEvent>().Publish(value, this);
			}
		}

		/// <summary>Setting it gives the current label's fields that row's values.</summary>
		public int CurrentLabelIndex
		{
			get { return _currentLabelIndex; }
			set
			{
				_currentLabelIndex = value;
				FillFields(LabelService.CurrentLabel, value);
				CurrentRowChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler CurrentRowChanged;

		public bool CanMap(ILabelObject labelObject) =>
			labelObject is ITextObject || labelObject is IBarcodeObject || labelObject is IQRCodeObject qr && qr.QRDataType == EQRCodeType.Text;

		public IList<string> MappedColumns(ILabelObject labelObject) => labelObject is ITextObject text
			? text.FormattedText.AllTextSpans.OfType<DataMappingTextSpan>().Select(s => s.ColumnName).ToList()
			: ((GetData(labelObject) as MultiDataString)?.Items.OfType<MappableDataString>().Select(d => d.ColumnName) ?? new string[0]).ToList();

		/// <summary>The first field takes the place of the object's fixed content; a text's further fields go on
		/// lines of their own, a barcode's after its data. Unmapping removes the column's fields (and the lines
		/// they leave empty).</summary>
		public void SetMapping(ILabelObject labelObject, string column, bool mapped)
		{
			bool first = MappedColumns(labelObject).Count == 0;
			if (labelObject is ITextObject text)
			{
				var ft = text.FormattedText.Clone();
				var font = ft.AllTextSpans.LastOrDefault()?.FontInfo?.Clone() as FontInfo ?? new FontInfo();
				if (mapped && first)
					ft.Lines.Clear();
				if (mapped)
					ft.Lines.Add(new List<TextSpan> { new DataMappingTextSpan(column, font, ft.FitMode) { Text = Value(column, _currentLabelIndex) } });
				else
					ft.Lines.RemoveAll(l => l.RemoveAll(s => (s as DataMappingTextSpan)?.ColumnName == column) > 0 && l.Count == 0);
				if (ft.Lines.Count == 0)
					ft.Lines.Add(new List<TextSpan> { new TextSpan("", font, ft.FitMode) });
				text.FormattedText = ft;
				return;
			}
			var data = new MultiDataString();
			if (!(mapped && first))
				data.Items.AddRange(((GetData(labelObject) as MultiDataString)?.Items ?? new List<DataString> { GetData(labelObject) }).Select(d => (DataString)d.Clone()));
			if (mapped)
				data.Items.Add(new MappableDataString(column) { Text = Value(column, _currentLabelIndex) });
			else
				data.Items.RemoveAll(d => (d as MappableDataString)?.ColumnName == column);
			if (labelObject is IBarcodeObject barcode)
				barcode.Data = data;
			else if (labelObject is IQRCodeObject qr)
				qr.Data = data;
		}

		/// <summary>The label itself where no data is imported, else a copy of it with the row's values.</summary>
		public ILabel<ILayoutManager> LabelForRow(ILabel<ILayoutManager> label, int index)
		{
			if (_currentDataTable == null || !(label is DYMOLabel dymoLabel))
				return label;
			var copy = DYMOLabel.FromXml(dymoLabel.ToXml());
			FillFields(copy, index);
			return copy;
		}

		static DataString GetData(ILabelObject labelObject) => (labelObject as IBarcodeObject)?.Data ?? (labelObject as IQRCodeObject)?.Data;

		string Value(string column, int index) =>
			_currentDataTable != null && index >= 0 && index < _currentDataTable.Rows.Count ? _currentDataTable.Rows[index][column] ?? "" : "";

		/// <summary>Gives the label's fields the row's values, where data is imported.</summary>
		void FillFields(ILabel<ILayoutManager> label, int index)
		{
			if (label == null || _currentDataTable == null)
				return;
			foreach (ILabelObject labelObject in label.LayoutManager.LabelObjects)
			{
				foreach (var span in (labelObject as ITextObject)?.FormattedText.AllTextSpans.OfType<DataMappingTextSpan>() ?? Enumerable.Empty<DataMappingTextSpan>())
					span.Text = Value(span.ColumnName, index);
				foreach (var part in (GetData(labelObject) as MultiDataString)?.Items.OfType<MappableDataString>() ?? Enumerable.Empty<MappableDataString>())
					part.Text = Value(part.ColumnName, index);
			}
		}
	}
}
