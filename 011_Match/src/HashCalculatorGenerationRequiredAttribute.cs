using System;

namespace Match
{
    /// <summary>
    ///     Attribute is used to force include specific type inside generated hash checker
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public class HashCalculatorGenerationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Allowed once per target and not inherited, so every type that must be included needs its
        /// own attribute.
        /// </summary>
        public string Filter { get; set; }
    }
}
