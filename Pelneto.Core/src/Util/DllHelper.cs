/*
 * Reads the machine field from a Portable Executable image's file header, and UnmanagedDllIs64Bit
 * turns it into a bitness answer; the read throws PelnetoCoreException when the signature check
 * fails.
 */
using System;
using System.IO;
using Pelneto.Core;

namespace Pelneto.Util
{
	public static class DllHelper
	{
		private const string CantFindPeHeaderMessage = "Can't find PE header";

		public static MachineType GetDllMachineType(string dllPath)
		{
			using (FileStream fileStream = new FileStream(dllPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				using (BinaryReader binaryReader = new BinaryReader(fileStream))
				{
					// Offset 0x3c holds the 32-bit file offset where the PE signature starts.
					fileStream.Seek(0x3c, SeekOrigin.Begin);
					Int32 peOffset = binaryReader.ReadInt32();
					fileStream.Seek(peOffset, SeekOrigin.Begin);
					UInt32 peHead = binaryReader.ReadUInt32();

					if (peHead != 0x00004550)
						throw new PelnetoCoreException(CantFindPeHeaderMessage);

					// The 16-bit machine field directly follows the four-byte signature; the raw
					// value is cast, so unlisted codes still come back.
					return (MachineType) binaryReader.ReadUInt16();
				}
			}
		}

		/// <summary>
		/// Will explicitly not support anything apart from x86 / x64
		/// </summary>
		/// <param name="dllPath"></param>
		/// <returns>null if not recognized result</returns>
		public static bool? UnmanagedDllIs64Bit(string dllPath)
		{
			var machineType = DllHelper.GetDllMachineType(dllPath);

			switch (machineType)
			{
				case MachineType.IMAGE_FILE_MACHINE_AMD64:
				// IA64 is counted as 64-bit here; any other machine value yields null.
				case MachineType.IMAGE_FILE_MACHINE_IA64:
					return true;
				case MachineType.IMAGE_FILE_MACHINE_I386:
					return false;
				default:
					return null;
			}
		}
	}
}
