#pragma warning disable 1591

namespace PeopleCounterUserControls {
    
    
    /// <summary>
    /// ErrorReportDialog
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public class ErrorReportDialog : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        private System.Windows.Threading.DispatcherUnhandledExceptionEventArgs crashException;
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Shapes.Rectangle BkgndShadow_Copy;
        
        internal System.Windows.Shapes.Rectangle BkgndTop_Copy;
        
        internal System.Windows.Shapes.Path MiniHeaderSolid_Copy;
        
        internal System.Windows.Shapes.Path MiniHeaderGlass_Copy;
        
        internal System.Windows.Controls.TextBlock MiniHeaderText_Copy;
        
        internal System.Windows.Shapes.Path MiniHeaderLine_Copy;
        
        internal System.Windows.Controls.Button buttonRelaunch;
        
        internal System.Windows.Controls.Button buttonSaveLog;
        
        internal System.Windows.Controls.Image ErrorImage;
        
        internal System.Windows.Controls.TextBlock textboxFilenameInfo;
        
        internal System.Windows.Controls.TextBlock textboxErrorReport;
        
        internal System.Windows.Controls.TextBlock textboxIncreaseStorage;
        
        private bool _contentLoaded;

        public ErrorReportDialog()
        {
            InitializeComponent();
        }

        private void SetErrorText(string text)
        {
            textboxErrorReport.Text = text;
        }

        private void SetFilenameInfo(string text)
        {
            textboxFilenameInfo.Text = text;
        }

        private void SetRelaunchButtonEnable(bool enable)
        {
            buttonRelaunch.IsEnabled = enable;
        }

        public void HandleCrash(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            crashException = e;
            string filenameInfo = Translations.Resources.Translations.ERROR_EMAIL_BRANDED;
            SetErrorText(Translations.Resources.Translations.ERROR_SAVING_REPORT);
            SetFilenameInfo(filenameInfo);
            buttonRelaunch.Visibility = System.Windows.Visibility.Collapsed;
            e.Handled = true;
        }

        private void WriteCrashData()
        {
            System.Exception exception = crashException.Exception;
            try
            {
                Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
                dialog.DefaultExt = "iricrash";
                dialog.Filter = "Crash log files (*.iricrash)|*.iricrash";
                dialog.FilterIndex = 1;

                if (dialog.ShowDialog() == true)
                {
                    using (System.IO.Stream stream = dialog.OpenFile())
                    {
                        System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
                        settings.Indent = true;
                        using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(stream, settings))
                        {
                            string[] assemblyNameParts = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split(',');

                            writer.WriteStartElement("CrashReport");
                            writer.WriteAttributeString("Version", assemblyNameParts[1]);

                            writer.WriteStartElement("Platform");
                            writer.WriteString("WPF");
                            writer.WriteEndElement();

                            while (exception != null)
                            {
                                writer.WriteStartElement("ExceptionData");

                                writer.WriteStartElement("Message");
                                writer.WriteValue(exception.Message);
                                writer.WriteEndElement();

                                writer.WriteStartElement("StackTrace");
                                writer.WriteValue(exception.StackTrace);
                                writer.WriteEndElement();

                                if (exception.Data != null && exception.Data.Count > 0)
                                {
                                    writer.WriteStartElement("AdditionalData");
                                    foreach (System.Collections.DictionaryEntry entry in exception.Data)
                                    {
                                        writer.WriteStartElement(entry.Key.ToString());
                                        if (entry.Value != null)
                                        {
                                            writer.WriteString(entry.Value.ToString());
                                        }
                                        writer.WriteEndElement();
                                    }
                                    writer.WriteEndElement();
                                }

                                writer.WriteEndElement();
                                exception = exception.InnerException;
                            }

                            writer.WriteEndElement();
                            writer.WriteEndDocument();
                            writer.Flush();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SetErrorText(Translations.Resources.Translations.ERROR_RECORD_CRASH_FAILED + ": " + ex.Message);
                SetRelaunchButtonEnable(true);
                crashException.Handled = true;
                return;
            }

            SetErrorText(Translations.Resources.Translations.ERROR_SUCCESS_BRANDED);
            SetRelaunchButtonEnable(true);
        }

        private void buttonRelaunch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void buttonSaveLog_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            WriteCrashData();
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
            System.Uri resourceLocater = new System.Uri("/PeopleCounterUserControls;component/errorreportdialog.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\PeopleUserControls\ErrorReportDialog.xaml"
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
            this.BkgndShadow_Copy = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 3:
            this.BkgndTop_Copy = ((System.Windows.Shapes.Rectangle)(target));
            return;
            case 4:
            this.MiniHeaderSolid_Copy = ((System.Windows.Shapes.Path)(target));
            return;
            case 5:
            this.MiniHeaderGlass_Copy = ((System.Windows.Shapes.Path)(target));
            return;
            case 6:
            this.MiniHeaderText_Copy = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.MiniHeaderLine_Copy = ((System.Windows.Shapes.Path)(target));
            return;
            case 8:
            this.buttonRelaunch = ((System.Windows.Controls.Button)(target));
            
            #line 19 "..\..\..\..\PeopleUserControls\ErrorReportDialog.xaml"
            this.buttonRelaunch.Click += new System.Windows.RoutedEventHandler(this.buttonRelaunch_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.buttonSaveLog = ((System.Windows.Controls.Button)(target));
            
            #line 25 "..\..\..\..\PeopleUserControls\ErrorReportDialog.xaml"
            this.buttonSaveLog.Click += new System.Windows.RoutedEventHandler(this.buttonSaveLog_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.ErrorImage = ((System.Windows.Controls.Image)(target));
            return;
            case 11:
            this.textboxFilenameInfo = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            this.textboxErrorReport = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 13:
            this.textboxIncreaseStorage = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
