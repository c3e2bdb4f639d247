/*
 * Accumulates bytes received from a device in one growable array and cuts complete telegrams off
 * its front. Append adds bytes at the end. The search methods return offsets into the array, and
 * the Remove and Extract methods take byte counts from the front. FindTelegramStartByte gives the
 * offset of the first recognised start pattern, and bytes ahead of it can be discarded with
 * RemoveLeadingBytes. RemoveASCIITelegramFromBuffer cuts up to and including the first CR LF, and
 * RemoveEM1000TelegramFromBuffer cuts a fixed ten bytes. The only state is m_data, which each
 * successful removal replaces with a new, shorter array.
 */
using System;
using System.Diagnostics;
namespace NorreTra
{
    public class MTiMsgBuffer
    {
        public MTiMsgBuffer()
        {
            // Starts with an empty array, so Length and the Array calls work before the first
            // Append.
            m_data = new byte[0];
        }

        public void Append(byte[] NewData)
        {
            // A null argument is ignored and leaves the buffer unchanged.
            if(NewData != null)
            {
                int CurrentBufferLength = m_data.Length;
                int NewBufferLength = NewData.Length;

                int CurrentBufferTail;
                if(CurrentBufferLength > 0)
                {
                    CurrentBufferTail = CurrentBufferLength;

                }
                else
                {
                    CurrentBufferTail = 0;
                }
                // New bytes land after the existing ones. With 3 bytes held and 2 appended, the
                // array grows to 5 and the new bytes go to indexes 3 and 4.
                Array.Resize(ref m_data, CurrentBufferLength + NewBufferLength);
                Array.Copy(NewData, 0, m_data, CurrentBufferTail, NewBufferLength);
            }
        }

        public int FindCRLF()
        {
            int result = -1;
            try
            {


                bool Found = false;
                int FirstChar;
                // The bound Length - 1 keeps FirstChar + 1 in range. On an empty or one-byte
                // buffer the loop does not run and the method returns -1.
                for (FirstChar = 0; FirstChar < m_data.Length - 1 && Found == false; FirstChar++)
                {
                    byte val1;
                    byte val2;

                    val1 = m_data[FirstChar];
                    val2 = m_data[FirstChar + 1];
                    if (val1 == 0x0D && val2 == 0x0A)
                    {
                        Found = true;
                        // Returns the index of the LF, not the CR. For "AB\r\n" the CR is at 2, so
                        // the result is 3.
                        result = FirstChar + 1;
                    }
                }
            }
            catch(Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
            return result;
        }

        // returns start of the telegram or -1
        public int FindTelegramStartByte()
        {
            int result = -1;
            bool Found = false;

            try
            {
                // Scans pairs of bytes and stops at the first match, so the earliest start pattern
                // wins. A match on the last byte alone is never checked.
                for (int i = 0; i < m_data.Length - 1 && Found == false; i++)
                {
                    byte val1;
                    byte val2;

                    val1 = m_data[i]; val2 = m_data[i + 1];
                    // A '$' followed by 'H' or 'P' starts a telegram.
                    if (val1 == 0x24 && (val2 == 0x48 || val2 == 0x50)) // $H,$P
                    {
                        Found = true;
                        result = i;
                    }

                    else if (val1 == 0x3a || // ':' m600
                              (val1 == 0x00 && val2 == 0x90)) // EM1000
                    {
                        Found = true;
                        result = i;
                    }
                }
            }
            catch(Exception e)
            {
                Debug.WriteLine(e.ToString());
            }

            return result;
        }

        public int IndexOf(byte val)
        {
            // Returns -1 when the byte is not present.
            return Array.IndexOf(m_data, val);
        }

        public void RemoveLeadingBytes(int length)
        {
            int Bytes = m_data.Length;
            byte[] TemporaryBuffer = null;

            // A length outside 1..Length leaves the buffer untouched.
            if (length > 0 && length <= Bytes)
            {
                TemporaryBuffer = new byte[Bytes - length];

                Array.Copy(m_data, length, TemporaryBuffer, 0, Bytes - length);
                m_data = TemporaryBuffer;
            }
        }

        public byte[] ExtractLeadingBytes(int length)
        {
            byte[] TemporaryBuffer = null;
            byte[] ReturnBuffer = null;
            int Bytes = m_data.Length;
            ReturnBuffer = null;
            // Out-of-range lengths return null. Inside this branch, ReturnBuffer holds the
            // remainder that becomes the new buffer, while TemporaryBuffer holds the leading bytes
            // handed back.
            if (length > 0 && length <= Bytes)
            {
                ReturnBuffer = new byte[Bytes - length];
                TemporaryBuffer = new byte[length];

                Array.Copy(m_data, 0, TemporaryBuffer, 0, length);
                Array.Copy(m_data, length, ReturnBuffer, 0, Bytes - length);
                m_data = ReturnBuffer;
            }
            return TemporaryBuffer;
        }

        public int GetLength()
        {
            return m_data.Length;
        }

        public byte GetMsgField(int index)
        {
            // A missing index yields 0, which cannot be told apart from a real zero byte.
            byte result = 0;

            GetMsgField(index, ref result);
            return result;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GetMsgField(int index, ref byte Field)
        {
            bool result = false;

            // When index is at or past the end, Field keeps its incoming value and the result is
            // false.
            if (index < m_data.Length)
            {
                Field = m_data[index];

                result = true;
            }

            return result;
        }

        /// <summary>
        /// IndexerName gives the indexer the name AtIndex for languages that call it as a method.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("AtIndex")]
        public byte this[byte index]
        {
            get
            {
                byte result = 0; // end mark
                if (index < m_data.Length)
                {
                    result = m_data[index];
                }
                return result;
            }
        }

        public int RemoveEM1000TelegramFromBuffer(ref byte[] ValidMsg)
        {
            int result = 2;
            try
            {
                int FinalPosition = 10;

                // Always takes exactly ten bytes. ExtractLeadingBytes returns null if fewer than
                // ten are held.
                ValidMsg = ExtractLeadingBytes(FinalPosition);
                result = 0;
            }
            catch(Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
            // 0 when the extraction ran, 2 if it threw.
            return result;
        }


        public int RemoveASCIITelegramFromBuffer(ref byte[] ValidMsg)
        {
            int FirstCRLF;

            int result = 2;
            try
            {
                FirstCRLF = this.FindCRLF();
                if (FirstCRLF != -1)
                {
                    // Turns the LF index into a count that includes the CR LF. For "AB\r\n",
                    // FindCRLF returns 3, so 4 bytes are extracted.
                    int FinalPosition = FirstCRLF + 1;

                    ValidMsg = ExtractLeadingBytes(FinalPosition);

                    // When no CR LF is present the result stays 2 and ValidMsg is not assigned.
                    result = 0;
                }
            }
            catch(Exception e)
            {
                Debug.WriteLine(e.ToString());
            }
            return result;
        }

        private byte[] m_data;
    }
}
