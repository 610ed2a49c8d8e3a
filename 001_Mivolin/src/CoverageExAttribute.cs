using System;

namespace Mivolin
{
    /// <summary>
    /// Marks a class whose code coverage is not measured.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public sealed class CoverageExAttribute : Attribute
    {
    }
}
