/*
 * Code-behind that only loads the control's XAML-defined content through InitializeComponent and
 * adds no behaviour of its own.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

#endregion

// ReSharper disable CheckNamespace
namespace PeopleCounterUserControls
// ReSharper restore CheckNamespace
{
    public partial class TheGridImperial
    {
        public TheGridImperial()
        {
            InitializeComponent();
        }
    }
}
