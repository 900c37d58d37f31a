/*
 * Runs a step-by-step setup wizard for a network of counting units. The steps are an initial scan
 * (flash tables, build versions, ID check, device logs), an optional relay node setup, a topology
 * scan, a walk through each unit's settings, a save chain, and a summary. Each step calls an
 * asynchronous view-model operation. The view model then raises a Progress event, which adds to a
 * progress bar, and a Complete event, which records a pass flag and, depending on m_currentState,
 * starts the next operation or switches the visual state. Next, Previous and Retry branch on the
 * same state, and Retry uses the pass flags to rerun the first step that failed. ViewModel must be
 * assigned before OpenWizard runs.
 */
using PeopleCounterModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Global;
using DorlaTia.BlackfinCore;

namespace PeopleCounterUserControlsPort
{
    public partial class Wizard : UserControl
    {
        /// <summary>
        /// Handlers receive "finished" from Close_Click and "restore" from Restore_Click.
        /// </summary>
        public delegate void WizardFinished(string wizardFinished);
        /// <summary>
        /// Stays null when nobody subscribes, so both raisers check it before invoking.
        /// </summary>
        public event WizardFinished WizardFinishedEvent;

        /// <summary>
        /// Assigning the view model binds the XAML to it and wires every operation's Complete and
        /// Progress events to the handlers below, so this must happen before OpenWizard.
        /// </summary>
        public PeopleCounterModel.WizardViewModel ViewModel
        {
            // Only this class and subclasses can read the view model back.
            protected get
            {
                return m_viewModel;
            }
            set
            {
                // A null view model would make every later handler throw, so it is rejected at
                // assignment.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                
                m_viewModel = value;
                // Setting DataContext makes the XAML bindings resolve against the view model's
                // properties.
                DataContext = m_viewModel;

                // hook up events
                m_viewModel.GetAllFlashTableCompleteEvent += GetAllFlashTableComplete;
                // Each long-running operation has a Complete and a Progress event, and each gets
                // its own handler so the state machine can tell which step finished.
                m_viewModel.GetAllFlashTableProgressEvent += GetAllFlashTableProgress;
                m_viewModel.GetGroupWorldInfoCompleteEvent += GetGroupWorldInfoComplete;
                m_viewModel.GetGroupWorldInfoProgressEvent += GetGroupWorldInfoProgress;
                m_viewModel.MakeAllPermenantCompleteEvent += MakeAllPermComplete;
                m_viewModel.MakeAllPermenantProgressEvent += MakeAllPermProgress;
                m_viewModel.ResetDeviceLogCompleteEvent += ResetDeviceLogComplete;
                m_viewModel.ResetDeviceLogProgressEvent += ResetDeviceLogProgress;
                m_viewModel.WriteSpecificSettingsCompleteEvent += WriteSpecificFlashSettingsComplete;
                m_viewModel.WriteSpecificSettingsProgressEvent += WriteSpecificFlashSettingsProgress;
                m_viewModel.GetTopologyCompleteEvent += GetTopologyComplete;
                m_viewModel.GetTopologyProgressEvent += GetTopologyProgress;
                m_viewModel.WriteIDsCompleteEvent += WriteIDsCompleteEvent;
                m_viewModel.WriteIDsProgressEvent += WriteIDsProgressEvent;
                m_viewModel.GetGroupFlashSettingsCompleteEvent += GetGroupFlashSettingsCompleteEvent;
                m_viewModel.GetGroupFlashSettingsProgressEvent += GetGroupFlashSettingsProgressEvent;
                m_viewModel.GetAllBuildVersionsCompleteEvent += GetAllBuildVersionsComplete;
                m_viewModel.GetAllBuildVersionsProgressEvent += GetAllBuildVersionsProgress;
                m_viewModel.GetAllDeviceLogsCompleteEvent += GetAllDeviceLogsCompleteEvent;
                m_viewModel.GetAllDeviceLogsProgressEvent += GetAllDeviceLogsProgressEvent;
            }
        }
#region event_handlers
        /// <summary>
        /// Last link of the save chain (WriteSpecificFlashSettings, MakeAllPermenant,
        /// GetGroupFlashTable, GetGroupWorldInfo, ResetDeviceLogs). Its result decides whether the
        /// save screen shows success or a diagnostics failure.
        /// </summary>
        private void ResetDeviceLogComplete(bool pass)
        {
            // The flag is read by retryButton_Click, which reruns this step only if every earlier
            // save step has passed.
            if (pass)
            {
                m_resetDeviceLogsPassed = true;
            }
            else
            {
                m_resetDeviceLogsPassed = false;
            }

            switch (m_currentState)
            {
                case (WizardState.SAVE_GROUP):
                    if (pass)
                    {
                        VisualStateManager.GoToState(this, "SavePassed", false);
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, "FailedDiagnostics", false);
                    }
                    break;
                default:
                    // The parts are joined without separators, so in INITIAL_CHECK the text reads
                    // "State: INITIAL_CHECKShould be: SAVE_GROUPResetDeviceLogComplete".
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.SAVE_GROUP.ToString() + "ResetDeviceLogComplete";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }
        private void ResetDeviceLogProgress(int percent)
        {
            // Unlike the other progress handlers, this one adds to the save bar in any state. The
            // value is treated as an increment, which is why each step sets the bar to 0 before it
            // starts.
            progressBarSave.Value += percent;
        }

