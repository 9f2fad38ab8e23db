/*
 * Supplies fixed option tables for setting up Modbus points: data-format lists, function-code
 * lists and access-mode lists. Each table is a List of CBNameID items carrying a display Name, an
 * ID and an IsEnabled flag. Every getter builds and returns a new list on each call, so callers
 * share no state and editing a returned item never reaches a later call. The data-format getters
 * all return the same twenty-one names with IDs 0 to 20 in order and differ only in which entries
 * are enabled. The function-code getters use two ID schemes: in one the ID equals the Modbus
 * function code, in the other it is 0 or a power of two. A single string helper, isNumberic,
 * checks that text is made only of digits.
 */
using Modbus_Gateway_Tools.Models;
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Static holder with no fields, so the getters can be called in any order and any number of
    /// times. Because lists are rebuilt on each call, two calls never return the same instance; a
    /// caller that compares lists by reference will find them unequal, and a caller that wants to
    /// keep its edits must hold on to its own returned list.
    /// </summary>
    public static class CBDataResource
    {
        /// <summary>
        /// Enables every data format, IDs 1 to 20, and leaves only the None placeholder at ID 0
        /// disabled. Entries are in ID order, so the list index equals the ID: index 9 is
        /// Unsigned32_0123 with ID 9. Inserting or removing a name anywhere but the end would break
        /// that match for every later entry, in this table and in the tables built the same way.
        /// </summary>
        public static List<CBNameID> GetAnalogInputDataFormat_3_4()
        {
            // The suffix digits in each name are part of the label only; nothing here interprets
            // them, so entries such as Float_0123 and Float_1032 differ only by Name and ID.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = true },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = true },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = true },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = true },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = true },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = true },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = true },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = true },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = true },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = true },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = true },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables only the 8-bit and 16-bit formats, unsigned IDs 5 to 8 and signed IDs 13 to 16.
        /// All four Float entries and all eight 32-bit entries are disabled, so this differs from
        /// GetAnalogOutputDataFormat_16 in exactly those twelve entries while keeping the same
        /// names and IDs.
        /// </summary>
        public static List<CBNameID> GetAnalogOutputDataFormat_6()
        {
            // Disabled entries stay in the list rather than being dropped, so the index-equals-ID
            // match still holds: index 17 yields Signed32_0123 with IsEnabled false.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = false },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = false },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = false },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = false },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = true },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = true },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = true },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = true },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false },
            };
        }

        /// <summary>
        /// Same content as GetAnalogInputDataFormat_3_4, with IDs 1 to 20 enabled and None
        /// disabled. The two are separate methods returning separate instances, so changing the
        /// flags in one method leaves the other unchanged.
        /// </summary>
        public static List<CBNameID> GetAnalogOutputDataFormat_16()
        {
            // All twenty enabled formats keep their ID order, so a caller holding a stored ID such
            // as 12 finds Unsigned32_2301 at index 12.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = true },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = true },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = true },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = true },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = true },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = true },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = true },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = true },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = true },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = true },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = true },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables only Unsigned8_0 and Unsigned8_1, IDs 5 and 6. Every other format, including the
        /// signed 8-bit ones at IDs 13 and 14, is disabled. GetDigitalOutputDataFormat_6_16 and
        /// GetUNSIGN8DataFormat_3_4_6_16 return lists with the identical enabled set.
        /// </summary>
        public static List<CBNameID> GetDigitalInputDataFormat_3_4()
        {
            // A caller that picks the first enabled entry lands on index 5, Unsigned8_0, because
            // indices 0 to 4 are all disabled.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = false },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = false },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = false },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = false },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = false },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = false },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = false },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = false },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false },
            };
        }

        /// <summary>
        /// Every entry, None included, has IsEnabled false, so a caller searching this list for an
        /// enabled entry finds none and must handle that empty result. The names and IDs still
        /// match the other data-format tables, so an ID stored earlier can still be mapped to its
        /// name here.
        /// </summary>
        public static List<CBNameID> GetNullDataFormatList()
        {
            // Keeping all twenty-one entries means an index taken from any other data-format table
            // still points at the same Name here.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = false },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = false },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = false },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = false },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = false },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = false },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = false },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = false },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false },
            };
        }

        /// <summary>
        /// Enables the same two entries as GetDigitalInputDataFormat_3_4, Unsigned8_0 and
        /// Unsigned8_1 at IDs 5 and 6, with everything else disabled.
        /// </summary>
        public static List<CBNameID> GetDigitalOutputDataFormat_6_16()
        {
            // As in the other data-format tables, None at index 0 is disabled, so this list has no
            // enabled entry before index 5.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = false },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = false },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = false },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = false },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = false },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = false },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = false },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = false },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false },
            };
        }

        /// <summary>
        /// Function-code list whose IDs equal the Modbus function codes themselves, 1 to 6, 15 and
        /// 16, with no None entry. Only the four write codes 05, 06, 15 and 16 are enabled; the
        /// read codes 01 to 04 are disabled.
        /// </summary>
        public static List<CBNameID> GetDigitalOutputFunCode_6_16()
        {
            // Because the IDs jump from 6 to 15, index and ID differ here: index 0 holds ID 1,
            // index 6 holds ID 15 and index 7 holds ID 16. Code that maps a selection back to a
            // function code has to read the ID rather than use the position.
            return new List<CBNameID>
            {
             new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 3, IsEnabled = false },
                new CBNameID { Name = "04 Read Input Registers", ID = 4, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 5, IsEnabled = true },
                new CBNameID { Name = "06 Write Single Register", ID = 6, IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 15, IsEnabled = true },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 16, IsEnabled = true }
            };
        }

        /// <summary>
        /// Enables the four Float formats, IDs 1 to 4, and no integer format of any width or sign.
        /// </summary>
        public static List<CBNameID> GetFloatDataFormat_3_4_16()
        {
            // With None at index 0 disabled, the enabled entries occupy indices 1 to 4, matching
            // their IDs.
            return new List<CBNameID>
            {
               new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = true },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = true },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = true },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = false },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = false },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = false },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = false },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = false },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false }
            };
        }

        /// <summary>
        /// Uses the scheme where the ID equals the function code, with eight entries. Enabled are
        /// 03 Read Holding Registers, 04 Read Input Registers and 16 Write Multiple Registers. The
        /// single-register write 06 and all coil and discrete-input codes are disabled.
        /// GetUNSIGN32FunCode_3_4_16 and GetOctetFunCode_3_4_16 return the same enabled set.
        /// </summary>
        public static List<CBNameID> GetFloatFunCode_3_4_16()
        {
            // The first enabled entry is at index 2 with ID 3, so a default taken from the first
            // enabled item gives 03 Read Holding Registers.
            return new List<CBNameID>
            {    
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 3, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "05 Write Single Coil", ID = 5, IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 6, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 15, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 16, IsEnabled = true }
            };
        }

        /// <summary>
        /// Enables only the four Unsigned32 formats, IDs 9 to 12. Every Float, 8-bit, 16-bit and
        /// Signed entry is disabled.
        /// </summary>
        public static List<CBNameID> GetUNSIGN32DataFormat_3_4_16()
        {
            // The first enabled entry sits at index 9, so a caller defaulting to the first enabled
            // item gets Unsigned32_0123.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = false },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = false },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = false },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = true },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = false },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = false },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = false },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = false },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false }
            };
        }

        /// <summary>
        /// Same enabled set as GetFloatFunCode_3_4_16: codes 3, 4 and 16, with IDs equal to the
        /// function codes.
        /// </summary>
        public static List<CBNameID> GetUNSIGN32FunCode_3_4_16()
        {
            // Index 7 holds ID 16, the only enabled write code in this list.
            return new List<CBNameID>
            {
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 3, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "05 Write Single Coil", ID = 5, IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 6, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 15, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 16, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables only Unsigned16_01 and Unsigned16_10, IDs 7 and 8. GetOctetDataFormat_3_4_16
        /// returns the same enabled set.
        /// </summary>
        public static List<CBNameID> GetUNSIGN16DataFormat_3_4_6_16()
        {
            // The signed 16-bit entries at IDs 15 and 16 stay disabled here, so only the unsigned
            // 16-bit pair is offered.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = false },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = false },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = false },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = false },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = false },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = false },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = false },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = false },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false }
            };
        }

        /// <summary>
        /// Like the Float and UNSIGN32 code lists but with 06 Write Single Register also enabled,
        /// giving codes 3, 4, 6 and 16. IDs still equal the function codes.
        /// </summary>
        public static List<CBNameID> GetUNSIGN16FunCode_3_4_6_16()
        {
            // Here 06 sits at index 5 and 16 at index 7; both writes are enabled while 05 and 15
            // are not.
            return new List<CBNameID>
            {
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 3, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "05 Write Single Coil", ID = 5, IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 6, IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 15, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 16, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables only Unsigned8_0 and Unsigned8_1, IDs 5 and 6, the same set as the digital input
        /// and digital output format lists. The signed 8-bit entries at IDs 13 and 14 stay
        /// disabled.
        /// </summary>
        public static List<CBNameID> GetUNSIGN8DataFormat_3_4_6_16()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = false },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = false },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = false },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = true },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = false },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = false },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = false },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = false },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = false },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false }
            };
        }

        /// <summary>
        /// Same content as GetUNSIGN16FunCode_3_4_6_16: codes 3, 4, 6 and 16 enabled, and 1, 2, 5
        /// and 15 disabled.
        /// </summary>
        public static List<CBNameID> GetUNSIGN8FunCode_3_4_6_16()
        {
            // As in every list of this scheme there is no None entry, so index 0 is already a real
            // function code, 01, here disabled.
            return new List<CBNameID>
            {
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 3, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "05 Write Single Coil", ID = 5, IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 6, IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 15, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 16, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables Unsigned16_01 and Unsigned16_10, IDs 7 and 8, the same enabled set as
        /// GetUNSIGN16DataFormat_3_4_6_16. No format outside those two is offered.
        /// </summary>
        public static List<CBNameID> GetOctetDataFormat_3_4_16()
        {
            // Index and ID still coincide, so the two enabled entries are at indices 7 and 8.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "Float_0123", ID = 1, IsEnabled = false },
                new CBNameID { Name = "Float_1032", ID = 2, IsEnabled = false },
                new CBNameID { Name = "Float_3210", ID = 3, IsEnabled = false },
                new CBNameID { Name = "Float_2301", ID = 4, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_0", ID = 5, IsEnabled = false },
                new CBNameID { Name = "Unsigned8_1", ID = 6, IsEnabled = false },
                new CBNameID { Name = "Unsigned16_01", ID = 7, IsEnabled = true },
                new CBNameID { Name = "Unsigned16_10", ID = 8, IsEnabled = true },
                new CBNameID { Name = "Unsigned32_0123", ID = 9, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_1032", ID = 10, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_3210", ID = 11, IsEnabled = false },
                new CBNameID { Name = "Unsigned32_2301", ID = 12, IsEnabled = false },
                new CBNameID { Name = "Signed8_0", ID = 13, IsEnabled = false },
                new CBNameID { Name = "Signed8_1", ID = 14, IsEnabled = false },
                new CBNameID { Name = "Signed16_01", ID = 15, IsEnabled = false },
                new CBNameID { Name = "Signed16_10", ID = 16, IsEnabled = false },
                new CBNameID { Name = "Signed32_0123", ID = 17, IsEnabled = false },
                new CBNameID { Name = "Signed32_1032", ID = 18, IsEnabled = false },
                new CBNameID { Name = "Signed32_3210", ID = 19, IsEnabled = false },
                new CBNameID { Name = "Signed32_2301", ID = 20, IsEnabled = false }
            };
        }

        /// <summary>
        /// Enables codes 3, 4 and 16 only, matching the Float and UNSIGN32 code lists. Unlike the
        /// 16-bit and 8-bit code lists, 06 is disabled here.
        /// </summary>
        public static List<CBNameID> GetOctetFunCode_3_4_16()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 3, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "05 Write Single Coil", ID = 5, IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 6, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 15, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 16, IsEnabled = true }
            };
        }

        /// <summary>
        /// Access-mode list with three fixed entries, RW as 0, RO as 1 and WO as 2, in ID order so
        /// the index equals the ID. Only RO is enabled.
        /// </summary>
        public static List<CBNameID> GetReadOnlyModeCbDatas()
        {
            // The first enabled entry is RO at index 1, because RW at index 0 is disabled.
            return new List<CBNameID>
            {
                new CBNameID { Name = "RW", ID = 0, IsEnabled = false },
                new CBNameID { Name = "RO", ID = 1, IsEnabled = true },
                new CBNameID { Name = "WO", ID = 2, IsEnabled = false },
            };
        }

        /// <summary>
        /// Enables only the WO entry at ID 2, with RW and RO both disabled. Its content is the same
        /// as GetWriteOnlyModeCbDatas, so either method gives an identical enabled set.
        /// </summary>
        public static List<CBNameID> GetRWModeCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "RW", ID = 0, IsEnabled = false },
                new CBNameID { Name = "RO", ID = 1, IsEnabled = false },
                new CBNameID { Name = "WO", ID = 2, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables only WO, ID 2; a caller defaulting to the first enabled entry lands on index 2.
        /// </summary>
        public static List<CBNameID> GetWriteOnlyModeCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "RW", ID = 0, IsEnabled = false },
                new CBNameID { Name = "RO", ID = 1, IsEnabled = false },
                new CBNameID { Name = "WO", ID = 2, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables RW at ID 0 and RO at ID 1, while WO at ID 2 stays disabled.
        /// </summary>
        public static List<CBNameID> GetAllModeCbDatas()
        {
            // RW comes first and is enabled, so a caller defaulting to the first enabled entry
            // picks ID 0.
            return new List<CBNameID>
            {
                new CBNameID { Name = "RW", ID = 0, IsEnabled = true },
                new CBNameID { Name = "RO", ID = 1, IsEnabled = true },
                new CBNameID { Name = "WO", ID = 2, IsEnabled = false },
            };
        }


        /// <summary>
        /// First of the power-of-two lists: None is 0 and the four read codes take IDs 1, 2, 4 and
        /// 8 in order, so 03 Read Holding Registers has ID 4 and 04 Read Input Registers has ID 8,
        /// not 3 and 4. Each ID is a distinct power of two, so they can be OR-ed into one value
        /// without overlap; holding plus input gives 4 | 8 = 12. Only those two are enabled here.
        /// </summary>
        public static List<CBNameID> GetAIReadFunCode()
        {
            // These IDs must not be read as function codes: an ID of 4 from this list stands for
            // 03, while an ID of 4 from the function-code-ID lists above stands for 04.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Write counterpart in the power-of-two scheme: 05 is 1, 06 is 2, 15 is 4 and 16 is 8. The
        /// same numbers mean different codes in read and write lists, so a stored ID only has
        /// meaning together with the list it came from. Every entry here is disabled, so no write
        /// code is offered.
        /// </summary>
        public static List<CBNameID> GetAIWriteFunCode()
        {
            // ID 1 here is 05 Write Single Coil, whereas ID 1 in a read list is 01 Read Coils.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1, IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = false },
            };
        }

        /// <summary>
        /// Read list in the power-of-two scheme with every entry disabled, None included, so no
        /// read code is offered. Its content equals GetDOReadFunCode and GetDisableReadFunCode.
        /// </summary>
        public static List<CBNameID> GetAOReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = false },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = false },
            };
        }

        /// <summary>
        /// Enables 06 Write Single Register at ID 2 and 16 Write Multiple Registers at ID 8, with
        /// the coil codes disabled. Taken as a mask, the enabled IDs combine to 2 | 8 = 10.
        /// </summary>
        public static List<CBNameID> GetAOWriteFunCode()
        {
            // 05 and 15 at IDs 1 and 4 stay disabled, so the mask bits 1 and 4 are never set from
            // this list's enabled entries.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Narrower than GetAOWriteFunCode: only 16 Write Multiple Registers at ID 8 is enabled,
        /// while 06 at ID 2 is disabled.
        /// </summary>
        public static List<CBNameID> GetAOContinueWriteFunCode()
        {
            // With a single enabled entry, the first enabled item is always index 4, ID 8.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables all four read codes, IDs 1, 2, 4 and 8, leaving only None disabled; taken as a
        /// mask they combine to 1 | 2 | 4 | 8 = 15.
        /// </summary>
        public static List<CBNameID> GetDIReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1,  IsEnabled = true },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = true },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Every entry disabled, including all four write codes; same content as GetAIWriteFunCode
        /// and GetDisableWriteFunCode.
        /// </summary>
        public static List<CBNameID> GetDIWriteFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = false },
            };
        }

        /// <summary>
        /// Every entry disabled, matching GetAOReadFunCode and GetDisableReadFunCode.
        /// </summary>
        public static List<CBNameID> GetDOReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1,  IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = false },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = false },
            };
        }

        /// <summary>
        /// Enables all four write codes, IDs 1, 2, 4 and 8, with None disabled; as a mask they
        /// combine to 15.
        /// </summary>
        public static List<CBNameID> GetDOWriteFunCode()
        {
            // 05 at ID 1 is enabled here, unlike every other power-of-two write list, which all
            // leave it disabled.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,    IsEnabled = true },
                new CBNameID { Name = "06 Write Single Register", ID = 2,  IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4,   IsEnabled = true },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables only the two multiple-write codes, 15 at ID 4 and 16 at ID 8, and disables the
        /// single writes 05 and 06; the enabled IDs combine to 4 | 8 = 12.
        /// </summary>
        public static List<CBNameID> GetDOContinueWriteFunCode()
        {
            // The first enabled entry is index 3, ID 4, which is 15 Write Multiple Coils.
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,    IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2,  IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4,   IsEnabled = true },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables 03 and 04 at IDs 4 and 8, the same read set as GetAIReadFunCode and as the
        /// UNSIGN32, UNSIGN16, UNSIGN8 and OCTET read lists.
        /// </summary>
        public static List<CBNameID> GetFLOATReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1,  IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables only 16 Write Multiple Registers at ID 8, as do the UNSIGN32 and OCTET write
        /// lists.
        /// </summary>
        public static List<CBNameID> GetFLOATWriteFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Same content as GetFLOATReadFunCode: IDs 4 and 8 enabled, all others disabled.
        /// </summary>
        public static List<CBNameID> GetUNSIGN32ReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1,  IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Only ID 8 enabled, as in GetFLOATWriteFunCode.
        /// </summary>
        public static List<CBNameID> GetUNSIGN32WriteFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Read set IDs 4 and 8, identical to the other register-type read lists.
        /// </summary>
        public static List<CBNameID> GetUNSIGN16ReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1,  IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables 06 at ID 2 and 16 at ID 8, the same as GetAOWriteFunCode and
        /// GetUNSIGN8WriteFunCode. That extra ID 2 is what sets the 16-bit and 8-bit write lists
        /// apart from the Float, UNSIGN32 and OCTET ones, which enable ID 8 alone.
        /// </summary>
        public static List<CBNameID> GetUNSIGN16WriteFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Read set IDs 4 and 8, the same as the 16-bit and 32-bit read lists.
        /// </summary>
        public static List<CBNameID> GetUNSIGN8ReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1,  IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Enables IDs 2 and 8, that is 06 and 16, matching GetUNSIGN16WriteFunCode.
        /// </summary>
        public static List<CBNameID> GetUNSIGN8WriteFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Read set IDs 4 and 8, the same as the Float read list.
        /// </summary>
        public static List<CBNameID> GetOCTETReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1,  IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Only ID 8, 16 Write Multiple Registers, is enabled.
        /// </summary>
        public static List<CBNameID> GetOCTETWriteFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = true },
            };
        }

        /// <summary>
        /// Every entry disabled; a caller looking for an enabled read code finds none and must cope
        /// with that.
        /// </summary>
        public static List<CBNameID> GetDisableReadFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0,  IsEnabled = false },
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = false },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = false },
                new CBNameID { Name = "03 Read Holding Registers", ID = 4, IsEnabled = false },
                new CBNameID { Name = "04 Read Input Registers", ID = 8, IsEnabled = false },
            };
        }

        /// <summary>
        /// Every entry disabled; a caller looking for an enabled write code finds none, the same
        /// result as GetAIWriteFunCode and GetDIWriteFunCode.
        /// </summary>
        public static List<CBNameID> GetDisableWriteFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "None", ID = 0, IsEnabled = false },
                new CBNameID { Name = "05 Write Single Coil", ID = 1,   IsEnabled = false },
                new CBNameID { Name = "06 Write Single Register", ID = 2, IsEnabled = false },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 4, IsEnabled = false },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 8, IsEnabled = false },
            };
        }


        /// <summary>
        /// Returns true only when the string is non-empty and every character passes char.IsDigit.
        /// No sign, decimal point, space or separator is accepted: "123" gives true, while "-5",
        /// "1.5" and " 7" give false.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            // Guard for null and empty: without it an empty string would run the loop zero times
            // and fall through to true.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            else
            {
                // char.IsDigit accepts any Unicode decimal digit, not only ASCII 0 to 9, and the
                // length is not limited, so a true result does not by itself mean the text fits in
                // an int: "99999999999" passes.
                foreach (char c in _string)
                {
                    if (!char.IsDigit(c))
                    {
                        // Stops at the first non-digit; for "12a3" the loop returns false on 'a'
                        // without examining '3'.
                        return false;
                    }
                }
                // Reached only after every character has been checked and found to be a digit.
                return true;
            }
        }

        /// <summary>
        /// Lists all eight Modbus function codes found in these tables, with IDs equal to the
        /// codes, every one enabled and no None entry; unlike the per-type code lists, nothing here
        /// is filtered out.
        /// </summary>
        public static List<CBNameID> GetAllModbusFunCode()
        {
            return new List<CBNameID>
            {
                new CBNameID { Name = "01 Read Coils", ID = 1, IsEnabled = true },
                new CBNameID { Name = "02 Read Discrete Inputs", ID = 2, IsEnabled = true },
                new CBNameID { Name = "03 Read Holding Registers", ID = 3, IsEnabled = true },
                new CBNameID { Name = "04 Read Input Registers", ID = 4, IsEnabled = true },
                new CBNameID { Name = "05 Write Single Coil", ID = 5, IsEnabled = true },
                new CBNameID { Name = "06 Write Single Register", ID = 6, IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 15, IsEnabled = true },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 16, IsEnabled = true }
            };
        }


        /// <summary>
        /// Only the four write codes, IDs 5, 6, 15 and 16, all enabled, with no None entry and no
        /// read codes. Indices 0 to 3 do not match the IDs, so callers must read ID to get the
        /// function code.
        /// </summary>
        public static List<CBNameID> GetWriteFunCode()
        {
            return new List<CBNameID>
            {            
                new CBNameID { Name = "05 Write Single Coil", ID = 5, IsEnabled = true },
                new CBNameID { Name = "06 Write Single Register", ID = 6, IsEnabled = true },
                new CBNameID { Name = "15 Write Multiple Coils", ID = 15, IsEnabled = true },
                new CBNameID { Name = "16 Write Multiple Registers", ID = 16, IsEnabled = true }
            };
        }

    
    }
}
