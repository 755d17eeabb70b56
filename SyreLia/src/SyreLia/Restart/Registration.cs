/*
 * Message types carrying restart details: a service registering for restart, a restart required of
 * a service, and a restart required of the manager.
 */
using Pelneto.Core;
using Pelneto.Core.Property;
using Pelneto.Log;
using Easy.MessageHub;
using System;

namespace SyreLia.Restart
{
    public class RegisterForRestartMessage
    {
        public CytaviaService CytaviaService {get; set;}
        public DateTimeOffset GoLiveTs { get; set; }
        public string NewVersion { get; set; }
        public DateTimeOffset When { get; set; }
        /// <summary>
        /// Defaults to DateTimeOffset.MaxValue when unset, so any real start time compares as
        /// earlier; the other two messages use the same default.
        /// </summary>
        public DateTimeOffset RestartStarted { get; set; } = DateTimeOffset.MaxValue;
    }

    public class RestartRequiredMessage
    {
        public CytaviaService CytaviaService {get; set;}
        public string NewVersion { get; set; }
        public DateTimeOffset GoLiveTs { get; set; }
        public DateTimeOffset RestartStarted { get; set; } = DateTimeOffset.MaxValue;
    }

    public class ManagerRestartRequiredMessage
    {
        public string NewVersion { get; set; }
        public DateTimeOffset GoLiveTs { get; set; }
        public DateTimeOffset When { get; set; }
        public DateTimeOffset RestartStarted { get; set; } = DateTimeOffset.MaxValue;
    }
}
