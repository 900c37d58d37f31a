/*
 * Exposes the current device group to a ground-plane view: a filtered device collection, the
 * master, the device whose Board is "ValCam", and path-map data read from Model. Countline updates
 * run through a GroundPlaneHelper started with the group's master. Its completion and progress
 * callbacks become this class's pass/fail and percent/message events. The Update methods only
 * raise property-change notifications, so bindings re-read the getters.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DorlaTia.BlackfinCore;
using Helpers;

namespace PeopleCounterModel
{
    public class GroundPlaneViewModel : ViewModelBase
    {
        public delegate void CountlineUpdateCompleteDelegate(Boolean pass);
        public event CountlineUpdateCompleteDelegate CountlineUpdateCompleteEvent;

        public delegate void CountlineUpdateProgressDelegate(int percent, String message);
        public event CountlineUpdateProgressDelegate CountlineUpdateProgressEvent;

        public delegate void ValidationCameraClickedHandler(VirtualBlackfin vbf);
        public event ValidationCameraClickedHandler ValidationCameraClicked;

        /// <summary>
        /// Each read clears and refills the same m_internalCollection, leaving out devices whose
        /// Board is "ValCam", so anyone holding the collection sees it rebuilt. With no Model or
        /// group, a fresh empty collection is returned instead.
        /// </summary>
        public ObservableCollection<VirtualBlackfin> VirtualBlackfins
        {
            get
            {
                if (Model != null &&
                    Model.CurrentVirtualBlackfinGroup != null)
                {
                    m_internalCollection.Clear();
                    foreach (VirtualBlackfin vbf in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                    {
                        // filter the validation camera out when creating the collection for the view...
                        if (vbf.Board != "ValCam")
                        {
                            m_internalCollection.Add(vbf);
                        }
                    }
                    return m_internalCollection; 
                }

                return new ObservableCollection<VirtualBlackfin>();
            }
        }
        public VirtualBlackfin Master
        {
            get
            {
                if(Model != null && Model.CurrentVirtualBlackfinGroup != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master;
                }
                return null;
            }
        }
        /// <summary>
        /// Returns the first "ValCam" device in group order, or null when there is none or when
        /// Model or its group is missing.
        /// </summary>
        public VirtualBlackfin ValidationCamera
        {
            get
            {
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null)
                {
                    foreach (VirtualBlackfin vbf in Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                    {
                        if (vbf.Board == "ValCam")
                        {
                            return vbf;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Raises ValidationCameraClicked with the given device; with no subscribers nothing
        /// happens.
        /// </summary>
        public void SetValidationCameraClicked(VirtualBlackfin v)
        {
            if (ValidationCameraClicked != null)
            {
                ValidationCameraClicked(v);
            }
        }

        private ObservableCollection<VirtualBlackfin> m_internalCollection = new ObservableCollection<VirtualBlackfin>();
        private GroundPlaneHelper m_groundPlaneHelper = new GroundPlaneHelper();

        /// <summary>
        /// Handlers are attached once for the life of this view model, so every countline run
        /// started through UpdateCountLines reports back through the two private handlers below.
        /// </summary>
        public GroundPlaneViewModel()
        {
            m_groundPlaneHelper.AddCompleteHandler(GroundPlaneHelper.GroundPlaneHelperType.COUNTLINE_UPDATE, new RunWorkerCompletedEventHandler(CountlineUpdateCompleted));
            m_groundPlaneHelper.AddProgressHandler(GroundPlaneHelper.GroundPlaneHelperType.COUNTLINE_UPDATE, new ProgressChangedEventHandler(CountlineUpdateProgress));
        }

        public void UpdateVirtualBlackfins()
        {
            NotifyPropertyChanged("VirtualBlackfins");
            NotifyPropertyChanged("ValidationCamera");
        }

        public void UpdatePathMaps()
        {
            NotifyPropertyChanged("PathMapModel");
        }

        public void UpdatePathMapping()
        {
            NotifyPropertyChanged("PathMapping");
        }

        /// <summary>
        /// Unlike the device properties, PathMapping and PathMapModel read Model without a null
        /// check, so they require Model to be set.
        /// </summary>
        public Boolean PathMapping 
        { 
            get
            {
                return Model.PathMapping;
            }
        }

        public PathMapModel PathMapModel
        {
            get
            {
                return Model.PathMapModel;
            }
        }

        public void UpdateCountLines()
        {
            if (Model == null)
            {
                throw new Exception("GroundPlaneViewModel UpdateCountLines Model null");
            }

            // Needs a current group as well as Model; only the group's Master is handed to the
            // helper.
            m_groundPlaneHelper.StartUpdateCountlines(Model.CurrentVirtualBlackfinGroup.Master);
        }

        public void MoveVirtualBlackfinToTop(VirtualBlackfin vbf)
        {
            if (Model == null)
            {
                throw new Exception("GroundPlaneViewModel MoveVirtualBlackfinToTop Model null");
            }

            // VirtualBlackfins is re-announced so bound views rebuild the filtered collection from
            // the group.
            Model.CurrentVirtualBlackfinGroup.BringVirtualBlackfinToTop(vbf);
            NotifyPropertyChanged("VirtualBlackfins");
        }

        private void CountlineUpdateCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (CountlineUpdateCompleteEvent != null)
            {
                // Order matters: RunWorkerCompletedEventArgs.Result throws when Error is set or
                // the run was cancelled, so those are checked first. pass is true only when the
                // job finished without error and left a non-null Result.
                CountlineUpdateCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null ? true:false);
            }
        }

        private void CountlineUpdateProgress(object sender, ProgressChangedEventArgs e)
        {
            if (CountlineUpdateProgressEvent != null)
            {
                // UserState is cast to String, so a null state passes through as null and any
                // other type throws InvalidCastException.
                CountlineUpdateProgressEvent(e.ProgressPercentage, (String)e.UserState);
            }
        }

    }

}
