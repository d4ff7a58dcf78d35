using System;

namespace Client
{
    /// <summary>
    /// Timing record of one server command: the client's time stamps, and the values the server
    /// reports for it in its timing report.
    /// </summary>
    public class CommandTiming
    {
        public DateTime m_SentToServer;
        public DateTime m_ReturnedFromServer;
        public DateTime m_InternalMessageWorkStart;
        public DateTime m_InternalMessageWorkEnd;
        public DateTime m_CallbackStartTime;
        public DateTime m_CallbackEndTime;
        public string m_strCommand;
        public string m_strSourceWindowName;
        public int m_nDataManagerID;
        public int m_nRequestID;
        public int m_nServerLoading;
        public bool m_bFound;
        public double m_fServerRoundTripTime;
        public double m_fSharedMemoryTransferTime;
        public ulong m_uResponseSize;
    }
}
