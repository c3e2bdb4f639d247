/*
 * Wraps a Fusion.SerialPort. Bytes arriving from the port land in a receive queue that a dedicated
 * high-priority thread drains, passing each buffer to the overridable ProcessIncomingData hook.
 * Outgoing commands are wrapped as DataBuffers and put on the port's own transmit queue, so
 * nothing is sent before the first successful OpenPort call. The receive thread starts in the
 * constructor, before any port exists, and runs until UnInitialise or Dispose stops it. Most
 * methods catch failures and write them to the debug output instead of throwing.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;

public class Comms : IDisposable {
    private Thread m_RXThread;
    private Fusion.Utilities.ThreadSafeQueue<Fusion.Utilities.DataBuffer> m_RXQueue;
    private Fusion.Utilities.ThreadSafeQueue<Fusion.Utilities.DataBuffer> m_TXQueue;
    private Fusion.SerialPort m_SerialPort;
    private bool m_bRun;
    public static int DEFAULT_BAUDRATE = 9600;
    public static string[] BAUDRATES = { "115200", "57600", "38400", "19200", "9600" };
    public Comms() {
	    m_bRun = true;
        m_RXQueue = new Fusion.Utilities.ThreadSafeQueue<Fusion.Utilities.DataBuffer>();
        m_RXQueue.InitializeLifetimeService();
        // The queue is created first because RXData reads it as soon as this thread starts.
        m_RXThread = new Thread(new ThreadStart(this.RXData));
        m_RXThread.Priority = ThreadPriority.Highest;
        m_RXThread.Start();
    }
    private void Cleanup() {
        UnInitialise();
    }
    /// <summary>
    /// Closes the port before clearing m_bRun and aborting the receive thread; any exception along
    /// the way is only logged.
    /// </summary>
    public void UnInitialise() {
	    try {
            ClosePort();
            m_bRun = false;
            m_RXThread.Abort();
        } catch(Exception e) {
            Debug.WriteLine(e.ToString());
        } finally {
        }
	
    }
    public static string[] GetAvailablePorts() {
        return Fusion.SerialPort.GetAvailablePorts();
    }
    public void SetPCBaudRate(int iBaudRate) {
	    try {
            if(m_SerialPort != null) {
                m_SerialPort.SetBaudRate(iBaudRate);
            }
        } catch(Exception e) {
            Debug.WriteLine(e.ToString());
        } finally {
        }
	
    }
    public bool OpenPort(string ComPort, int iBaudRate) {
        bool bResult = false;

        try {
            // Closing first leaves m_SerialPort null, so a fresh port object is always built
            // below.
            ClosePort();

            if(m_SerialPort == null) {
                m_SerialPort = new Fusion.SerialPort();
                m_TXQueue = m_SerialPort.GetTXQueue();
                // The result reflects only Open; the baud rate is applied afterwards, and an
                // exception anywhere leaves the result false.
                bResult = m_SerialPort.Open(ComPort, m_RXQueue);
                m_SerialPort.SetBaudRate(iBaudRate);
            }
        } catch(Exception e) {
            Debug.WriteLine(e.ToString());
        } finally {
        }

        return(bResult);
    }
    public void ClosePort() {
        try {
            if(m_SerialPort != null) {
                m_SerialPort.Close();
                if(m_SerialPort != null) m_SerialPort.Dispose();
                m_SerialPort = null;
            }
        } catch(Exception e) {
            Debug.WriteLine(e.ToString());
        } finally {
        }
    }
    public String Port {
        get {
            string sResult = null;

            // Reports NOT_SET when no port is open or the name lookup throws.
            sResult = Fusion.SerialPort.NOT_SET;
            try {
                if(m_SerialPort != null) {
                    sResult = m_SerialPort.GetPortName();
                }
            } catch(Exception e) {
                Debug.WriteLine(e.ToString());
            } finally {
            }

            return(sResult);
        }
    }

    public int Baudrate {
        get {
            int iBaudRate = 0;

            // Falls back to DEFAULT_BAUDRATE (9600) when no port is open or reading the rate
            // throws.
            iBaudRate = DEFAULT_BAUDRATE;
            try {
                if(m_SerialPort != null) {
                    iBaudRate = (int) m_SerialPort.GetBaudRate();
                }
            } catch(Exception e) {
                Debug.WriteLine(e.ToString());
            } finally {
            }
            return(iBaudRate);
        }
    }
    public void SendCommand(string sCommand) {
        int ii;
        Byte[] rgTXData = null;
        Fusion.Utilities.DataBuffer dbTX = null;

        try {
            rgTXData = new Byte[sCommand.Length];
            // Each char is cast straight to a byte, keeping its low 8 bits, so "AT\r" becomes 0x41
            // 0x54 0x0D.
            for (ii = 0; ii < sCommand.Length; ++ii) {
                rgTXData[ii] = (Byte)sCommand[ii];
            }
            dbTX = new Fusion.Utilities.DataBuffer(rgTXData, rgTXData.Length, 0.0, 0.0, 0);

            // Before any port has been opened the transmit queue is null, so the buffer is dropped
            // without notice.
            if (m_TXQueue != null) m_TXQueue.Put(dbTX);
        } catch (Exception e) {
            Debug.WriteLine(e.ToString());
        } finally {
        }
    }
    public void SendCommand(Byte[] rgCommand) {
        Fusion.Utilities.DataBuffer dbTX = null;

        try {
            // A null array throws on Length here, and that exception is only logged.
            dbTX = new Fusion.Utilities.DataBuffer(rgCommand, rgCommand.Length, 0.0, 0.0, 0);
            if (m_TXQueue != null) m_TXQueue.Put(dbTX);
        } catch (Exception e) {
            Debug.WriteLine(e.ToString());
        } finally {
        }
    }
    /// <summary>
    /// Called on the receive thread for each non-null buffer, so overrides run off the caller's
    /// thread.
    /// </summary>
    public virtual void ProcessIncomingData(ref Fusion.Utilities.DataBuffer data) {
    }
    private void RXData() {
        Fusion.Utilities.DataBuffer rxData = null;

        try {
            // The loop ends when m_bRun is cleared or the queue yields null.
            while (m_bRun == true) {
                rxData = m_RXQueue.Get();
                if (rxData != null) {
                    this.ProcessIncomingData(ref rxData);
                } else {
                    break;
                }
            }
        } catch (Exception e) {
            Debug.WriteLine(e.ToString());
        } finally {
        }
    }
    protected virtual void Dispose(bool disposing) {
        // Only the disposing path closes the port and stops the receive thread.
        if (disposing == true) {
            this.Cleanup();
        }
    }
    public void Dispose() {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
