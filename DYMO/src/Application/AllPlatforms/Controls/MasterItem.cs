/*
 * Plain data holder for a named group of items with an enabled flag and a bindable command and
 * parameter; Name and Items are set only by the two-argument constructor, so the parameterless one
 * leaves both null.
 */
using System.Collections;
using System.Windows.Input;

namespace DYMO.Application.AllPlatforms.Controls
{
    public class MasterItem
    {
        public string Name { get; private set; }

        public bool IsEnabled { get; set; }

        public virtual IEnumerable Items { get; private set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        public MasterItem() { }

        public MasterItem(string name, IEnumerable items)
        {
            this.Name = name;
            this.Items = items;
        }
    }
}
