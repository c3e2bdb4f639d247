/*
 * Wraps a native COM control that displays an attitude, so that .NET code can create and drive it.
 * AttitudeD3DClass has no managed bodies. The runtime forwards its members through the dispatch
 * interface _DAttitudeD3D, matching them by DispId. The AttitudeD3D interface lets callers write
 * new AttitudeD3D() to create that class. The event side pairs an empty source interface with a
 * provider that looks up a connection point on the control, so no handlers can be attached.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;

namespace ATTITUDED3DLib
{
	/// <summary>
	/// Hidden sink object for the event interface; m_dwCookie starts at zero.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _DAttitudeD3DEvents_SinkHelper : _DAttitudeD3DEvents
	{
		internal _DAttitudeD3DEvents_SinkHelper()
		{
			m_dwCookie = 0;
		}

		public int m_dwCookie;
	}

	/// <summary>
	/// The runtime creates this provider for _DAttitudeD3DEvents_Event; the constructor only stores
	/// the container, and the connection point lookup happens in Init.
	/// </summary>
	internal sealed class _DAttitudeD3DEvents_EventProvider : IDisposable, _DAttitudeD3DEvents_Event
	{
		private void Init()
		{
			IConnectionPoint pCP;
			// Identifies the outgoing interface whose connection point FindConnectionPoint looks
			// up.
			Guid g = new Guid(new byte[] {
				0x13, 0xaf, 0x2b, 0x13, 0x18, 0x50, 0xb3, 0x4b, 0x9c,
				0x6f, 0x8f, 0xd7, 0x61, 0xe2, 0xfb, 0x4f});

			this.m_ConnectionPointContainer.FindConnectionPoint(ref
				g, out pCP);
			this.m_ConnectionPoint = pCP;
			m_aEventSinkHelpers = new ArrayList();
		}

		/// <summary>
		/// The cast throws InvalidCastException if the object does not implement
		/// IConnectionPointContainer.
		/// </summary>
		public _DAttitudeD3DEvents_EventProvider(object container)
		{
			this.m_ConnectionPointContainer =
				(IConnectionPointContainer) container;
		}

		/// <summary>
		/// _DAttitudeD3DEvents has no events, so nothing is ever advised; only finalization is
		/// suppressed.
		/// </summary>
		public void Dispose()
		{
			GC.SuppressFinalize(this);
		}

		private IConnectionPointContainer m_ConnectionPointContainer;
		private ArrayList m_aEventSinkHelpers;
		private IConnectionPoint m_ConnectionPoint;
	}

	/// <summary>
	/// The Guid is the CLSID used to create the native control, and FLicensed marks its creation as
	/// license-checked.
	/// </summary>
	[ComImport, ComSourceInterfaces(
		"ATTITUDED3DLib._DAttitudeD3DEvents\0\0"),
		TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FLicensed | TypeLibTypeFlags.FControl), ClassInterface(
		ClassInterfaceType.None), Guid(
		"6036A7AC-C549-4E7C-8BBF-38FB68426D0F")]
	public class AttitudeD3DClass : _DAttitudeD3D, AttitudeD3D,
		_DAttitudeD3DEvents_Event {
		/// <summary>
		/// Each extern member carries the same DispId as its counterpart in _DAttitudeD3D, so the
		/// runtime can route the call to the COM object.
		/// </summary>
		[DispId(1)]
		public virtual extern double HeadingOffset
		{
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			set;
		}
		[DispId(2)]
		public virtual extern int ModelType
		{
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			get;
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			set;
		}
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(3)]
		public virtual extern void UpdateRollPitchHeading(double dRoll,
			double dPitch, double dHeading);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(4)]
		public virtual extern void UpdateQuaternion(double dQw, double dQx
			, double dQy, double dQz);
	}

	[Guid("874391FA-B556-4496-8C67-7313647C6F0D"),
		TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable),
		InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
		ComImport]
	public interface _DAttitudeD3D
	{
		[DispId(1)]
		double HeadingOffset { get; set; }
		[DispId(2)]
		int ModelType { get; set; }
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(3)]
		void UpdateRollPitchHeading(double dRoll, double dPitch, double dHeading);
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(4)]
		void UpdateQuaternion(double dQw, double dQx, double dQy, double dQz);
	}

	[Guid("132BAF13-5018-4BB3-9C6F-8FD761E2FB4F"),
		TypeLibType(TypeLibTypeFlags.FHidden),
		InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
		ComImport]
	public interface _DAttitudeD3DEvents
	{
	}

	[ComEventInterface(typeof(_DAttitudeD3DEvents), typeof(_DAttitudeD3DEvents_EventProvider)),
		TypeLibType(TypeLibTypeFlags.FHidden),
		ComVisible(false)]
	public interface _DAttitudeD3DEvents_Event
	{
	}

	/// <summary>
	/// Shares _DAttitudeD3D's Guid, so it names the same COM interface; CoClass makes new
	/// AttitudeD3D() build AttitudeD3DClass.
	/// </summary>
	[Guid("874391FA-B556-4496-8C67-7313647C6F0D"),
		CoClass(typeof(AttitudeD3DClass)),
		ComImport]
	public interface AttitudeD3D : _DAttitudeD3D, _DAttitudeD3DEvents_Event
	{
	}

}
