/*
 * Unpacks 32-bit packed timestamps from raw bytes. GetBitString expands bytes into a '0'/'1'
 * string with the low bit of each byte first. GetTimeFormat slices that string into fixed-width
 * fields, and GetValue reverses each slice so Convert.ToInt32 can read it as ordinary base 2.
 * GetByteForTime and ReverseByteArray swap the bytes inside each two-byte pair.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Threading;
using DPI;

namespace PRINENOR.Controls.Common
{
    class DateParserHelper
    {
        /// <summary>
        /// Reorders the time bytes by swapping each byte pair.
        /// </summary>
        /// <param name="data">Time bytes</param>
        /// <returns>Reordered time bytes</returns>
        public static byte[] GetByteForTime(byte[] data)
        {
            // Needs at least four input bytes, otherwise Array.Copy throws; bytes after the fourth
            // are ignored. Example: {0x01, 0x02, 0x03, 0x04} becomes {0x02, 0x01, 0x04, 0x03}.
            byte[] observationTime = new byte[4];
            Array.Copy(data, 1, observationTime, 0, 1);
            Array.Copy(data, 0, observationTime, 1, 1);
            Array.Copy(data, 3, observationTime, 2, 1);
            Array.Copy(data, 2, observationTime, 3, 1);
            return observationTime;
        }


        /// <summary>
        /// Get the Gregorian time format string as actual date time.
        /// </summary>
        /// <param name="bitString">Bit string of Gregorian time</param>
        /// <returns>dateString</returns>
        public static DateTime GetTimeFormat(string bitString)
        {
            DateTime dateString = new DateTime();
            try
            {
                // Bit positions are 0-4 seconds halved, 5-10 minutes, 11-15 hour, 16-20 day, 21-24
                // month and 25-31 years after 2000. The string needs 32 characters, or Substring
                // throws and the default is returned. Example: positions 0-4 "10100" reverse to
                // "00101", which is 5, so second is 10.
                int second = GetValue(bitString.Substring(0, 5)) * 2;
                int minute = GetValue(bitString.Substring(5, 6));
                int hour = GetValue(bitString.Substring(11, 5));
                int date = GetValue(bitString.Substring(16, 5));
                int month = GetValue(bitString.Substring(21, 4));
                int year = 2000 + GetValue(bitString.Substring(25, 7));

                // A zero month or day keeps the default DateTime (DateTime.MinValue). Out-of-range
                // values such as month 13 or 62 seconds make the constructor throw; the exception
                // is logged and the default is still returned.
                if (year > 0 && month > 0 && date > 0 && hour >= 0 && minute >= 0 && second >= 0)
                {
                    dateString = new DateTime(year, month, date, hour, minute, second);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception occurred while formating datetime in event log", ex);
            }
            return dateString;
        }

        private static string ReverseBitString(string bits)
        {
            char[] newChars = new char[bits.Length];
            bits.CopyTo(0, newChars, 0, bits.Length);
            Array.Reverse(newChars);
            return new string(newChars);
        }

        private static int GetValue(string bits)
        {
            // Reversing turns the low-bit-first slice into the most-significant-first form that
            // base-2 parsing expects. Any character other than '0' or '1' throws FormatException.
            return Convert.ToInt32(ReverseBitString(bits), 2);
        }

        /// <summary>
        /// Reverse the byte array by two bytes.
        /// </summary>
        /// <param name="data">byte array</param>
        /// <returns>Reversed byte array</returns>
        public static byte[] ReverseByteArray(byte[] data)
        {
            // A null array throws NullReferenceException here, before the try, so it reaches the
            // caller.
            byte[] swappedData = new byte[data.Length];
            int index = 0;
            try
            {
                // Pairs are taken only while a full pair remains, so an odd final byte is not
                // copied and stays 0. Example: {1, 2, 3} gives {2, 1, 0}.
                for (int i = 2; i <= data.Length; i = i + 2)
                {
                    byte[] bytePair = new byte[2];
                    Array.Copy(data, i - 2, bytePair, 0, 2);
                    Array.Reverse(bytePair);
                    swappedData[index] = bytePair[0];
                    index++;
                    swappedData[index] = bytePair[1];
                    index++;
                }
            }
            catch (Exception ex)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." +
                    MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return swappedData;
        }


        private static string BitString(BitArray bits)
        {
            char[] finalString = new char[bits.Length];
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < bits.Count; i++)
            {
                char c = bits[i] ? '1' : '0';
                sb.Append(c);
            }

            sb.CopyTo(0, finalString, 0, sb.Length);
            return new string(finalString);
        }

        /// <summary>
        /// Convert the byte array to bit representations.
        /// </summary>
        /// <param name="data">byte array</param>
        /// <returns>Bit string of the data</returns>
        public static string GetBitString(byte[] data)
        {
            string value = string.Empty;
            if (data != null)
            {
                // BitArray puts bit 0 of byte 0 first, so byte 0x05 becomes "10100000". A null
                // array returns an empty string.
                BitArray bits = new BitArray(data);
                value = BitString(bits);
            }
            return value;
        }
    }
}
