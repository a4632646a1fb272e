/*
 * Declares a two-value flag placement enum and a delegate that receives a Storyboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Renlavio.Phone
{
    public enum FlagPositions { Top, Bottom };
    public delegate void BeforeFadeHandler(Storyboard sb);

}
