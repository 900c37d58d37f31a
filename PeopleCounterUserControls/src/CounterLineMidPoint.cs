namespace PeopleCounterUserControls {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    
    /// <summary>
    /// CounterLineMidPoint
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class CounterLineMidPoint : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// LayoutRoot Name Field
        /// </summary>
        internal System.Windows.Controls.Canvas LayoutRoot;
        
        /// <summary>
        /// MidPoint Name Field
        /// </summary>
        internal System.Windows.Shapes.Ellipse MidPoint;

        private bool _contentLoaded;
        
        /// <summary>
        /// CounterLineMidPoint initialization
        /// </summary>
        public CounterLineMidPoint() {
           
            this.InitializeComponent();
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

            TransformGroup trans = new TransformGroup();
            TranslateTransform transToUse = new TranslateTransform();
            trans.Children.Add(transToUse);

            transToUse.X = Position.X;
            transToUse.Y = Position.Y;
            this.RenderTransform = trans;

            LayoutRoot.Visibility = System.Windows.Visibility.Visible;


        }

        public Point Position { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PeopleCounterUserControls;component/counterlinemidpoint.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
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
                ((PeopleCounterUserControls.CounterLineMidPoint)(target)).Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
                return;
            case 2:
                this.LayoutRoot = ((System.Windows.Controls.Canvas)(target));
                return;
            case 3:
                this.MidPoint = ((System.Windows.Shapes.Ellipse)(target));
                return;
            }
            this._contentLoaded = true;
        }
    }
}
