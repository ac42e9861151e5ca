using System;

namespace DYMO.CrossPlatform.Common.Attributes
{
	/// <summary>
	/// Names the storyboard and the controller identifier in it that show a view model.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, Inherited = false)]
	public class StoryboardAttribute : Attribute
	{
		public StoryboardAttribute (string storyboardName, string storyboardID)
		{
			StoryboardName = storyboardName;
			StoryboardID = storyboardID;
		}

		public string StoryboardName { get; }

		public string StoryboardID { get; }
	}

	/// <summary>
	/// Marks the constructor to use when code creates the class itself (not from a storyboard or nib).
	/// </summary>
	[AttributeUsage (AttributeTargets.Constructor)]
	public class CreateInstanceAttribute : Attribute
	{
	}
}
