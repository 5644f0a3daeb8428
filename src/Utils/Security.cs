/*
 * Computes a 64-bit FNV-1a hash of bytes, or of a string's UTF-8 bytes, returned as a signed long.
 */
using System;
using System.Text;

namespace Common.Utils
{
    public static class Security
    {
        public static long GetHashFNV1a(this byte[] bytes)
        {
            // This is an implementation of the 64-bit FNV-1a algorithm
            var prime = 1099511628211UL;
            var result = 14695981039346656037UL;

            for (int i = 0; i < bytes.Length; i++)
            {
                result ^= bytes[i];
                result *= prime;
            }

            // The cast keeps all 64 bits, so hashes with the top bit set come out negative.
            return (long)result;
        }

        public static long GetHashFNV1a(this String str)
        {
            return Security.GetHashFNV1a(Encoding.UTF8.GetBytes(str));
        }
    }
}
