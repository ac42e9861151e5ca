/*
 * Language preferences pane: fills a culture combo box from the view model's language list and
 * keeps the view model's SelectedLanguage in sync with the box's selection in both directions.
 * InitializeBindings paints the background, builds the binding only the first time it runs, and
 * reapplies the localized label text and styles on every call.
 */
using DYMO.Application.Mac.ViewControllers;
using DYMO.Application.Mac.Styles;
using AppKit;
using Foundation;
using System.Globalization;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using System;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.Mac.CustomControls;
using CoreFoundation;

using DYMO.DCDesktop.Mac.Styles;

namespace DYMO.DCDesktop.Mac.ViewControllers.SettingsViewControllers
{
	#region Public Classes

	#region class LanguageController : BaseVMNoNewViewController<LanguageViewModel>

	[Register("LanguageController")]
	public class LanguageController : BaseVMNoNewViewController<LanguageViewModel>
	{
		#region Constructors

		// Called when created from unmanaged code
		public LanguageController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public LanguageController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public LanguageController () : base ("Language", NSBundle.MainBundle)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// Shows each culture by its NativeName. Changes to SelectedLanguage are pushed into the
		/// combo box, and each SelectedItemChanged event from the box carries the user's pick back
		/// to the view model.
		/// </summary>
		private void BindingCollection()
		{
			_cmlLanguageSelector.SetDataSource("NativeName", ViewModel.Languages);
			Bindings.Add(Binding<CultureInfo>.Create().FromSource(ViewModel, "SelectedLanguage").ToDestination(_cmlLanguageSelector, "SelectedItem" ).OnDestinationEvent(_cmlLanguageSelector, "SelectedItemChanged").Bind());
		}

		#region BaseViewController Overrides

		protected override void InitializeBindings ()
		{			
			// The view has to be layer-backed before Layer can be used; otherwise setting the
			// background color has nothing to act on.
			View.WantsLayer = true;
			View.Layer.BackgroundColor = UIColors.UIMain.CGColor; 

			// Guards against adding the data source and the binding again when this override runs
			// more than once.
			if(Bindings.Count == 0) {
				BindingCollection();
			}

			// Runs on every call, outside the guard, so labels and styles are always reapplied.
			SetStrings();
		}

		private void SetStrings()
		{
			_languageLabel.ToolTip = PreferencesLoc.LanguageLongText;
			_languageLabel.StringValue = PreferencesLoc.Language;
			_languageLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Title, UIColors.UIMain);

			_languageLongText.StringValue = PreferencesLoc.LanguageLongText;
			_languageLongText.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIMain);
		}

		#endregion

		#endregion


		#region Outlets

		[Outlet]
		NSComboBox _cmbLanguage { get; set; }

		[Outlet]
		CultureInfoComboBox _cmlLanguageSelector { get; set; }

		[Outlet]
		NSTextField _languageLabel { get; set; }

		[Outlet]
		NSTextField _languageLongText { get; set; }

		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make a repeat call do nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (_cmbLanguage != null) {
				_cmbLanguage.Dispose ();
				_cmbLanguage = null;
			}

			if (_cmlLanguageSelector != null) {
				_cmlLanguageSelector.Dispose ();
				_cmlLanguageSelector = null;
			}

			if (_languageLabel != null) {
				_languageLabel.Dispose ();
				_languageLabel = null;
			}

			if (_languageLongText != null) {
				_languageLongText.Dispose ();
				_languageLongText = null;
			}
		}

		#endregion

	}
	#endregion

	#endregion

}
