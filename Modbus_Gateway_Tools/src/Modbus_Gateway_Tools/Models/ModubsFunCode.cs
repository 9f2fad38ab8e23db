/*
 * Modbus function codes stored as ushort, matching the standard codes 1 to 6, 15 and 16.
 */
namespace Modbus_Gateway_Tools.Models
{
    public enum ModubsFunCode : ushort
    {
        READ_COILS = 1,
        READ_DESCRETE_INPUT,
        READ_HOLDING_REGISTER,
        READ_INPUT_REGISTER,
        WRITE_SINGLE_COILS,
        WRITE_SINGLE_REGISTER,
        WRITE_MULTIPLE_COILS = 15,
        WRITE_MULTIPLE_REGISTER,
    }
}
