/*
 * Empty marker attribute, valid once per class and not inherited.
 */
using System;

namespace Match;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class DeepCloneGenerationRequiredAttribute : Attribute
{
}
