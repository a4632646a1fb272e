/*
 * Declares an item-change event contract and its sender-plus-arguments handler delegate.
 */
using System;

namespace Renlavio.Phone
{
    public interface INotifyItemPropertyChanged
    {
        event ItemPropertyChangedEventHandler ItemPropertyChanged;
    }
    public delegate void ItemPropertyChangedEventHandler(Object sender, ItemPropertyChangedEventArgs e);
}
