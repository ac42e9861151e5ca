using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DYMO.AddressBook;
using DYMO.Application.AllPlatforms.Helpers;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// A kind of label object: its interface, its name, and the object whose settings new objects of the kind take
	/// (the one the object pane edits while no object of the kind is selected).
	/// </summary>
	public class LabelObjectCapabilities : ILabelObjectCapabilities
	{
		public LabelObjectCapabilities(Type labelObjectType, string displayName, ILabelObject defaultLabelObject)
		{
			LabelObjectType = labelObjectType;
			DisplayName = displayName;
			DefaultLabelObject = defaultLabelObject;
		}

		public Type LabelObjectType { get; }

		public string DisplayName { get; }

		public ILabelObject DefaultLabelObject { get; }

		/// <summary>The object kinds, in the order the add button and the property tabs show them.</summary>
		public static IList<ILabelObjectCapabilities> All { get; } = new List<ILabelObjectCapabilities>
		{
			new LabelObjectCapabilities(typeof(ITextObject), EditPropertiesLoc.ObjectText, new TextObject("Text") { FormattedText = new DYMOFormattedText("Text", new FontInfo(), EHorizAlignment.Center, EVertAlignment.Middle) }),
			new LabelObjectCapabilities(typeof(IAddressObject), EditPropertiesLoc.ObjectAddress, new AddressObject("Address") { FormattedText = new DYMOFormattedText("Address", new FontInfo(), EHorizAlignment.Left, EVertAlignment.Middle) }),
			new LabelObjectCapabilities(typeof(IImageObject), EditPropertiesLoc.ObjectImage, new ImageObject("Image")),
			new LabelObjectCapabilities(typeof(IShapeObject), EditPropertiesLoc.ObjectShape, new ShapeObject("Shape")),
			new LabelObjectCapabilities(typeof(ILineObject), EditPropertiesLoc.ObjectLine, new LineObject("Line")),
			new LabelObjectCapabilities(typeof(IBarcodeObject), EditPropertiesLoc.ObjectBarcode, new BarcodeObject("Barcode") { Data = new DataString("12345678") }),
			new LabelObjectCapabilities(typeof(IQRCodeObject), EditPropertiesLoc.ObjectQRCode, new QRCodeObject("QRCode") { Data = new DataString("https://") }),
			new LabelObjectCapabilities(typeof(IDateTimeObject), EditPropertiesLoc.ObjectDateTime, new DateTimeObject("DateTime")),
			new LabelObjectCapabilities(typeof(ICounterObject), EditPropertiesLoc.ObjectCounter, new CounterObject("Counter")),
		};

		/// <summary>The kind of the object (the one whose default object is of the same class).</summary>
		public static ILabelObjectCapabilities Of(ILabelObject labelObject) => All.FirstOrDefault(c => c.DefaultLabelObject.GetType() == labelObject?.GetType());

		/// <summary>A new object of the kind, with the default object's settings, of the default size, at the top left
		/// of the label's printable area.</summary>
		public static ILabelObject CreateObject(ILabelObjectCapabilities capabilities, ILabel<ILayoutManager> label)
		{
			var created = Copy(capabilities.DefaultLabelObject);
			var bounds = label.LayoutBounds;
			var size = capabilities.LabelObjectType == typeof(ILineObject) ? new DYMOSize(Math.Min(1f, bounds.Size.Width), 0.05f) : new DYMOSize(Math.Min(1f, bounds.Size.Width), Math.Min(0.5f, bounds.Size.Height));
			created.Layout.Size = size;
			created.Layout.Location = bounds.Location;
			created.Name = UniqueName(label, created.Name);
			return created;
		}

		/// <summary>A copy of the object through its label XML.</summary>
		public static ILabelObject Copy(ILabelObject labelObject)
		{
			var xml = new System.Text.StringBuilder();
			using (var writer = System.Xml.XmlWriter.Create(xml))
				labelObject.Serialize(writer);
			using (var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml.ToString())))
			{
				reader.MoveToContent();
				return LabelObjectFactory.Create(reader);
			}
		}

		/// <summary>The name with the lowest number that no object of the label has yet.</summary>
		public static string UniqueName(ILabel<ILayoutManager> label, string name)
		{
			var baseName = name.TrimEnd("0123456789".ToCharArray());
			var i = 1;
			while (label.LayoutManager.LabelObjects.Any(o => o.Name == baseName + i))
				i++;
			return baseName + i;
		}
	}

	/// <summary>
	/// An object pane's view model: the object it edits.
	/// </summary>
	public interface ILabelObjectViewModel
	{
		ILabelObject LabelObject { get; set; }
	}

	/// <summary>
	/// A tab of the object properties panel: a kind of object and the view model of its pane.
	/// </summary>
	public class LabelObjectEditHolder : BasePropertyNotify
	{
		public LabelObjectEditHolder(ILabelObjectCapabilities capabilities, BasePropertyNotify labelObjectVM)
		{
			Capabilities = capabilities;
			LabelObjectVM = labelObjectVM;
		}

		public ILabelObjectCapabilities Capabilities { get; }

		public ILabelObject DefaultLabelObject => Capabilities.DefaultLabelObject;

		public BasePropertyNotify LabelObjectVM { get; }
	}

	/// <summary>
	/// The object properties panel: one tab per object kind and one for the label. The tab of the selected object
	/// shows, editing that object; a tab chosen by hand edits the selected object of its kind, or else the kind's
	/// default object (the settings of the next objects added).
	/// </summary>
	public class LabelObjectPropertiesViewModel : BaseViewModelWithServices
	{
		object _selectedLabelObject;
		ICommand _selectCommand;

		public LabelObjectPropertiesViewModel()
		{
			var tabs = new List<object>
			{
				new LabelObjectEditHolder(LabelObjectCapabilities.All[0], new TextLabelObjectViewModel()),
				new LabelObjectEditHolder(LabelObjectCapabilities.All[1], new AddressLabelObjectViewModel()),
				new LabelObjectEditHolder(LabelObjectCapabilities.All[2], new ImageLabelObjectViewModel()),
				new LabelObjectEditHolder(LabelObjectCapabilities.All[3], new ShapeLabelObjectViewModel()),
				new LabelObjectEditHolder(LabelObjectCapabilities.All[4], new LineLabelObjectViewModel()),
				new LabelObjectEditHolder(LabelObjectCapabilities.All[5], new BarcodeLabelObjectViewModel()),
				new LabelObjectEditHolder(LabelObjectCapabilities.All[6], new QRCodeLabelObjectViewModel()),
				new LabelObjectEditHolder(LabelObjectCapabilities.All[7], new DateTimeLabelObjectViewModel()),
				new LabelObjectEditHolder(LabelObjectCapabilities.All[8], new CounterLabelObjectViewModel()),
				new EditLabelPropertiesViewModel()
			};
			LabelObjects = tabs;
			foreach (var holder in tabs.OfType<LabelObjectEditHolder>())
				((ILabelObjectViewModel)holder.LabelObjectVM).LabelObject = holder.DefaultLabelObject;
			_selectedLabelObject = tabs[0];
			LabelService.SelectionChanged += (s, e) => ShowSelection();
		}

		public IEnumerable<object> LabelObjects { get; }

		/// <summary>The tab shown: a LabelObjectEditHolder or the EditLabelPropertiesViewModel.</summary>
		public object SelectedLabelObject
		{
			get { return _selectedLabelObject; }
			set { _selectedLabelObject = value; OnPropertyChanged(); }
		}

		/// <summary>Its parameter is the object interface of a tab, or typeof(EditLabelPropertiesViewModel).</summary>
		public ICommand SelectCommand => _selectCommand ?? (_selectCommand = new DelegateCommand<Type>(Select));

		void Select(Type type)
		{
			if (type == typeof(EditLabelPropertiesViewModel))
			{
				SelectedLabelObject = LabelObjects.OfType<EditLabelPropertiesViewModel>().First();
				return;
			}
			var holder = LabelObjects.OfType<LabelObjectEditHolder>().First(h => h.Capabilities.LabelObjectType == type);
			var selected = LabelService.SelectedObjects.FirstOrDefault(o => LabelObjectCapabilities.Of(o) == holder.Capabilities);
			((ILabelObjectViewModel)holder.LabelObjectVM).LabelObject = selected ?? holder.DefaultLabelObject;
			SelectedLabelObject = holder;
		}

		/// <summary>The tab of the object selected first edits it; with none selected, the tab shown edits its kind's
		/// default object again.</summary>
		void ShowSelection()
		{
			var selected = LabelService.SelectedObjects.FirstOrDefault();
			var capabilities = LabelObjectCapabilities.Of(selected);
			if (capabilities == null)
			{
				if (SelectedLabelObject is LabelObjectEditHolder shown)
					((ILabelObjectViewModel)shown.LabelObjectVM).LabelObject = shown.DefaultLabelObject;
				return;
			}
			var holder = LabelObjects.OfType<LabelObjectEditHolder>().First(h => h.Capabilities == capabilities);
			((ILabelObjectViewModel)holder.LabelObjectVM).LabelObject = selected;
			SelectedLabelObject = holder;
		}
	}

	/// <summary>
	/// The pane of the label's own properties (its border).
	/// </summary>
	public class EditLabelPropertiesViewModel : BaseViewModelWithServices
	{
		public EditLabelPropertiesViewModel()
		{
			LabelService.CurrentLabelChanged += (s, e) => OnPropertyChanged(nameof(CurrentLabel));
		}

		public ILabel<ILayoutManager> CurrentLabel => LabelService.CurrentLabel;
	}

	/// <summary>
	/// An object pane's view model: the object it edits, of the kind T, and the label it is on. The changes made
	/// while one object is edited are one undo step, closed when another object is edited.
	/// </summary>
	public class BaseLabelObjectViewModel<T> : BaseViewModelWithServices, ILabelObjectViewModel where T : class, ILabelObject
	{
		T _labelObject;

		public BaseLabelObjectViewModel()
		{
			LabelService.CurrentLabelChanged += (s, e) => OnPropertyChanged(nameof(CurrentLabel));
		}

		public T LabelObject
		{
			get { return _labelObject; }
			set
			{
				if (_labelObject == value)
					return;
				if (CurrentLabel?.LayoutManager.LabelObjects.Contains(value) == true)
					UndoService.CreateTransaction(true);
				_labelObject = value;
				OnLabelObjectChanged();
				OnPropertyChanged();
			}
		}

		ILabelObject ILabelObjectViewModel.LabelObject
		{
			get { return LabelObject; }
			set { LabelObject = (T)value; }
		}

		public ILabel<ILayoutManager> CurrentLabel => LabelService.CurrentLabel;

		protected DYMO.CrossPlatform.Services.Interfaces.IUndoService UndoService => DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<DYMO.CrossPlatform.Services.Interfaces.IUndoService>();

		protected virtual void OnLabelObjectChanged()
		{
		}

		/// <summary>Adds a new object of this kind, with the settings of the edited one, to the label and selects it.</summary>
		protected void AddToLabel(Action<T> setUp)
		{
			var label = CurrentLabel;
			var transaction = UndoService.CreateTransaction(true);
			var created = (T)LabelObjectCapabilities.CreateObject(new LabelObjectCapabilities(typeof(T), "", LabelObject), label);
			setUp(created);
			label.LayoutManager.LabelObjects.Add(created);
			transaction.Commit();
			LabelService.SelectedObjects = new List<ILabelObject> { created };
		}
	}

	/// <summary>
	/// The pane of an object with text: its font, shown and set as one for all its text, and its size.
	/// </summary>
	public class BaseTextLabelObjectViewModel<T> : BaseLabelObjectViewModel<T> where T : class, ILabelObject
	{
		FontInfo _fontInfo;

		/// <summary>The sizes offered, in points.</summary>
		public EnumerableCollection<string> FontSizes { get; } = new EnumerableCollection<string>(new[] { 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 }.Select(s => s.ToString()));

		/// <summary>The font of the object's text (that of its first span for formatted text); a change of it applies to
		/// all the text.</summary>
		public FontInfo FontInfo
		{
			get { return _fontInfo; }
			set
			{
				if (_fontInfo != null)
					_fontInfo.PropertyChanged -= FontInfo_PropertyChanged;
				_fontInfo = value;
				if (_fontInfo != null)
					_fontInfo.PropertyChanged += FontInfo_PropertyChanged;
				OnPropertyChanged();
				OnPropertyChanged(nameof(SelectedFontSize));
			}
		}

		public string SelectedFontSize
		{
			get { return FontInfo?.FontSize.ToString(CultureInfo.CurrentCulture); }
			set
			{
				if (FontInfo != null && float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out var size) && size > 0)
					FontInfo.FontSize = size;
			}
		}

		public void SetFontInfoFromFirstTextSpan()
		{
			FontInfo = ((LabelObject as ITextObject)?.FormattedText.AllTextSpans.FirstOrDefault()?.FontInfo?.Clone() as FontInfo) ?? new FontInfo();
		}

		protected override void OnLabelObjectChanged()
		{
			if (LabelObject is ISimpleTextObject simple)
				FontInfo = simple.FontInfo;
			else if (LabelObject is ITextObject text && text.FormattedText.AllTextSpans.Count > 0)
				SetFontInfoFromFirstTextSpan();
			else
				FontInfo = null;
		}

		void FontInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(DYMO.LabelAPI.FontInfo.FontSize))
				OnPropertyChanged(nameof(SelectedFontSize));
			if (!(LabelObject is ITextObject text))
				return;
			var formatted = text.FormattedText.Clone();
			foreach (var span in formatted.AllTextSpans)
				span.FontInfo = (FontInfo)_fontInfo.Clone();
			text.FormattedText = formatted;
		}
	}

	public class TextLabelObjectViewModel : BaseTextLabelObjectViewModel<ITextObject>
	{
	}

	/// <summary>
	/// The address pane: the address book's lists (read again when the manage contacts dialog changes them or closes),
	/// the entries of the list chosen (filtered by the search text), and the entries selected, the first of which is
	/// the address object's text. Fix address has the address fixer correct the object's text, telling while it
	/// checks and whether it could.
	/// </summary>
	public class AddressLabelObjectViewModel : BaseTextLabelObjectViewModel<IAddressObject>
	{
		IList<AddressList> _addressLists;
		AddressList _selectedAddressList;
		string _searchText;
		bool _selectAll, _isFixing;
		bool? _hasFixError;
		ICommand _fixAddressCommand, _openManageContactCommand;

		public AddressLabelObjectViewModel()
		{
			SelectedEntries.CollectionChanged += (s, e) => ShowFirstSelectedEntry();
		}

		/// <summary>Read from the address book on first use; ListsHaveChanged tells when they are in.</summary>
		public IList<AddressList> AddressLists
		{
			get
			{
				if (_addressLists == null)
				{
					_addressLists = new List<AddressList>();
					AddressBookDB.Instance.GetLists().ContinueWith(t => OnMainThread(() =>
					{
						_addressLists = t.Result;
						ListsHaveChanged?.Invoke(this, EventArgs.Empty);
					}), TaskContinuationOptions.OnlyOnRanToCompletion);
				}
				return _addressLists;
			}
		}

		public AddressList SelectedAddressList
		{
			get { return _selectedAddressList; }
			set
			{
				_selectedAddressList = value;
				OnPropertyChanged();
				AddressEntries = null;
				SelectedEntries.Clear();
				if (value != null)
					AddressBookDB.Instance.GetEntriesForList(value).ContinueWith(t => OnMainThread(() =>
					{
						AddressEntries = t.Result;
						CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
					}), TaskContinuationOptions.OnlyOnRanToCompletion);
				CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>The entries of the list chosen; null until they are read.</summary>
		public List<AddressListEntry> AddressEntries { get; private set; }

		public IEnumerable<AddressListEntry> FilteredEntries => (AddressEntries ?? new List<AddressListEntry>()).Where(e => string.IsNullOrEmpty(SearchText) || (e.RawData ?? "").IndexOf(SearchText, StringComparison.CurrentCultureIgnoreCase) >= 0);

		public ObservableCollection<AddressListEntry> SelectedEntries { get; } = new ObservableCollection<AddressListEntry>();

		public string SearchText
		{
			get { return _searchText; }
			set
			{
				_searchText = value;
				OnPropertyChanged();
				CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>Selects all the entries shown, or none.</summary>
		public bool SelectAll
		{
			get { return _selectAll; }
			set
			{
				_selectAll = value;
				SelectedEntries.Clear();
				if (value)
					foreach (var entry in FilteredEntries)
						SelectedEntries.Add(entry);
				OnPropertyChanged();
				CollectionsHaveChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>Whether the address object's text comes from imported data.</summary>
		public bool IsMappedAddressObjectSelected => LabelObject?.FormattedText.AllTextSpans.OfType<DataMappingTextSpan>().Any() == true;

		public bool IsFixing
		{
			get { return _isFixing; }
			private set { _isFixing = value; OnPropertyChanged(); OnPropertyChanged(nameof(IsFixAddressEnabled)); }
		}

		/// <summary>Null until a fix of this object ends; then whether the fixer couldn't fix its address.</summary>
		public bool? HasFixError
		{
			get { return _hasFixError; }
			private set { _hasFixError = value; OnPropertyChanged(); }
		}

		public bool IsFixAddressEnabled => LabelObject != null && !IsFixing && !IsMappedAddressObjectSelected;

		public ICommand FixAddressCommand => _fixAddressCommand ?? (_fixAddressCommand = new DelegateCommand(FixAddress, () => IsFixAddressEnabled));

		public ICommand OpenManageContactCommand => _openManageContactCommand ?? (_openManageContactCommand = new DelegateCommand(OpenManageContacts));

		public event EventHandler ListsHaveChanged;

		public event EventHandler CollectionsHaveChanged;

		protected override void OnLabelObjectChanged()
		{
			base.OnLabelObjectChanged();
			HasFixError = null;
			OnPropertyChanged(nameof(IsMappedAddressObjectSelected));
			OnPropertyChanged(nameof(IsFixAddressEnabled));
		}

		/// <summary>The object's text becomes the address the fixer corrects it to.</summary>
		async void FixAddress()
		{
			var labelObject = LabelObject;
			IsFixing = true;
			HasFixError = null;
			try
			{
				var corrected = await ServiceLocator.Instance.CreateTypeFromInterface<IAddressFixer>().CorrectAddress(labelObject.FormattedText.Text);
				OnMainThread(() =>
				{
					var formatted = labelObject.FormattedText.Clone();
					formatted.SetString(corrected, labelObject.FormattedText.AllTextSpans.FirstOrDefault()?.FontInfo ?? FontInfo);
					labelObject.FormattedText = formatted;
					if (labelObject == LabelObject)
						HasFixError = false;
				});
			}
			catch (UnableToFixAddressException)
			{
				OnMainThread(() => HasFixError = labelObject == LabelObject ? true : (bool?)null);
			}
			OnMainThread(() => IsFixing = false);
		}

		/// <summary>Shows the manage contacts dialog; the lists are read again when it changes them and when it closes.</summary>
		async void OpenManageContacts()
		{
			var manage = new ManageContactViewModel();
			manage.DymoVM.ListAdded += (s, e) => ReloadLists();
			manage.DymoVM.ListRemoved += (s, e) => ReloadLists();
			manage.DymoVM.ListNameChanged += (s, e) => ReloadLists();
			await UserInteractionService.ShowDialogWindow(manage);
			ReloadLists();
		}

		/// <summary>Reads the lists again, keeping the list chosen (and reading its entries again) if it is still there.</summary>
		void ReloadLists()
		{
			AddressBookDB.Instance.GetLists().ContinueWith(t => OnMainThread(() =>
			{
				_addressLists = t.Result;
				ListsHaveChanged?.Invoke(this, EventArgs.Empty);
				SelectedAddressList = _addressLists.FirstOrDefault(l => l.ID == SelectedAddressList?.ID);
			}), TaskContinuationOptions.OnlyOnRanToCompletion);
		}

		/// <summary>The first selected entry's address becomes the object's text, in the object's font.</summary>
		void ShowFirstSelectedEntry()
		{
			var entry = SelectedEntries.FirstOrDefault();
			if (entry == null || LabelObject == null)
				return;
			var formatted = LabelObject.FormattedText.Clone();
			formatted.SetString(entry.RawData ?? entry.Address, FontInfo);
			LabelObject.FormattedText = formatted;
		}

		static void OnMainThread(Action action) => ServiceLocator.Instance.CreateTypeFromInterface<IThreadHelper>().InvokeOnMainThread(action);
	}

	public class CounterLabelObjectViewModel : BaseTextLabelObjectViewModel<ICounterObject>
	{
	}

	public class DateTimeLabelObjectViewModel : BaseTextLabelObjectViewModel<IDateTimeObject>
	{
	}

	/// <summary>
	/// The barcode pane: its data's length, whether and where its text shows, and the text's size.
	/// </summary>
	public class BarcodeLabelObjectViewModel : BaseLabelObjectViewModel<IBarcodeObject>
	{
		public EnumerableCollection<string> FontSizes { get; } = new EnumerableCollection<string>(new[] { 6, 7, 8, 9, 10, 11, 12, 14, 16, 18, 20, 24 }.Select(s => s.ToString()));

		public string SelectedFontSize
		{
			get { return LabelObject?.FontInfo?.FontSize.ToString(CultureInfo.CurrentCulture); }
			set
			{
				if (LabelObject?.FontInfo != null && float.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out var size) && size > 0)
					LabelObject.FontInfo.FontSize = size;
			}
		}

		public string CharCountString => string.Format(CultureInfo.CurrentCulture, "{0} {1}", LabelObject?.Data?.Text?.Length ?? 0, EditPropertiesLoc.Characters);

		/// <summary>Turning the text on puts it below the barcode.</summary>
		public bool ShowText
		{
			get { return LabelObject != null && LabelObject.TextPosition != EBarcodeTextPosition.None; }
			set { SetTextPosition(value ? (IsTextAbove ? EBarcodeTextPosition.Top : EBarcodeTextPosition.Bottom) : EBarcodeTextPosition.None); }
		}

		public bool IsTextAbove
		{
			get { return LabelObject?.TextPosition == EBarcodeTextPosition.Top; }
			set { if (value) SetTextPosition(EBarcodeTextPosition.Top); }
		}

		public bool IsTextBelow
		{
			get { return LabelObject?.TextPosition == EBarcodeTextPosition.Bottom; }
			set { if (value) SetTextPosition(EBarcodeTextPosition.Bottom); }
		}

		void SetTextPosition(EBarcodeTextPosition position)
		{
			if (LabelObject == null || LabelObject.TextPosition == position)
				return;
			LabelObject.TextPosition = position;
			OnLabelObjectChanged();
		}

		protected override void OnLabelObjectChanged()
		{
			OnPropertyChanged(nameof(ShowText));
			OnPropertyChanged(nameof(IsTextAbove));
			OnPropertyChanged(nameof(IsTextBelow));
			OnPropertyChanged(nameof(SelectedFontSize));
			OnPropertyChanged(nameof(CharCountString));
		}
	}

	public class QRCodeLabelObjectViewModel : BaseLabelObjectViewModel<IQRCodeObject>
	{
		public IEnumerable<EBarcodeSize> BarcodeSizes { get; } = (EBarcodeSize[])Enum.GetValues(typeof(EBarcodeSize));
	}

	/// <summary>
	/// A gallery of the image pane: its images, and the one chosen, which becomes the image object's picture.
	/// </summary>
	public class ImageGalleryViewModel : BasePropertyNotify
	{
		readonly Action<BaseFavoriteWrapper> _chosen;
		IEnumerable<BaseFavoriteWrapper> _allClipArt = new List<BaseFavoriteWrapper>();
		BaseFavoriteWrapper _selectedImage;

		public ImageGalleryViewModel(Action<BaseFavoriteWrapper> chosen)
		{
			_chosen = chosen;
		}

		public IEnumerable<BaseFavoriteWrapper> AllClipArt
		{
			get { return _allClipArt; }
			set { _allClipArt = value; OnPropertyChanged(); }
		}

		public BaseFavoriteWrapper SelectedImage
		{
			get { return _selectedImage; }
			set
			{
				_selectedImage = value;
				OnPropertyChanged();
				if (value != null)
					_chosen(value);
			}
		}
	}

	/// <summary>
	/// The image pane: an image file browsed for or chosen from the clip art, favourite and recent galleries becomes
	/// the object's picture (and the newest of the recent ones); whether the image fills its box (stretched) or keeps
	/// its proportions.
	/// </summary>
	public class ImageLabelObjectViewModel : BaseLabelObjectViewModel<IImageObject>
	{
		ICommand _browseForImageCommand;

		public ImageLabelObjectViewModel()
		{
			// The clip art: the app's image resources named Clipart/<category>/<name>.png.
			ClipartVM = new ImageGalleryViewModel(UseImage)
			{
				AllClipArt = GetType().Assembly.GetManifestResourceNames().Where(n => n.StartsWith("Clipart/")).OrderBy(n => n)
					.Select(n => new FavoriteClipArtWrapper(n, n.Split('/')[1])).ToList()
			};
			foreach (var clipArt in ClipartVM.AllClipArt)
				clipArt.PropertyChanged += FavoriteChanged;
			FavVM = new ImageGalleryViewModel(UseImage);
			RecentVM = new ImageGalleryViewModel(UseImage);
		}

		public string ClipartLoc => EditPropertiesLoc.Clipart;

		public string FavoritesLoc => EditPropertiesLoc.Favorites;

		public string RecentLoc => EditPropertiesLoc.Recent;

		/// <summary>The app's clip art, by category.</summary>
		public ImageGalleryViewModel ClipartVM { get; }

		public ImageGalleryViewModel FavVM { get; }

		public ImageGalleryViewModel RecentVM { get; }

		public ICommand BrowseForImageCommand => _browseForImageCommand ?? (_browseForImageCommand = new DelegateCommand(BrowseForImage));

		async void BrowseForImage()
		{
			var path = await ServiceLocator.Instance.CreateTypeFromInterface<DYMO.CrossPlatform.Services.Interfaces.IUserInteractionHelper>().BrowseForOpenFile(".png", EditPropertiesLoc.ImageFileFilter);
			if (!string.IsNullOrEmpty(path))
				UseImage(new FavoriteImageWrapper(path));
		}

		void UseImage(BaseFavoriteWrapper image)
		{
			var wrapper = (image as RecentImageWrapper)?.UnderlyingWrapper ?? image;
			byte[] data;
			if (wrapper is FavoriteClipArtWrapper)
				using (var stream = GetType().Assembly.GetManifestResourceStream(wrapper.Item))
				using (var bytes = new System.IO.MemoryStream())
				{
					stream.CopyTo(bytes);
					data = bytes.ToArray();
				}
			else
				data = System.IO.File.ReadAllBytes(wrapper.Item);
			// A file that is no image leaves the object as it was.
			using (var bytes = SkiaSharp.SKData.CreateCopy(data))
			using (var codec = SkiaSharp.SKCodec.Create(bytes))
				if (codec == null)
					return;
			if (LabelObject != null)
				LabelObject.ImageData = data;
			if (RecentVM.AllClipArt.Any(r => r.Item == wrapper.Item))
				return;
			if (!(wrapper is FavoriteClipArtWrapper))
				wrapper.PropertyChanged += FavoriteChanged;
			RecentVM.AllClipArt = new BaseFavoriteWrapper[] { new RecentImageWrapper(wrapper) }.Concat(RecentVM.AllClipArt).ToList();
		}

		/// <summary>The favourites: the clip art and recent images marked favourite.</summary>
		void FavoriteChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			FavVM.AllClipArt = RecentVM.AllClipArt.Concat(ClipartVM.AllClipArt).Where(w => w.IsFavorite)
				.Select(w => (w as RecentImageWrapper)?.UnderlyingWrapper ?? w).Distinct().ToList();
			if (sender is FavoriteClipArtWrapper)
				EventService.GetEvent<DYMO.CrossPlatform.Services.Events.FavoriteClipArtChangedEvent>().Publish(sender);
			else
				EventService.GetEvent<DYMO.CrossPlatform.Services.Events.FavoriteImagesChangedEvent>().Publish(sender);
		}

		public bool IsFill
		{
			get { return LabelObject?.ScaleMode == EImageScaleMode.Fill; }
			set { LabelObject.ScaleMode = value ? EImageScaleMode.Fill : EImageScaleMode.Uniform; OnPropertyChanged(); }
		}

		protected override void OnLabelObjectChanged() => OnPropertyChanged(nameof(IsFill));
	}

	public class ShapeLabelObjectViewModel : BaseLabelObjectViewModel<IShapeObject>
	{
		ICommand _addShapeCommand;

		/// <summary>Adds a shape of the kind its parameter names.</summary>
		public ICommand AddShapeCommand => _addShapeCommand ?? (_addShapeCommand = new DelegateCommand<EShapeType>(type => AddToLabel(o => o.ShapeType = type)));
	}

	public class LineLabelObjectViewModel : BaseLabelObjectViewModel<ILineObject>
	{
		ICommand _addLineCommand;

		/// <summary>Adds a line of the kind its parameter names.</summary>
		public ICommand AddLineCommand => _addLineCommand ?? (_addLineCommand = new DelegateCommand<ELineType>(type => AddToLabel(o => o.LineType = type)));
	}
}
