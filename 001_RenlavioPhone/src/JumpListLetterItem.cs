/*
 * A jump-list letter entry whose HasItems flag notifies bindings of changes, alongside a plain
 * Count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Renlavio.Phone {
	public class JumpListLetterItem : JumpListItem {

		private Boolean hasItems;
		public Boolean HasItems {
			get { return this.hasItems; }
			set {
				// The equality check means assigning the current value raises no HasItems
				// notification.
				if (this.hasItems != value) {
					this.hasItems = value;
					this.RaisePropertyChanged("HasItems");
				}
			}
		}

		//определяем содержит ли JumpListLetterItem в себе JumpListItem
		public int Count { get; set; }
	}
}
