/*
 * Splits the bytes that arrive from the tracker port into whole telegrams and hands each one to
 * the subscribers of its type. ProcessIncomingData appends each read to m_MsgBuffer. It then
 * repeatedly skips to the next start byte and cuts out either a binary EM1000 frame, whose first
 * byte is 0x00, or an ASCII line, whose prefix picks the event. A telegram that is not complete
 * yet stays in m_MsgBuffer and the method returns, so a later read finishes it.
 */
using System;
using System.Text;

namespace NorreTra
{
    /// <summary>
    /// The motion tracker link: cuts the telegrams out of what the port receives and raises the
    /// event of each telegram's type, on the receive thread.
    /// </summary>
    public class MTObj : Comms
    {
        public delegate void SendMessageDelegate(ref byte[] Msg);

        public event SendMessageDelegate OnSendMsgHCHDM;
        public event SendMessageDelegate OnSendMsgHCHDG;
        public event SendMessageDelegate OnSendMsgTSS2;
        public event SendMessageDelegate OnSendMsgPHTRO;
        public event SendMessageDelegate OnSendMsgPRDID;
        public event SendMessageDelegate OnSendMsgEM1000;
        public event SendMessageDelegate OnSendMsgPSONCMS;

        /// <summary>
        /// Bit layout of ReportsSelector.SelectedReports, plus PSONCMS.
        /// </summary>
        [Flags]
        public enum TELEGRAM_TYPE : byte
        {
            HCHDM = 1,
            HCHDG = 2,
            TSS2 = 4,
            PHTRO = 8,
            PRDID = 16,
            EM1000 = 32,
            PSONCMS = 64
        }

        /// <summary>
        /// Holds bytes across calls, so a telegram split over several reads is joined before it is
        /// raised. The tests cut the stream inside a $ prefix and inside an EM1000 frame to check
        /// this.
        /// </summary>
        private MTiMsgBuffer m_MsgBuffer = new MTiMsgBuffer();

        public override void ProcessIncomingData(ref Fusion.Utilities.DataBuffer data)
        {
            byte[] Msg = null;
            int Start;

            m_MsgBuffer.Append(data.GetData());

            // -1 ends the loop with every byte kept. In the buffer test, "ab$" alone gives -1, and
            // the result becomes 2 once "PRDID,1\r" follows.
            while ((Start = m_MsgBuffer.FindTelegramStartByte()) != -1)
            {
                m_MsgBuffer.RemoveLeadingBytes(Start);

                if (m_MsgBuffer[0] == 0x00)
                {
                    // Gives null until the whole 10-byte frame is there.
                    m_MsgBuffer.RemoveEM1000TelegramFromBuffer(ref Msg);
                    if (Msg == null)
                        return;
                    Raise(OnSendMsgEM1000, ref Msg);
                }
                else
                {
                    // A nonzero result leaves the partial line in the buffer for the next read.
                    // The buffer test gets 2 while the LF is still missing.
                    if (m_MsgBuffer.RemoveASCIITelegramFromBuffer(ref Msg) != 0)
                        return;

                    string Text = Encoding.ASCII.GetString(Msg);
                    // A line with none of these prefixes has already been removed from the buffer,
                    // but it raises no event.
                    if (Text.StartsWith("$HCHDM", StringComparison.Ordinal))
                        Raise(OnSendMsgHCHDM, ref Msg);
                    else if (Text.StartsWith("$HCHDG", StringComparison.Ordinal))
                        Raise(OnSendMsgHCHDG, ref Msg);
                    else if (Text.StartsWith(":", StringComparison.Ordinal))
                        Raise(OnSendMsgTSS2, ref Msg);
                    else if (Text.StartsWith("$PHTRO", StringComparison.Ordinal))
                        Raise(OnSendMsgPHTRO, ref Msg);
                    else if (Text.StartsWith("$PRDID", StringComparison.Ordinal))
                        Raise(OnSendMsgPRDID, ref Msg);
                    else if (Text.StartsWith("$PSONCMS", StringComparison.Ordinal))
                        Raise(OnSendMsgPSONCMS, ref Msg);
                }
            }
        }

        private void Raise(SendMessageDelegate Handler, ref byte[] Msg)
        {
            if (Handler != null)
                Handler(ref Msg);
        }
    }
}
