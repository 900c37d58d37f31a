#pragma warning disable 1591

namespace PeopleCounterUserControls {
    
    
    /// <summary>
    /// TargetControl
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class TargetControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Canvas LayoutRoot;
        
        internal System.Windows.Shapes.Path TargetTrailPath;
        
        internal System.Windows.Media.PathFigure TargetTrailStart;
        
        internal System.Windows.Media.PolyLineSegment TargetTrail;
        
        internal System.Windows.Controls.Canvas AnimationRoot;
        
        internal System.Windows.Shapes.Ellipse MainTarget;
        
        internal System.Windows.Controls.TextBlock CoupleText;
        
        private bool _contentLoaded;
        
        //Trail
        private System.Windows.Media.PointCollection m_trailPoints = new System.Windows.Media.PointCollection();

        private const int MaxTrailPoints = 80;

        public TargetControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as DorlaTia.BlackfinCore.SimpleTarget).PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(TargetControl_PropertyChanged);
            TargetControl_PropertyChanged(null, null);
        }

        private void TargetControl_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            System.Windows.Media.Animation.Storyboard animation = this.Resources["TargetAnimation"] as System.Windows.Media.Animation.Storyboard;
            DorlaTia.BlackfinCore.SimpleTarget target = this.DataContext as DorlaTia.BlackfinCore.SimpleTarget;
            System.Windows.Media.Animation.DoubleAnimation xAnimation = animation.Children[0] as System.Windows.Media.Animation.DoubleAnimation;
            System.Windows.Media.Animation.DoubleAnimation yAnimation = animation.Children[1] as System.Windows.Media.Animation.DoubleAnimation;

            if ((target.Data.TargetStatus & 4) == 4)
            {
                MainTarget.Fill = this.Resources["Pritara Sage"] as System.Windows.Media.SolidColorBrush;
            }
            else
            {
                MainTarget.Fill = this.Resources["Pritara Lime"] as System.Windows.Media.SolidColorBrush;
            }

            // Continue from the previous position
            if (xAnimation.To.HasValue)
            {
                xAnimation.From = xAnimation.To;
            }
            if (yAnimation.To.HasValue)
            {
                yAnimation.From = yAnimation.To;
            }

            // First update: start at the target position
            if (!xAnimation.To.HasValue && !yAnimation.To.HasValue)
            {
                AnimationRoot.Visibility = System.Windows.Visibility.Visible;
                xAnimation.From = (double)target.Data.TargetX;
                yAnimation.From = (double)target.Data.TargetY;
            }

            xAnimation.To = (double)target.Data.TargetX;
            yAnimation.To = (double)target.Data.TargetY;

            if (xAnimation.To.HasValue && yAnimation.To.HasValue)
            {
                System.Windows.Point point = new System.Windows.Point(xAnimation.To.Value, yAnimation.To.Value);

                if (m_trailPoints.Count >= MaxTrailPoints)
                {
                    m_trailPoints.RemoveAt(0);
                }
                m_trailPoints.Add(point);

                if (m_trailPoints.Count > 0)
                {
                    TargetTrailStart.StartPoint = m_trailPoints[0];
                    TargetTrail.Points = m_trailPoints;
                }
            }

            animation.Begin();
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
            System.Uri resourceLocater = new System.Uri("/PeopleCounterUserControls;component/targetcontrol.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\PeopleUserControls\TargetControl.xaml"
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
            ((TargetControl)(target)).Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
            return;
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Canvas)(target));
            return;
            case 3:
            this.TargetTrailPath = ((System.Windows.Shapes.Path)(target));
            return;
            case 4:
            this.TargetTrailStart = ((System.Windows.Media.PathFigure)(target));
            return;
            case 5:
            this.TargetTrail = ((System.Windows.Media.PolyLineSegment)(target));
            return;
            case 6:
            this.AnimationRoot = ((System.Windows.Controls.Canvas)(target));
            return;
            case 7:
            this.MainTarget = ((System.Windows.Shapes.Ellipse)(target));
            return;
            case 8:
            this.CoupleText = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
