/*
 * Holds one event as strings, built either from typed values or from the content dictionary of a
 * received CytaviaMessage. The typed constructor stores enum names and turns a null request,
 * result, note, server id or run id into an empty string. The message constructor reads each field
 * by its IpcConvention key, and a missing key or a null value gives an empty string. The event
 * time is parsed from its ISO text and marked UTC.
 */
using System;
using System.Collections.Generic;

using Pelneto.CytaviaEvent;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Ipc;
using Pelneto.Util;

namespace Pelneto.InternalMessages
{
	public class CytaviaEventMessage
	{
		public string Category { get; }
		public string CytaviaEventType { get; }
		public DateTimeOffset EventTs { get; }
		public string Last { get; }
		public string ExitStatus { get; }
		public string Request { get; }
		public string Result { get; }
		public string Note { get; }
		public string ServerId { get; }
		public string RunId { get; }


		public CytaviaEventMessage(string runId, CytaviaEventCategory category, CytaviaEventType cytaviaEvent, DateTimeOffset evenTs, string last, CytaviaExitStatus exitStatus = CytaviaExitStatus.Ok, string request = "", string result = "", string note = "", string serverId = "")
		{
			Category = category.ToString();
			CytaviaEventType = cytaviaEvent.ToString();
			EventTs = evenTs;
			Last = last;
			ExitStatus = exitStatus.ToString();
			Request = request.ReplaceNullWithEmptyString();
			Result = result.ReplaceNullWithEmptyString();
			Note = note.ReplaceNullWithEmptyString();
			ServerId = serverId.ReplaceNullWithEmptyString();
			RunId = runId.ReplaceNullWithEmptyString();
		}

		public CytaviaEventMessage(CytaviaMessage message)
		{
			message.CheckNotNull(nameof(message));
			var content = message.Content;
			var ts = DateTimeHelper.IsoStringToDateTime(Parse(IpcConvention.CytaviaEventTs, ref content), false);
			// The client sends its UTC time without a zone.
			EventTs = DateTime.SpecifyKind(ts, DateTimeKind.Utc);
			Category = Parse(IpcConvention.CytaviaEventCategory, ref content);
			CytaviaEventType = Parse(IpcConvention.CytaviaEventType, ref content);
			Last = Parse(IpcConvention.CytaviaEventLast, ref content);
			ExitStatus = Parse(IpcConvention.CytaviaEventExitStatus, ref content);
			Request = Parse(IpcConvention.CytaviaEventRequest, ref content);
			Result = Parse(IpcConvention.CytaviaEventResult, ref content);
			Note = Parse(IpcConvention.CytaviaEventNote, ref content);
			ServerId = Parse(IpcConvention.CytaviaEventServerId, ref content);
			// RunId comes from the plain "Id" key, the one SendWithAbout adds from the sender's
			// default identity entries, not from an event key.
			RunId = Parse(IpcConvention.ContentRunId, ref content);
		}

		/// <summary>
		/// Returns string.Empty for an absent key or a null value, so every string field read from
		/// a message is non-null.
		/// </summary>
		private static string Parse(string key, ref Dictionary<string,string> content)
		{
			if (!content.TryGetValue(key, out var value))
			{
				return string.Empty;
			}
			return value.ReplaceNullWithEmptyString();
		}
	}
}
