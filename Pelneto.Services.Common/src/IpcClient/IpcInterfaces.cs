/*
 * Declares two messaging contracts: a client that sends typed messages and gets a CytaviaAnswer
 * back from most of its calls, and a disposable server that exposes its address and port, is
 * started and stopped, and sends answers by type with optional key-value content.
 */
using Pelneto.Core;
using Pelneto.Ipc;
using System;
using System.Collections.Generic;

namespace Pelneto.IpcClient
{
    public interface IIpcClient
    {
        string MyAddress { get; }
        CytaviaAnswer Send(CytaviaMessage message);
        /// <summary>
        /// The info dictionary defaults to null, so a caller can send just a message type with no
        /// extra content.
        /// </summary>
        CytaviaAnswer SendWithAbout( string msgType, Dictionary<string, string> info = null );
        CytaviaAnswer SendStart();
        CytaviaAnswer SendReady();
        CytaviaAnswer SendStop( CytaviaExitStatus reason, string note = "" );
        /// <summary>
        /// Unlike the other send methods, this returns a string; getAnswer defaults to false and
        /// the time limit defaults to -1 when omitted.
        /// </summary>
        string MessageForUser( string[] msg, bool getAnswer = false, int infoTimeLimitInSeconds = -1 );
        CytaviaAnswer SendProblem( string msg );
        CytaviaAnswer SendCardOk();
        /// <summary>
        /// Timestamp is in UTC; elapsed is the duration of the reported event; param1..param4 are
        /// the request, result, note and server id.
        /// </summary>
        CytaviaAnswer SendCytaviaEvent( CytaviaEvent.CytaviaEventCategory category, CytaviaEvent.CytaviaEventType type,
                                  DateTime startTimeUtc, TimeSpan elapsed, CytaviaExitStatus exitCode = CytaviaExitStatus.undefined,
                                  string param1 = "", string param2 = "", string param3 = "", string param4 = "" );
        void StartPingTask();
        void StopPingTaskRequest();
    }

    public interface IIpcServer : IDisposable
    {
        string MyAddress { get; }
        int MyPort { get; }

        void Start();
        void StopIpcServer();
        void SendAnswer( string type, Dictionary<string, string> content = null );
    }
}