        /// <summary>
        /// Only the device-log step in ALL_DEVICE_LOGS moves the initial-check bar. Reports that
        /// arrive in any other state are dropped.
        /// </summary>
        private void GetAllDeviceLogsProgressEvent(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.ALL_DEVICE_LOGS):
                    progressBarInitialCheck.Value += percent;
                    break;
            }
        }
        /// <summary>
        /// Ends the device-log step started by DoErrorCheck. A successful read with errors in the
        /// network stops the wizard on a failure screen; a clean read moves on to the relay or
        /// topology step.
        /// </summary>
        private void GetAllDeviceLogsCompleteEvent(bool pass)
        {
            // The failure tree is filled before the pass check, so it shows the view model's
            // current error list on every outcome.
            DeviceLogFailureTree.ItemsSource = m_viewModel.DeviceLogErrors;
            if (pass)
            {
                m_getAllDeviceLogsPassed = true;
            }
            else
            {
                m_getAllDeviceLogsPassed = false;
            }
            
            switch (m_currentState)
            {
                case (WizardState.ALL_DEVICE_LOGS):
                    if (pass)
                    {
                        // A pass only means the logs were read. CheckFullNetworkForErrors then
                        // decides whether they contain errors that block setup.
                        if (ViewModel.CheckFullNetworkForErrors())
                        {
                            VisualStateManager.GoToState(this, "InitialCheckDeviceLogFail", false);
                        }
                        else 
                        {
                            DoRelayCheckNextState();
                        }
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, "GetAllDeviceLogsFail", false);
                    }
                    break;
                default:
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.INITIAL_CHECK.ToString() + "GetAllDeviceLogsCompleteEvent";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }
        /// <summary>
        /// Second step of the initial scan. commsPass says whether the versions could be read, and
        /// buildCheckPass says whether they are acceptable.
        /// </summary>
        private void GetAllBuildVersionsComplete(bool commsPass, bool buildCheckPass)
        {
            // Only communication success is recorded. If the versions were read but rejected,
            // retryButton_Click in INITIAL_CHECK has nothing to rerun.
            if (commsPass)
            {
                m_getAllBuildVersionsPassed = true;
            }
            else
            {
                m_getAllBuildVersionsPassed = false;
            }

            switch (m_currentState)
            {
                case (WizardState.INITIAL_CHECK):
                    if (commsPass)
                    {
                        if (buildCheckPass)
                        {
                            // Cleared because the bar accumulates increments and the next step
                            // reuses it.
                            progressBarInitialCheck.Value = 0;

                            // AllUniqueIDCheck already shows InitialCheckIDFail in this state, and
                            // the else branch shows it again. From that screen Next moves to
                            // ALL_UNIQUE_IDS to assign IDs.
                            if (AllUniqueIDCheck())
                            {
                                DoErrorCheck();
                            }
                            else
                            {
                                VisualStateManager.GoToState(this, "InitialCheckIDFail", false);
                            }
                        }
                        else
                        {
                            VisualStateManager.GoToState(this, "InitialCheckVersionFail", false);
                        }
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, "GetBuildVersionFail", false);
                    }
                    break;
                default:
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.INITIAL_CHECK.ToString() + "GetAllBuildVersionsComplete";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }
        /// <summary>
        /// Starts the device-log read. It is used after a clean initial scan and from Next once IDs
        /// have been written and validated.
        /// </summary>
        private void DoErrorCheck()
        {
            // The state changes before the call so the device-log handlers accept the events this
            // operation raises.
            m_currentState = WizardState.ALL_DEVICE_LOGS;
            VisualStateManager.GoToState(this, "InitialCheckState", false);
            m_viewModel.GetAllDeviceLogs();
        }
        /// <summary>
        /// Chooses the step after a clean device-log check. A mixed-type network stops the wizard.
        /// A relay network whose relay rules fail goes to relay node setup. Everything else goes
        /// straight to the topology scan.
        /// </summary>
        private void DoRelayCheckNextState()
        {
            // check if it is a mixed type network
            if (PeopleCounterModelMain.IsMixedTypeNetwork(m_viewModel.Model.Counter))
            {
                VisualStateManager.GoToState(this, "MixedTypeNetworkFail", false);
            }
            else if ((m_viewModel.Model.Counter.VirtualBlackfins[0].Board == "Relay" && m_viewModel.Model.CheckRelayRulesAllUnits() != PeopleCounterModelMain.RELAY_CHECK_RESULT.PASS))
            {
                // Only the first unit's Board decides whether the network is treated as relay.
                // From NODE_CONFIG, Next writes the relay settings in the background.
                m_currentState = WizardState.NODE_CONFIG;

                // The relay control receives every unit so the user can pick the master among
                // them.
                relayNodeConfigControl.InitializeModel(m_viewModel.AllVirtualBlackfins);
                Binding bind = new Binding();
                bind.Path = new PropertyPath("CanContinue");
                bind.ElementName = "relayNodeConfigControl";
                // Next stays enabled only while the relay control's CanContinue is true. In WPF, a
                // later direct assignment to Next.IsEnabled replaces this one-way binding.
                Next.SetBinding(Button.IsEnabledProperty, bind);
                
                VisualStateManager.GoToState(this, "RelayNodeConfig", false);
            }
            else
            {
                // The same topology start is repeated after a successful relay write in
                // Next_Click.
                m_currentState = WizardState.ALL_TOPOLOGY;
                progressBarInitialCheck.Value = 0;
                VisualStateManager.GoToState(this, "InitialCheckState", false);
                m_viewModel.GetTopology();
            }
        }
        /// <summary>
        /// Build-version progress shares the initial-check bar and counts only in INITIAL_CHECK.
        /// </summary>
        private void GetAllBuildVersionsProgress(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.INITIAL_CHECK):
                    progressBarInitialCheck.Value += percent;
                    break;
            }
        }

        /// <summary>
        /// Counts only during the save chain. The bar is cleared before the step starts.
        /// </summary>
        private void GetGroupFlashSettingsProgressEvent(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.SAVE_GROUP):
                    progressBarSave.Value += percent;
                    break;
            }
        }

        /// <summary>
        /// Third save step, after MakeAllPermComplete. On success it starts the group world-info
        /// read.
        /// </summary>
        private void GetGroupFlashSettingsCompleteEvent(bool pass)
        {
            if (pass)
            {
                m_getGroupFlashSettingsPassed = true;
            }
            else
            {
                m_getGroupFlashSettingsPassed = false;
            }

            switch (m_currentState)
            {
                case (WizardState.SAVE_GROUP):
                    if (pass)
                    {
                        // Cleared before GetGroupWorldInfo so that step's increments start from 0.
                        progressBarSave.Value = 0;
                        m_viewModel.GetGroupWorldInfo();
                    }
                    else
                    {
                        // A failed flash-table read uses the same screen as a failed world-info
                        // read.
                        VisualStateManager.GoToState(this, "SaveFailedGetFlashWorld", false);
                    }
                    break;
                default:
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.SAVE_GROUP.ToString() + "GetGroupFlashSettingsCompleteEvent";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }

        /// <summary>
        /// Second save step. It only runs after a successful flash write and, on success, reads the
        /// group flash table back.
        /// </summary>
        private void MakeAllPermComplete(bool pass)
        {
            if (pass)
            {
                m_makeAllPermPassed = true;
            }
            else
            {
                m_makeAllPermPassed = false;
            }

            switch (m_currentState)
            {
                case (WizardState.SAVE_GROUP):
                    if (pass)
                    {
                        // Each save step reuses progressBarSave, so it is cleared before the next
                        // call.
                        progressBarSave.Value = 0;
                        m_viewModel.GetGroupFlashTable();
                    }
                    else
                    {
                        // From this screen Retry finds the write flag set and the permanent flag
                        // clear, so it reruns MakeAllPermenant.
                        VisualStateManager.GoToState(this, "SaveFailedMakePermanent", false);
                    }
                    break;
                default:
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.SAVE_GROUP.ToString() + "MakeAllPermComplete";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }
        /// <summary>
        /// Counts toward the save bar only in SAVE_GROUP.
        /// </summary>
        private void MakeAllPermProgress(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.SAVE_GROUP):
                    progressBarSave.Value += percent;
                    break;
            }
        }

        /// <summary>
        /// Fourth save step; on success it resets the device logs as the final step. With no
        /// default branch, a completion outside SAVE_GROUP only records the flag.
        /// </summary>
        private void GetGroupWorldInfoComplete(bool pass)
        {
            if (pass)
            {
                m_getGroupWorldInfoPassed = true;
            }
            else
            {
                m_getGroupWorldInfoPassed = false;
            }

            switch (m_currentState)
            {
                case (WizardState.SAVE_GROUP):
                    if (pass)
                    {
                        progressBarSave.Value = 0;
                        m_viewModel.ResetDeviceLogs();
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, "SaveFailedGetFlashWorld", false);
                    }
                    break;
            }
        }
        /// <summary>
        /// World-info progress adds to the save bar only while saving.
        /// </summary>
        private void GetGroupWorldInfoProgress(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.SAVE_GROUP):
                    progressBarSave.Value += percent;
                    break;
            }
        }


        /// <summary>
        /// First save step, started by StartSaveProcedure. NODE_CONFIG is also accepted, and a
        /// passing write there continues into MakeAllPermenant just as in SAVE_GROUP.
        /// </summary>
        private void WriteSpecificFlashSettingsComplete(bool pass)
        {
            if (pass)
            {
                m_writeSpecificFlashSettingsPassed = true;
            }
            else
            {
                m_writeSpecificFlashSettingsPassed = false;
            }

            switch (m_currentState)
            {
                case (WizardState.NODE_CONFIG):
                case (WizardState.SAVE_GROUP):
                    if (pass)
                    {
                        // Cleared so the make-permanent increments start from 0.
                        progressBarSave.Value = 0;
                        m_viewModel.MakeAllPermenant();
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, "SaveFailedFlashWrite", false);
                    }
                    break;
                default:
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.SAVE_GROUP.ToString() + "WriteSpecificFlashSettingsComplete";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }
        /// <summary>
        /// Flash-write progress counts only in SAVE_GROUP, so writes completed during NODE_CONFIG
        /// leave the bar unchanged.
        /// </summary>
        private void WriteSpecificFlashSettingsProgress(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.SAVE_GROUP):
                    progressBarSave.Value += percent;
                    break;
            }
        }

        /// <summary>
        /// First step of the initial scan, started by OpenWizard and by Retry. On success it chains
        /// into the build-version read.
        /// </summary>
        private void GetAllFlashTableComplete(bool pass, PeopleCounterModelMain.VALIDATION_RESULT result)
        {
            if (pass)
            {
                m_getAllFlashSettingsPassed = true;
            }
            else
            {
                m_getAllFlashSettingsPassed = false;
            }

            switch (m_currentState)
            {
                case (WizardState.INITIAL_CHECK):
                    if (pass)
                    {
                        // The build-version step reuses the same bar, so it is cleared before that
                        // step starts.
                        progressBarInitialCheck.Value = 0;
                        m_viewModel.GetAllBuildVersions();
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, "ScanFailedFlashGet", false);
                    }
                    break;
                default:
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.INITIAL_CHECK.ToString() + "GetAllFlashTableComplete";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }
        /// <summary>
        /// Flash-table progress adds to the initial-check bar only in INITIAL_CHECK.
        /// </summary>
        private void GetAllFlashTableProgress(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.INITIAL_CHECK):
                    progressBarInitialCheck.Value += percent;
                    break;
            }
        }

        /// <summary>
        /// Ends the topology scan. With more than one group, the user picks one in NetworkTree.
        /// With one group, the units' versions are checked and then positions and node lists are
        /// verified by DoInitialConfigure.
        /// </summary>
        private void GetTopologyComplete(bool commsPass, bool topologyPass)
        {
            if (commsPass)
            {
                // Records only communication success. A topology that was read but failed
                // topologyPass leaves this true, so Retry will not rescan.
                m_gotTopology = true;
            }
            else
            {
                m_gotTopology = false;
            }

            switch (m_currentState)
            {
                case (WizardState.ALL_TOPOLOGY):
                    if (commsPass)
                    {
                        if (topologyPass)
                        {
                            if (ViewModel.Model.AllVirtualBlackfinGroups.Count > 1)
                            {
                                // From here NetworkTree_SelectionChanged makes the picked group
                                // current, and Next in MULTI_NETWORK continues with it.
                                VisualStateManager.GoToState(this, "InitialCheckMultipleNetworks", false);
                                NetworkTree.ItemsSource = m_viewModel.Networks;
                                m_topologySubState = TopologySubState.MULTI_NETWORK;
                            }
                            else if (ViewModel.Model.AllVirtualBlackfinGroups != null)
                            {
                                // If we make it here, we have a single network and it's all good
                                m_topologySubState = TopologySubState.SINGLE_NETWORK;
                                
                                // One flag serves both loops. The first loop returns as soon as it
                                // fails, so the flag is still true when the second loop starts.
                                bool isValid = true;
                                // The loops below read CurrentVirtualBlackfinGroup, so the first
                                // group must be made current before them.
                                ViewModel.Model.SetCurrentActiveVirtualBlackfinInfo(ViewModel.Model.AllVirtualBlackfinGroups[0]);
                                // check that network version is the same as current version
                                foreach (VirtualBlackfin vbf in ViewModel.Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                                {
                                    // Failing the 321 check on any unit is fatal: the wizard stays
                                    // in ALL_TOPOLOGY on a version failure screen with no way
                                    // forward from Next.
                                    if (!PeopleCounterModelMain.VerifyPeopleCounterNetworkVersion(vbf, 321))
                                    {
                                        isValid = false;
                                        break;
                                    }
                                }
                                if (!isValid)
                                {
                                    VisualStateManager.GoToState(this, "SingleCounterGroupVersionFail", false);
                                    return;
                                }
                                
                                // check that network version is newer than old version
                                foreach (VirtualBlackfin vbf in ViewModel.Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                                {
                                    // Failing the 378 check only produces a warning. The WARN
                                    // state lets Next continue anyway.
                                    if (!PeopleCounterModelMain.VerifyPeopleCounterNetworkVersion(vbf, 378))
                                    {
                                        isValid = false;
                                        break;
                                    }
                                }
                                
                                // reset the network to the first one
                                ViewModel.Model.SetCurrentActiveVirtualBlackfinInfo(ViewModel.Model.AllVirtualBlackfinGroups[0]);
                                if (!isValid)
                                {
                                    VisualStateManager.GoToState(this, "InitialCheckVersionWarning", false);
                                    // In WARN, Next switches back to ALL_TOPOLOGY and calls
                                    // DoInitialConfigure, so accepting the warning resumes at this
                                    // same point.
                                    m_currentState = WizardState.WARN;
                                    return;
                                }
                                
                                DoInitialConfigure();
                            }
                        }
                        else
                        {
                            VisualStateManager.GoToState(this, "TopologyEpicFail", false);
                        }
                    }
                    else
                    {
                        VisualStateManager.GoToState(this, "GetTopologyFail", false);
                    }
                    break;
                default:
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.ALL_TOPOLOGY.ToString() + "GetTopologyComplete";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }
        
        /// <summary>
        /// Decides whether the chosen group can be saved as it stands. It is called in ALL_TOPOLOGY
        /// from GetTopologyComplete and from Next. VerifyUnitPositions shows the scan result for
        /// that state and sets m_verifyPassed.
        /// </summary>
        private void DoInitialConfigure()
        {
            {
                // Forces the sub-state to SINGLE_NETWORK, so the next Next click in ALL_TOPOLOGY
                // saves. This applies even when the group was picked from several networks.
                m_topologySubState = TopologySubState.SINGLE_NETWORK;
                {
                    if (VerifyUnitPositions())
                    {
                        // Check here that we are good to go, if yes skip the ID confugure
                        if (VerifyGroupConsistantWorld())
                        {
                            // Both checks passed, so the state stays ALL_TOPOLOGY and the next
                            // Next click goes straight to the save procedure.
                            VisualStateManager.GoToState(this, "ScanCompletedPassed", false);
                            return;
                        }
                        else
                        {
                            // Shows found versus expected nodes. m_verifyPassed is already false
                            // from VerifyGroupConsistantWorld, so the unit walk below follows.
                            ConsistantWorldFail();
                        }
                    }
                    // The walk starts at 0 because Next in CONFIGURE_GROUP first moves to the next
                    // unit, which should be index 1.
                    m_viewModel.Index = 0;
                    m_currentState = WizardState.CONFIGURE_GROUP;
                }
            }
        }

        /// <summary>
        /// Topology progress adds to the initial-check bar only in ALL_TOPOLOGY.
        /// </summary>
        private void GetTopologyProgress(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.ALL_TOPOLOGY):
                    progressBarInitialCheck.Value += percent;
                    break;
            }
        }

        /// <summary>
        /// Ends the ID write started from the last unit of the ID walk. After a successful write,
        /// the IDs are validated again.
        /// </summary>
        private void WriteIDsCompleteEvent(bool pass)
        {
            if (pass)
            {
                m_writeIDsPassed = true;
            }
            else
            {
                m_writeIDsPassed = false;
            }

            switch (m_currentState)
            {
                case (WizardState.ALL_UNIQUE_IDS):
                    if (pass)
                    {
                        // On a validation failure the state drops back to INITIAL_CHECK, so Next
                        // restarts the ID walk from the first unit. Results other than the three
                        // cases change nothing.
                        PeopleCounterModelMain.VALIDATION_RESULT result = m_viewModel.ValidateIDs;
                        switch (result)
                        {
                            case (PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNCONFIGURED):
                                VisualStateManager.GoToState(this, "VerifyFailed127", false);
                                m_initialIDCheckPassed = false;
                                m_verifyPassed = false;
                                m_currentState = WizardState.INITIAL_CHECK;
                                break;
                            case (PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNIQUE):
                                VisualStateManager.GoToState(this, "VerifyFailedUniqueIDs", false);
                                m_initialIDCheckPassed = false;
                                m_verifyPassed = false;
                                m_currentState = WizardState.INITIAL_CHECK;
                                break;
                            case (PeopleCounterModelMain.VALIDATION_RESULT.PASS):
                                VisualStateManager.GoToState(this, "VerifyPassed", false);
                                // With this flag set, the next Next click in ALL_UNIQUE_IDS skips
                                // the walk and runs the device-log check.
                                m_initialIDCheckPassed = true;
                                m_verifyPassed = true;
                                break;
                        }
                    }
                    else
                    {
                        // State stays ALL_UNIQUE_IDS with m_writeIDsPassed false, so Retry
                        // rewrites the IDs.
                        VisualStateManager.GoToState(this, "VerifyFailedWriteIDs", false);
                    }
                    break;
                default:
                    textboxStateFailDebug.Text = "State: " + m_currentState.ToString() + "Should be: " + WizardState.ALL_UNIQUE_IDS.ToString() + "WriteIDsCompleteEvent";
                    VisualStateManager.GoToState(this, "StateFail", false);
                    break;
            }
        }
        /// <summary>
        /// ID-write progress goes to the verify bar, which Next clears before starting the write.
        /// </summary>
        private void WriteIDsProgressEvent(int percent)
        {
            switch (m_currentState)
            {
                case (WizardState.ALL_UNIQUE_IDS):
                    progressBarVerify.Value += percent;
                    break;
            }
        }

        /// <summary>
        /// Reacts to binding validation on the settings fields. A field gets a red background when
        /// an error is added and a white one when it is removed. The red backgrounds are the only
        /// record of which fields are still invalid. Afterwards Next is enabled only if the view
        /// model reports every field valid.
        /// </summary>
        private void grid_BindingValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                (e.OriginalSource as Control).Background = new SolidColorBrush(Colors.Red);

                switch (m_currentState)
                {
                    case (WizardState.ALL_UNIQUE_IDS):
                        GoToConfigureIDError();
                        break;
                    case (WizardState.CONFIGURE_GROUP):
                        GoToConfigureError();
                        break;
                }
            }
            else if (e.Action == ValidationErrorEventAction.Removed)
            {
                (e.OriginalSource as Control).Background = new SolidColorBrush(Colors.White);
                // Only direct TextBox children of Configure are counted. Example: two fields are
                // red and one is fixed, so numInvalid is 1 and the error layout stays.
                int numInvalid = 0;

                foreach (UIElement element in Configure.Children)
                {
                    if (element is TextBox)
                    {
                        TextBox tb = element as TextBox;
                        Color backgroundColor = (tb.Background as SolidColorBrush).Color;
                        if (backgroundColor == Colors.Red)
                        {
                            numInvalid += 1;
                        }
                    }
                }

                if (numInvalid > 0)
                {
                    switch (m_currentState)
                    {
                        case (WizardState.ALL_UNIQUE_IDS):
                            GoToConfigureIDError();
                            break;
                        case (WizardState.CONFIGURE_GROUP):
                            GoToConfigureError();
                            break;
                    }
                }
                else
                {
                    switch (m_currentState)
                    {
                        case (WizardState.ALL_UNIQUE_IDS):
                            // Index 1 is the first unit, which has its own layout; every other
                            // index uses the normal one.
                            if (m_viewModel.Index == 1)
                            {
                                GoToConfigureIDFirstUnit();
                            }
                            else
                            {
                                GoToConfigureIDNormal();
                            }
                            break;
                        case (WizardState.CONFIGURE_GROUP):
                            if (m_viewModel.Index == 1)
                            {
                                GoToConfigureFirstUnit();
                            }
                            else
                            {
                                GoToConfigureNormal();
                            }
                            break;
                    }
                }
            }

            // This direct assignment decides Next's enabled state after every validation change,
            // whatever the error count was.
            if (m_viewModel.AllFieldsValid())
            {
                Next.IsEnabled = true;
            }
            else
            {
                Next.IsEnabled = false;
            }
        }
