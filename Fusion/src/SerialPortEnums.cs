using System;

namespace Fusion
{
	[Serializable]
	public enum EDataBits : int
	{
		/// <summary>
		/// Each value equals its data-bit count.
		/// </summary>
		DATABITS8 = 8,		// 8 data bits
		DATABITS7 = 7,		// 7 data bits
		DATABITS6 = 6,		// 6 data bits
		DATABITS5 = 5,		// 5 data bits
	}

	/// <summary>
	/// Each value equals its rate in bit/s.
	/// </summary>
	public enum EBaudRate : int
	{
		BAUDRATE9600 = 9600,
		BAUDRATE19200 = 19200,
		BAUDRATE38400 = 38400,
		BAUDRATE57600 = 57600,
		BAUDRATE115200 = 115200,
	}

	public enum EStopBits : int
	{
		/// <summary>
		/// Values are codes, not counts: one stop bit is 0 and 1.5 stop bits is 1.
		/// </summary>
		STOPBITS1 = 0,		// 1 stop bit
		STOPBITS2 = 2,		// 2 stop bits
		STOPBITS1_5 = 1,	// 1.5 stop bits
	}

	public enum EParity : int
	{
		PARITYNONE = 0,		// No parity
		PARITYODD = 1,		// Odd parity
		PARITYEVEN = 2,		// Even parity
		PARITYMARK = 3,		// Mark bit "parity"
		PARITYSPACE = 4,	// Space bit "parity"
	}
}
