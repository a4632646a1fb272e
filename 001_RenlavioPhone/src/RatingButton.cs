using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Renlavio.Phone
{

    /// <summary>
    /// Passes the button whose checked state changed.
    /// </summary>
    public delegate void UpdateCheckedHandler(RatingButton sender);
    /// <summary>
    /// The state name arrives as a plain string.
    /// </summary>
    public delegate void UpdateStateHandler(RatingButton sender, String state);

    /// <summary>
    /// A checkable button of a rating; the delegates above pass it on.
    /// </summary>
    public class RatingButton : CheckBox
    {
    }

   
}
