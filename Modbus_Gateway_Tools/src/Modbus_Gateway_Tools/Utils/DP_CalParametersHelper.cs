namespace Modbus_Gateway_Tools.Utils
{
    /// <summary>
    /// Byte counts and PROFIBUS-DP I/O identifiers of the four cyclic command tables.
    /// A table's data lies in one block: each row starts where the counts of the rows above it
    /// end (its PreCfgTotalCount) and the block's size is given by the last row. Coils take one
    /// bit each, registers two bytes each.
    /// An identifier byte describes one I/O slot: bits 0-3 hold the length minus 1 (1 to 16
    /// units), bits 4-5 the direction (01 input, 10 output), bit 6 the unit (0 byte, 1 word) and
    /// bit 7 the consistency, which stays 0 here. Example: 4 input bytes give 0x13, 4 output
    /// bytes 0x23. Coil tables are described in bytes and register tables in words; a block larger
    /// than 16 units takes several identifiers. The caller passes a 16-byte array.
    /// </summary>
    public static class DP_CalParametersHelper
    {
        private const byte InputIdentifier = 0x10;
        private const byte OutputIdentifier = 0x20;
        private const byte WordIdentifier = 0x40;
        private const ushort MaxUnitsPerIdentifier = 16;

        /// <summary>
        /// Read-coils row: pre coils lie above it, count is its own. bytesCount gets the bytes of
        /// the block up to this row, ceil((pre + count) / 8), with the identifiers for them. The
        /// text returned names the first and last byte of the row in the block, e.g. "1~2".
        /// </summary>
        public static string CalReadCoilsParameters(ushort pre, ushort count, ref ushort bytesCount, ref ushort ioCfgLen, ref byte[] ioCfg)
        {
            int end = pre + count;
            bytesCount = (ushort)((end + 7) / 8);
            CalReadCoilsIOCfgParams(bytesCount, ref ioCfgLen, ref ioCfg);
            return ByteRangeText(pre / 8, (end - 1) / 8);
        }

        /// <summary>
        /// Read-registers row: bytesCount gets 2 * (pre + count), the bytes of the block up to
        /// this row, with the identifiers for them.
        /// </summary>
        public static string CalReadRegParameters(ushort pre, ushort count, ref ushort bytesCount, ref ushort ioCfgLen, ref byte[] ioCfg)
        {
            int end = 2 * (pre + count);
            bytesCount = (ushort)end;
            CalReadRegIOCfgParam(bytesCount, ref ioCfgLen, ref ioCfg);
            return ByteRangeText(2 * pre, end - 1);
        }

        /// <summary>
        /// Write-registers row: as CalReadRegParameters, with output identifiers.
        /// </summary>
        public static string CalWriteRegParameters(ushort pre, ushort count, ref ushort bytesCount, ref ushort ioCfgLen, ref byte[] ioCfg)
        {
            int end = 2 * (pre + count);
            bytesCount = (ushort)end;
            CalWriteRegIOCfgParam(bytesCount, ref ioCfgLen, ref ioCfg);
            return ByteRangeText(2 * pre, end - 1);
        }

        /// <summary>
        /// Input identifiers in byte units for a read-coils block of bytesCount bytes.
        /// </summary>
        public static void CalReadCoilsIOCfgParams(ushort bytesCount, ref ushort ioCfgLen, ref byte[] ioCfg)
        {
            MakeIdentifiers(bytesCount, InputIdentifier, ref ioCfgLen, ref ioCfg);
        }

        /// <summary>
        /// Input identifiers in word units for a read-registers block of bytesCount bytes.
        /// </summary>
        public static void CalReadRegIOCfgParam(ushort bytesCount, ref ushort ioCfgLen, ref byte[] ioCfg)
        {
            MakeIdentifiers((ushort)((bytesCount + 1) / 2), InputIdentifier | WordIdentifier, ref ioCfgLen, ref ioCfg);
        }

        /// <summary>
        /// Output identifiers in byte units for a write-coils block of bytesCount bytes.
        /// </summary>
        public static void CalWriteCoilsIOCfgParam(ushort bytesCount, ref ushort ioCfgLen, ref byte[] ioCfg)
        {
            MakeIdentifiers(bytesCount, OutputIdentifier, ref ioCfgLen, ref ioCfg);
        }

        /// <summary>
        /// Output identifiers in word units for a write-registers block of bytesCount bytes.
        /// </summary>
        public static void CalWriteRegIOCfgParam(ushort bytesCount, ref ushort ioCfgLen, ref byte[] ioCfg)
        {
            MakeIdentifiers((ushort)((bytesCount + 1) / 2), OutputIdentifier | WordIdentifier, ref ioCfgLen, ref ioCfg);
        }

        /// <summary>
        /// Full identifiers of 16 units first, then one for the rest: 20 bytes give 0x1F, 0x13.
        /// The identifiers made are counted in ioCfgLen; none for 0 units. They stop when ioCfg
        /// is full, which only a block beyond the 244-byte limit the tables check reaches.
        /// </summary>
        private static void MakeIdentifiers(ushort units, int kind, ref ushort ioCfgLen, ref byte[] ioCfg)
        {
            ioCfgLen = 0;
            while (units > 0 && ioCfgLen < ioCfg.Length)
            {
                ushort slot = units > MaxUnitsPerIdentifier ? MaxUnitsPerIdentifier : units;
                ioCfg[ioCfgLen] = (byte)(kind | (slot - 1));
                ioCfgLen++;
                units -= slot;
            }
        }

        private static string ByteRangeText(int first, int last)
        {
            return first + "~" + last;
        }
    }
}
