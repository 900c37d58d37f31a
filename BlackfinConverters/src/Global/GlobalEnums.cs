namespace Global
{
    /// <summary>
    /// The unit the measurements are shown and entered in (stored values are always centimetres).
    /// </summary>
    public enum UnitOfMeasurement
    {
        Metric,
        Imperial
    }

    /// <summary>
    /// How the tool is connected to the counters.
    /// </summary>
    public enum ConnectionMode
    {
        IP,
        Serial,
        Alc2200Ethernet,
        RS485
    }
}
