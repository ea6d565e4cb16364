/*
 * Static forwarders: each method passes its arguments unchanged to the Utils method of the same
 * name and returns that result. Behaviour, including any exceptions, therefore matches Utils
 * exactly.
 */
using System.Collections.Generic;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Interfaces;

namespace SolsaRio.Utils
{
    /// <summary>
    /// Прежнее имя <see cref="Utils"/>: те же функции для старых вызывающих.
    /// </summary>
    public static class SolsaRioUtils
    {
        /// <summary>
        /// A negative length copies as many bytes as fit in both arrays after their start indexes.
        /// For example, a 10-byte source from index 2 and a 5-byte destination from index 0 copy 5
        /// bytes.
        /// </summary>
        public static void CopyArray(byte[] source, byte[] destination, int sourceIndex = 0, int destinationIndex = 0, int length = -1)
            => Utils.CopyArray(source, destination, sourceIndex, destinationIndex, length);

        public static byte GetBits(byte value, int start, int count) => Utils.GetBits(value, start, count);

        public static ulong FromBcd(byte[] bcd) => Utils.FromBcd(bcd);

        public static byte[] ToBcd(ulong value) => Utils.ToBcd(value);

        public static string GetName(byte[] data, int offset, int length) => Utils.GetName(data, offset, length);

        public static byte[] SetName(string name, bool withLength) => Utils.SetName(name, withLength);

        public static byte[] GetFileData(IFilepackable file, out string name) => Utils.GetFileData(file, out name);

        /// <summary>
        /// Returns every element whose Address is shared with another element, including whole
        /// groups. For example, addresses 3, 3, 5 give both 3s.
        /// </summary>
        public static IEnumerable<SNElement> GetDublicates(IEnumerable<SNElement> elements) => Utils.GetDublicates(elements);
    }
}
