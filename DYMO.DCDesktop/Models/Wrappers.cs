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

	/// <summary>
	/// An image or clip art in the image pane's lists (clip art, favourites, recent), which the user can mark as a
	/// favourite.
	/// </summary>
	public abstract class BaseFavoriteWrapper : BasePropertyNotify
	{
		bool _isFavorite;

		/// <summary>The image: a file's path, or a clip art's resource name.</summary>
		public string Item { get; protected set; }

		public virtual bool IsFavorite
		{
			get { return _isFavorite; }
			set { _isFavorite = value; OnPropertyChanged(); }
		}
	}

	/// <summary>A clip art: an image resource of the app, in a category.</summary>
	public class FavoriteClipArtWrapper : BaseFavoriteWrapper
	{
		public FavoriteClipArtWrapper(string resourceName, string categoryName)
		{
			Item = resourceName;
			CategoryName = categoryName;
		}

		public string CategoryName { get; }
	}

	/// <summary>An image file.</summary>
	public class FavoriteImageWrapper : BaseFavoriteWrapper
	{
		public FavoriteImageWrapper(string path)
		{
			Item = path;
		}
	}

	/// <summary>A clip art or image file used lately; it is a favourite when the one it stands for is.</summary>
	public class RecentImageWrapper : BaseFavoriteWrapper
	{
		public RecentImageWrapper(BaseFavoriteWrapper underlyingWrapper)
		{
			UnderlyingWrapper = underlyingWrapper;
			Item = underlyingWrapper.Item;
		}

		public BaseFavoriteWrapper UnderlyingWrapper { get; }

		public override bool IsFavorite
		{
			get { return UnderlyingWrapper.IsFavorite; }
			set { UnderlyingWrapper.IsFavorite = value; OnPropertyChanged(); }
		}
	}
}
