/*
 * Managed bindings to a COM LED control: LedClass is the creatable class, and its extern members
 * carry no managed body, so the runtime forwards each call to the COM object by DispId. Led
 * combines _DLed with the event interface, and its CoClass attribute lets code write new Led() to
 * get a LedClass. _DLedEvents_Event names _DLedEvents_EventProvider as its event provider; the
 * provider keeps the object's IConnectionPointContainer and, in Init, looks up a connection point.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace LEDLib
{
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DLedEvents_SinkHelper : _DLedEvents
    {
        /// <summary>
        /// Starts at 0; nothing shown here assigns it another value.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Internal, so only this assembly can create sink helpers.
        /// </summary>
        internal _DLedEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }

    internal sealed class _DLedEvents_EventProvider : _DLedEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Created empty by Init; nothing shown adds to it.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// The constructor does not call Init, so m_ConnectionPoint and m_aEventSinkHelpers stay
        /// null until Init runs.
        /// </summary>
        private void Init()
        {
            IConnectionPoint objConnectionPoint = null;
            System.Guid riid = new System.Guid(new byte[] { 0xb2, 0x7c, 0x0e, 0x2b, 0x03, 0x56, 0x96, 0x43, 0xaa, 0x03, 0x8e, 0x16, 0xcb, 0x51, 0xcd, 0xe0 });
            // riid is passed by ref because the COM signature requires it.
            m_ConnectionPointContainer.FindConnectionPoint(ref riid, out objConnectionPoint);
            // A failing HRESULT from FindConnectionPoint surfaces as an exception, so on failure
            // this field is left unchanged.
            m_ConnectionPoint = objConnectionPoint;
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        public _DLedEvents_EventProvider(Object obj)
        {
            // The cast throws InvalidCastException if obj does not expose
            // IConnectionPointContainer.
            m_ConnectionPointContainer = (IConnectionPointContainer)obj;
        }

        public void Dispose()
        {            
            // _DLedEvents has no events, so nothing is ever advised and there is nothing to clean
            // up; only finalization is suppressed.
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// This dispinterface declares no members, so this binding has nothing to receive from the
    /// control.
    /// </summary>
    [ComImport()]
    [Guid("2B0E7CB2-5603-4396-AA03-8E16CB51CDE0")]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DLedEvents
    {
    }

    /// <summary>
    /// ComVisible(false) keeps this managed-only; it exists to tie the source interface to its
    /// provider type.
    /// </summary>
    [ComEventInterface(typeof(_DLedEvents), typeof(_DLedEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _DLedEvents_Event
    {
    }

    /// <summary>
    /// Shares _DLed's GUID.
    /// </summary>
    [ComImport()]
    [Guid("ABE22B50-14CA-4E4C-9C13-69AD06ED9569")]
    [CoClass(typeof(LedClass))]
    public interface Led : _DLed, _DLedEvents_Event
    {
    }


    [ComImport()]
    [Guid("ABE22B50-14CA-4E4C-9C13-69AD06ED9569")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DLed
    {
        /// <summary>
        /// Late-bound callers reach each member through these DispIds, not by name.
        /// </summary>
        [DispId(1)]
        int ActiveColor { get; set; }
        [DispId(2)]
        int BackgroundColor { get; set; }
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        void SetActive(bool bState);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        void SetFlashing(bool bState);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        void Pulse(int nMilliseconds);
    }

    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("LEDLib._DLedEvents\0\0")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [Guid("63250224-7F96-455A-9ED8-DF4CBBCDBE91")]
    public class LedClass : _DLed, Led, _DLedEvents_Event
    {
        /// <summary>
        /// These DispIds must stay equal to the ones on _DLed for the same methods.
        /// </summary>
        [DispId(1)]
        public virtual extern int ActiveColor
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }
        [DispId(2)]
        public virtual extern int BackgroundColor
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            set;
        }
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern void SetActive(bool bState);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void SetFlashing(bool bState);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void Pulse(int nMilliseconds);
    }
}
