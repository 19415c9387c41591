using System.Linq;

namespace Reanimator.Welrevex.Core.Extensions
{
    public static class ByteExtensions
    {
        /// <summary>
        /// Младшие четыре бита (ID манекена, номер задачи)
        /// </summary>
        public static byte GetLowNibble(this byte value)
        {
            // Example: 0xA3 gives 3.
            return (byte)(value & 0x0F);
        }

        /// <summary>
        /// Старшие четыре бита (0xA - сообщение от манекена)
        /// </summary>
        public static byte GetHighNibble(this byte value)
        {
            // Example: 0xA3 gives 10 (0xA).
            return (byte)(value >> 4);
        }

        /// <summary>
        /// Установлен ли бит
        /// </summary>
        public static bool GetBitValue(this byte value, int bit)
        {
            // Bit 0 is the least significant bit.
            return (value & (1 << bit)) != 0;
        }

        /// <summary>
        /// Контрольная сумма: младший байт суммы байтов сообщения
        /// </summary>
        public static byte ComputeChecksum(this byte[] bytes)
        {
            // Summed as int, then cut to a byte: {177, 200} sums to 377, which gives 121.
            return (byte)bytes.Sum(b => b);
        }
    }
}
