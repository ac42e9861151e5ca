using System;
using System.Globalization;
using System.Linq;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.ViewModels;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers
{
	/// <summary>
	/// The date/time pane's options: show the date in one of the date formats, the time in standard or military form;
	/// together they make the object's format string.
	/// </summary>
	[Register("DateTimeOptionsViewController")]
	public class DateTimeOptionsViewController : BaseViewController
	{
		const string StandardTimePattern = "h:mm tt", MilitaryTimePattern = "HH:mm";
		IDateTimeObject _currentLabelObject;
		bool _updating;

		public DateTimeOptionsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DateTimeOptionsViewController(NSCoder coder) : base(coder)
		{
		}

		public DateTimeLabelObjectViewModel VM { get; set; }

		public NSLayoutConstraint HeightConstraint { get; set; }

		public IDateTimeObject CurrentLabelObject
		{
			get { return _currentLabelObject; }
			set
			{
				_currentLabelObject = value;
				ShowFormat();
			}
		}

		[Outlet]
		DYMOCheckBox _showDateCheckBox { get; set; }

		[Outlet]
		DateFormatComboBox _dateFormatComboBox { get; set; }

		[Outlet]
		DYMOCheckBox _showTimeCheckBox { get; set; }

		[Outlet]
		TimeFormatComboBox _timeFormatComboBox { get; set; }

		static string DatePattern(EDateFormat format)
		{
			var info = CultureInfo.CurrentCulture.DateTimeFormat;
			switch (format)
			{
				case EDateFormat.LongDate: return info.LongDatePattern;
				case EDateFormat.MonthDayYear: return "MM/dd/yyyy";
				case EDateFormat.DayMonthYear: return "dd/MM/yyyy";
				case EDateFormat.YearMonthDay: return "yyyy-MM-dd";
				default: return info.ShortDatePattern;
			}
		}

		protected override void SetControlProperties()
		{
			_showDateCheckBox.Text = EditPropertiesLoc.ShowDate;
			_showTimeCheckBox.Text = EditPropertiesLoc.ShowTime;
			_dateFormatComboBox.SetDataSource("StringDateFormat", ((EDateFormat[])Enum.GetValues(typeof(EDateFormat)))
				.Select(f => new DateTimeFormatItem(f, DateTime.Now.ToString(DatePattern(f)))));
			_timeFormatComboBox.SetDataSource("StringTimeFormat", new[] {
				new DateTimeFormatItem(false, EditPropertiesLoc.StandardTime),
				new DateTimeFormatItem(true, EditPropertiesLoc.MilitaryTime) });
			_showDateCheckBox.IsCheckedChanged += (s, e) => WriteFormat();
			_showTimeCheckBox.IsCheckedChanged += (s, e) => WriteFormat();
			_dateFormatComboBox.SelectedItemChanged += (s, e) => WriteFormat();
			_timeFormatComboBox.SelectedItemChanged += (s, e) => WriteFormat();
			ShowFormat();
		}

		/// <summary>Sets the controls from the object's format string.</summary>
		void ShowFormat()
		{
			if (_currentLabelObject == null || _dateFormatComboBox == null)
				return;
			var format = _currentLabelObject.Format ?? "";
			_updating = true;
			var date = _dateFormatComboBox.Items.FirstOrDefault(i => format.StartsWith(DatePattern(i.DateFormat), StringComparison.Ordinal));
			_showDateCheckBox.IsChecked = date != null || format == "d";
			_dateFormatComboBox.SelectedItem = date ?? _dateFormatComboBox.Items[0];
			_showTimeCheckBox.IsChecked = format.EndsWith(StandardTimePattern, StringComparison.Ordinal) || format.EndsWith(MilitaryTimePattern, StringComparison.Ordinal);
			_timeFormatComboBox.SelectedItem = _timeFormatComboBox.Items[format.EndsWith(MilitaryTimePattern, StringComparison.Ordinal) ? 1 : 0];
			_updating = false;
		}

		/// <summary>Writes the chosen date and time parts to the object's format string.</summary>
		void WriteFormat()
		{
			if (_updating || _currentLabelObject == null)
				return;
			var date = _showDateCheckBox.IsChecked && _dateFormatComboBox.SelectedItem != null ? DatePattern(_dateFormatComboBox.SelectedItem.DateFormat) : "";
			var time = _showTimeCheckBox.IsChecked && _timeFormatComboBox.SelectedItem != null
				? (_timeFormatComboBox.SelectedItem.Is24Hrs ? MilitaryTimePattern : StandardTimePattern) : "";
			var format = (date + " " + time).Trim();
			if (format.Length > 0)
				_currentLabelObject.Format = format;
		}
	}
}
