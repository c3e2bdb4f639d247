/*
 * Declares delegate signatures for exchanging DataBuffer queues keyed by routing UID and name, and
 * for configuring a serial port.
 */
namespace Fusion.Utilities
{
  public class Helpers
  {
    public delegate ThreadSafeQueue<DataBuffer> ConnectTXDataQueue(long RoutingUID, string sName);
    public delegate void ConnectRXDataQueue(long RoutingUID, string sName, ThreadSafeQueue<DataBuffer> RX_Queue);
    public delegate void ConfigureSerialPort(string sPort, int nBaudRate, int nDataBits, int nStopBits);
  }
}
