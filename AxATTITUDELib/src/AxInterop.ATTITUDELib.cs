/*
 * Hosts a COM ActiveX attitude control on a Windows Forms surface through AxHost. AxHost calls
 * AttachInterfaces to store the control's _DAttitude interface in the ocx field. It calls
 * CreateSink to connect an AxAttitudeEventMulticaster to the control's _DAttitudeEvents connection
 * point, and DetachSink to disconnect it. Every property and method forwards to ocx and throws
 * InvalidActiveXStateException while ocx is null. A RightButtonDown callback from the control
 * reaches the multicaster, which wraps the coordinates in an event object and raises the wrapper's
 * RightButtonDown event.
 */
namespace AxATTITUDELib
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using AxHost = System.Windows.Forms.AxHost;
    
    
    /// <summary>
    /// DefaultEvent makes RightButtonDown the event a designer wires by default. The Clsid
    /// attribute and the constructor string carry the same class id, which AxHost uses to create
    /// the control.
    /// </summary>
    [DefaultEvent("RightButtonDown")]
    [ClsidAttribute("{05780a66-9af0-46b3-9840-03b9fe13cfad}")]
    [DesignTimeVisible(true)]
    public class AxAttitude : AxHost
    {
        /// <summary>
        /// Assigned only in AttachInterfaces. If the cast there throws, the exception is swallowed
        /// and this stays null, so every forwarding member throws InvalidActiveXStateException.
        /// </summary>
        private ATTITUDELib._DAttitude ocx;
        private AxAttitudeEventMulticaster eventMulticaster;
        /// <summary>
        /// Produced when the sink is connected in CreateSink and consumed by DetachSink to break
        /// that connection.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        public AxAttitude() : 
                base("05780a66-9af0-46b3-9840-03b9fe13cfad")
        {
        }
        
        /// <summary>
        /// DispId 1 ties this property to the control's dispatch id for Heading. Hidden stops the
        /// designer from writing the value into form code, so it lives only in the running control.
        /// </summary>
        [DispIdAttribute(1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double Heading
        {
            // The guard reports PropertyGet or PropertySet so the exception says which kind of
            // access hit an unattached control.
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Heading", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Heading;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("Heading", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Heading = value;
            }
        }
        
        /// <summary>
        /// Same forwarding pattern as Heading, bound to dispatch id 2.
        /// </summary>
        [DispIdAttribute(2)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool AutoScale
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AutoScale", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.AutoScale;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AutoScale", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.AutoScale = value;
            }
        }
        
        /// <summary>
        /// An int forwarded unchanged; any meaning or range for the value is decided by the
        /// control, not here.
        /// </summary>
        [DispIdAttribute(3)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int SnailTrail
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SnailTrail", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.SnailTrail;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("SnailTrail", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.SnailTrail = value;
            }
        }
        
        [DispIdAttribute(4)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool BowUp
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("BowUp", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.BowUp;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("BowUp", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.BowUp = value;
            }
        }
        
        [DispIdAttribute(5)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool NumericDirections
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("NumericDirections", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.NumericDirections;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("NumericDirections", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.NumericDirections = value;
            }
        }
        
        public event _DAttitudeEvents_RightButtonDownEventHandler RightButtonDown;
        
        /// <summary>
        /// Forwards with no arguments; what gets reset is up to the control.
        /// </summary>
        public virtual void Reset()
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("Reset", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.Reset();
        }
        
        /// <summary>
        /// Roll and pitch pass straight through, with no range check or unit conversion in this
        /// wrapper.
        /// </summary>
        public virtual void UpdateRollPitch(double dRoll, double dPitch)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateRollPitch", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.UpdateRollPitch(dRoll, dPitch);
        }
        
        /// <summary>
        /// Takes the same arguments as UpdateRollPitch, but calls a separate control method, so any
        /// difference in behaviour comes from the control.
        /// </summary>
        public virtual void UpdateRollPitchFix(double dRoll, double dPitch)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateRollPitchFix", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.UpdateRollPitchFix(dRoll, dPitch);
        }
        
        /// <summary>
        /// The multicaster must exist before the cookie, because the cookie registers that object
        /// with the control's event interface. A failure is swallowed, and the RightButtonDown
        /// event then never fires.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxAttitudeEventMulticaster(this);
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(ATTITUDELib._DAttitudeEvents));
            }
            catch (System.Exception )
            {
            }
        }
        
        /// <summary>
        /// Errors are swallowed here too, including the case where cookie was never set because
        /// CreateSink failed.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                this.cookie.Disconnect();
            }
            catch (System.Exception )
            {
            }
        }
        
        /// <summary>
        /// GetOcx returns the control's underlying COM object. The cast to _DAttitude yields the
        /// interface every member forwards to.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                this.ocx = ((ATTITUDELib._DAttitude)(this.GetOcx()));
            }
            catch (System.Exception )
            {
            }
        }
        
        /// <summary>
        /// Called by the multicaster. The null check skips raising when no handler is subscribed.
        /// </summary>
        internal void RaiseOnRightButtonDown(object sender, _DAttitudeEvents_RightButtonDownEvent e)
        {
            if ((this.RightButtonDown != null))
            {
                this.RightButtonDown(sender, e);
            }
        }
    }
    
    
    /// <summary>
    /// Holds the click position as public fields, copied directly from the control's callback
    /// arguments.
    /// </summary>
    public class _DAttitudeEvents_RightButtonDownEvent
    {
        
        public int nX;
        
        public int nY;
        
        public _DAttitudeEvents_RightButtonDownEvent(int nX, int nY)
        {
            this.nX = nX;
            this.nY = nY;
        }
    }
    
    /// <summary>
    /// ClassInterfaceType.None means COM sees this object only through _DAttitudeEvents, the
    /// interface the connection point expects.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxAttitudeEventMulticaster : ATTITUDELib._DAttitudeEvents
    {
        
        private AxAttitude parent;
        
        public AxAttitudeEventMulticaster(AxAttitude parent)
        {
            this.parent = parent;
        }
        
        /// <summary>
        /// The control calls this through the connection point. The sender passed on is the parent
        /// wrapper, so handlers see the control rather than this multicaster.
        /// </summary>
        public virtual void RightButtonDown(int nX, int nY)
        {
            _DAttitudeEvents_RightButtonDownEvent e = new _DAttitudeEvents_RightButtonDownEvent(nX, nY);
            this.parent.RaiseOnRightButtonDown(parent, e);
        }
    }
    
    
    /// <summary>
    /// Signature used by AxAttitude.RightButtonDown handlers.
    /// </summary>
    public delegate void _DAttitudeEvents_RightButtonDownEventHandler(object sender, _DAttitudeEvents_RightButtonDownEvent e);
}
