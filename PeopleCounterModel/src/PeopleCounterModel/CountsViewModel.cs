/*
 * Shows the count list of the current group's master unit, refreshes it whenever that master
 * reports new count data, and resets those counts in the background. When a group assignment is
 * made, the view model subscribes to the master's CurrentCountDataEvent, and it unsubscribes when
 * the assignment is removed. Each event raises a change notice for Counts so bindings read the
 * getter again. ResetCounts passes the master to CountsHelper, and the completion handler
 * registered in the constructor turns the worker's result into a pass/fail
 * ResetCountsCompleteEvent.
 */
using DorlaTia.BlackfinCore;
using Helpers;
using System.ComponentModel;
using System.Collections.Generic;

namespace PeopleCounterModel
{
    public class CountsViewModel : ViewModelBase
    {
        public System.Collections.Generic.List<uint> Counts
        {
            get
            {
                // If there is no model, group or master, a new empty list is returned, so bindings
                // always get a list rather than null.
                if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                {
                    return Model.CurrentVirtualBlackfinGroup.Master.ResultData.Counts;
                }
                else
                {
                    return new System.Collections.Generic.List<uint>();
                }
            }
        }

        //==============================================================================
        private CountsHelper m_countsHelper = new CountsHelper();
        //==============================================================================
        public CountsViewModel()
        {
            // Registered once here, so every reset started by ResetCounts reports back through
            // ResetCountsComplete.
            m_countsHelper.AddCompleteHandler(CountsHelper.CountsHelperType.RESET_COUNTS, new RunWorkerCompletedEventHandler(ResetCountsComplete));

        }
        //==============================================================================
        public void ResetCounts()
        {
            if (Model == null) throw new System.Exception("CountsViewModel ResetCounts Model null");
            // Expects the model to have a current group with a master, since both are used without
            // a check.
            m_countsHelper.StartResetCounts(Model.CurrentVirtualBlackfinGroup.Master);
        }
        //==============================================================================
        public delegate void ResetCountsCompleteDelegate(bool pass);
        public event ResetCountsCompleteDelegate ResetCountsCompleteEvent;
        private void ResetCountsComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ResetCountsCompleteEvent != null)
            {
                // A pass needs no error, no cancellation and a non-null result. A cancelled run
                // reports false even if it produced a result.
                ResetCountsCompleteEvent(e.Error == null && !e.Cancelled && e.Result != null);
            }
        }
        //==============================================================================
        public override void ModelUpdated(PeopleCounterModelMain.MODEL_UPDATE_TYPE updateType)
        {
            switch (updateType)
            {
                case PeopleCounterModelMain.MODEL_UPDATE_TYPE.VBF_GROUP_ASSIGNMENT_MADE:
                    if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                    {
                        // Each count update from the master triggers Master_CurrentCountDataEvent.
                        Model.CurrentVirtualBlackfinGroup.Master.CurrentCountDataEvent += Master_CurrentCountDataEvent;
                    }
                    break;

                case PeopleCounterModelMain.MODEL_UPDATE_TYPE.VBF_GROUP_ASSIGNMENT_REMOVED:
                    if (Model != null && Model.CurrentVirtualBlackfinGroup != null && Model.CurrentVirtualBlackfinGroup.Master != null)
                    {
                        // Unsubscribes from whichever master is current when the removal notice
                        // arrives.
                        Model.CurrentVirtualBlackfinGroup.Master.CurrentCountDataEvent -= Master_CurrentCountDataEvent;
                    }
                    break;
            }
            // The base class handles the update after the subscription change.
            base.ModelUpdated(updateType);
        }

        private void Master_CurrentCountDataEvent(object sender, BlackfinEventArgs<ResultDataCommsStruct> data)
        {
            // The event data is ignored. The change notice makes bindings read Counts again, which
            // returns the master's live list.
            NotifyPropertyChanged("Counts");
        }
    }
}
