/*
 * Disposable contract exposing a single ApplyOrientation call.
 */
using System;

namespace TravelMatch.Types.Components
{
    public interface IOrientationComponentImplementation : IDisposable
    {
        void ApplyOrientation();
    }
}
