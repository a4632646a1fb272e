using System;
using System.ComponentModel;

namespace Renlavio.Phone
{
    /// <summary>
    /// Names the property that changed and the contained item it belongs to.
    /// </summary>
    public class ItemPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        private Object item;

        public ItemPropertyChangedEventArgs(Object item, String propertyName)
            : base(propertyName)
        {
            this.item = item;
        }

        public Object Item
        {
            get { return item; }
        }
    }
}
