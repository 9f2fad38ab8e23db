/*
 * Byte constants naming the FF-H1 handler's work codes, in groups: reads 0 to 11, per-group writes
 * 50 to 59, enable-flag writes 64 to 72, then the whole-device and page codes 73 to 77. The read,
 * write and enable-flag numbers are the same as the matching PAFunctionCodeList entries.
 */
namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Work codes of the FF-H1 handler, numbered as FuncCode. Replies to codes up to
    /// PUBLIC_INFO_WRITE (0x32) carry data; the writes lie above it.
    /// </summary>
    public static class FUNCCODE
    {
        public const byte QUERY_ONLINE = 0;
        public const byte DEVICE_INFO = 1;
        public const byte PUBLIC_INFO_READ = 2;
        /// <summary>
        /// Each read code is the FF-H1 page position plus 2, and equals TabPageIndex. For example,
        /// PageIndex.ANALOG_INPUT 1 gives 3, which is TabPageIndex.AI.
        /// </summary>
        public const byte ANALOG_INPUT_INFO_READ = 3;
        public const byte ANALOG_OUTPUT_INFO_READ = 4;
        public const byte DIGITAL_INPUT_INFO_READ = 5;
        public const byte DIGITAL_OUTPUT_INFO_READ = 6;
        public const byte FLOATSETTING_INFO_READ = 7;
        public const byte USIGN32_INFO_READ = 8;
        public const byte USIGN16_INFO_READ = 9;
        public const byte USIGN8_INFO_READ = 10;
        public const byte OCTETSTR_INFO_READ = 11;

        /// <summary>
        /// Each write code is its read code plus 48. For example, ANALOG_INPUT_INFO_READ 3 gives
        /// 51, and OCTETSTR_INFO_READ 11 gives 59.
        /// </summary>
        public const byte PUBLIC_INFO_WRITE = 50;
        public const byte ANALOG_INPUT_INFO_WRITE = 51;
        public const byte ANALOG_OUPUT_INFO_WRITE = 52;
        /// <summary>
        /// This is a second name for 52, so the two names compare equal and cannot both be case
        /// labels in one switch.
        /// </summary>
        public const byte ANALOG_OUTPUT_INFO_WRITE = ANALOG_OUPUT_INFO_WRITE;
        public const byte DIGITAL_INPUT_INFO_WRITE = 53;
        public const byte DIGITAL_OUTPUT_INFO_WRITE = 54;
        public const byte FLOATSETTING_INFO_WRITE = 55;
        public const byte USIGN32_INFO_WRITE = 56;
        public const byte USIGN16_INFO_WRITE = 57;
        public const byte USIGN8_INFO_WRITE = 58;
        public const byte OCTETSTR_INFO_WRITE = 59;

        /// <summary>
        /// Each code here is 64 plus the group's IsCheckedIndex. For example, AICHECKED 0 gives 64,
        /// and OCTETCHECKED 8 gives 72.
        /// </summary>
        public const byte AI_ISCHECKED_WRITE = 64;
        public const byte AO_ISCHECKED_WRITE = 65;
        public const byte DI_ISCHECKED_WRITE = 66;
        public const byte DO_ISCHECKED_WRITE = 67;
        public const byte FLOAT_ISCHECKED_WRITE = 68;
        public const byte UNSIGN32_ISCHECKED_WRITE = 69;
        public const byte UNSIGN16_ISCHECKED_WRITE = 70;
        public const byte UNSIGN8_ISCHECKED_WRITE = 71;
        public const byte OCTET_ISCHECKED_WRITE = 72;
        public const byte WRITE_ERRO_PARAM = 73;

        public const byte ALLDATAS_READ_START = 74;
        public const byte ALLDATAS_WRITE_START = 75;
        public const byte UPDATE_PAGE = 76;
        public const byte ALLDATAS_WRITERESULT_DISP = 77;
    }
}
