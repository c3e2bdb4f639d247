/*
 * Keeps a device's output configuration as raw mode bytes, along with a flag and a string. Two
 * boolean properties read single bits out of those bytes.
 */
namespace NorreTra
{
    struct MTSettings
    {
        public bool OutputOrientationData
        {
            // MarshalAs U1 makes the bool cross an interop boundary as one byte rather than the
            // default four-byte BOOL.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool result;

                // Tests bit 0x04 of the second mode byte: 0x06 gives true, 0x02 gives false.
                if ((m_OutputModeByte2 & 0x04) != 0)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;

            }

            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
            }

        }

        public bool OutputAsciiReports
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                bool result;

                // Tests bit 0x20 of the first mode byte: 0x21 gives true, 0x01 gives false.
                if ((m_OutputModeByte1 & 0x20) != 0)
                {
                    result = true;
                }
                else
                {
                    result = false;

                }
                return result;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
            }
        }
        public bool m_bConfigMode;
        /// <summary>
        /// Raw mode bytes that the two properties above decode bit by bit.
        /// </summary>
        public byte m_OutputModeByte1;
        public byte m_OutputModeByte2;
        public byte m_StringReportTypes;
        public string m_DID;

    }
}
