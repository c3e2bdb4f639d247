/*
 * Forwards telegram messages raised by a NorreTra.MTObj to a serial port. A bit mask of telegram
 * types decides which MTObj send events are subscribed to the one handler, HandleMsgUpdate, which
 * writes each message through a Comms object. Port and Baudrate should be set before Open, which
 * passes them to Comms.OpenPort. Disposing unsubscribes every type still in the mask and disposes
 * the Comms object, after which the handler sends nothing.
 */
using System;
using System.Diagnostics;
using System.Drawing.Text;
using System.IO.Ports;
using System.Security.Cryptography;





//class for serial data output via com port
class CTelegramOutput:IDisposable
{
    #region definitions

    /// <summary>
    /// Bit mask of subscribed telegram types, kept in step with the event subscriptions so no
    /// handler is attached twice.
    /// </summary>
    private byte m_TelegramTypes;
    private String m_sPort;
    private int m_iBaudRate;
    private Comms m_Comms;


    private NorreTra.MTObj m_NorreTra;

    #endregion

    #region initialization and destruction

    public CTelegramOutput(NorreTra.MTObj MT)
    {
        m_TelegramTypes = 0;
        m_sPort = Fusion.SerialPort.NOT_SET;
        m_iBaudRate = Comms.DEFAULT_BAUDRATE;
        m_NorreTra = MT;
        // The Comms object exists from construction, but no port is opened until Open is called.
        m_Comms = new Comms();
    }

    private void Close()
    {
        UnSubscribeTelegrams(m_TelegramTypes);
        if (m_Comms != null)
            m_Comms.Dispose();
        // Cleared so that HandleMsgUpdate skips sending if an event still fires after closing.
        m_Comms = null;
    }

    public override bool Equals(object obj)
    {
        // Reference comparison: two outputs are equal only when they are the same instance.
        return this == obj;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Port name of com port, as string. [COM1 .. COM999]
    /// </summary>
    public String Port
    {
        get { return m_sPort; }
        set { m_sPort = value; }
    }

    public int Baudrate
    {
        get { return m_iBaudRate; }
        set { m_iBaudRate = value; }
    }

    public byte TelegramTypes
    {
        get { return m_TelegramTypes; }
    }

    #endregion

    #region Methods

    public bool Open()
    {
        // Reads Port and Baudrate at call time; changing them later does not affect an already
        // opened port.
        return m_Comms.OpenPort(m_sPort, m_iBaudRate);
    }

    /// <summary>
    /// add telegram types to the output
    /// </summary>
    /// <param name="Types"></param>
    public void AddTelegramTypes(byte Types)
    {
        //select new types
        byte AddedTypes = (byte)(Types & ~m_TelegramTypes);
        
        //connect every selected telegram type to our output 
        SubscribeTelegrams(AddedTypes);

        // Only bits not already set are subscribed. For example, with mask 0x01 and Types 0x03,
        // AddedTypes is 0x02 and the mask becomes 0x03.
        m_TelegramTypes |= AddedTypes;
    }

    /// <summary>
    /// Only bits that are both requested and currently set are unsubscribed. For example, with mask
    /// 0x05 and Types 0x06, only 0x04 is detached and the mask becomes 0x01.
    /// </summary>
    public void RemoveTelegramTypes(byte Types)
    {
        //select the old types
        byte OldTypes = (byte)(Types & m_TelegramTypes);

        //disconnect every selected telegram type from our output 
        UnSubscribeTelegrams(OldTypes);

        //remove type from list
        m_TelegramTypes = (byte)(m_TelegramTypes & ~Types);

    }

    public void SetTelegramTypes(byte Types)
    {
        // Adding first and then removing the complement leaves exactly Types. For example, with
        // mask 0x03 and Types 0x06, adding gives 0x07, then removing ~0x06 (0xF9) detaches 0x01,
        // leaving 0x06.
        AddTelegramTypes(Types);
        RemoveTelegramTypes((byte)(~Types));
    }

    /// <summary>
    /// UnSubscribe to all MT-methods that transmit given telegram types
    /// </summary>
    private void UnSubscribeTelegrams(byte Types)
    {
        // Each of the seven flags maps to one MTObj event; mask bits outside these flags subscribe
        // to nothing.
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.HCHDM) != 0)
            m_NorreTra.OnSendMsgHCHDM -= HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.HCHDG) != 0)
            m_NorreTra.OnSendMsgHCHDG -= HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.TSS2) != 0)
            m_NorreTra.OnSendMsgTSS2 -= HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.PHTRO) != 0)
            m_NorreTra.OnSendMsgPHTRO -= HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.PRDID) != 0)
            m_NorreTra.OnSendMsgPRDID -= HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.EM1000) != 0)
            m_NorreTra.OnSendMsgEM1000 -= HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.PSONCMS) != 0)
            m_NorreTra.OnSendMsgPSONCMS -= HandleMsgUpdate;
        
    }

    /// <summary>
    /// Subscribe to all MT-methods that transmit given telegram types
    /// </summary>
    private void SubscribeTelegrams(byte Types)
    {
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.HCHDM) != 0)
            m_NorreTra.OnSendMsgHCHDM += HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.HCHDG) != 0)
            m_NorreTra.OnSendMsgHCHDG += HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.TSS2) != 0)
            m_NorreTra.OnSendMsgTSS2 += HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.PHTRO) != 0)
            m_NorreTra.OnSendMsgPHTRO += HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.PRDID) != 0)
            m_NorreTra.OnSendMsgPRDID += HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.EM1000) != 0)
            m_NorreTra.OnSendMsgEM1000 += HandleMsgUpdate;
        if ((Types & (uint)NorreTra.MTObj.TELEGRAM_TYPE.PSONCMS) != 0)
            m_NorreTra.OnSendMsgPSONCMS += HandleMsgUpdate;
    }

    /// <summary>
    /// EventHandler: writes the msg via SerialIO-MethodCall
    /// </summary>
    /// <param name="Msg"></param>
    private void HandleMsgUpdate(ref byte[] Msg)
    {
        // Send errors are caught and written to debug output, so they do not propagate back into
        // the MTObj code raising the event.
        try
        {
            if (m_Comms != null)
                m_Comms.SendCommand(Msg);	
        }
        catch (Exception ex)
        {
            Debug.WriteLine(ex.ToString());
        }
    }
    #endregion

    #region IDisposable Members

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Close detaches this object from the MTObj events and disposes Comms.
            Close();
            // Get rid of managed resources
            
        }
    }
    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    #endregion
}
