/*
 * A SafeHandle for a native card context. The handle starts as IntPtr.Zero, which counts as
 * invalid, and the safe handle owns it. Release goes through akdSHCard_releaseContext.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using JetBrains.Annotations;

namespace Pelneto.AkdSHCard
{
	[UsedImplicitly]
	public sealed class CezihCardContextSafeHandle : SafeHandle
	{
		public CezihCardContextSafeHandle() : base(IntPtr.Zero, true)
		{}

		public override bool IsInvalid
		{
#pragma warning disable 618
			[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
#pragma warning restore 618
			get { return handle == IntPtr.Zero; }
		}

		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		protected override bool ReleaseHandle()
		{
			// Release counts as successful only when the native call returns 0.
			return CezihCardNativeMethods.akdSHCard_releaseContext(handle) == 0;
		}
	}
}
