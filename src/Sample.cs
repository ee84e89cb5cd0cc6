namespace App
{
    using System;

    /// <summary>
    /// A single measured sample. Command, IsActive, Stage and Output are written by PeakDetector.
    /// </summary>
    public class Sample
    {
        public const float MaxValue = 327.67f;
        public DateTime Timestamp;
        public byte Channel;
        public float Value;
        public byte Amplitude;
        public bool HasPulse;
        public float Scale;
        public float Offset;
        /// <summary>
        /// Event code set by the detector, 1 to 7. It is left unchanged on samples with no event.
        /// </summary>
        public byte Command;
        public bool IsActive;
        public byte Stage;
        public byte Output;
        public float Weight;
    }
}
