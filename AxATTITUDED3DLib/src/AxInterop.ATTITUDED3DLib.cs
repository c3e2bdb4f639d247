/*
 * Hosts an ActiveX control in Windows Forms and exposes its two properties and two update methods
 * as .NET members. AttachInterfaces fetches the control's dispatch interface into ocx, and each
 * property accessor and method then forwards to it unchanged. CreateSink subscribes a multicaster
 * to the control's event interface through a connection point, and DetachSink releases that
 * subscription.
 */
namespace AxATTITUDED3DLib {
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using ATTITUDED3DLib;
    
    
    [DesignTimeVisibleAttribute(true)]
    [AxHost.ClsidAttribute("{6036a7ac-c549-4e7c-8bbf-38fb68426d0f}")]
    public class AxAttitudeD3D : AxHost {
        
        /// <summary>
        /// Null until AttachInterfaces casts the control successfully; until then every forwarding
        /// member throws.
        /// </summary>
        private ATTITUDED3DLib._DAttitudeD3D ocx;
        
        private AxAttitudeD3DEventMulticaster eventMulticaster;
        
        /// <summary>
        /// Connection to the control's event source, created in CreateSink and released in
        /// DetachSink.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        public AxAttitudeD3D() : 
                base("6036a7ac-c549-4e7c-8bbf-38fb68426d0f") {
        }
        
        /// <summary>
        ///Dispatch DISPID: 1
        ///</summary>
        [DispId(1)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual double HeadingOffset {
            get {
                // The exception names the member and the kind of access, so a caller can see which
                // call reached a control not yet created.
                if ((ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("HeadingOffset", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.HeadingOffset;
            }
            set {
                if ((ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("HeadingOffset", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.HeadingOffset = value;
            }
        }
        
        /// <summary>
        ///Dispatch DISPID: 2
        ///</summary>
        [DispId(2)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public virtual int ModelType {
            get {
                if ((ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("ModelType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ModelType;
            }
            set {
                if ((ocx == null)) {
                    throw new AxHost.InvalidActiveXStateException("ModelType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ModelType = value;
            }
        }
        
        /// <summary>
        /// The three angles reach the control as given; no range check or unit conversion happens
        /// here.
        /// </summary>
        public virtual void UpdateRollPitchHeading(double dRoll, double dPitch, double dHeading) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("UpdateRollPitchHeading", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.UpdateRollPitchHeading(dRoll, dPitch, dHeading);
        }
        
        /// <summary>
        /// Components pass in w, x, y, z order, without normalization.
        /// </summary>
        public virtual void UpdateQuaternion(double dQw, double dQx, double dQy, double dQz) {
            if ((ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("UpdateQuaternion", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.UpdateQuaternion(dQw, dQx, dQy, dQz);
        }
        
        protected override void CreateSink() {
            try {
                eventMulticaster = new AxAttitudeD3DEventMulticaster(this);
                // If the multicaster or connection cannot be created, the exception is swallowed
                // and cookie stays unset.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(_DAttitudeD3DEvents));
            }
            catch (System.Exception) {
            }
        }
        
        protected override void DetachSink() {
            try {
                // A failed disconnect, or one on an unset cookie, is swallowed.
                cookie.Disconnect();
            }
            catch (System.Exception) {
            }
        }
        
        protected override void AttachInterfaces() {
            try {
                // If the cast fails, ocx stays null, so later calls throw
                // InvalidActiveXStateException.
                ocx = ((ATTITUDED3DLib._DAttitudeD3D)(GetOcx()));
            }
            catch (System.Exception) {
            }
        }
    }
}
