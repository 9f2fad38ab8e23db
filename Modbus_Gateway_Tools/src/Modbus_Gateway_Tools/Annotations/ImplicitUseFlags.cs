/*
 * Bit-flag enums whose combined members are unions of the single-bit members.
 */
using System;

namespace Modbus_Gateway_Tools.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// 7 is Access | Assign | InstantiatedWithFixedConstructorSignature (1+2+4), so 8 is
        /// excluded.
        /// </summary>
        Default = 7,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = 1,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// 3 is Itself | Members.
        /// </summary>
        WithMembers = 3
    }
}
