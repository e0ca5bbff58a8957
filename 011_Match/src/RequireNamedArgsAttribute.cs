/*
 * Empty marker attribute for constructors and methods, otherwise using default usage.
 */
using System;

namespace Match;

[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method)]
public class RequireNamedArgsAttribute : Attribute
{
}
