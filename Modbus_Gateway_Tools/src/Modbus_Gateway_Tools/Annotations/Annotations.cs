using System;

namespace Modbus_Gateway_Tools.Annotations
{
    /// <summary>
    /// Specifies how method treats parameters and it's return value.
    /// </summary>
    /// <example><code>
    /// [ContractAnnotation("=> halt")]
    /// public void TerminationMethod()
    /// 
    /// [ContractAnnotation("halt &lt;= condition: false")]
    /// public void Assert(bool condition, string text) // regular assertion method
    /// 
    /// [ContractAnnotation("s:null => true")]
    /// public bool IsNullOrEmpty(string s) // string.IsNullOrEmpty()
    /// 
    /// // string.Equals(string, string)
    /// [ContractAnnotation("null, null => true")]
    /// [ContractAnnotation("null, notnull => false")]
    /// [ContractAnnotation("notnull, null => false")]
    /// [ContractAnnotation("notnull, notnull => true")]
    /// public bool Equals(string s1, string s2)
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public sealed class ContractAnnotationAttribute : Attribute
    {
        /// <summary>
        /// The contract string is only read by static analysis and has no runtime effect.
        /// forceFullStates defaults to false. AllowMultiple lets one method carry several
        /// contracts, as in the Equals example.
        /// </summary>
        public ContractAnnotationAttribute([NotNull] string contract)
            : this(contract, false)
        { }
        public ContractAnnotationAttribute([NotNull] string contract, bool forceFullStates)
        {
            Contract = contract;
            ForceFullStates = forceFullStates;
        }

        /// <summary>
        /// Set only by the constructors, so an instance is fixed once created.
        /// </summary>
        public string Contract { get; private set; }
        public bool ForceFullStates { get; private set; }
    }

    /// <summary>
    /// Indicates that the marked symbol is used implicitly and shall not be reported as unused.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
        /// <summary>
        /// Omitted flags fall back to Default. Every overload ends in the two-argument constructor.
        /// </summary>
        public UsedImplicitlyAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        { }

        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default)
        { }

        public UsedImplicitlyAttribute(ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        { }

        public UsedImplicitlyAttribute(ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            UseKindFlags = useKindFlags;
            TargetFlags = targetFlags;
        }

        /// <summary>
        /// Fixed at construction.
        /// </summary>
        public ImplicitUseKindFlags UseKindFlags { get; private set; }
        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// Marks a parameter that must not be null; read only by static analysis.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
