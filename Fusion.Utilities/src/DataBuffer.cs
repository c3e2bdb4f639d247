using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Fusion.Utilities
{
    /// <summary>
    /// Timestamped byte payload passed between queues.
    /// </summary>
    [Serializable]
    public class DataBuffer : MarshalByRefObject, IDisposable      // the data buffer can be serialized / de-serialized -- and thus can not carry a pointer to unmanaged memory
    {
        public byte[] m_Data;
        public int m_DataSize;
        public long m_nRoutingUID;

        public double m_dTimestamp;
        public double m_dCharTime;

        public DataBuffer(string sData, double dTimeStamp, double dCharTime, long RoutingUID)
        {
            // Each char keeps only its low 8 bits: 'é' (0xE9) stays 0xE9, but U+0141 becomes 0x41.
            m_Data = new byte[sData.Length];

            for (int i = 0; i < sData.Length; i++)
                m_Data[i] = (byte)sData[i];

            m_DataSize = sData.Length;

            m_dTimestamp = dTimeStamp;
            m_dCharTime = dCharTime;
            m_nRoutingUID = RoutingUID;
        }

        /// <summary>
        /// Keeps the caller's array without copying. nSize may be smaller than Data.Length.
        /// </summary>
        public DataBuffer(byte[] Data, int nSize, double dTimeStamp, double dCharTime, long RoutingUID)
        {
           m_Data = Data;
           m_DataSize = nSize;

           m_dTimestamp = dTimeStamp;
           m_dCharTime = dCharTime;
           m_nRoutingUID = RoutingUID;
        }

        /// <summary>
        /// Copies nSize bytes so no pointer is kept. pData must be readable for nSize bytes.
        /// </summary>
        public unsafe DataBuffer(byte* pData, int nSize, double dTimeStamp, double dCharTime, long RoutingUID)
        {
           m_Data = new byte[nSize];
           Marshal.Copy(new IntPtr(pData), m_Data, 0, nSize);     // Copy unmanaged memory to managed array

           m_DataSize = nSize;

           m_dTimestamp = dTimeStamp;
           m_dCharTime = dCharTime;
           m_nRoutingUID = RoutingUID;
        }

        private void ReleaseData()
        {
            if (m_Data != null)
            {
              m_Data = null;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// m_DataSize is left unchanged.
        /// </summary>
        public void SetData(byte[] Data)
        {
            m_Data = Data;
        }

        public byte[] GetData()
        {
            return m_Data;
        }

        public double GetTimeStamp()
        {
            return m_dTimestamp;
        }

        public double GetCharTime()
        {
            return m_dCharTime;
        }
      
        public int GetSize()
        {
            return m_DataSize;
        }

        /// <summary>
        /// Decodes the whole array, not just m_DataSize bytes. The timestamp shows three decimals,
        /// so 12.34567 prints as "12.346".
        /// </summary>
        public override string ToString()
        {
            StringBuilder myStr;
            Encoding myEncoding = Encoding.ASCII;

            myStr = new StringBuilder();
            myStr.AppendFormat("Time : {0:F3} Data : {1}", m_dTimestamp, myEncoding.GetString(m_Data));

            // Keeps each buffer on a single output line.
            myStr.Replace("\r", string.Empty);   // remove carriage return
            myStr.Replace("\n", string.Empty);   // remove line feed

            return myStr.ToString();
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool Disposing)
        {
            if (Disposing)                                          // called by user code (not by the CLR)
                ReleaseData();
        }

        public void Dispose()
        {
            Dispose(true);                                          // pass true indicating that it is ok to free objects, as the managed heap will not have been compacted yet.
            GC.SuppressFinalize(this);                              // This removes this obj from the finalization queue
        }
    }
}
