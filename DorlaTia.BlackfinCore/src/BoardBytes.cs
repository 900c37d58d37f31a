namespace DorlaTia.BlackfinCore
{
    //----is used just for comparing.    
    public enum BoardBytes : byte
    {
        CANNode = 3,
        IP = 5,
        Relay = 4,
        StandaloneCANMaster = 2,
        OldCANMaster = 6,
        CANMaster = 7
    }
}
