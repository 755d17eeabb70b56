/*
 * Extends WebClient so that each request it creates gets Timeout, in milliseconds, as both its
 * overall timeout and its read/write timeout.
 */
using System;
using System.Net;

namespace Pelneto.Core {
	public class CytaviaWebClient : WebClient {
		public int Timeout { get; set; }

		protected override WebRequest GetWebRequest( Uri uri ) {
			WebRequest w = base.GetWebRequest( uri );
			w.Timeout = this.Timeout;
			( (HttpWebRequest)w ).ReadWriteTimeout = this.Timeout;
			return w;
		}
	}
}
