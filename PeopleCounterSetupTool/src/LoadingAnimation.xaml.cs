/*
 * Loading overlay that starts its Storyboard1 resource as soon as it is built, and lets its host
 * attach a retry handler and set the connection error text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using Translations.Resources;

namespace People_Counter_Setup_Tool
{
    public partial class LoadingAnimation : UserControl
    {
        public LoadingAnimation()
        {
            InitializeComponent();
            // InitializeComponent must run first so that this XAML resource exists to be looked
            // up.
            Storyboard loadingStoryboard = this.Resources["Storyboard1"] as Storyboard;
            loadingStoryboard.Begin();
        }
        public void AddButtonRetryClickHandler(RoutedEventHandler handler)
        {
          buttonRetry.Click += handler;
        }
        public void SetTextBlockConnectingError(string text)
        {
            textboxconnectionError.Text = text;
        }
    }
}
