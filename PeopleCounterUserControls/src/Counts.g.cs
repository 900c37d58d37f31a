#pragma warning disable 1591

namespace PeopleCounterUserControls {
    
    
    /// <summary>
    /// Counts
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class Counts : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private PeopleCounterModel.CountsViewModel m_viewModel;
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Canvas CountsCanvas;
        
        internal System.Windows.Shapes.Rectangle CountsShadow;
        
        internal System.Windows.Shapes.Rectangle CountsBackground;
        
        internal System.Windows.Shapes.Path CountsHeader;
        
        internal System.Windows.Shapes.Path CountsGlass;
        
        internal System.Windows.Controls.TextBlock CountsText;
        
        internal System.Windows.Shapes.Path CountsLine;
        
        internal System.Windows.Controls.TextBlock txtblkLine1;
        
        internal System.Windows.Controls.TextBox txtLine1Count;
        
        internal System.Windows.Shapes.Path line1;
        
        internal System.Windows.Shapes.Path line1Glass;
        
        internal System.Windows.Shapes.Ellipse line1LeftEnd;
        
        internal System.Windows.Shapes.Ellipse line1RtEnd;
        
        internal System.Windows.Controls.TextBlock txtblkLine2;
        
        internal System.Windows.Controls.TextBox txtLine2Count;
        
        internal System.Windows.Shapes.Path line2;
        
        internal System.Windows.Shapes.Path line2Glass;
        
        internal System.Windows.Shapes.Ellipse line2LeftEnd;
        
        internal System.Windows.Shapes.Ellipse line2RtEnd;
        
        internal System.Windows.Controls.Button ResetCounts;
        
        private bool _contentLoaded;

        public PeopleCounterModel.CountsViewModel ViewModel
        {
            get { return m_viewModel; }
            set
            {
                m_viewModel = value;
                this.DataContext = m_viewModel;
                m_viewModel.ResetCountsCompleteEvent += new PeopleCounterModel.CountsViewModel.ResetCountsCompleteDelegate(ResetCountsComplete);
            }
        }

        public Counts()
        {
            InitializeComponent();
        }

        private void OnResetCounts(object sender, System.Windows.RoutedEventArgs e)
        {
            string message = Translations.Resources.Translations.COUNTS_MESSAGEBOX_RESET;
            string title = Translations.Resources.Translations.COUNTS_MESSAGEBOX_RESET_TITLE;
            if (System.Windows.MessageBox.Show(message, title, System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK)
            {
                ResetCounts.IsEnabled = false;
                m_viewModel.ResetCounts();
            }
        }

        private void ResetCountsComplete(bool pass)
        {
            string failedMessage = Translations.Resources.Translations.COUNTS_MESSAGEBOX_RESET_FAILED;
            ResetCounts.IsEnabled = true;
            if (!pass)
            {
                System.Windows.MessageBox.Show(failedMessage);
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PeopleCounterUserControls;component/counts.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\PeopleUserControls\Counts.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.LayoutRoot = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.CountsCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 3:
            this.CountsShadow = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 4:
            this.CountsBackground = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 5:
            this.CountsHeader = ((System.Windows.Shapes.Path)(target));
            return;
            case 6:
            this.CountsGlass = ((System.Windows.Shapes.Path)(target));
            return;
            case 7:
            this.CountsText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 8:
            this.CountsLine = ((System.Windows.Shapes.Path)(target));
            return;
            case 9:
            this.txtblkLine1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 10:
            this.txtLine1Count = ((System.Windows.Controls.TextBox)(target));
            return;
            case 11:
            this.line1 = ((System.Windows.Shapes.Path)(target));
            return;
            case 12:
            this.line1Glass = ((System.Windows.Shapes.Path)(target));
            return;
            case 13:
            this.line1LeftEnd = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 14:
            this.line1RtEnd = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 15:
            this.txtblkLine2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 16:
            this.txtLine2Count = ((System.Windows.Controls.TextBox)(target));
            return;
            case 17:
            this.line2 = ((System.Windows.Shapes.Path)(target));
            return;
            case 18:
            this.line2Glass = ((System.Windows.Shapes.Path)(target));
            return;
            case 19:
            this.line2LeftEnd = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 20:
            this.line2RtEnd = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 21:
            this.ResetCounts = ((System.Windows.Controls.Button)(target));
            
            #line 30 "..\..\..\..\PeopleUserControls\Counts.xaml"
            this.ResetCounts.Click += new System.Windows.RoutedEventHandler(this.OnResetCounts);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
