using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.CrossPlatform.Common.Interfaces
{
	/// <summary>
	/// A list that tells its observers when items are added, removed or replaced.
	/// </summary>
	public interface IEnumerableCollection<T> : IList<T>, IReadOnlyList<T>, INotifyCollectionChanged, INotifyPropertyChanged
	{
		new int Count { get; }
		new T this [int index] { get; set; }
	}
}

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// An observable collection; being a Collection&lt;T&gt;, it can be indexed and searched like a list.
	/// </summary>
	public class EnumerableCollection<T> : ObservableCollection<T>, IEnumerableCollection<T>
	{
		public EnumerableCollection () { }

		public EnumerableCollection (IEnumerable<T> items) : base (items) { }
	}
}
