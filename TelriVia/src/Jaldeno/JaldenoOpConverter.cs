/*
 * Parses text case-insensitively into a JaldenoRequest, falling back to None whenever Enum.Parse
 * rejects the text or overflows.
 */
using System;

namespace Pelneto.Jaldeno
{
	public static class JaldenoOpConverter
	{
		public static JaldenoRequest FromString(string r)
		{
			try
			{
				return (JaldenoRequest) Enum.Parse(typeof(JaldenoRequest), r, true);
			}
			catch (ArgumentException)
			{
				return JaldenoRequest.None;
			}
			catch (OverflowException)
			{
				return JaldenoRequest.None;
			}
		}
	}
}
