/*
 * Picks the behavior used while editing a label from the kind of layout manager the label carries,
 * through one shared factory instance.
 */
using DYMO.Controls.AllPlatforms.LabelEditing.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System;

namespace DYMO.Controls.AllPlatforms.LabelEditing.Behaviors
{
	public class LayoutBehaviorFactory
	{
		private static LayoutBehaviorFactory _instance = null;
		private LayoutBehaviorFactory()
		{
		}

		/// <summary>
		/// The instance is created on first access and reused afterwards.
		/// </summary>
		public static LayoutBehaviorFactory Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new LayoutBehaviorFactory();
				}
				return _instance;
			}
		}

		public ILayoutBehavior Create(ILabel<ILayoutManager> label)
		{
			ILayoutBehavior behavior = null;

			ILayoutManager layoutManager = label.LayoutManager;

			//The dynamic layout behavior
			if (layoutManager is IGrowingDynamicLayoutManager)
			{
				// This test runs before the plain dynamic one, so a manager implementing both
				// interfaces gets the growing behavior.
				behavior = new GrowingDynamicLayoutBehavior(label);
			}
			else if (layoutManager is IDynamicLayoutManager)
			{
				behavior = new DynamicLayoutBehavior(label);
			}
			//Continuous-cut label behavior
			else if (layoutManager is IContinuousLayoutManager)
			{
				behavior = new ContinuousLayoutBehavior(label);
			}
			else
			{
				// Also reached when the label's LayoutManager is null, since each is test is false
				// for null.
				throw new NotSupportedException("Cannot create the proper LayoutBehavior for label editing");
			}

			return behavior;
		}
	}
}
