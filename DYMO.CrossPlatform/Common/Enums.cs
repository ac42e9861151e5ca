using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace DYMO.CrossPlatform.Common.Enums
{
	/// <summary>
	/// The units that lengths are shown in: inches or millimetres.
	/// </summary>
	public enum EMeasurementType
	{
		Imperial,
		Metric
	}
}

namespace DYMO.CrossPlatform.Common
{
	/// <summary>
	/// The display names that enum values carry in their [Display(Name = ...)] attribute.
	/// </summary>
	public static class DisplayAttributeHelper
	{
		/// <summary>The value's display name; null where its field has no Display attribute.</summary>
		public static string GetDisplayName (this Enum value)
		{
			return value.GetType ().GetField (value.ToString ())?.GetCustomAttribute<DisplayAttribute> ()?.GetName ();
		}
	}
}
