/*
 * Empty marker attribute without AttributeUsage, so any target is allowed.
 */
using System;

namespace Match;

public class SkipSchemaGenerationAttribute : Attribute
{
}
