/*
 * Builds command frames for a device as byte arrays and checks frame checksums. Every frame has
 * the same layout: 0xFA, 0xFF, a message id, a payload length, the payload, and a checksum byte.
 * The checksum is chosen so that all bytes from index 1 through the checksum sum to 0 modulo 256,
 * and CheckCheckSum tests exactly that. Some builders compute the checksum with CalcCheckSum,
 * while others write a fixed value that meets the same rule. Every method is static and keeps no
 * state.
 */
namespace NorreTra
{
    public class MtiMessages
    {

        static public byte CalcCheckSum(byte[] msg)
        {
            byte Sum = 0;
            // Starts at index 1 so the 0xFA byte is excluded, and stops before the last slot,
            // which is where the checksum goes.
            for (int i = 1; i < msg.Length - 1; i++)
            {
                // Subtracting into a byte wraps modulo 256 in the default unchecked context. For
                // FA FF D0 00, the sum 0xFF + 0xD0 = 0x1CF has low byte 0xCF, so the result is
                // 0x31.
                Sum -= msg[i];
            }
            // The caller must fill every other byte first and store the result in the last slot.
            // An array shorter than three bytes gives 0.
            return Sum;
        }

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        static public bool CheckCheckSum(byte[] msg)
        {
            byte Sum = 0;

            // Unlike CalcCheckSum, this sum includes the final checksum byte.
            for (int i = 1; i < msg.Length; i++)
            {
                Sum += msg[i];
            }

            // A frame whose bytes after 0xFA add up to a multiple of 256 passes. For
            // GoToMeasurement, 0xFF + 0x10 + 0x00 + 0xF1 = 0x200, which passes.
            if (Sum == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // GoToMeasurement message
        static public byte[] ConstructGoToMeasurementMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x10;
            msg[3] = 0;
            // A fixed checksum: 0xFF + 0x10 + 0xF1 = 0x200, which is 0 mod 256.
            msg[4] = 0xF1;
            return msg;
        }

        // GoToConfig message
        static public byte[] ConstructGoToConfigMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x30;
            msg[3] = 0;
            // A fixed checksum: 0xFF + 0x30 + 0xD1 = 0x200.
            msg[4] = 0xD1;
            return msg;
        }


        // ReqOutputModeMsg
        static public byte[] ConstructReqOutputModeMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0xD0;
            msg[3] = 0;
            // CalcCheckSum gives 0x31 for this frame.
            msg[4] = CalcCheckSum(msg);
            return msg;
        }

        /// <summary>
        /// Uses the same id 0xD0 as the request. A length of 2 and two payload bytes make it a set
        /// command rather than a query.
        /// </summary>
        static public byte[] ConstructSetOutputModeMsg(byte byte1, byte byte2)
        {
            byte[] msg = null;
            msg = new byte[7];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0xD0;
            // The length byte counts only payload bytes. This 7-byte frame is 4 header bytes, 2
            // payload bytes and 1 checksum byte.
            msg[3] = 2;
            msg[4] = byte1;
            msg[5] = byte2;
            msg[6] = CalcCheckSum(msg);
            return msg;
        }

