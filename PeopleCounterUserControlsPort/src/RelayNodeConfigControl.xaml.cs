using DorlaTia.BlackfinCore;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace PeopleCounterUserControlsPort
{
  public partial class RelayNodeConfigControl : UserControl, INotifyPropertyChanged
  {
    #region Member Variables

    // Bool variable to track whether to enable OK button on Node Config Dialog
    private bool m_continue;

    // Bool variable to track whether to enable cancel button on Node Config Dialog
    private bool m_cancel;

    // List<strings> variable to track and display any errors encountered
    private List<string> m_errorList;

    // The currently selected VirtualBlackfin
    private VirtualBlackfin m_selected;

    #endregion

    #region Public Properties

    // Expose VirtualBlackfin node elements as an observable collection for the MVVM GUI
    public ObservableCollection<VirtualBlackfin> VirtualBlackfinNodes { get; private set; }

    // Expose unconfigured VirtualBlackfin elements as an observable collection for the GUI
    public ObservableCollection<VirtualBlackfin> UnconfiguredVirtualBlackfins { get; private set; }

    // Expose VirtualBlackfin elements as an observable collection for the GUI
    public ObservableCollection<VirtualBlackfin> VirtualBlackfinMasters { get; private set; }

    /// <summary>
    /// This gets the selected units, when setting, the selected unit flashes.
    /// </summary>
    public VirtualBlackfin SelectedVBF
    {
      get
      {
        return m_selected;
      }
      private set
      {
        // The previous unit's LEDs are turned off before the field changes, so at most one unit
        // flashes at a time.
        if (m_selected != null)
          SelectedVBF.WriteTurnOffLEDs();

        m_selected = value;

        // Setting null only turns the old LEDs off and still raises the change, which clears the
        // stroke highlight.
        if (value != null)
          m_selected.WriteFlashLEDs();
        NotifyPropertyChanged("SelectedVBF");
      }
    }

    /// <summary>
    /// Whether or not we can continue based on the input errors within the node structure in Relay Node Config Dialog
    /// </summary>
    public bool CanContinue
    {
      get
      {
        return m_continue;
      }
      set
      {
        m_continue = value;
        NotifyPropertyChanged("CanContinue");
      }
    }

    /// <summary>
    /// Whether or not we can cancel based on the input errors within the node structure in Relay Node Config Dialog
    /// </summary>
    public bool CanCancel
    {
      get
      {
        return m_cancel;
      }
      set
      {
        m_cancel = value;
        NotifyPropertyChanged("CanCancel");
      }
    }

    /// <summary>
    /// Gets the list of input errors within the node structure in Relay Node Config Dialog
    /// </summary>
    public List<string> ErrorList
    {
      get
      {
        return m_errorList;
      }
      private set
      {
        m_errorList = value;
        NotifyPropertyChanged("ErrorList");
      }
    }

    #endregion

    #region Public Constructors

    public RelayNodeConfigControl()
    {
      InitializeComponent();

      // Instantiate node VirtualBlackfin element for the GUI
      VirtualBlackfinNodes = new ObservableCollection<VirtualBlackfin>();

      // Instantiate unconfigured VirtualBlackfin element for the GUI
      UnconfiguredVirtualBlackfins = new ObservableCollection<VirtualBlackfin>();

      // Instantiate master VirtualBlackfin element for the GUI
      VirtualBlackfinMasters = new ObservableCollection<VirtualBlackfin>();
    }

    #endregion

    #region UI Event Handlers

    /// <summary>
    /// Selects the clicked unit and starts dragging it
    /// </summary>
    private void UnitEllipse_MouseDown(object sender, MouseButtonEventArgs e)
    {
      // Cast the sender object into an Ellipse object
      Ellipse source = sender as Ellipse;

      // If the object is valid
      if (source != null)
      {
        // Cast the DataContext into a VirtualBlackfin object
        VirtualBlackfin item = source.DataContext as VirtualBlackfin;

        // NOTE:  'SelectedVBF' - To turn off and back on within event handler
        //        Virtual Blackfin LEDs using NotifyPropertyChanged("SelectedVBF")
        SelectedVBF = item;

        // DoDragDrop blocks until the drag ends, so the selection and flashing above happen before
        // any move.
        if (item != null)
          // Create a data object; start the drag and drop process for the LayoutRoot
          DragDrop.DoDragDrop(source, new DataObject("VirtualBlackfin", item), DragDropEffects.Move);
      }
    }

    /// <summary>
    /// Moves the dragged VirtualBlackfin element into the list of the container it enters
    /// </summary>
    private void ItemControl_DragEnter(object sender, DragEventArgs e)
    {
      // Retrieve the VirtualBlackfin object from the drag event
      VirtualBlackfin item = e.Data.GetData("VirtualBlackfin", false) as VirtualBlackfin;

      // Retrieve the VirtualBlackfin object from the drag event container sender
      ItemsControl container = e.Source as ItemsControl;

      // Verify both objects are not null
      if (item != null && container != null)
      {
        // Remove the VirtualBlackfin element from all lists
        VirtualBlackfinMasters.Remove(item);
        // Removing from all three lists first keeps a unit in at most one list, whichever list it
        // came from.
        VirtualBlackfinNodes.Remove(item);
        // A unit dragged over the unconfigured area is added back to the unconfigured list below.
        UnconfiguredVirtualBlackfins.Remove(item);

        // Query for the container name of the sender object
        if (container.Name == "MasterUnits")
          // Add the master to the master list
          VirtualBlackfinMasters.Add(item);
        else if (container.Name == "ConfiguredUnits")
          // Add the configured node to the node list
          VirtualBlackfinNodes.Add(item);
        else
          UnconfiguredVirtualBlackfins.Add(item);

        ErrorList = GetErrors();
        CanContinue = (ErrorList.Count == 0);

        // Give visual senders notice of the current status
        container.Background = Resources["highlight_color"] as Brush;

        // Mark drag and drop event as complete
        e.Handled = true;
      }
    }

    /// <summary>
    /// Resets the visual state of the container when a dragged element leaves it
    /// </summary>
    private void ItemControl_DragLeave(object sender, DragEventArgs e)
    {
      // Cast the sender object into an ItemsControl
      ItemsControl ctrl = sender as ItemsControl;
      // Resets both highlight properties so the area looks idle again after a drag passes over it.
      if (ctrl != null)
      {
        // Give visual senders notice of the current status
        ctrl.Background = Brushes.Transparent;
        ctrl.Opacity = 1;

        // Mark drag and drop event as complete
        e.Handled = true;
      }
    }

    /// <summary>
    /// Controls when the VirtualBlackfins are dropped upon the unit object
    /// </summary>
    private void Unit_Drop(object sender, DragEventArgs e)
    {
      // Get the VirtualBlackfin object from the data sent with the object
      VirtualBlackfin item = e.Data.GetData("VirtualBlackfin", false) as VirtualBlackfin;

      // Retrieve the VirtualBlackfin object from the drag event
      ItemsControl container = e.Source as ItemsControl;

      // Verify both objects are not null
      if (item != null && container != null)
      {
        // Always clear the item from any lists
        VirtualBlackfinMasters.Remove(item);
        // Repeats the move done on DragEnter so the unit ends up in the drop target even if
        // DragEnter was handled by another area.
        VirtualBlackfinNodes.Remove(item);
        // Drop is not wired on the unconfigured area, so only the master and relay-node areas run
        // this handler.
        UnconfiguredVirtualBlackfins.Remove(item);

        // As long as the container sender is named 'MasterUnits'
        if (container.Name == "MasterUnits")
          // Only add it to the master list
          VirtualBlackfinMasters.Add(item);
        else if (container.Name == "ConfiguredUnits")
          // Only add it to the configured list
          VirtualBlackfinNodes.Add(item);

        // After the drop event, we'll produce some current error strings
        // Get error strings to update the GUI
        ErrorList = GetErrors();

        // We want to be able to continue if there are no errors
        CanContinue = (ErrorList.Count == 0);

        // Cast the sender object into an ItemsControl
        ItemsControl ctrl = sender as ItemsControl;

        // The errors and CanContinue are recomputed when a drop lands as well as on every enter.
        if (ctrl != null)
        {
          // Give visual senders notice of the current status
          ctrl.Background = Brushes.Transparent;
          ctrl.Opacity = 1;
        }
      }
    }

    #endregion
    #region Nested Statics

    /// <summary>
    /// These match FlashTable.DetectFlag, which is a nullable byte; a null flag or any value other
    /// than 1 or 2 (AUTO included) sorts the unit as unconfigured.
    /// </summary>
    private static readonly byte? MASTER = 1;
    private static readonly byte? AUTO = 0;
    private static readonly byte? NODE = 2;

    #endregion

    /// <summary>
    /// Sorts the provided units into masters, relay nodes and unconfigured units, then checks for errors.
    /// </summary>
    /// <param name="list">The units to configure</param>
    public void InitializeModel(IEnumerable<VirtualBlackfin> list)
    {
      // Clear current observable collection lists
      VirtualBlackfinMasters.Clear();
      // Lists are cleared first so calling this again with a new set does not keep units from an
      // earlier call.
      VirtualBlackfinNodes.Clear();
      UnconfiguredVirtualBlackfins.Clear();

      // Iterate through all blackfins in the provided list
      foreach (VirtualBlackfin item in list)
      {
        // And find out what type of unit they are
        byte? flag = item.FlashTable.DetectFlag;

        if (flag == NODE)
          // This unit is configured as a relay node; add it to the list of configured nodes
          VirtualBlackfinNodes.Add(item);
        else if (flag == MASTER)
          // This unit is configured as a master unit; add it to the list of master units
          VirtualBlackfinMasters.Add(item);
        else
          // This unit is not configured; add it to the list of unconfigured nodes
          UnconfiguredVirtualBlackfins.Add(item);
      }

      // Once we have sorted out all the VirtualBlackfins, refresh the customized GUI
      NotifyPropertyChanged("UnconfiguredVirtualBlackfins");
      // The collections are the same instances throughout, so these notifications are extra
      // refreshes on top of the collection-changed events.
      NotifyPropertyChanged("VirtualBlackfinNodes");
      NotifyPropertyChanged("VirtualBlackfinMasters");

      // Get any errors in the current unit assignment
      ErrorList = GetErrors();

      // User input effectively determines both properties, no complexity needed
      // We want to be able to continue if there are no errors
      CanContinue = (ErrorList.Count == 0);

      // As well as cancel
      CanCancel = CanContinue;
    }

    public VirtualBlackfin GetMaster()
    {
      // Only a configuration with exactly one master and no unconfigured units reaches the index
      // below, so VirtualBlackfinMasters[0] always exists here.
      if (ErrorList.Count > 0) throw new Exception("Invalid node settings");
      // The flashing unit is turned off before returning, but SelectedVBF itself is left
      // unchanged.
      if (SelectedVBF != null)
        SelectedVBF.WriteTurnOffLEDs();
      return VirtualBlackfinMasters[0];
    }

    /// <summary>
    /// Checks for any errors, such as multiple masters, or unassigned units, and then returns a list of applicable errors
    /// </summary>
    private List<string> GetErrors()
    {
      // An empty list means the setup is valid; CanContinue is derived from its count.
      List<string> errors = new List<string>();

      // With three masters this adds the MASTER2 text followed by " (3)"; no master adds MASTER0
      // instead, so at most one master error appears.
      if (VirtualBlackfinMasters.Count > 1)
        errors.Add(Translations.Resources.Translations.RELAY_NODE_CONFIG_ERROR_MASTER2 + 
                   " (" + VirtualBlackfinMasters.Count + ")");
      else if (VirtualBlackfinMasters.Count == 0)
        errors.Add(Translations.Resources.Translations.RELAY_NODE_CONFIG_ERROR_MASTER0);

      // Unconfigured units are reported as one error with their count, for example " (2)" for two
      // units, alongside any master error.
      if (UnconfiguredVirtualBlackfins.Count > 0)
        errors.Add(Translations.Resources.Translations.RELAY_NODE_CONFIG_ERROR_UNCONF +
                   " (" + UnconfiguredVirtualBlackfins.Count + ")");

      return errors;
    }

    #region Interface Implementations

    // Threading-safe INotifyPropertyChanged PropertyChanged name for GUI update bindings
    public event PropertyChangedEventHandler PropertyChanged;

    // Implement support method for PropertyChanged event
    protected void NotifyPropertyChanged(string info)
    {
      // Nothing is raised if no one has subscribed yet, such as before the bindings attach.
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }

    #endregion
  }
}
