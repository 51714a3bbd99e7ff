/*
 * Carries the pitch chosen on the adjuster through NewPitchRequested.
 */
using System;

namespace DaldaRen.ElteTor
{
    public class NewPitchRequestedEventArgs : EventArgs
    {
        public double NewPitch { get; set; }
    }
}
