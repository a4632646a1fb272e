/*
 * Sets Count and HasItems on two JumpListLetterItem objects and prints a heading before each step,
 * and a handler tagged with the item's letter prints each PropertyChanged notification.
 */
using System;
using System.ComponentModel;
using Renlavio.Phone;

namespace JumpListExample
{
    /// <summary>
    /// Sets HasItems and Count on a few letters of a jump list and prints each notification.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            JumpListLetterItem a = new JumpListLetterItem();
            JumpListLetterItem b = new JumpListLetterItem();
            a.PropertyChanged += Print("a");
            b.PropertyChanged += Print("b");

            Console.WriteLine("a gets 3 items:");
            a.Count = 3;
            a.HasItems = true;
            Console.WriteLine("a.HasItems = true again:");
            a.HasItems = true;
            Console.WriteLine("b stays without items, HasItems = false:");
            b.HasItems = false;
            Console.WriteLine("a loses its items:");
            a.Count = 0;
            a.HasItems = false;
        }

        /// <summary>
        /// Each call makes a fresh handler that keeps its own letter, and it reads HasItems and
        /// Count from the sender at the moment of the notification, not from the event arguments.
        /// </summary>
        private static PropertyChangedEventHandler Print(string letter)
        {
            return delegate(object sender, PropertyChangedEventArgs e)
            {
                // Attaching this handler to anything but a JumpListLetterItem would make this cast
                // throw.
                JumpListLetterItem item = (JumpListLetterItem)sender;
                Console.WriteLine("  {0}: {1} changed (HasItems={2}, Count={3})", letter, e.PropertyName, item.HasItems, item.Count);
            };
        }
    }
}
