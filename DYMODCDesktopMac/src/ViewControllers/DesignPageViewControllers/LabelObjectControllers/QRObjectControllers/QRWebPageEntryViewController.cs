/*
 * Sets up the editor for the web address encoded in a QR label object. SetControlProperties styles
 * the title, count, error and input fields and caps input at 160 characters. InitializeBindings
 * then ties the input field, the character-count label and the error box to the view model's
 * DataHolder.
 */
using System;
using AppKit;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.Formatters;
using DYMO.DCDesktop.Mac.ViewModels;
using Foundation;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;

namespace DYMO.DCDesktop.Mac.ViewControllers.DesignPageViewControllers.LabelObjectControllers.QRObjectControllers
{
	public partial class QRWebPageEntryViewController : BaseVMNoNewViewController<QRWebPageEntryViewModel>
	{
		#region Constructors

		// Called when created from unmanaged code
		public QRWebPageEntryViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public QRWebPageEntryViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public QRWebPageEntryViewController () : base ("QRWebPageEntryViewControllerView", NSBundle.MainBundle)
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		#region Override MVVM

		/// <summary>
		/// Runs before the bindings are made, so the field already carries its style and length cap
		/// when the bound address first arrives.
		/// </summary>
		protected override void SetControlProperties()
		{
			this._urlTitleLabel.StringValue = EditPropertiesLoc.URL;

			this._urlErrorLabel.SetLabelStyle (NSTextFieldExtension.EStyles.SmallBodyError);
			this._urlTitleLabel.SetLabelStyle (NSTextFieldExtension.EStyles.SmallBody);
			this._urlCharCountString.SetLabelStyle (NSTextFieldExtension.EStyles.SmallBodyDisable);
			this._urlTextField.SetLabelStyle (NSTextFieldExtension.EStyles.DYMOTextBox);

			_urlTextField.FocusRingType = NSFocusRingType.None;
			_urlTextField.Editable = true;

			// The error text is fixed here and never rebound; only the visibility of its
			// surrounding box changes.
			_urlErrorLabel.StringValue = "Invalid data";

			// The 160 limit must stay equal to the 160 given to the count converter below, or the
			// counter will show a maximum the field does not enforce.
			_urlTextField.Formatter = new MaxLengthFormatter (160);
		}

		protected override void InitializeBindings()
		{
			// This binding is not marked OneWay, unlike the count binding, and the converter turns
			// the address into the string shown and edited in the field.
			Bindings.Add (Binding<string>.Create ()
				.FromSource (ViewModel, "DataHolder.Address")
				.ToDestination (_urlTextField, "StringValue")
				.Quiet()
				.WithConverter(new StringToDataStringConverter())
				.Bind());

			Bindings.Add(Binding<string>.Create()
				.FromSource(ViewModel, "DataHolder.Address.Text")
				.ToDestination(_urlCharCountString, "StringValue")
				.WithConverter(new StringToCharCountStringConverter(160))
				.OneWay()
				.Bind());
			
			// When IsValid is true the error box is hidden; when it turns false, the box and its
			// message appear.
			Bindings.Add (Binding<bool>.Create ()
				.FromSource (ViewModel, "DataHolder.IsValid")
				.ToDestination (_urlErrorBox, "Hidden")
				.Bind ());
		}

		#endregion
	}
}
