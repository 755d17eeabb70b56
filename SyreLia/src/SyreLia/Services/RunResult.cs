/*
 * Holds the outcome of running a process (name, version, exit code, exit status and process id) as
 * a value type with field-by-field equality. Equals, both operators and GetHashCode all use the
 * same five properties.
 */
using Pelneto.Core;
using System;

namespace SyreLia.Services
{
    public struct RunResult : IEquatable<RunResult>
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public int ExitCode { get; set; }
        public CytaviaExitStatus Result { get; set; }
        public int ProcessId { get; set; }

        public override bool Equals(object obj)
        {
            // Any object that is not a RunResult, including null, is unequal.
            if (obj is RunResult)
            {
                RunResult p = (RunResult)obj;
                return Equals(p);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the five property hashes, where a null Name or Version counts as 0, so a
            // default instance hashes without throwing.
            return (Name?.GetHashCode() ?? 0) ^
                (Version?.GetHashCode() ?? 0) ^
                ExitCode.GetHashCode() ^
                Result.GetHashCode() ^
                ProcessId.GetHashCode();
        }

        public static bool operator ==(RunResult left, RunResult right)
        {
           return left.Equals(right);

        }

        public static bool operator !=(RunResult left, RunResult right)
        {
            return !(left == right);

        }

        public bool Equals(RunResult other)
        {
            return other.Name == Name && other.Version == Version && other.ExitCode == ExitCode && other.Result == Result && other.ProcessId == ProcessId;
        }
    }
}
