/*
 * Wraps an ActiveX LED control so it can be hosted on a Windows Forms form. AxLed gets the
 * control's COM interface in AttachInterfaces and forwards two color properties and three methods
 * to it. Each forwarding member throws InvalidActiveXStateException while that interface is null,
 * so calls succeed only after the host has attached the control. CreateSink registers an event
 * sink through a connection point and DetachSink disconnects it. Exceptions from attaching,
 * registering and disconnecting are all swallowed.
 */
namespace AxLEDLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Sink object that CreateSink registers with the control's connection point; it keeps a
    /// reference to the owning AxLed.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxLedEventMulticaster : LEDLib._DLedEvents
    {
        private AxLed parent;

        public AxLedEventMulticaster(AxLed parent)
        {
            this.parent = parent;
        }
    }
    [DesignTimeVisible(true)] [AxHost.ClsidAttribute("{63250224-7f96-455a-9ed8-df4cbbcdbe91}")]
    public class AxLed : AxHost
    {
        private LEDLib._DLed ocx;
        private AxLedEventMulticaster eventMulticaster;
        private AxHost.ConnectionPointCookie cookie;

        /// <summary>
        /// AxHost uses this CLSID, the same one as in the class attribute but without braces, to
        /// create the COM control.
        /// </summary>
        public AxLed() : base("63250224-7f96-455a-9ed8-df4cbbcdbe91")
        {
        }


        /// <summary>
        /// Hidden from designer serialization, so the value is never written into form designer
        /// code and must be set at runtime once the control exists.
        /// </summary>
        [DispId(1)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        
        public virtual int ActiveColor
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ActiveColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ActiveColor;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ActiveColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ActiveColor = value;
            }
        }

        
        [DispId(2)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int BackgroundColor
        {
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BackgroundColor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.BackgroundColor;
            }
            set
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BackgroundColor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.BackgroundColor = value;
            }
        }

        public virtual void SetActive(bool bState)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetActive", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetActive(bState);
        }

        public virtual void SetFlashing(bool bState)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetFlashing", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.SetFlashing(bState);
        }

        /// <summary>
        /// The duration is passed through unchanged, so any range checking is left to the control.
        /// </summary>
        public virtual void Pulse(int nMilliseconds)
        {
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Pulse", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Pulse(nMilliseconds);
        }

        protected override void CreateSink()
        {
            try
            {
                eventMulticaster = new AxLedEventMulticaster(this);
                // If ocx is null or the connection fails, the exception is swallowed and cookie
                // stays unset.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(LEDLib._DLedEvents));
            }
            catch(Exception)
            {
            }
        }

        protected override void DetachSink()
        {
            try
            {
                // If CreateSink failed, cookie can be null here; that exception is swallowed too.
                cookie.Disconnect();
            }
            catch(Exception)
            {
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // If this cast fails, ocx stays null and every forwarding member throws
                // InvalidActiveXStateException.
                ocx = (LEDLib._DLed) GetOcx();
		   }
		   catch (Exception)
		   {
		   }
		}
	}
}
