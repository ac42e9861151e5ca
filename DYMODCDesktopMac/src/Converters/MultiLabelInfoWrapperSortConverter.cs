using System;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Services.Wrappers;

namespace DYMO.DCDesktop.Mac.Converters
{
	/// <summary>
	/// Orders the paper picker's entries by the name of the paper each shows.
	/// </summary>
	public class MultiLabelInfoWrapperSortConverter : IValueConverter<EnumerableCollection<MultipleLabelInfoWrapper>>
	{
		public Func<object, EnumerableCollection<MultipleLabelInfoWrapper>> PropertyGetConverter => value => value is EnumerableCollection<MultipleLabelInfoWrapper> wrappers
			? new EnumerableCollection<MultipleLabelInfoWrapper>(wrappers.OrderBy(w => w.DisplayedLabelInfo.DisplayName, StringComparer.OrdinalIgnoreCase))
			: null;

		/// <summary>
		/// One-way: nothing is written back.
		/// </summary>
		public Func<EnumerableCollection<MultipleLabelInfoWrapper>, object> PropertySetConverter => p => null;
	}
}
