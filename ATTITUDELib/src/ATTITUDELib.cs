/*
 * Declares the managed side of a COM object that is driven through IDispatch: property sets, Reset
 * and the two roll/pitch update calls go out by DispId, and one RightButtonDown(nX, nY) event
 * comes back. Calls on Attitude or AttitudeClass reach the COM object directly. Event
 * subscriptions take a longer path: _DAttitudeEvents_EventProvider gets a connection point from
 * the object, advises one _DAttitudeEvents_SinkHelper per handler, and the object then calls each
 * sink, which forwards the two ints to its delegate. The provider's connection point and sink list
 * are shared by add, remove and Dispose under one lock, and exist only between the first add and
 * the last remove or Dispose.
 */
namespace ATTITUDELib
{
    /// <summary>
    /// Receives RightButtonDown calls from the COM object and forwards them to one managed handler;
    /// each subscribed handler gets its own instance.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    public sealed class _DAttitudeEvents_SinkHelper : _DAttitudeEvents          
    {
        /// <summary>
        /// The one handler this sink forwards to; remove finds the sink to unadvise by comparing
        /// this field with the handler it is given.
        /// </summary>
        public _DAttitudeEvents_RightButtonDownEventHandler m_RightButtonDownDelegate;
        /// <summary>
        /// Cookie returned by Advise; Unadvise needs it to disconnect this sink.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// Called by the COM object through _DAttitudeEvents with DispId 1; the two ints are passed
        /// on unchanged and in the same order.
        /// </summary>
        public void RightButtonDown(int a, int b)
        {
            // Advise runs before the delegate is assigned, so a call arriving in between finds it
            // null and is dropped.
            if (m_RightButtonDownDelegate != null)
            {
                m_RightButtonDownDelegate(a, b);
                return;
            }
        }
 
        /// <summary>
        /// Internal, so sinks are created only inside this assembly; a cookie of zero and a null
        /// delegate mark a sink that has not yet been advised.
        /// </summary>
        internal _DAttitudeEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_RightButtonDownDelegate = null;
        }
    }
 
    /// <summary>
    /// Connects managed handlers to the COM object's connection point. The connection point is
    /// looked up on the first add and released when the last handler is removed.
    /// </summary>
    internal sealed class _DAttitudeEvents_EventProvider : _DAttitudeEvents_Event, global::System.IDisposable
    {
        /// <summary>
        /// Set once in the constructor and never released here, so Init can query it again after
        /// the connection point has been released.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Sinks currently advised, in the order they were added; null before the first add and
        /// after the last remove or Dispose, which is why remove checks it for null.
        /// </summary>
        private global::System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected; add_RightButtonDown treats null as the signal to run Init.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
 
        /// <summary>
        /// Runs only under the add lock and only while m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
            global::System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // FindConnectionPoint uses this GUID to choose the connection point. Advise only works
            // if it names the interface that the sink helper implements.
            global::System.Guid tmpGuid = new global::System.Guid(new byte[] { 81, 136, 99, 123, 227, 13, 172, 76, 176, 112, 255, 94, 196, 169, 111, 64 });
            // The returned connection point is stored only after the call returns, so the field is
            // not left half set.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tempConnectionPoint);
            m_ConnectionPoint = tempConnectionPoint;
            // Replacing the list loses nothing: every path that nulls m_ConnectionPoint also nulls
            // this list, and both start null.
            m_aEventSinkHelpers = new global::System.Collections.ArrayList();
        }
 
        public void add_RightButtonDown(_DAttitudeEvents_RightButtonDownEventHandler handler)
        {
            // Serializes add and remove, so the lazy Init, the sink list and the release of the
            // connection point do not interleave.
            lock (this)
            {
                // Example: adding handler A runs Init and advises one sink; adding B next reuses
                // the same connection point and advises a second sink.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                // A separate sink per handler gives each handler its own cookie, so it can be
                // unadvised alone.
                _DAttitudeEvents_SinkHelper _DAttitudeEvents_SinkHelper = new _DAttitudeEvents_SinkHelper();
                int cookie = 0;
                // Adding the same handler twice advises two sinks. Each remove then unadvises only
                // one of them.
                m_ConnectionPoint.Advise(_DAttitudeEvents_SinkHelper, out cookie);
                _DAttitudeEvents_SinkHelper.m_dwCookie = cookie;
                _DAttitudeEvents_SinkHelper.m_RightButtonDownDelegate = handler;
                m_aEventSinkHelpers.Add(_DAttitudeEvents_SinkHelper);
            }
        }
 
        public void remove_RightButtonDown(_DAttitudeEvents_RightButtonDownEventHandler handler)
        {
            lock (this)
            {
                // If no handler was ever added, or all have been removed or Dispose has run, the
                // list is null and remove does nothing; a handler that was never added finds no
                // match and also does nothing.
                if ((m_aEventSinkHelpers != null))
                {
                    // Example with sinks [A, B]: removing B reads count 2, matches at index 1 and
                    // unadvises only B, so the connection stays; removing A then reads count 1 and
                    // releases the connection point.
                    int count = m_aEventSinkHelpers.Count;
                    for (int index = 0; index < count; index++)
                    {
                        _DAttitudeEvents_SinkHelper _DAttitudeEvents_SinkHelper = (_DAttitudeEvents_SinkHelper)m_aEventSinkHelpers[index];
                        // Delegate Equals compares target and method, so a newly created delegate
                        // for the same method matches.
                        if (_DAttitudeEvents_SinkHelper.m_RightButtonDownDelegate != null && _DAttitudeEvents_SinkHelper.m_RightButtonDownDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // The cookie saved in add names which Advise this call undoes.
                            m_ConnectionPoint.Unadvise(_DAttitudeEvents_SinkHelper.m_dwCookie);
                            // count was read before RemoveAt, so 1 means the list is now empty.
                            // Nulling the connection point makes the next add run Init again.
                            if ((count == 1))
                            {
                                // Only the connection point is released; the container stays held
                                // so a later add can look the connection point up again.
                                global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Only the first matching sink is removed; indexes have shifted after
                            // RemoveAt.
                            break;
                        }
                    }
                }
            }
        }
 
        /// <summary>
        /// Implemented explicitly, so += and -= through _DAttitudeEvents_Event reach the two public
        /// methods above.
        /// </summary>
        event _DAttitudeEvents_RightButtonDownEventHandler _DAttitudeEvents_Event.RightButtonDown
        {
            add { add_RightButtonDown(value); }
            remove { remove_RightButtonDown(value); }
        }
 
        /// <summary>
        /// Nothing is connected here; the first handler added does the lookup.
        /// </summary>
        public _DAttitudeEvents_EventProvider(object objectInterface)
        {
            // The object must implement IConnectionPointContainer, or this cast throws
            // InvalidCastException.
            m_ConnectionPointContainer = (global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)objectInterface;
        }
 
        /// <summary>
        /// Unadvises the sinks that are still advised and releases the connection point.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                // When nothing is connected, Dispose only suppresses finalization, so calling it a
                // second time does nothing more.
                if (m_ConnectionPoint != null)
                {
                    // Each remaining sink is unadvised with its own cookie before the connection
                    // point is released.
                    foreach (_DAttitudeEvents_SinkHelper _DAttitudeEvents_SinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(_DAttitudeEvents_SinkHelper.m_dwCookie);
                    global::System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            global::System.GC.SuppressFinalize(this);
        }
    }
 
    /// <summary>
    /// Runtime-callable class for the COM object: its members are extern and bound to the object at
    /// runtime. ComSourceInterfaces names _DAttitudeEvents as the event source, and the TypeLibType
    /// flags mark the class as creatable, licensed and a control.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("05780A66-9AF0-46B3-9840-03B9FE13CFAD")]
    [global::System.Runtime.InteropServices.ComSourceInterfaces("ATTITUDELib._DAttitudeEvents\0\0")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | global::System.Runtime.InteropServices.TypeLibTypeFlags.FLicensed | global::System.Runtime.InteropServices.TypeLibTypeFlags.FControl)]
    public class AttitudeClass : _DAttitude, Attitude, _DAttitudeEvents_Event
    {
        /// <summary>
        /// DispIds 1 to 5 on these properties match those on _DAttitude, so reaching a property
        /// through either type dispatches to the same member.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1)]
        public virtual extern double Heading
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        [global::System.Runtime.InteropServices.DispId(2)]
        public virtual extern bool AutoScale
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        [global::System.Runtime.InteropServices.DispId(3)]
        public virtual extern int SnailTrail
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        [global::System.Runtime.InteropServices.DispId(4)]
        public virtual extern bool BowUp
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        [global::System.Runtime.InteropServices.DispId(5)]
        public virtual extern bool NumericDirections
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            set;
        }
        /// <summary>
        /// Subscriptions to this event go through _DAttitudeEvents_EventProvider, chosen by the
        /// ComEventInterface attribute on _DAttitudeEvents_Event.
        /// </summary>
        public virtual extern event _DAttitudeEvents_RightButtonDownEventHandler RightButtonDown;
        /// <summary>
        /// Calls go to the COM object by DispId, which must match the one declared on _DAttitude.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(6)]
        public virtual extern void Reset();
        /// <summary>
        /// UpdateRollPitch and UpdateRollPitchFix take the same two doubles and differ only in
        /// DispId 7 versus 8, so swapping those numbers would swap which call the object runs.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(7)]
        public virtual extern void UpdateRollPitch(double dRoll, double dPitch);
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(8)]
        public virtual extern void UpdateRollPitchFix(double dRoll, double dPitch);
    }
 
    /// <summary>
    /// Dispatch-only interface: calls go through IDispatch by DispId, so renaming or reordering
    /// members changes nothing, but changing a DispId reaches a different member.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("E3CAF3D9-86B7-4DBE-A01F-B36E24C92B0E")]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden | global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _DAttitude
    {
        /// <summary>
        /// Each property get and set uses the same DispId.
        /// </summary>
        [global::System.Runtime.InteropServices.DispId(1)]
        double Heading { get; set; }
        [global::System.Runtime.InteropServices.DispId(2)]
        bool AutoScale { get; set; }
        [global::System.Runtime.InteropServices.DispId(3)]
        int SnailTrail { get; set; }
        [global::System.Runtime.InteropServices.DispId(4)]
        bool BowUp { get; set; }
        [global::System.Runtime.InteropServices.DispId(5)]
        bool NumericDirections { get; set; }
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(6)]
        void Reset();
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(7)]
        void UpdateRollPitch(double dRoll, double dPitch);
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(8)]
        void UpdateRollPitchFix(double dRoll, double dPitch);
    }
 
    /// <summary>
    /// Outgoing interface that the COM object calls; the sink helper implements it, so each advised
    /// sink receives RightButtonDown as DispId 1.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.InterfaceType(global::System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [global::System.Runtime.InteropServices.Guid("7B638851-0DE3-4CAC-B070-FF5EC4A96F40")]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _DAttitudeEvents 
    {
        /// <summary>
        /// The object supplies nX and nY, and the sink helper hands them to the handler in the same
        /// order.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        void RightButtonDown(int nX, int nY);
    }
 
    /// <summary>
    /// Managed-only handler type; its signature matches the outgoing RightButtonDown, so the sink
    /// forwards the arguments with no conversion.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _DAttitudeEvents_RightButtonDownEventHandler(int nX, int nY);
 
    /// <summary>
    /// Pairs the source interface with the provider type; when code subscribes to this event on the
    /// COM object, the runtime builds a provider over that object and routes add and remove to it.
    /// </summary>
    [global::System.Runtime.InteropServices.ComEventInterface(typeof(_DAttitudeEvents), typeof(_DAttitudeEvents_EventProvider))]
    [global::System.Runtime.InteropServices.TypeLibType(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public interface _DAttitudeEvents_Event
    {
        event _DAttitudeEvents_RightButtonDownEventHandler RightButtonDown;
    }
 
    /// <summary>
    /// The CoClass attribute lets "new Attitude()" create an AttitudeClass. The interface shares
    /// _DAttitude's GUID and adds only the event interface.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImport]
    [global::System.Runtime.InteropServices.Guid("E3CAF3D9-86B7-4DBE-A01F-B36E24C92B0E")]
    [global::System.Runtime.InteropServices.CoClass(typeof(AttitudeClass))]
    public interface Attitude : _DAttitude, _DAttitudeEvents_Event
    {
    }
}