#endregion event_handlers
        public Wizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Current wizard step. Every Complete handler acts only when the state matches its step
        /// and shows StateFail otherwise. Next_Click has no case for SUMMARY, so Next does nothing
        /// there.
        /// </summary>
        private enum WizardState
        {
            INITIAL_CHECK,
            WARN,
            NODE_CONFIG,
            ALL_UNIQUE_IDS,
            ALL_DEVICE_LOGS,
            ALL_TOPOLOGY,
            CONFIGURE_GROUP,
            SAVE_GROUP,
            SUMMARY
        }

        /// <summary>
        /// Decides what Next does in ALL_TOPOLOGY: MULTI_NETWORK checks the group picked in
        /// NetworkTree, and SINGLE_NETWORK starts the save.
        /// </summary>
        private enum TopologySubState
        {
            MULTI_NETWORK,
            SINGLE_NETWORK
        }


        /// <summary>
        /// Starts or restarts the wizard. It clears all three bars and every pass flag so Retry
        /// sees a fresh run, restores the unit choice from GlobalData, and starts the flash-table
        /// read that begins the initial scan.
        /// </summary>
        public void OpenWizard()
        {
            // reset progress bars
            progressBarInitialCheck.Value = 0;
            progressBarSave.Value = 0;
            progressBarVerify.Value = 0;

            m_unitOfMeasurement = GlobalData.unitmeasurement;

            m_currentState = WizardState.INITIAL_CHECK;
            m_topologySubState = TopologySubState.MULTI_NETWORK;
            // The ID walk and the configure walk both set Index to 0 before their first move, so
            // this starting value is later replaced.
            m_viewModel.Index = 1;

            m_verifyPassed = false;
            m_initialIDCheckPassed = false;
            m_writeSpecificFlashSettingsPassed = false;
            m_getGroupWorldInfoPassed = false;
            m_getAllFlashSettingsPassed = false;
            m_getGroupFlashSettingsPassed = false;
            m_makeAllPermPassed = false;
            m_resetDeviceLogsPassed = false;
            m_gotTopology = false;
            m_getAllBuildVersionsPassed = false;
            m_writeIDsPassed = false;
            m_getAllDeviceLogsPassed = false;
            m_configureGroupFailed = false;

            VisualStateManager.GoToState(this, "InitialCheckState", false);

            // Setting IsChecked can raise the radio handlers, which write the same unit back to
            // GlobalData.
            if (m_unitOfMeasurement == Global.UnitOfMeasurement.Metric)
            {
                radioMetric.IsChecked = true;
                radioImperial.IsChecked = false;
            }
            else
            {
                radioImperial.IsChecked = true;
                radioMetric.IsChecked = false;
            }

            // All LEDs are switched off first so no unit is left flashing from an earlier run.
            m_viewModel.TurnOffAllLEDs();

            m_viewModel.GetAllFlashTable();
        }
        #region event_handlers
        /// <summary>
        /// Hides the wizard and stops the current unit's LEDs before telling the host it finished.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            m_viewModel.TurnOffLEDs();

            if (WizardFinishedEvent != null)
            {
                WizardFinishedEvent("finished");
            }
        }

        /// <summary>
        /// Advances the wizard. What it does depends on the current step and sometimes on stored
        /// pass flags or the topology sub-state.
        /// </summary>
        private void Next_Click(object sender, RoutedEventArgs e)
        {
            switch (m_currentState)
            {
                case (WizardState.INITIAL_CHECK):
                    // Reached from an ID failure. Index goes to 0 and MoveToNextVirtualBlackfin
                    // selects the first unit before its page is shown.
                    m_currentState = WizardState.ALL_UNIQUE_IDS;
                    m_viewModel.Index = 0;
                    m_viewModel.MoveToNextVirtualBlackfin();
                    GoToConfigureIDFirstUnit();
                    break;
                case (WizardState.WARN):
                    m_currentState = WizardState.ALL_TOPOLOGY;
                    DoInitialConfigure();
                    break;
                // While walking units for IDs, Next moves to the following unit. After the last
                // unit, MoveToNextVirtualBlackfin returns false and the IDs are written. Once the
                // write has validated, Next runs the device-log check.
                case (WizardState.ALL_UNIQUE_IDS):
                    m_viewModel.TurnOffLEDs();
                    if (m_initialIDCheckPassed)
                    {
                        progressBarInitialCheck.Value = 0;
                        DoErrorCheck();
                    }
                    else if (!m_viewModel.MoveToNextVirtualBlackfin())
                    {
                        progressBarVerify.Value = 0;
                        VisualStateManager.GoToState(this, "VerifyState", false);
                        m_viewModel.WriteIDs();
                    }
                    else
                    {
                        GoToConfigureIDNormal();
                    }
                    break;
                // Applies the master chosen in the relay control to every unit, then writes the
                // relay flash settings on a BackgroundWorker so the UI stays responsive.
                case (WizardState.NODE_CONFIG):
                    progressBarNodeConfig.Value = 0;
                    ViewModel.Model.SetRelayMasterAllUnits(relayNodeConfigControl.GetMaster());
                    VisualStateManager.GoToState(this, "NodeConfigWaiting", false);
                    BackgroundWorker w = new BackgroundWorker();
                    w.ProgressChanged += (object obj, ProgressChangedEventArgs args) =>
                    {
                        // A BackgroundWorker started from the UI thread raises ProgressChanged on
                        // that thread, so the bar can be set directly.
                        progressBarNodeConfig.Value = args.ProgressPercentage;
                    };
                    w.WorkerReportsProgress = true;
                    w.DoWork += delegate(object obj, DoWorkEventArgs args)
                    {
                        int step = 0;
                        // Each unit takes three writes, so each step is worth 100/(units*3).
                        // Example: 4 units give 8.33 per step, reporting 0, 8, 16 and so on up to
                        // 91, then 100. With no units, the float division yields infinity without
                        // throwing, the loop is skipped, and only 100 is reported.
                        double incr = 100.0f / (ViewModel.Model.Counter.VirtualBlackfins.Count * 3);
                        foreach (VirtualBlackfin vbf in ViewModel.Model.Counter.VirtualBlackfins)
                        {
                            vbf.WriteSetFlashTableEntrys(Helpers.RelayWorkerHelper.FlashSettings);
                            w.ReportProgress((int)(incr * step++));
                            vbf.WriteFlashWriteTable();
                            w.ReportProgress((int)(incr * step++));
                            vbf.WriteGetFlashTableEntrys(Helpers.RelayWorkerHelper.FlashSettings);
                            w.ReportProgress((int)(incr * step++));
                        }
                        w.ReportProgress(100);
                    };
                    // An exception thrown in DoWork arrives here as args.Error. This handler also
                    // runs on the UI thread.
                    w.RunWorkerCompleted += delegate(object obj, RunWorkerCompletedEventArgs args)
                    {
                        // A failed write returns to the relay node screen so Next can run it again.
                        if (args.Error != null)
                        {
                            VisualStateManager.GoToState(this, "RelayNodeConfig", false);
                            return;
                        }
                        // After a successful relay write, the topology scan starts just as it does
                        // in DoRelayCheckNextState.
                        m_currentState = WizardState.ALL_TOPOLOGY;
                        progressBarInitialCheck.Value = 0;
                        VisualStateManager.GoToState(this, "InitialCheckState", false);
                        m_viewModel.GetTopology();
                    };
                    w.RunWorkerAsync();
                    break;
                // LEDs are switched off before the next group or the save takes over.
                case (WizardState.ALL_TOPOLOGY):
                    m_viewModel.TurnOffAllLEDs();
                    switch (m_topologySubState) // go to next network
                    {
                        case (TopologySubState.MULTI_NETWORK): // attempt to pick new network

                            bool isValid = true;

                            if (m_currentState != WizardState.WARN)
                            {
                                // Checks the group selected in NetworkTree, which
                                // NetworkTree_SelectionChanged made current and already checked
                                // against 321.
                                foreach (VirtualBlackfin vbf in ViewModel.Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                                {
                                    if (!PeopleCounterModelMain.VerifyPeopleCounterNetworkVersion(vbf, 378))
                                    {
                                        isValid = false;
                                        break;
                                    }
                                }
                            }
                            if (!isValid)
                            {
                                VisualStateManager.GoToState(this, "InitialCheckVersionWarning", false);
                                m_currentState = WizardState.WARN;
                                return;
                            }                            
                            // DoInitialConfigure switches the sub-state to SINGLE_NETWORK, so the
                            // next Next click here saves.
                            DoInitialConfigure();
                            break;
                        case (TopologySubState.SINGLE_NETWORK): // save and exit
                            m_currentState = WizardState.SAVE_GROUP;
                            StartSaveProcedure();
                            break;
                    }
                    break;
                // Walks the group's units for position settings. After the last unit, positions
                // are verified. A pass leads to the save on the next click, and a failure restarts
                // the walk on the next click.
                case (WizardState.CONFIGURE_GROUP):
                    m_viewModel.TurnOffLEDs();
                    // After a failed verify, the walk restarts. Index 0 plus the move below lands
                    // back on the first unit.
                    if (m_configureGroupFailed)
                    {
                        m_viewModel.Index = 0;
                        GoToConfigureFirstUnit();
                        m_configureGroupFailed = false;
                    }
                    // m_verifyPassed comes from the last VerifyUnitPositions or
                    // VerifyGroupConsistantWorld call.
                    if (m_verifyPassed)
                    {
                        m_currentState = WizardState.SAVE_GROUP;
                        StartSaveProcedure();
                    }
                    else if (!m_viewModel.MoveToNextVirtualBlackfinInGroup())
                    {
                        VisualStateManager.GoToState(this, "VerifyState", false);
                        // In CONFIGURE_GROUP, VerifyUnitPositions itself shows VerifyPassed or one
                        // of the failure screens.
                        if (VerifyUnitPositions())
                        {
                            VisualStateManager.GoToState(this, "VerifyPassed", false);
                        }
                        else
                        {
                            m_configureGroupFailed = true;
                        }
                    }
                    else
                    {
                        if (m_viewModel.Index == 1)
                        {
                            GoToConfigureFirstUnit();
                        }
                        else
                        {
                            GoToConfigureNormal();
                        }
                    }
                    break;
                case (WizardState.SAVE_GROUP):
                    // Reached from the save-passed screen. The summary shows one master plus the
                    // group's node and video-unit counts.
                    textMasters.Text = "1";
                    textSlaves.Text = ViewModel.Model.CurrentVirtualBlackfinGroup.Nodes.Count.ToString();
                    textValcams.Text = ViewModel.Model.CurrentVirtualBlackfinGroup.VideoUnits.Count.ToString();
                    VisualStateManager.GoToState(this, "SummaryState", false);
                    m_currentState = WizardState.SUMMARY;
                    break;
            }
        }

        /// <summary>
        /// Moves back through the units in the two walks. A false result from the move means the
        /// first unit is reached, so the first-unit layout is shown.
        /// </summary>
        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            switch (m_currentState)
            {
                case (WizardState.ALL_UNIQUE_IDS):
                    m_viewModel.TurnOffLEDs();
                    if (!m_viewModel.MoveToPreviousVirtualBlackfin())
                    {
                        GoToConfigureIDFirstUnit();
                    }
                    else
                    {
                        GoToConfigureIDNormal();
                    }
                    break;
                case (WizardState.CONFIGURE_GROUP):
                    m_viewModel.TurnOffLEDs();
                    if (!m_viewModel.MoveToPreviousVirtualBlackfinInGroup())
                    {
                        GoToConfigureFirstUnit();
                    }
                    else
                    {
                        GoToConfigureNormal();
                    }
                    break;
            }
        }

        /// <summary>
        /// Moving focus away and back on each key release pushes the TextBox text through its
        /// binding, because WPF TextBox.Text bindings update the source on LostFocus by default.
        /// Validation therefore runs while typing.
        /// </summary>
        private void textBox_KeyUp(object sender, KeyEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t != null)
            {
                // trigger a change to all bindings
                Focus.Focus();
            }

            (sender as TextBox).Focus();
        }

        /// <summary>
        /// The chosen unit is stored both here and in GlobalData, which OpenWizard reads on the
        /// next start.
        /// </summary>
        private void radioMetric_Checked(object sender, RoutedEventArgs e)
        {
            m_unitOfMeasurement = Global.UnitOfMeasurement.Metric;
            GlobalData.unitmeasurement = m_unitOfMeasurement;
        }

        /// <summary>
        /// Metric being unchecked is taken to mean imperial, so only radioMetric needs handlers.
        /// </summary>
        private void radioMetric_Unchecked(object sender, RoutedEventArgs e)
        {
            m_unitOfMeasurement = Global.UnitOfMeasurement.Imperial;
            GlobalData.unitmeasurement = m_unitOfMeasurement;
        }

        /// <summary>
        /// Unlike Close_Click, this switches off every unit's LEDs and reports "restore".
        /// </summary>
        private void Restore_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;
            m_viewModel.TurnOffAllLEDs();

            if (WizardFinishedEvent != null)
            {
                WizardFinishedEvent("restore");
            }
        }

        /// <summary>
        /// Shows the first-unit page in the chosen measurement unit. The total counts the master
        /// plus the group's nodes; for example, 3 nodes show as 4. The LEDs flash so the physical
        /// unit can be found.
        /// </summary>
        private void GoToConfigureFirstUnit()
        {
            if (m_unitOfMeasurement == UnitOfMeasurement.Metric)
            {
                VisualStateManager.GoToState(this, "ConfigureMetricFirstUnit", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "ConfigureImperialFirstUnit", false);
            }
            unitCountCurrentUnit.Text = m_viewModel.Index.ToString();
            unitCountTotalUnits.Text = (ViewModel.Model.CurrentVirtualBlackfinGroup.Nodes.Count + 1).ToString();
            m_viewModel.FlashLEDs();
        }

        /// <summary>
        /// Same as the first-unit page but with the normal layout, used for units after the first.
        /// </summary>
        private void GoToConfigureNormal()
        {
            if (m_unitOfMeasurement == UnitOfMeasurement.Metric)
            {
                VisualStateManager.GoToState(this, "ConfigureMetric", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "ConfigureImperial", false);
            }
            unitCountCurrentUnit.Text = m_viewModel.Index.ToString();
            unitCountTotalUnits.Text = (ViewModel.Model.CurrentVirtualBlackfinGroup.Nodes.Count + 1).ToString();
            m_viewModel.FlashLEDs();
        }

        /// <summary>
        /// The total counts every unit in the whole counter whose Board is not "ValCam". For
        /// example, 5 units including 1 ValCam show 4.
        /// </summary>
        private void GoToConfigureIDFirstUnit()
        {
            var nonValCams =
            from vbf in m_viewModel.Model.Counter.VirtualBlackfins
            where vbf.Board != "ValCam"
            select vbf;

            unitCountCurrentUnit.Text = m_viewModel.Index.ToString();
            unitCountTotalUnits.Text = nonValCams.Count().ToString();

            VisualStateManager.GoToState(this, "ConfigureIDFirstUnit", false);
            m_viewModel.FlashLEDs();
        }

        /// <summary>
        /// Normal-layout counterpart of the first ID page, with the same total.
        /// </summary>
        private void GoToConfigureIDNormal()
        {
            var nonValCams =
                from vbf in m_viewModel.Model.Counter.VirtualBlackfins
                where vbf.Board != "ValCam"
                select vbf;

            unitCountCurrentUnit.Text = m_viewModel.Index.ToString();
            unitCountTotalUnits.Text = nonValCams.Count().ToString();

            VisualStateManager.GoToState(this, "ConfigureID", false);
            m_viewModel.FlashLEDs();
        }

        /// <summary>
        /// Error layout for the configure walk, chosen by measurement unit.
        /// </summary>
        private void GoToConfigureError()
        {
            if (m_unitOfMeasurement == UnitOfMeasurement.Metric)
            {
                VisualStateManager.GoToState(this, "ConfigureMetricError", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "ConfigureImperialError", false);
            }
        }

        private void GoToConfigureIDError()
        {
            VisualStateManager.GoToState(this, "ConfigureIDError", false);
        }

        /// <summary>
        /// Fills the invalid-node screen. Expected lists the view-model master's flash NodeList;
        /// for example, bytes 2 and 3 become "2,3" after the trailing comma is trimmed. Found lists
        /// the CanIDs of the group's other units that are not ValCam.
        /// </summary>
        private void ConsistantWorldFail()
        {
            string foundText = "";
            string expectText = "";

            VirtualBlackfin master = m_viewModel.Master;

            List<byte> nodeList = master.FlashTable.NodeList;
            // An empty node list shows "None" rather than an empty field.
            if (nodeList.Count > 0)
            {
                foreach (byte b in nodeList)
                {
                    expectText += b.ToString() + ",";
                }
            }
            else
            {
                expectText = "None";
            }

            // A group with only one unit has no other units, so "None" is shown.
            if (ViewModel.Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins.Count > 1)
            {
                foreach (VirtualBlackfin found in ViewModel.Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                {
                    if (found != m_viewModel.Master && found.Board != "ValCam")
                    {
                        foundText += found.CanID.ToString() + ",";
                    }
                }
            }
            else
            {
                foundText = "None";
            }

            NodesFound.Text = foundText.TrimEnd(new char[] { ',' });
            NodesExpected.Text = expectText.TrimEnd(new char[] { ',' });
            VisualStateManager.GoToState(this, "InvalidNodeConfigurationState", false);
        }

        /// <summary>
        /// Returns false only for FAIL_UNCONFIGURED or FAIL_UNIQUE while in INITIAL_CHECK, and then
        /// shows InitialCheckIDFail itself. Every other result counts as a pass.
        /// </summary>
        private bool AllUniqueIDCheck()
        {
            bool passNetworkValidation = true;

            PeopleCounterModelMain.VALIDATION_RESULT result = m_viewModel.ValidateIDs;
            switch (result)
            {
                case (PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNCONFIGURED):
                    if (m_currentState == WizardState.INITIAL_CHECK)
                    {
                        VisualStateManager.GoToState(this, "InitialCheckIDFail", false);
                        passNetworkValidation = false;
                    }
                    break;
                case (PeopleCounterModelMain.VALIDATION_RESULT.FAIL_UNIQUE):
                    if (m_currentState == WizardState.INITIAL_CHECK)
                    {
                        VisualStateManager.GoToState(this, "InitialCheckIDFail", false);
                        passNetworkValidation = false;
                    }
                    break;
            }

            return passNetworkValidation;
        }

        /// <summary>
        /// Compares the group master's flash node list with the group's actual nodes. The result is
        /// stored in m_verifyPassed, which Next in CONFIGURE_GROUP reads.
        /// </summary>
        private bool VerifyGroupConsistantWorld()
        {
            m_verifyPassed = WizardViewModel.VerifyGroupConsistantWorld(m_viewModel.Model.CurrentVirtualBlackfinGroup.Master.FlashTable.NodeList, m_viewModel.Model.CurrentVirtualBlackfinGroup.Nodes);
            return m_verifyPassed;
        }

        /// <summary>
        /// Validates all unit positions and shows the result screen for the current step:
        /// ScanCompleted* in ALL_TOPOLOGY and Verify* in CONFIGURE_GROUP. In other states only the
        /// return value and flag change. Results outside the three cases return false without a
        /// screen change.
        /// </summary>
        private bool VerifyUnitPositions()
        {
            m_verifyPassed = true;
            PeopleCounterModelMain.VALIDATION_RESULT result = m_viewModel.ValidateAll;

            switch (result)
            {
                case (PeopleCounterModelMain.VALIDATION_RESULT.FAIL_POSITION):
                    switch (m_currentState)
                    {
                        case (WizardState.ALL_TOPOLOGY):
                            VisualStateManager.GoToState(this, "ScanCompletedFarApart", false);
                            break;
                        case (WizardState.CONFIGURE_GROUP):
                            VisualStateManager.GoToState(this, "VerifyFailedFarApart", false);
                            break;
                    }
                    m_verifyPassed = false;
                    return false;
                case (PeopleCounterModelMain.VALIDATION_RESULT.FAIL_MINOVERLAP):
                    switch (m_currentState)
                    {
                        case (WizardState.ALL_TOPOLOGY):
                            VisualStateManager.GoToState(this, "ScanCompletedFailedTooClose", false);
                            break;
                        case (WizardState.CONFIGURE_GROUP):
                            VisualStateManager.GoToState(this, "VerifyFailedTooClose", false);
                            break;
                    }
                    m_verifyPassed = false;
                    return false;
                case (PeopleCounterModelMain.VALIDATION_RESULT.PASS):
                    switch (m_currentState)
                    {
                        case (WizardState.ALL_TOPOLOGY):
                            VisualStateManager.GoToState(this, "ScanCompletedPassed", false);
                            break;
                        case (WizardState.CONFIGURE_GROUP):
                            VisualStateManager.GoToState(this, "VerifyPassed", false);
                            break;
                    }
                    m_verifyPassed = true;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Callers set SAVE_GROUP before calling, because the save-chain handlers act only in that
        /// state. The master's node list and the node countlines are prepared before the first
        /// write.
        /// </summary>
        private void StartSaveProcedure()
        {
            VisualStateManager.GoToState(this, "SaveState", false);

            m_viewModel.Model.CurrentVirtualBlackfinGroup.SetMastersNodeList();

            ViewModel.Model.CurrentVirtualBlackfinGroup.RemoveNodesCountlines();
            progressBarSave.Value = 0;
            m_viewModel.WriteSpecificFlashSettings();
        }

        /// <summary>
        /// Reruns the failed step for the current state. The pass flags are checked in chain order,
        /// so the first unpassed step reruns and its Complete handler continues the rest of the
        /// chain.
        /// </summary>
        private void retryButton_Click(object sender, RoutedEventArgs e)
        {
            switch (m_currentState)
            {
                case (WizardState.INITIAL_CHECK):
                    if (!m_getAllFlashSettingsPassed)
                    {
                        progressBarInitialCheck.Value = 0;
                        VisualStateManager.GoToState(this, "InitialCheckState", false);
                        m_viewModel.GetAllFlashTable();
                    }
                    else if (!m_getAllBuildVersionsPassed)
                    {
                        progressBarInitialCheck.Value = 0;
                        VisualStateManager.GoToState(this, "InitialCheckState", false);
                        m_viewModel.GetAllBuildVersions();
                    }
                    break;
                case (WizardState.ALL_UNIQUE_IDS):
                    if (!m_writeIDsPassed)
                    {
                        progressBarVerify.Value = 0;
                        VisualStateManager.GoToState(this, "VerifyState", false);
                        m_viewModel.WriteIDs();
                    }
                    break;
                case (WizardState.ALL_DEVICE_LOGS):
                    if (!m_getAllDeviceLogsPassed)
                    {
                        progressBarInitialCheck.Value = 0;
                        VisualStateManager.GoToState(this, "InitialCheckState", false);
                        m_viewModel.GetAllDeviceLogs();
                    }
                    break;
                case (WizardState.ALL_TOPOLOGY):
                    if (!m_gotTopology)
                    {
                        progressBarInitialCheck.Value = 0;
                        VisualStateManager.GoToState(this, "InitialCheckState", false);
                        m_viewModel.GetTopology();
                    }
                    break;
                case (WizardState.SAVE_GROUP):
                    if (!m_writeSpecificFlashSettingsPassed)
                    {
                        progressBarSave.Value = 0;
                        VisualStateManager.GoToState(this, "SaveState", false);
                        m_viewModel.WriteSpecificFlashSettings();
                    }
                    else if (!m_makeAllPermPassed)
                    {
                        progressBarSave.Value = 0;
                        VisualStateManager.GoToState(this, "SaveState", false);
                        m_viewModel.MakeAllPermenant();
                    }
                    else if (!m_getGroupFlashSettingsPassed)
                    {
                        progressBarSave.Value = 0;
                        VisualStateManager.GoToState(this, "SaveState", false);
                        m_viewModel.GetGroupFlashTable();
                    }
                    else if (!m_getGroupWorldInfoPassed)
                    {
                        progressBarSave.Value = 0;
                        VisualStateManager.GoToState(this, "SaveState", false);
                        m_viewModel.GetGroupWorldInfo();
                    }
                    else if (!m_resetDeviceLogsPassed)
                    {
                        progressBarSave.Value = 0;
                        VisualStateManager.GoToState(this, "SaveState", false);
                        m_viewModel.ResetDeviceLogs();
                    }
                    break;
            }
        }
        #endregion event_handlers


        /// <summary>
        /// Set only through the ViewModel property, which also wires its events.
        /// </summary>
        private PeopleCounterModel.WizardViewModel m_viewModel;
        private Global.UnitOfMeasurement m_unitOfMeasurement;
        /// <summary>
        /// Decides which Complete and Progress handlers act and what Next, Previous and Retry do.
        /// </summary>
        private WizardState m_currentState;
        /// <summary>
        /// Read only by Next in ALL_TOPOLOGY.
        /// </summary>
        private TopologySubState m_topologySubState;

        #region booleans
        /// <summary>
        /// True when positions, or the node list, verified. Next in CONFIGURE_GROUP then saves
        /// instead of walking.
        /// </summary>
        private bool m_verifyPassed;
        /// <summary>
        /// Set when the written IDs validate, so Next in ALL_UNIQUE_IDS proceeds to the device-log
        /// check.
        /// </summary>
        private bool m_initialIDCheckPassed;
        /// <summary>
        /// The remaining pass flags record each operation's last result, so Retry knows which step
        /// to rerun. OpenWizard clears them all.
        /// </summary>
        private bool m_writeSpecificFlashSettingsPassed;
        private bool m_getGroupWorldInfoPassed;
        private bool m_getAllFlashSettingsPassed;
        private bool m_getGroupFlashSettingsPassed;
        private bool m_makeAllPermPassed;
        private bool m_resetDeviceLogsPassed;
        private bool m_gotTopology;
        private bool m_getAllBuildVersionsPassed;
        private bool m_writeIDsPassed;
        private bool m_getAllDeviceLogsPassed;
        /// <summary>
        /// Set when verification fails at the end of the configure walk; the next Next click
        /// restarts the walk and clears it.
        /// </summary>
        private bool m_configureGroupFailed;
        #endregion booleans

        /// <summary>
        /// SelectedIndex -1 means the selection was cleared. The LEDs move only when an actual unit
        /// is picked.
        /// </summary>
        private void unitListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (unitListBox.SelectedIndex != -1)
            {
                m_viewModel.TurnOffLEDs();
                ViewModel.Model.SetCurrentActiveVirtualBlackfinInfo((VirtualBlackfin)unitListBox.SelectedItem);
                m_viewModel.FlashLEDs();
            }
        }

        /// <summary>
        /// Only a group node can enable Next. Picking a group makes it current and flashes its
        /// LEDs. Next stays disabled if any of its units fails the 321 check, and Next later checks
        /// the group against 378.
        /// </summary>
        private void NetworkTree_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (NetworkTree.SelectedItem is VirtualBlackfinGroup)
            {
                bool isValid = true;
                m_viewModel.TurnOffGroupLEDs();
                ViewModel.Model.SetCurrentActiveVirtualBlackfinInfo((VirtualBlackfinGroup)NetworkTree.SelectedItem);
                m_viewModel.FlashGroupLEDs();
                foreach (VirtualBlackfin vbf in ViewModel.Model.CurrentVirtualBlackfinGroup.AllVirtualBlackfins)
                {
                    if (!PeopleCounterModelMain.VerifyPeopleCounterNetworkVersion(vbf, 321))
                    {
                        isValid = false;
                        break;
                    }
                }
                Next.IsEnabled = isValid;
            }
            else
            {
                Next.IsEnabled = false;
            }
        }
    }
}
