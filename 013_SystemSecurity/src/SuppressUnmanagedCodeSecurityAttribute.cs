namespace System.Security
{
    /// <summary>
    /// Designed as a replacement for UnmanagedCodeSecurityAttribute
    /// since managed code under .NET 4.0 can no longer demand link and inheritance demands such as
    /// UnmanagedCode.
    /// If you want to avoid the security checks on individual locations in your code marking an import
    /// as SuppressUnmanagedCodeSecurityAttribute can improve performance. However, doing so bypasses the security
    /// stack walk that prevents less-trusted code from calling into this code, opening a security hole that can be
    /// exploited if not very carefully handled. Think about what the import is doing and what trust level your code
    /// may be exposed to very carefully before you use this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
    internal class SuppressUnmanagedCodeSecurityAttribute : Attribute
    {
    }
}
