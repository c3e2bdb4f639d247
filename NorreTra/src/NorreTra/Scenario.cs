/*
 * Decodes scenario records from raw bytes and wraps an array of them for event handlers. Each
 * record is read as a type byte, a version byte and a 20-byte ASCII label.
 */
using System;
using System.Text;

namespace NorreTra
{
    public class ScenariosEventArgs
    {
        public ScenariosEventArgs(Scenario[] Scenarios)
        {
            m_Scenarios = Scenarios;
        }
        public Scenario[] GetScenarios()
        {
            return m_Scenarios;
        }

        /// <summary>
        /// Holds the array reference passed in, not a copy of it.
        /// </summary>
        Scenario[] m_Scenarios;
    }


    public class Scenario
    {
        /// <summary>
        /// Private so that every Scenario comes from parsed bytes.
        /// </summary>
        private Scenario()
        {

        }
        
        /// <summary>
        /// Data needs at least 22 bytes. With fewer, the indexing or Array.Copy throws.
        /// </summary>
        public Scenario(byte[] Data)
        {
            byte[] Label = null;
            Encoding enc = null;

            m_TypeID = Data[0];
            m_Version = Data[1];
            Label = new byte[20];
            Array.Copy(Data, 2, Label, 0, 20);

            enc = System.Text.Encoding.ASCII;
            // ASCII decoding turns bytes above 0x7F into '?'. Padding bytes in the label stay in
            // the string.
            m_Lable = enc.GetString(Label);
        }

        public byte GetTypeID()
        {
            return m_TypeID;
        }

        public byte GetVersion()
        {
            return m_Version;
        }

        public string GetLable()
        {
            return m_Lable;
        }


        public override string ToString()
        {
            string Result;
            // Type 3 and version 1 give "3,1: " followed by the label.
            Result = String.Format("{0},{1}: {2}", m_TypeID, m_Version, m_Lable);
            return Result;
        }

        private Byte m_TypeID;
        private Byte m_Version;
        private String m_Lable;
        
    }
}
