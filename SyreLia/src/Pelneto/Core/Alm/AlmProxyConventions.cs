/*
 * Holds a 15-second wait limit and the default proxy addresses that FindAlmProxyAsync copies and
 * tries in order.
 */
using System;
using System.Collections.Generic;

namespace Pelneto.Core.Alm
{
    public static class AlmProxyConventions
    {
     
        public const int MaxWaitAlmResponseInSeconds = 15;

  
        public static readonly List<Uri> AlmProxyList = new List<Uri>()
        {
              new Uri("https://alm-proxy.example/legion/api_v7"),
        };

    }
}
