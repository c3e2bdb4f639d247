using System;
using System.Collections;
using Fusion.Utilities;

namespace Fusion
{
	[Serializable]
	public class SerialPort : MarshalByRefObject, IDisposable
	{
		public static string NOT_SET = "Not Set";

		private unsafe CRXData* m_pRXData;
		private unsafe CTXData* m_pTXData;
		private string m_sPortName;
		private unsafe CSerial* m_pSerialPort;
		private unsafe ThreadSafeCharQueue* m_pRXQueue;
		private ArrayList m_QueueArray;
		private ThreadSafeQueue<DataBuffer> m_TXQueue;

		private void Some()
		{
		}

		/*
		* Inherited methods
		*/

		// We must return null from this function in order to have the remoted
		// channels exist indefinitely.
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public string GetPortName()
		{
			return m_sPortName;
		}

		public unsafe EBaudRate GetBaudRate()
		{
			int nResult = -1;
			// With no native port, -1 is returned cast to EBaudRate.
			if (m_pSerialPort != null)
			{
				nResult = m_pSerialPort->GetBaudRate();
			}
			return (EBaudRate)nResult;
		}

		public unsafe EDataBits GetDataBits()
		{
			// Without a native port, these getters report 8 data bits, one stop bit and no parity.
			int nResult = (int)EDataBits.DATABITS8;
			if (m_pSerialPort != null)
			{
				nResult = m_pSerialPort->GetDataBits();
			}
			return (EDataBits)nResult;
		}

		public unsafe EStopBits GetStopBits()
		{
			int nResult = (int)EStopBits.STOPBITS1;
			if (m_pSerialPort != null)
			{
				nResult = m_pSerialPort->GetStopBits();
			}
			return (EStopBits)nResult;
		}

		public unsafe EParity GetParity()
		{
			int nResult = (int)EParity.PARITYNONE;
			if (m_pSerialPort != null)
			{
				nResult = m_pSerialPort->GetParity();
			}
			return (EParity)nResult;
		}

		public unsafe void SendBreak(int nMilliseconds)
		{
			// Does nothing when no native port is attached.
			if (m_pSerialPort != null)
			{
				// A negative count wraps in the cast, so -1 becomes 4294967295 milliseconds.
				m_pSerialPort->SendBreak((uint)nMilliseconds);
			}
			return;
		}

		public ThreadSafeQueue<DataBuffer> GetTXQueue()
		{
			return m_TXQueue;
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			// Finalization is skipped once Dispose(true) has run.
			GC.SuppressFinalize(this);
		}
	}
}
