using System.IO;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.CrossPlatform.Services.Wrappers
{
	/// <summary>
	/// A label file in the open page's lists (recent, favourites).
	/// </summary>
	public class FavoriteLabelWrapper : BasePropertyNotify
	{
		bool _isFavorite;

		public FavoriteLabelWrapper(string path)
		{
			Item = path;
		}

		/// <summary>The label file's path.</summary>
		public string Item { get; }

		public string DisplayName => Path.GetFileNameWithoutExtension(Item);

		public bool IsFavorite
		{
			get { return _isFavorite; }
			set { _isFavorite = value; OnPropertyChanged(); }
		}
	}

	/// <summary>
	/// A data file in the import page's recent list.
	/// </summary>
	public class DataFileWrapper
	{
		public DataFileWrapper(string path, string timestamp)
		{
			Item = path;
			Timestamp = timestamp;
		}

		public string Item { get; }

		public string DisplayName => Path.GetFileName(Item);

		public string Timestamp { get; }
	}
}
