namespace App
{
    using System;

    /// <summary>
    /// A single measured sample. EventCode, IsActive, Stage and InfectionPercent are written by
    /// PeakDetector.
    /// </summary>
    public class Sample
    {
        public const float MaxTemperature = 327.67f;
        public DateTime Timestamp;
        public byte DeviceStage;
        public float Temperature;
        public byte Humidity;
        public bool LeafWet;
        public float AdditionalTemperature;
        public float DewPoint;
        /// <summary>
        /// Event code set by the detector, 1 to 7. It is left unchanged on samples with no event.
        /// </summary>
        public byte EventCode;
        public bool IsActive;
        public byte Stage;
        public byte InfectionPercent;
        public float Precipitation;
    }
}
