/*
 * Implements the XXTEA block cipher over byte arrays with a 16-byte key. OBLETRO_EN copies up to
 * 16 key bytes into a zero-filled buffer, packs the data into little-endian 32-bit words with the
 * byte length appended as an extra word, runs the rounds and unpacks every word. OBLETRO_DE packs
 * the ciphertext without a length word, runs the rounds in reverse, and reads the stored length
 * from the last word to trim the padding. Both return null for empty input, and decryption also
 * returns null when the stored length does not fit the word count.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

namespace OBLETRO
{
    public class Zxo
    {
        #region QTEA
        const UInt32 DELTA = 0x9E3779B9;

        static UInt32[] OBLETRO_to_uint_array(Byte[] data, int len, int inc_len, out int out_len)
        {
            UInt32[] ret;
            int i;
            // The word count is rounded up: len 5 gives (5 >> 2) + 1 = 2 words, while len 8 gives
            // exactly 2.
            int n = (((len & 3) == 0) ? (len >> 2) : ((len >> 2) + 1));

            if (inc_len > 0)
            {
                ret = new UInt32[n + 1];
                // The extra last word stores the byte length so that decryption can drop the
                // padding; for len 5 this makes 3 words, the last one holding 5.
                ret[n] = (UInt32)len;
                out_len = n + 1;
            }
            else
            {
                ret = new UInt32[n];
                out_len = n;
            }

            for (i = 0; i < len; i++)
            {
                // Byte i goes into word i/4 at bit offset 8*(i%4). The new array starts zeroed, so
                // the unused bytes of the last data word are zero padding.
                ret[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
            }

            return ret;
        }

        static Byte[] OBLETRO_to_ubyte_array(UInt32[] data, int len, int inc_len, out int out_len)
        {
            Byte[] ret = null;
            out_len = 0;

            int i;

            int n = len << 2;

            if (inc_len > 0)
            {
                // The stored length must lie between n-3 and n bytes. With 3 words, n is 8, so
                // only lengths 5 to 8 are accepted; anything else returns null.
                int m = (int)data[len - 1];
                n -= 4;
                if ((m < n - 3) || (m > n))
                {
                    return ret;
                }

                n = m;
            }


            ret = new Byte[n];


            for (i = 0; i < n; i++)
            {
                ret[i] = (byte)(data[i >> 2] >> ((i & 3) << 3));
            }

            out_len = n;

            return ret;
        }

        static UInt32[] OBLETRO_uint_EN(UInt32[] data, uint len, UInt32[] key)
        {

            UInt32 n = len - 1;
            UInt32 z = data[n], y;
            UInt32 e, p, q, sum = 0;

            // Rounds = 6 + 52/(word count), so smaller blocks get more rounds: 3 words give 6 + 17
            // = 23.
            q = 6 + 52 / (n + 1);

            // Encryption always appends the length word, so its blocks have at least two words and
            // never take this early return.
            if (n < 1)
            {
                return data;
            }

            while (0 < q--)
            {
                sum += DELTA;
                e = (sum >> 2) & 3;

                for (p = 0; p < n; p++)
                {
                    y = data[p + 1];
                    // Each word is updated in place from z, its already updated predecessor, and
                    // y, its successor. OBLETRO_uint_DE must undo these updates in exactly the
                    // reverse order.
                    z = data[p] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(p & 3) ^ e] ^ z);
                }

                y = data[0];
                z = data[n] += (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(p & 3) ^ e] ^ z);

            }

            return data;
        }

        static UInt32[] OBLETRO_uint_DE(UInt32[] data, uint len, UInt32[] key)
        {
            UInt32 n = len - 1;
            UInt32 z, y = data[0];
            UInt32 e, p, q, sum;

            q = 6 + 52 / (n + 1);

            // Decryption starts from the sum reached after the last encryption round and subtracts
            // DELTA once per round until it reaches zero. With wrapping uint arithmetic, this
            // gives the same number of rounds.
            sum = q * DELTA;

            if (n < 1)
            {
                return data;
            }

            while (sum != 0)
            {
                e = (sum >> 2) & 3;

                // Words are restored from last to first, the reverse of the encryption order.
                for (p = n; p > 0; p--)
                {
                    z = data[p - 1];
                    y = data[p] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(p & 3) ^ e] ^ z);
                }



                z = data[n];
                y = data[0] -= (z >> 5 ^ y << 2) + (y >> 3 ^ z << 4) ^ (sum ^ y) + (key[(p & 3) ^ e] ^ z);
                sum -= DELTA;
            }

            return data;
        }

        static Byte[] OBLETRO_ubyte_EN(Byte[] data, int len, Byte[] key, out int out_len)
        {
            out_len = 0;


            if (len <= 0)
            {
                return null;
            }

            UInt32[] data2, key2;

            int n, m;

            data2 = OBLETRO_to_uint_array(data, len, 1, out n);

            if (n == 0)
            {
                return null;
            }

            // Only 16 key bytes are packed, giving the four key words that the index (p & 3) ^ e
            // chooses from.
            key2 = OBLETRO_to_uint_array(key, 16, 0, out m);

            if (m == 0)
            {
                return null;
            }

            // The ciphertext keeps every word, the length word included, so its size is always a
            // multiple of four bytes.
            return OBLETRO_to_ubyte_array(OBLETRO_uint_EN(data2, (uint)n, key2), n, 0, out out_len);

        }

        static Byte[] OBLETRO_ubyte_DE(Byte[] data, int len, Byte[] key, out int out_len)
        {
            out_len = 0;

            if (len <= 0)
            {
                return null;
            }

            UInt32[] data2, key2;

            int n, m;

            data2 = OBLETRO_to_uint_array(data, len, 0, out n);

            if (n == 0)
            {
                return null;
            }

            key2 = OBLETRO_to_uint_array(key, 16, 0, out m);

            if (m == 0)
            {
                return null;
            }

            // Passing inc_len as 1 reads the length word and trims the padding; a wrong key or
            // damaged data can produce an out-of-range length, which leads to null.
            return OBLETRO_to_ubyte_array(OBLETRO_uint_DE(data2, (uint)n, key2), n, 1, out out_len);
        }

        public static Byte[] OBLETRO_EN(Byte[] data, Byte[] key)
        {
            int len;

            Byte[] key2 = new Byte[16];

            // A key shorter than 16 bytes is zero-filled and a longer one is cut to its first 16
            // bytes.
            Array.Copy(key, key2, ((key.Length < 16) ? key.Length : 16));

            Byte[] ret = OBLETRO_ubyte_EN(data, data.Length, key2, out len);

            return ret;
        }

        public static Byte[] OBLETRO_DE(Byte[] data, Byte[] key)
        {
            int len;

            Byte[] key2 = new Byte[16];

            Array.Copy(key, key2, ((key.Length < 16) ? key.Length : 16));

            Byte[] ret = OBLETRO_ubyte_DE(data, data.Length, key2, out len);

            return ret;
        }
        #endregion


    }

}
