/*
 * Holds the values decoded from an si1 secrets file and the raw key that comes with them. The
 * constructor copies known keyword entries from the dictionary built by
 * Si1SecretContent.Deserialize into read-only properties and ignores all other entries. KeyContent
 * is filled later, only once, through SetKeyContent. That method accepts the bytes only if their
 * length matches KeySize and their SHA-512 hash matches KeySha512Hex.
 */
using System;
using System.Collections.Generic;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Hash;

namespace Pelneto.Security.Si1
{
    public class Si1Secrets
    {
        public string StationId { get; } = string.Empty;

        public string MachineGuid { get; } = string.Empty;
        public DateTime FromTs { get; }
        public DateTime ToTs { get; }

        public string KeyPassword { get; } = string.Empty;
        public string KeyFilename { get; } = string.Empty;
        public byte[] KeyContent { get; private set; }
        public string KeySha512Hex { get; } = string.Empty;
        public int KeySize { get; }

        public Result SetKeyContent(byte[] keyContent)
        {
            // Set-once rule: once KeyContent is non-empty, every later call fails.
            if (KeyContent == null || KeyContent.Length < 1)
            {
                if (keyContent.Length < 1) return Result.Fail("Cannot set empty KeyContent");
                // KeySize here is a byte count taken from KEY_SIZE; with KEY_SIZE 4096, a
                // 4095-byte array fails this check.
                if (keyContent.Length != KeySize) return Result.Fail($"Expected KeySize ({KeySize}) mismatch (given {keyContent.Length})");
                var calcHash = Hasher.ComputeHash(keyContent, HashType.SHA512);
                if (string.IsNullOrWhiteSpace(calcHash)) return Result.Fail("Cannot calculate hash");
                // Plain string equality, so the stored hex must match Hasher's output exactly,
                // including letter case.
                if (calcHash != KeySha512Hex) return Result.Fail("Expected KeyContent hash(" + KeySha512Hex + ") mismatch (given " + calcHash + ")");
                KeyContent = keyContent;
                return Result.Ok();
            }

            return Result.Fail("KeyContent already set.");
        }

        public string SecretsFileName { get; } = string.Empty;

        public Si1Secrets(Dictionary<string, string> content, string secretsFileName = "")
        {
            var keys = content.Keys;
            foreach (var key in keys)
            {
                // Matches are exact, which works because Deserialize upper-cases keys; other keys
                // are skipped.
                switch (key)
                {
                    case Si1SecretConvention.KwStationId:
                        // Null values become empty strings, so the properties keep their non-null
                        // defaults.
                        StationId = content[key] ?? string.Empty;
                        break;
                    case Si1SecretConvention.KwMachineGuid:
                        MachineGuid = content[key] ?? string.Empty;
                        break;
                    case Si1SecretConvention.KwFromTs:
                        var fromDate = content[key];
                        // FromTs and ToTs stay at the default DateTime when their entries are
                        // absent.
                        FromTs = fromDate.ToDateTime(false);
                        break;
                    case Si1SecretConvention.KwToTs:
                        var toDate = content[key];
                        ToTs = toDate.ToDateTime(false);
                        break;

                    case Si1SecretConvention.KwKeyPassword:
                        KeyPassword = content[key] ?? string.Empty;
                        break;
                    case Si1SecretConvention.KwKeyFilename:
                        KeyFilename = content[key] ?? string.Empty;
                        break;
                    case Si1SecretConvention.KwKeySha512Hex:
                        KeySha512Hex = content[key] ?? string.Empty;
                        break;
                    case Si1SecretConvention.KwKeySize:
                        var keySizeStr = content[key];
                        // A non-numeric KEY_SIZE makes int.Parse throw, so construction fails with
                        // an exception rather than a Result; an absent entry leaves KeySize at 0.
                        KeySize = int.Parse(keySizeStr);
                        break;
                }
            }

            SecretsFileName = secretsFileName ?? string.Empty;
        }
    }
}
