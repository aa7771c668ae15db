/*
 * Decides whether a file on disk matches one of a set of known MD5 digests. ValidateChecksum
 * hashes the whole file and walks the supplied keys. It uses the private SequenceEqual to compare
 * each key byte by byte with the computed digest. It returns false for an empty path, a missing
 * file or no match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace ATV71Dtm.Services.Common.Common
{
    public class ChecksumValidator
    {
        /// <summary>
        /// Validates if the md5 checksum of the dllPath exists in the checksum dictionary
        /// </summary>
        /// <param name="dllPath">Dll to check</param>
        /// <param name="dKeys">DLL keys that contain the valid dlls checksums</param>
        /// <returns>True if the dll is valid or not. False otherwise</returns>
        public static bool ValidateChecksum(string dllPath, IEnumerable<byte[]> dKeys)
        {
            // Stays false on every path except a match, so a null or empty path, a missing file or
            // an empty key list all yield false.
            bool isValidChecksum = false;
            if (!String.IsNullOrEmpty(dllPath))
            {
                if (File.Exists(dllPath))
                {
                    //calculates the md5 hash of the dllPath
                    using (MD5 md5 = MD5.Create())
                    {
                        using (FileStream stream = File.OpenRead(dllPath))
                        {
                            // ComputeHash reads the stream to its end and returns the 16-byte MD5
                            // digest of the file's contents.
                            byte[] currentMd5 = md5.ComputeHash(stream);

                            // dKeys is enumerated only once the file exists, so it must be
                            // non-null at that point; the first equal key ends the search.
                            foreach (byte[] key in dKeys)
                            {
                                if (SequenceEqual(key, currentMd5, null))
                                {
                                    isValidChecksum = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return isValidChecksum;
        }

        private static bool SequenceEqual(IEnumerable<byte> first, IEnumerable<byte> second,
            IEqualityComparer<byte> comparer)
        {
            if (comparer == null)
            {
                comparer = EqualityComparer<byte>.Default;
            }

            if (first != null && second != null)
            {
                using (IEnumerator<byte> firstEnumerator = first.GetEnumerator())
                using (IEnumerator<byte> secondEnumerator = second.GetEnumerator())
                {
                    while (firstEnumerator.MoveNext())
                    {
                        // Fails as soon as second runs out before first or a pair of bytes
                        // differs; for example, first {1,2} against second {1,3} fails on the
                        // second element.
                        if (!(secondEnumerator.MoveNext() && comparer.Equals(firstEnumerator.Current, secondEnumerator.Current)))
                        {
                            return false;
                        }
                    }

                    // Catches a longer second sequence, so {1,2} against {1,2,3} is false; only
                    // equal length with equal bytes gives true.
                    if (secondEnumerator.MoveNext())
                    {
                        return false;
                    }

                    return true;
                }
            }
            // A null sequence never counts as equal, not even to another null.
            return false;
        }

    }
}