        // ReqStringReportType message
        static public byte[] ConstructReqStringReportTypeMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x8E;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;
        }

        // SetStringReportType message
        static public byte[] ConstructSetStringReportTypeMsg(byte RequiredTelegrams)
        {
            byte[] msg = null;
            msg = new byte[7];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            // Same id as the request, but with a two-byte payload: a zero byte, then
            // RequiredTelegrams.
            msg[2] = 0x8E;
            msg[3] = 2;
            msg[4] = 0;
            msg[5] = RequiredTelegrams;
            msg[6] = CalcCheckSum(msg);
            return msg;
        }

        // WakeUp
        static public byte[] ConstructSendWakeUpAckMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x3F;
            msg[3] = 0;
            // A fixed checksum: 0xFF + 0x3F + 0xC2 = 0x200.
            msg[4] = 0xC2;
            return msg;
        }

        // Reset message
        static public byte[] ConstructResetMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x40;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);

            return msg;
        }

        // Req DID message
        static public byte[] ConstructReqDIDMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x00;
            msg[3] = 0;
            // A fixed checksum: 0xFF + 0x00 + 0x01 = 0x100, which is 0 mod 256.
            msg[4] = 0x01;
            return msg;
        }

        // Req Fw Rev message
        static public byte[] ConstructReqFWRevMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x12;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;
        }

        // ReqBaudRate message
        static public byte[] ConstructReqBaudRateMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x18;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;
        }

        // SetBaudRate message
        static public byte[] ConstructSetBaudRateMsg(byte BaudRate)
        {
            byte[] msg = null;
            // Six bytes because the payload is a single byte, as the length 1 below declares.
            msg = new byte[6];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x18;
            msg[3] = 1;
            msg[4] = BaudRate;
            msg[5] = CalcCheckSum(msg);
            return msg;
        }

        // ReqHeading message
        static public byte[] ConstructReqHeadingMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x82;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;

        }

        // SetOutputSettings message
        static public byte[] ConstructSetOutputSettingsMsg()
        {
            byte[] msg = null;
            msg = new byte[9];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            // Four zero payload bytes. CalcCheckSum gives 0x2B, since 0xFF + 0xD2 + 0x04 = 0x1D5
            // and 0x100 - 0xD5 = 0x2B.
            msg[2] = 0xD2;
            msg[3] = 4;
            msg[4] = 0;
            msg[5] = 0;
            msg[6] = 0;
            msg[7] = 0;
            msg[8] = CalcCheckSum(msg);
            return msg;
        }

        // ReqPeriod message
        static public byte[] ConstructReqPeriodMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x04;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;
        }

        // SetPeriod message
        static public byte[] ConstructSetPeriodMsg(byte val1, byte val2)
        {
            byte[] msg = null;
            msg = new byte[7];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            // Shares id 0x04 with the request. The two payload bytes go in the order given.
            msg[2] = 0x04;
            msg[3] = 2;
            msg[4] = val1;
            msg[5] = val2;
            msg[6] = CalcCheckSum(msg);
            return msg;
        }


        // ReqOutputSkipFactor message
        static public byte[] ConstructReqOutputSkipFactorMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0xD4;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;
        }

        // SetOutputSkipFactor message
        static public byte[] ConstructSetOutputSkipFactorMsg
          (byte val1, byte val2)
        {
            byte[] msg = null;
            msg = new byte[7];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            // Shares id 0xD4 with the request. Length 2 marks it as a set command.
            msg[2] = 0xD4;
            msg[3] = 2;
            msg[4] = val1;
            msg[5] = val2;
            msg[6] = CalcCheckSum(msg);
            return msg;
        }

        // ReqFilterParameters message
        static public byte[] ConstructReqFilterParametersMsg(byte val)
        {
            byte[] msg = null;
            msg = new byte[6];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0xA0;
            msg[3] = 0x01;
            msg[4] = val;
            msg[5] = CalcCheckSum(msg);
            return msg;
        }

        // RestoreFactorySettings message
        static public byte[] ConstructRestorFactorySettingsMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x0E;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;
        }


        // ReqAvailableScenarios message
        static public byte[] ConstructReqAvailableScenariosMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x62;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;
        }

        // ReqCurrentScenario message
        static public byte[] ConstructReqCurrentScenarioMsg()
        {
            byte[] msg = null;
            msg = new byte[5];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x64;
            msg[3] = 0;
            msg[4] = CalcCheckSum(msg);
            return msg;
        }

        /// <summary>
        /// Shares id 0x64 with the current-scenario request and carries two payload bytes.
        /// </summary>
        static public byte[] ConstructSetCurrentScenarioMsg(byte byte1, byte byte2)
        {
            byte[] msg = null;
            msg = new byte[7];
            msg[0] = 0xFA;
            msg[1] = 0xFF;
            msg[2] = 0x64;
            msg[3] = 2;
            msg[4] = byte1;
            msg[5] = byte2;
            msg[6] = CalcCheckSum(msg);
            return msg;
        }

    }
}
