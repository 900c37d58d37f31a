/*
 * A user control with no behaviour of its own beyond loading its XAML in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PeopleCounterUserControls
{
    public partial class WarmUp : UserControl
    {
        #region Contructor and Load Function.
        public WarmUp()
        {
            InitializeComponent();
        }
        #endregion
    } 
}
