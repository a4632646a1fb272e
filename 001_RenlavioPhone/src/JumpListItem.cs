/*
 * Base for items that announce property changes: subclasses call RaisePropertyChanged with a name,
 * which does nothing while no handler is attached.
 */
using System;
using System.ComponentModel;

namespace Renlavio.Phone {
	public class JumpListItem : INotifyPropertyChanged {

		public event PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(String propertyName) {
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
