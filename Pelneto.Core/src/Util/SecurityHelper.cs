/*
 * Copies a string into a new SecureString one char at a time; the caller owns the result and
 * should dispose it.
 */
using System.Security;
using Pelneto.Extensions;

namespace Pelneto.Util
{
	public static class SecurityHelper
	{
		public static SecureString MakeSecureString(this string original)
		{
			Preconditions.CheckNotNull(original, "original");
			var secureString = new SecureString();

			foreach (var ch in original)
			{
				secureString.AppendChar(ch);
			}

			return secureString;
		}
	}
}
