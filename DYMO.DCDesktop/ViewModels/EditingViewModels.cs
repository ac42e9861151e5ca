using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.ViewModels
{
	/// <summary>
	/// The editing commands of the design page on the current label's selected objects: cut, copy, paste, delete
	/// (each one undo step), and selecting objects by name. (Undo and redo are the main window's.)
	/// </summary>
	public class LabelEditingCommands : BaseViewModelWithServices
	{
		public LabelEditingCommands()
		{
			var commands = ApplicationCommands.Instance;
			commands.CopyCommand.Handler = new DelegateCommand(Copy, HasSelection);
			commands.CutCommand.Handler = new DelegateCommand(() => { Copy(); Delete(); }, HasSelection);
			commands.DeleteCommand.Handler = new DelegateCommand(Delete, HasSelection);
			commands.PasteCommand.Handler = new DelegateCommand(Paste, () => (Clipboard?.GetClipboardContentType() ?? EClipboardContentType.None) != EClipboardContentType.None);
			// The cut, copy and delete commands can run while objects are selected.
			LabelService.SelectionChanged += (s, e) => DYMOCommandManager.Instance.InvalidateRequerySuggested();
			EventService.GetEvent<SelectLabelObjectsEvent>().Subscribe(names =>
				LabelService.SelectedObjects = LabelService.CurrentLabel.LayoutManager.LabelObjects.Where(o => names.Contains(o.Name)).ToList());
		}

		IUndoService UndoService => ServiceLocator.Instance.CreateTypeFromInterface<IUndoService>();

		IDesktopClipboardService Clipboard => ServiceLocator.Instance.CreateMany<IDesktopClipboardService>().FirstOrDefault()?.Value;

		bool HasSelection() => LabelService.SelectedObjects.Count > 0;

		void Copy() => Clipboard.SetClipboardLabelObjects(LabelService.SelectedObjects);

		void Delete()
		{
			var transaction = UndoService.CreateTransaction(true);
			foreach (var labelObject in LabelService.SelectedObjects.ToList())
				LabelService.CurrentLabel.LayoutManager.LabelObjects.Remove(labelObject);
			transaction.Commit();
			LabelService.SelectedObjects = new List<ILabelObject>();
		}

		/// <summary>Adds the objects on the clipboard (or an image object of the image on it) to the label, each under a
		/// name no object of the label has, and selects them.</summary>
		void Paste()
		{
			var label = LabelService.CurrentLabel;
			List<ILabelObject> pasted;
			if (Clipboard.GetClipboardContentType() == EClipboardContentType.Image)
			{
				var image = (IImageObject)LabelObjectCapabilities.CreateObject(LabelObjectCapabilities.All.First(c => c.LabelObjectType == typeof(IImageObject)), label);
				image.ImageData = System.Convert.FromBase64String(Clipboard.GetClipboardContentAsBase64Image());
				pasted = new List<ILabelObject> { image };
			}
			else
				pasted = Clipboard.GetClipboardContentAsLabelObjects()?.Where(o => o != null).ToList();
			if (pasted == null || pasted.Count == 0)
				return;
			var transaction = UndoService.CreateTransaction(true);
			foreach (var labelObject in pasted)
			{
				if (label.LayoutManager.LabelObjects.Any(o => o.Name == labelObject.Name))
					labelObject.Name = LabelObjectCapabilities.UniqueName(label, labelObject.Name);
				label.LayoutManager.LabelObjects.Add(labelObject);
			}
			transaction.Commit();
			LabelService.SelectedObjects = pasted;
		}
	}

	/// <summary>
	/// An object of the label in the select objects dialog.
	/// </summary>
	public class SelectableLabelObject : BasePropertyNotify
	{
		bool _isSelected;

		public SelectableLabelObject(ILabelObject labelObject, bool isSelected)
		{
			LabelObject = labelObject;
			_isSelected = isSelected;
		}

		public ILabelObject LabelObject { get; }

		/// <summary>The icon of the object's kind, as on the property tabs.</summary>
		public string IconName
		{
			get
			{
				switch (LabelObject)
				{
					case IAddressObject _: return "address-20";
					case ITextObject _: return "text-20";
					case IImageObject _: return "image-20";
					case IShapeObject _: return "shape-20";
					case ILineObject _: return "line-20";
					case IBarcodeObject _: return "barcode-20";
					case IQRCodeObject _: return "qr-20";
					case IDateTimeObject _: return "datetime-20";
					default: return "counter-20";
				}
			}
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set { _isSelected = value; OnPropertyChanged(); }
		}
	}

	/// <summary>
	/// The select objects dialog: a check box per object of the label (ticked for the selected ones) and one that
	/// ticks them all; OK closes it.
	/// </summary>
	[Storyboard("SelectObjects", "SelectObjects")]
	public class SelectObjectsViewModel : BaseViewModelWithServices
	{
		bool _selectAllChecked;
		ICommand _okCommand;

		public SelectObjectsViewModel()
		{
			ObjectsOnLabel = LabelService.CurrentLabel.LayoutManager.LabelObjects.Select(o => new SelectableLabelObject(o, LabelService.SelectedObjects.Contains(o))).ToList();
			_selectAllChecked = ObjectsOnLabel.Count > 0 && ObjectsOnLabel.All(o => o.IsSelected);
		}

		public IList<SelectableLabelObject> ObjectsOnLabel { get; }

		public bool SelectAllChecked
		{
			get { return _selectAllChecked; }
			set
			{
				_selectAllChecked = value;
				foreach (var labelObject in ObjectsOnLabel)
					labelObject.IsSelected = value;
				OnPropertyChanged();
			}
		}

		public ICommand OKCommand => _okCommand ?? (_okCommand = new DelegateCommand(() => UserInteractionService.CloseActiveWindow(true)));
	}
}
