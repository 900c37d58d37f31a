#pragma warning disable 1591

namespace PeopleCounterUserControls {
    
    
    /// <summary>
    /// HourGlass
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class HourGlass : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        //Animation state
        private bool m_animationRunning;
        
        internal System.Windows.Controls.Canvas LayoutRoot;
        
        internal System.Windows.Controls.Canvas hourglassCanvas;
        
        internal System.Windows.Shapes.Rectangle background;
        
        internal System.Windows.Shapes.Rectangle sand;
        
        internal System.Windows.Shapes.Rectangle sandDrop;
        
        internal System.Windows.Shapes.Rectangle sandBottom;
        
        internal System.Windows.Shapes.Rectangle topGlass;
        
        internal System.Windows.Shapes.Rectangle bottomGlass;
        
        internal System.Windows.Shapes.Path hourglass;
        
        internal System.Windows.Shapes.Path foreground;
        
        private bool _contentLoaded;

        public HourGlass()
        {
            InitializeComponent();
            m_animationRunning = false;
        }

        public void StartAnimation()
        {
            (this.Resources["FillGlass"] as System.Windows.Media.Animation.Storyboard).Begin();
            m_animationRunning = true;
        }

        public void StopAnimation()
        {
            (this.Resources["FillGlass"] as System.Windows.Media.Animation.Storyboard).Stop();
            m_animationRunning = false;
        }

        public bool AnimationRunning()
        {
            return m_animationRunning;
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
            System.Uri resourceLocater = new System.Uri("/PeopleCounterUserControls;component/hourglass.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\PeopleUserControls\Hourglass.xaml"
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
            this.LayoutRoot = ((System.Windows.Controls.Canvas)(target));
            return;
            case 2:
            this.hourglassCanvas = ((System.Windows.Controls.Canvas)(target));
            return;
            case 3:
            this.background = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 4:
            this.sand = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 5:
            this.sandDrop = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 6:
            this.sandBottom = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 7:
            this.topGlass = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 8:
            this.bottomGlass = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 9:
            this.hourglass = ((System.Windows.Shapes.Path)(target));
            return;
            case 10:
            this.foreground = ((System.Windows.Shapes.Path)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
