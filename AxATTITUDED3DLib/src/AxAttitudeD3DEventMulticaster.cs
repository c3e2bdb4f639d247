/*
 * Implements the control's COM event interface `_DAttitudeD3DEvents`, keeping the `AxAttitudeD3D`
 * it was built for.
 */
#pragma warning disable 1591

namespace AxATTITUDED3DLib {
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    /// <summary>
    /// `ClassInterfaceType.None` exposes only the implemented event interface to COM, with no
    /// generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class AxAttitudeD3DEventMulticaster : ATTITUDED3DLib._DAttitudeD3DEvents {
        private AxAttitudeD3D parent;
        public AxAttitudeD3DEventMulticaster(AxAttitudeD3D parent) {
            this.parent = parent;
        }
    }
}
#pragma warning restore 1591
