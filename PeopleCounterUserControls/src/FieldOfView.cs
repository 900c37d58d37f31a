namespace PeopleCounterUserControls {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using System.ComponentModel;
    using DorlaTia.BlackfinCore;
    
    /// <summary>
    /// FieldOfView
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class FieldOfView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {

        DispatcherTimer m_dispTimer = new DispatcherTimer();

        /// <summary>
        /// LayoutRoot Name Field
        /// </summary>
        internal System.Windows.Controls.Canvas LayoutRoot;
        
        /// <summary>
        /// FOVMain Name Field
        /// </summary>
        internal System.Windows.Controls.Grid FOVMain;
        
        /// <summary>
        /// FOVtooltip Name Field
        /// </summary>
        internal System.Windows.Controls.ToolTip FOVtooltip;

        /// <summary>
        /// Typical Name Field
        /// </summary>
        internal System.Windows.Shapes.Rectangle Typical;
        
        /// <summary>
        /// Counter Name Field
        /// </summary>
        internal System.Windows.Shapes.Ellipse Counter;
        
        /// <summary>
        /// Settings Name Field
        /// </summary>
        internal System.Windows.Shapes.Rectangle Settings;
        
        /// <summary>
        /// ConfigurationTooltip Name Field
        /// </summary>
        internal System.Windows.Controls.ToolTip ConfigurationTooltip;
        
        /// <summary>
        /// Configurate Name Field
        /// </summary>
        internal System.Windows.Controls.Image Configurate;

        internal System.Windows.Shapes.Rectangle WarmupCover;

        internal HourGlass WarmupHourGlass;

        private bool _contentLoaded;
        
        /// <summary>
        /// FieldOfView initialization
        /// </summary>
        
        public FieldOfView() {

            this.InitializeComponent();
            m_dispTimer.Interval = new TimeSpan(0, 0, 1);
            m_dispTimer.Tick += new EventHandler(m_dispTimer_Tick);
            m_dispTimer.Start();


        }

        void m_dispTimer_Tick(object sender, EventArgs e)
        {
            VirtualBlackfin vbf = DataContext as VirtualBlackfin;

            if (vbf != null)
            {
                if (VirtualBlackfin.WarmupState.WARMING_UP == vbf.InWarmup)
                {
                    if (false == WarmupHourGlass.AnimationRunning())
                    {
                        WarmupCover.Visibility = System.Windows.Visibility.Visible;
                        WarmupHourGlass.Visibility = System.Windows.Visibility.Visible;
                        WarmupHourGlass.StartAnimation();
                    }
                }
                else if (VirtualBlackfin.WarmupState.WARMED_UP == vbf.InWarmup)
                {
                    m_dispTimer.Stop();
                    WarmupHourGlass.StopAnimation();
                    WarmupCover.Visibility = System.Windows.Visibility.Collapsed;
                    WarmupHourGlass.Visibility = System.Windows.Visibility.Collapsed;
                    vbf.ToggleStream(Commands.VIDEO, false);
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as VirtualBlackfin).WorldPosition.PropertyChanged += FieldOfView_PropertyChanged;
            FieldOfView_PropertyChanged(null, null);
        }

        void FieldOfView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TransformGroup fovTransform = new TransformGroup();
            TransformGroup typicalTransform = new TransformGroup();
            TranslateTransform translate = new TranslateTransform();
            ScaleTransform maxScale = new ScaleTransform();
            ScaleTransform inverseMaxScale = new ScaleTransform();
            ScaleTransform typicalScale = new ScaleTransform();
            VirtualBlackfin vbf = DataContext as VirtualBlackfin;
           
            if(vbf != null)
            {
                translate.X = vbf.WorldPosition.X;
                translate.Y = vbf.WorldPosition.Y;

                maxScale.ScaleX = vbf.WorldPosition.MaxCoverage / 5;
                maxScale.ScaleY = vbf.WorldPosition.MaxCoverage / 5;

                if (0 == maxScale.ScaleX)
                {
                    maxScale.ScaleX = 1;
                }

                if (0 == maxScale.ScaleY)
                {
                    maxScale.ScaleY = 1;
                }

                inverseMaxScale.ScaleX = 1/maxScale.ScaleX;
                inverseMaxScale.ScaleY = 1/maxScale.ScaleY;

                typicalScale.ScaleX = vbf.WorldPosition.TypicalCoverage / 5;
                typicalScale.ScaleY = vbf.WorldPosition.TypicalCoverage / 5;


                typicalTransform.Children.Add(inverseMaxScale);
                typicalTransform.Children.Add(typicalScale);

                ScaleTransform flipY = new ScaleTransform();
                flipY.ScaleY = -1;
                
                fovTransform.Children.Add(maxScale);
                fovTransform.Children.Add(flipY);
                fovTransform.Children.Add(translate);


                Typical.RenderTransform = typicalTransform;
                FOVMain.RenderTransform = fovTransform;
                WarmupHourGlass.RenderTransform = translate;
            }
        }
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            (Resources["Storyboard1"] as Storyboard).Begin();

            VirtualBlackfin vbf = (e.OriginalSource as FrameworkElement).DataContext as VirtualBlackfin;
            FOVtooltip.DataContext = vbf;
        }
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            (Resources["Storyboard2"] as Storyboard).Begin();
        }
        private void Settings_MouseEnter(object sender, MouseEventArgs e)
        {
            VirtualBlackfin vbf = (e.OriginalSource as FrameworkElement).DataContext as VirtualBlackfin;
            ConfigurationTooltip.DataContext = vbf;
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PeopleCounterUserControls;component/fieldofview.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// _CreateDelegate
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        /// <summary>
        /// Connect
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                ((PeopleCounterUserControls.FieldOfView)(target)).Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);


                ((PeopleCounterUserControls.FieldOfView)(target)).MouseEnter += new System.Windows.Input.MouseEventHandler(this.UserControl_MouseEnter);
                

                ((PeopleCounterUserControls.FieldOfView)(target)).MouseLeave += new System.Windows.Input.MouseEventHandler(this.UserControl_MouseLeave);
                return;
            case 2:
                this.LayoutRoot = ((System.Windows.Controls.Canvas)(target));
                return;
            case 3:
                this.FOVMain = ((System.Windows.Controls.Grid)(target));
                return;
            case 4:
                this.FOVtooltip = ((System.Windows.Controls.ToolTip)(target));
                return;
            case 5:
                this.Typical = ((System.Windows.Shapes.Rectangle)(target));
                return;
            case 6:
                this.Counter = ((System.Windows.Shapes.Ellipse)(target));
                return;
            case 7:
                this.Settings = ((System.Windows.Shapes.Rectangle)(target));

                this.Settings.MouseEnter += new System.Windows.Input.MouseEventHandler(this.Settings_MouseEnter);
                return;
            case 8:
                this.ConfigurationTooltip = ((System.Windows.Controls.ToolTip)(target));
                return;
            case 9:
                this.Configurate = ((System.Windows.Controls.Image)(target));
                return;
            case 10:
                this.WarmupCover = ((System.Windows.Shapes.Rectangle)(target));
                return;
            case 11:
                this.WarmupHourGlass = ((PeopleCounterUserControls.HourGlass)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
