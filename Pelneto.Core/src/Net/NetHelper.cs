using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

using Pelneto.Extensions;

namespace Pelneto.Net
{
	/// <summary>
	/// Net TCP/UDP helpers.
	/// </summary>
	public static class NetHelper
	{
		/// <summary>
		/// Enumerates candidate ports: the preferred port K first, then the ports
		/// given by the ports string.
		/// </summary>
		/// <param name="preferedPort">K, if from 1 to 65535.</param>
		/// <param name="preferedPortsString"> Use '-' to specify K..N, as in "1000-2000",
		/// or use "1,2,3" notation to specify represantative values.</param>
		/// <returns>Port numbers determined.</returns>
		public static IEnumerable<int> DeterminePort(int preferedPort, string preferedPortsString = "40000-50000")
		{
			// The null check runs only when enumeration starts, because this is an iterator
			// method.
			Preconditions.CheckNotNull(preferedPortsString, nameof(preferedPortsString));

			// The preferred port is yielded only if it lies in 1..65535; otherwise only the list
			// is used.
			if (preferedPort > 0 && preferedPort < 65536)
			{
				yield return preferedPort;
			}

			List<string> prefPorts = new List<string>(preferedPortsString.Replace(" ", "").Split(','));

			foreach(string portDef in prefPorts)
			{
				// A plain number is yielded without range checks, so "0" or "70000" passes
				// through.
				if(int.TryParse(portDef, out int single))
				{
					yield return single;
				}

				// A single number splits into one part, so it skips the range handling below.
				string[] lowerUpper = portDef.Replace(" ", "").Split('-');

				if (lowerUpper.Length != 2)
				{
					continue;
				}

				int lowerBound;
				int upperBound;

				// Both bounds must parse and be at least 1, and the lower bound must be at most
				// 65000.
				if(int.TryParse(lowerUpper[0], out lowerBound) && lowerBound >= 1 && lowerBound <= 65000
					&& int.TryParse(lowerUpper[1], out upperBound) && upperBound >= 1)
				{
					// A range whose upper bound is above 65000 is dropped entirely, not clamped.
					if(upperBound > 65000)
					{
						continue;
					}

					// The upper bound is exclusive: "40000-40003" yields 40000, 40001 and 40002,
					// and a reversed range yields nothing.
					while(lowerBound < upperBound)
					{
						yield return lowerBound++;
					}
				}
			}
		}
	}
}
