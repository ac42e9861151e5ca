/*
 * Shows one address-list entry in a collection view: its raw text, an icon for fixed entries and
 * an optional letter header. The user can select the entry with a checkbox and edit its text
 * inline. The Selected setter and the checkbox mirror each other. _ignoreEvent mutes the
 * checkbox's change event while the setter pushes state into it, so only user toggles raise
 * OnSelectItemChanged. Editing starts from a double-click or the edit button through the entry's
 * EditCommand. It ends when the multi-line field delegate reports the end of editing, which writes
 * the text back and runs DoneEditingCommand.
 */
using System;

using Foundation;
using AppKit;
using DYMO.AddressBook;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.DCDesktop.Mac.Delegates;
using CoreGraphics;
using DYMO.DCDesktop.Mac.Styles;

namespace DYMO.DCDesktop.Mac.Views
{
	[Register("AddressBookEntryViewItem")]
	public class AddressBookEntryViewItem : NSCollectionViewItem
	{
		private AddressListEntry _addressEntry;
		private bool _canEditAddress = false;
		/// <summary>
		/// Starts true and is first cleared by the Selected setter. Until Selected has been set
		/// once while enabled, checkbox toggles are ignored.
		/// </summary>
		private bool _ignoreEvent = true;
		private bool _enabled = true;

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				// Needs the checkbox outlet loaded, so set it only after the nib has been awoken.
				_checkBox.Enabled = _enabled;
			}
		}

		public override bool Selected
		{
			get { return base.Selected; }
			set
			{
				// While disabled the setter does nothing: neither the base selection nor the
				// colour and checkbox change.
				if (Enabled)
				{
					// The base value is written only on a real change, but colour and checkbox are
					// resynced on every set.
					if (Selected != value)
					{
						base.Selected = value;
					}
						_contentView.WantsLayer = true;
					_contentView.Layer.BackgroundColor = value ? UIColors.UIDetailColor.CGColor : UIColors.UIMain.CGColor;
					_ignoreEvent = true;
					// With _ignoreEvent raised, this checkbox change does not call back into
					// Selected or raise OnSelectItemChanged.
					_checkBox.IsChecked = value;
					_ignoreEvent = false;
				}
			}
		}

		public AddressListEntry AddressEntry
		{
			get { return _addressEntry; }
			set
			{
				_addressEntry = value;
				InitFromAddress();
			}
		}

		public int Index { get; set; }

		public bool CanEditAddress
		{
			get { return _canEditAddress; }
			set
			{
				_canEditAddress = value;
				// The constructors set this property before outlets are connected, so only the
				// field is stored then; the edit button is assumed to be loaded together with the
				// text field.
				if (_addressTextField != null)
				{
					_addressTextField.Editable = value;
					_editAddressButton.Hidden = !value;
				}
			}
		}

		public event EventHandler OnSelectItemChanged;

    #region Constructors

		public AddressBookEntryViewItem(IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public AddressBookEntryViewItem (NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public AddressBookEntryViewItem() : base ("AddressBookEntryViewItem", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
				// Editing is on by default. At this point the outlets are still null, so only the
				// backing field changes.
				CanEditAddress = true;
		}

		#endregion

		#region Public Methods

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			_contentBox.FillColor = UIColors.UIDetailColor;
			_contentBox.BorderColor = UIColors.UIDetailColor;

			_addressTextField.SetStyle(NSTextFieldExtension.EStyles.SmallBody);
			// Editing opens on a double-click. DelaysPrimaryMouseButtonEvents is false, so single
			// clicks reach the field at once.
			_addressTextField.AddGestureRecognizer(new NSClickGestureRecognizer(OnDoubleClicked)
			{
				NumberOfClicksRequired = 2, DelaysPrimaryMouseButtonEvents = false
			});
			_checkBox.IsCheckedChanged += _checkBox_IsCheckedChanged;

			// The delegate's TextEditingEnded event is what finishes an edit, through
			// OnTexteditingHasDone.
			var delegateNSTextField = new MultiLineNSTextFieldDelegate(3);
			delegateNSTextField.TextEditingEnded += OnTexteditingHasDone;
			this._addressTextField.Delegate = delegateNSTextField;

			_editAddressButton.Activated += _editAddressButton_Activated;
			_vowelLabel.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine);
			// Repeats the fill in case AddressEntry was set before the outlets existed, when the
			// earlier call would have hit null fields.
			InitFromAddress();
		}

		#endregion

		#region Private methods

			private void _editAddressButton_Activated(object sender, EventArgs e)
		{                                            
			EnableEditingAddress();
		}
                                              
		void _checkBox_IsCheckedChanged(object sender, EventArgs e)
		{
			if(!_ignoreEvent)
			{
				// Setting Selected resyncs the checkbox under _ignoreEvent, so this does not
				// re-enter; listeners get null event args.
				this.Selected = _checkBox.IsChecked;
				OnSelectItemChanged?.Invoke(this, null);
			}                           
		}

		private void InitFromAddress()
		{
			// A null entry leaves every field showing whatever it had before.
			if (AddressEntry != null)
			{
				_addressTextField.StringValue = AddressEntry.RawData;
				_imageView.Hidden = !AddressEntry.Fixed;
				// Clears the header letter; DisplayHeaderVowel sets it again for items that start
				// a group.
				_vowelLabel.StringValue = string.Empty;
			}
		}

		private void OnDoubleClicked()
		{
			if (CanEditAddress)
			{
				AddressEntry.EditCommand.Execute(null);

				// The field becomes editable only if the command actually put the entry into
				// editing mode.
				_addressTextField.Enabled = AddressEntry.IsEditing;
				_editAddressButton.Hidden = true;
			}
		}

		private void EnableEditingAddress()
		{
			if (CanEditAddress)
			{
				AddressEntry.EditCommand.Execute(null);
				_addressTextField.Enabled = AddressEntry.IsEditing;
				_addressTextField.BecomeFirstResponder();

				// Puts the caret after the last character. For "12 Main St" (length 10), the range
				// starts at 10 with length 0. This relies on the field having a current editor
				// once it is first responder.
				_addressTextField.CurrentEditor.SelectedRange = new Foundation.NSRange(_addressTextField.StringValue.Length, 0);
			}

			// This runs even when editing is not allowed, so the button reflects the entry's
			// IsEditing state in both cases.
			_editAddressButton.Hidden = AddressEntry.IsEditing;
		}

		private void OnTexteditingHasDone(object sender, EventArgs e)
		{
			// The text is written back before DoneEditingCommand runs, so the command sees the
			// edited value.
			AddressEntry.RawData = _addressTextField.StringValue;
			AddressEntry.DoneEditingCommand.Execute(null);
			_addressTextField.Enabled = false;
			_editAddressButton.Hidden = false;
			InitFromAddress();
		}

		public void DisplayHeaderVowel(char vowel)
		{
			// Only letters show a header. A digit or '#' leaves the label as it was, neither shown
			// nor changed.
			if(char.IsLetter(vowel))
			{
				_vowelLabel.Hidden = false;
				_vowelLabel.StringValue = vowel.ToString();
			}
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSTextField _addressTextField { get; set; }

		[Outlet]
		private DYMOCheckBox _checkBox { get; set; }

		[Outlet]
		private NSBox _contentBox { get; set; }

		[Outlet]
		private NSView _contentView { get; set; }

		[Outlet]
		private NSButton _editAddressButton { get; set; }

		[Outlet]
		private NSImageView _imageView { get; set; }

		[Outlet]
		private NSTextField _vowelLabel { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_addressTextField != null)
			{
				_addressTextField.Dispose();
				_addressTextField = null;
			}

			if (_checkBox != null)
			{
				_checkBox.Dispose();
				_checkBox = null;
			}

			if (_contentBox != null)
			{
				_contentBox.Dispose();
				_contentBox = null;
			}

			if (_contentView != null)
			{
				_contentView.Dispose();
				_contentView = null;
			}

			if (_imageView != null)
			{
				_imageView.Dispose();
				_imageView = null;
			}

			if (_vowelLabel != null)
			{
				_vowelLabel.Dispose();
				_vowelLabel = null;
			}

			if (_editAddressButton != null)
			{
				_editAddressButton.Dispose();
				_editAddressButton = null;
			}
		}

		#endregion
	}
}
