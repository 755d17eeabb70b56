/*
 * Owns a native card context pointer, where zero means there is no handle. When the runtime
 * releases the handle, it calls the native release function, and the release counts as successful
 * only if that function returns 0.
 */
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Pelneto.OldCezihCard
{
    public sealed class CezihCardContextSafeHandle : SafeHandle
    {
        public CezihCardContextSafeHandle()
            : base(System.IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid
        {
            [SecurityPermissionAttribute(SecurityAction.LinkDemand, UnmanagedCode = true)]
            get => handle == System.IntPtr.Zero;
        }

        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        protected override bool ReleaseHandle()
        {
            var result = CezihCardNativeMethods.cezihCard_releaseContext(handle);
            return result == 0;
        }



    }
}
