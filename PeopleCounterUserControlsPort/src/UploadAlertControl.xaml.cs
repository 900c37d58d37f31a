/*
 * Wraps an upload alert panel where callers reset and advance a progress bar, set the found and
 * unconfigured device texts, and attach their own Click handlers to the retry, next and close
 * buttons. The OK button only collapses the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DorlaTia;
using DorlaTia.BlackfinCore;

namespace PeopleCounterUserControlsPort
{
    public partial class UploadAlertControl : UserControl
    {
        public UploadAlertControl()
        {
            InitializeComponent();
        }

        public void resetProgressBar()
        {
            this.progressBarUpload.Value = 0;
        }

        public void updateProgress(int value)
        {
            // Adds to the current value instead of replacing it, so callers pass increments and
            // call resetProgressBar first; for example, three calls of 25 after a reset give 75.
            this.progressBarUpload.Value += value;
        }

        public void AddButtonRetryClickHandler(RoutedEventHandler handler)
        {
            // Each call adds another handler with +=, so registering the same handler twice runs
            // it twice per click.
            this.buttonRetry.Click += handler;
        }

        public void AddButtonNextClickHandler(RoutedEventHandler handler)
        {
            buttonNext.Click += handler;
        }

        public void AddButtonCloseClickHandler(RoutedEventHandler handler)
        {
            buttonClose.Click += handler;
        }
 
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
        }

        public void SetDevicesFoundText(String devicesFound)
        {
            this.textboxDevicesFound.Text = devicesFound;
        }

        public void SetDevicesUnconfiguredText(String devicesUnconfigured)
        {
            this.textboxDevicesUnconfigured.Text = devicesUnconfigured;
        }
        
    }
}
