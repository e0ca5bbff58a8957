/*
 * Empty marker attribute, valid once per class and not inherited by subclasses.
 */
using System;

namespace Match;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class DeepEqualsGenerationRequiredAttribute : Attribute
{
}
