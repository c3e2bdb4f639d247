using System;
using System.Collections;
using System.Threading;
using Fusion.Utilities;

namespace Fusion
{
	[Serializable]
	public class SerialPort : MarshalByRefObject, IDisposable
	{
		public static string NOT_SET = "Not Set";

		private Thread m_pRXData;
		private Thread m_pTXData;
		private string m_sPortName;
		private System.IO.Ports.SerialPort m_pSerialPort;
		private ThreadSafeQueue<DataBuffer> m_pRXQueue;
		private ArrayList m_QueueArray;
		private ThreadSafeQueue<DataBuffer> m_TXQueue;
		private volatile bool m_bRun;

		public SerialPort()
		{
			m_sPortName = NOT_SET;
			m_TXQueue = new ThreadSafeQueue<DataBuffer>();
		}

		public static string[] GetAvailablePorts()
		{
			return System.IO.Ports.SerialPort.GetPortNames();
		}

		/// <summary>
		/// Opens the port with 8 data bits, one stop bit and no parity. A port that cannot be
		/// opened throws before any thread is started.
		/// </summary>
		public bool Open(string sPort, ThreadSafeQueue<DataBuffer> RXQueue)
		{
			System.IO.Ports.SerialPort Port = new System.IO.Ports.SerialPort(sPort, 9600, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);
			Port.ReadTimeout = 100;
			Port.Open();

			m_pSerialPort = Port;
			m_sPortName = sPort;
			m_pRXQueue = RXQueue;
			m_bRun = true;
			m_pRXData = new Thread(new ThreadStart(this.RXData));
			m_pRXData.IsBackground = true;
			m_pRXData.Start();
			m_pTXData = new Thread(new ThreadStart(this.TXData));
			m_pTXData.IsBackground = true;
			m_pTXData.Start();
			return true;
		}

		public void SetBaudRate(int nBaudRate)
		{
			if (m_pSerialPort != null)
			{
				m_pSerialPort.BaudRate = nBaudRate;
			}
		}

		public void Close()
		{
			if (m_pSerialPort != null)
			{
				m_bRun = false;
				m_TXQueue.AbortGet();
				m_pRXData.Join();
				m_pTXData.Join();
				m_pSerialPort.Close();
				m_pSerialPort = null;
			}
		}

		// Mono's SerialPort raises no DataReceived, so this thread reads; a read that times out
		// only lets it check m_bRun.
		private void RXData()
		{
			byte[] Buffer = new byte[4096];

			try
			{
				while (m_bRun)
				{
					try
					{
						int nRead = m_pSerialPort.Read(Buffer, 0, Buffer.Length);
						byte[] Data = new byte[nRead];
						Array.Copy(Buffer, Data, nRead);
						m_pRXQueue.Put(new DataBuffer(Data, nRead, DateTime.Now.TimeOfDay.TotalSeconds, 0.0, 0));
					}
					catch (TimeoutException)
					{
					}
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString());
			}
		}

		private void TXData()
		{
			try
			{
				while (m_bRun)
				{
					DataBuffer TXData = m_TXQueue.Get();
					// Close wakes this Get with an abort, which returns null.
					if (TXData != null && m_bRun)
					{
						m_pSerialPort.Write(TXData.GetData(), 0, TXData.GetSize());
					}
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString());
			}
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
				nResult = m_pSerialPort.BaudRate;
			}
			return (EBaudRate)nResult;
		}

		public unsafe EDataBits GetDataBits()
		{
			// Without a native port, these getters report 8 data bits, one stop bit and no parity.
			int nResult = (int)EDataBits.DATABITS8;
			if (m_pSerialPort != null)
			{
				nResult = m_pSerialPort.DataBits;
			}
			return (EDataBits)nResult;
		}

		public unsafe EStopBits GetStopBits()
		{
			int nResult = (int)EStopBits.STOPBITS1;
			if (m_pSerialPort != null)
			{
				// System.IO.Ports counts One as 1, Two as 2 and OnePointFive as 3.
				nResult = new int[] { 0, 0, 2, 1 }[(int)m_pSerialPort.StopBits];
			}
			return (EStopBits)nResult;
		}

		public unsafe EParity GetParity()
		{
			int nResult = (int)EParity.PARITYNONE;
			if (m_pSerialPort != null)
			{
				nResult = (int)m_pSerialPort.Parity;
			}
			return (EParity)nResult;
		}

		public unsafe void SendBreak(int nMilliseconds)
		{
			// Does nothing when no native port is attached.
			if (m_pSerialPort != null)
			{
				// -1 holds the break for good, as Thread.Sleep waits forever on it.
				m_pSerialPort.BreakState = true;
				Thread.Sleep(nMilliseconds);
				m_pSerialPort.BreakState = false;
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
