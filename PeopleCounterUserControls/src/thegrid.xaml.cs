/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Global;

namespace PeopleCounterUserControls
{
    public partial class TheGrid : UserControl
    {
        public TheGrid()
        {
            InitializeComponent();
        }
    }

}
