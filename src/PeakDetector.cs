/*
 * Scans a time-ordered list of samples once and writes the results back into each Sample:
 * EventCode, IsActive, Stage and InfectionPercent. ProcessAll walks the list and feeds each sample
 * to Process, which runs a two-state machine over shared episode counters. It calls Reset first
 * when a timestamp steps back by more than two 12-minute units. State 0 collects a candidate run
 * of wet, above-zero samples, bridging a single gap sample, until startCount confirms it. State 1
 * promotes the tier whenever IsAboveThreshold finds that the sample count has reached the table
 * entry for the current mean temperature, while ComputeOutput turns the same entry into a progress
 * percentage.
 */
namespace App
{
    using System;

    public class PeakDetector
    {
        public enum Tier : byte
        {
            Zero = 0,
            ZeroPlus = 1,
            One = 2,
            OnePlus = 3,
            Two = 4,
            TwoPlus = 5,
            Three = 6,
            ThreePlus = 7
        }

        /// <summary>
        /// Holds 0 while idle or collecting a candidate start and 1 once an episode is confirmed;
        /// Process switches on it and Reset returns it to 0.
        /// </summary>
        private byte state = 0;
        /// <summary>
        /// Each qualifying sample in state 0 sets this to 2, so one non-qualifying sample is
        /// absorbed into the candidate and a second in a row drops it.
        /// </summary>
        private byte graceCount = 0;
        /// <summary>
        /// Running sum for the current candidate or episode; divided by sampleCount it gives the
        /// mean temperature that picks the threshold column.
        /// </summary>
        private float temperatureSum;
        /// <summary>
        /// Kept as a raw byte rather than Tier; Process raises it by one per promotion from 0 up to
        /// 3, and it selects the row of thresholds.
        /// </summary>
        private byte tier = 0;
        private int sampleCount;
        /// <summary>
        /// Counts consecutive samples in state 1 that are neither wet nor at the humidity
        /// threshold; any wet sample clears it.
        /// </summary>
        private byte missCount = 0;
        private byte maxMisses;
        private byte startCount;
        /// <summary>
        /// Misses below this value still recompute progress and can promote; from this value up to
        /// maxMisses a miss changes only the count and sum.
        /// </summary>
        private byte missTolerance;
        private byte humidityThreshold;
        private TimeSeriesList samples;
        /// <summary>
        /// Last computed percentage, copied into every processed sample, so samples that do not
        /// recompute it repeat the previous value.
        /// </summary>
        private byte output;

        /// <summary>
        /// Three rows of 242 entries, one row per tier below 3; the column comes from the mean
        /// temperature, and the entry is the sample count needed to promote.
        /// </summary>
        private static readonly byte[,] thresholds;

        static PeakDetector()
        {
            thresholds = new byte[,] {
            { 250, 235, 225, 210, 200, 185, 170, 145, 140, 135,
              130, 125, 123, 118, 114, 110, 107, 105, 102, 100,
              97, 95, 94, 92, 91, 89, 88, 87, 86, 84,
              83, 82, 81, 81, 80, 79, 78, 77, 76, 76,
              75, 74, 73, 73, 72, 71, 71, 70, 69, 69,
              68, 68, 67, 66, 66, 65, 65, 64, 64, 63,
              63, 62, 62, 61, 61, 60, 60, 59, 59, 58,
              58, 57, 57, 57, 56, 56, 55, 55, 55, 54,
              54, 54, 53, 53, 53, 52, 52, 52, 51, 51,
              51, 51, 50, 50, 50, 50, 49, 49, 49, 48,
              48, 48, 48, 48, 48, 47, 47, 47, 47, 47,
              47, 47, 47, 47, 46, 46, 46, 46, 46, 46,
              46, 46, 46, 46, 46, 45, 45, 45, 45, 45,
              45, 45, 45, 45, 45, 45, 45, 45, 45, 45,
              45, 45, 45, 45, 45, 45, 45, 45, 45, 45,
              45, 45, 45, 45, 45, 45, 45, 45, 45, 45,
              45, 45, 45, 45, 45, 45, 45, 45, 45, 45,
              45, 45, 45, 45, 45, 45, 46, 46, 46, 46,
              46, 46, 47, 47, 47, 47, 47, 48, 48, 48,
              48, 49, 49, 49, 50, 50, 51, 52, 53, 54,
              55, 56, 57, 58, 59, 60, 61, 62, 63, 64,
              65, 66, 67, 68, 69, 71, 72, 75, 76, 78,
              80, 82, 84, 86, 88, 90, 93, 95, 98, 101,
              102, 105, 110, 115, 121, 127, 130, 138, 148, 158,
              170, 200 },
            { 255, 250, 239, 229, 220, 210, 203, 195, 185, 178,
              170, 168, 165, 159, 156, 152, 148, 145, 142, 139,
              136, 133, 131, 126, 126, 123, 121, 119, 117, 115,
              114, 112, 111, 109, 108, 107, 106, 105, 103, 102,
              101, 100, 99, 99, 98, 97, 96, 96, 95, 94,
              94, 93, 92, 92, 91, 90, 89, 89, 88, 87,
              87, 86, 85, 85, 84, 83, 83, 82, 81, 81,
              80, 80, 79, 78, 78, 77, 77, 76, 76, 75,
              75, 74, 73, 73, 73, 72, 72, 71, 71, 70,
              70, 69, 69, 69, 68, 68, 67, 67, 67, 66,
              66, 66, 65, 65, 65, 64, 64, 64, 64, 63,
              63, 63, 62, 62, 62, 62, 62, 62, 61, 61,
              61, 61, 61, 61, 60, 60, 60, 60, 60, 60,
              60, 60, 60, 60, 60, 60, 60, 60, 60, 60,
              60, 60, 60, 60, 60, 60, 60, 60, 60, 60,
              60, 60, 60, 60, 60, 60, 60, 60, 60, 60,
              60, 60, 60, 60, 60, 60, 61, 61, 61, 61,
              61, 61, 61, 61, 62, 62, 62, 62, 62, 62,
              62, 62, 63, 63, 63, 63, 64, 64, 64, 64,
              65, 65, 65, 65, 66, 66, 67, 67, 68, 68,
              69, 69, 70, 70, 71, 71, 72, 73, 73, 74,
              75, 76, 76, 77, 78, 90, 90, 92, 95, 98,
              100, 103, 105, 109, 113, 116, 120, 125, 130, 135,
              143, 150, 158, 163, 173, 185, 200, 255, 255, 255,
              255, 255 },
            { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255,
              255, 250, 245, 240, 235, 230, 228, 224, 220, 217,
              214, 211, 208, 205, 201, 197, 192, 189, 187, 184,
              181, 178, 176, 173, 171, 168, 166, 164, 161, 159,
              157, 154, 153, 151, 149, 147, 146, 144, 143, 142,
              140, 139, 138, 137, 136, 135, 134, 133, 132, 131,
              130, 129, 128, 128, 127, 126, 125, 124, 123, 123,
              122, 121, 120, 120, 119, 118, 118, 117, 116, 116,
              115, 114, 114, 113, 113, 112, 111, 111, 110, 109,
              109, 108, 108, 107, 106, 106, 105, 105, 104, 104,
              103, 102, 102, 101, 101, 100, 100, 99, 99, 99,
              98, 98, 97, 97, 96, 96, 96, 95, 95, 95,
              94, 94, 93, 93, 93, 92, 92, 92, 92, 91,
              91, 91, 91, 91, 91, 90, 90, 90, 90, 90,
              90, 90, 90, 90, 90, 90, 90, 90, 90, 90,
              90, 90, 90, 90, 90, 90, 90, 90, 90, 90,
              90, 90, 90, 90, 90, 90, 90, 90, 90, 90,
              90, 91, 91, 91, 91, 91, 91, 91, 92, 92,
              92, 92, 93, 93, 93, 93, 94, 94, 94, 95,
              95, 96, 97, 98, 99, 99, 100, 101, 102, 103,
              105, 106, 107, 108, 110, 111, 113, 115, 117, 119,
              121, 123, 125, 127, 135, 139, 143, 147, 153, 160,
              166, 174, 183, 192, 200, 220, 240, 255, 255, 255,
              255, 255, 255, 255, 255, 255, 255, 255, 255, 255,
              255, 255 } };
        }

        /// <summary>
        /// sampleCount and graceCount are not set here and start at zero as field defaults.
        /// </summary>
        public PeakDetector(TimeSeriesList samples, byte maxMisses, byte startCount, byte missTolerance, byte humidityThreshold)
        {
            this.state = 0;
            this.temperatureSum = 0f;
            this.tier = 0;
            this.missCount = 0;
            this.samples = samples;
            this.maxMisses = maxMisses;
            this.startCount = startCount;
            this.missTolerance = missTolerance;
            this.humidityThreshold = humidityThreshold;
        }

        private bool IsAboveThreshold()
        {
            bool result;
            // The cast truncates, so a mean of 12.37 gives 123 and column 73; a mean of 5.0 gives
            // column 0 and 29.1 gives the last column, 241.
            int index = (int) ((10f * this.temperatureSum) / this.sampleCount) - 50;
            // Process increments sampleCount before calling this, so the division never sees a
            // zero count.
            if (((this.temperatureSum / this.sampleCount) < 0f))
            {
                return false;
            }
            // Outside the table the episode only promotes once the count reaches 255.
            if (((index <= 241) && (index >= 0)))
            {
                // Process only calls this while tier is below 3, so the row stays within the
                // table.
                if (this.sampleCount >= thresholds[this.tier, index])
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else if (this.sampleCount >= 255)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Returns progress toward the current tier's threshold as a percentage. For example, 30
        /// samples against a threshold of 60 give 50. Scores above 255 are held at 255.
        /// </summary>
        private byte ComputeOutput()
        {
            uint threshold;
            // Uses the same column rule as IsAboveThreshold, so the percentage reaches 100 exactly
            // when promotion is due.
            int index = (int) ((10f * this.temperatureSum) / this.sampleCount) - 50;
            if (((index > 241) || (index < 0)))
            {
                threshold = 255u;
            }
            else if (this.tier < 3)
            {
                threshold = thresholds[this.tier, index];
            }
            else
            {
                // Tier 3 has no row of its own, so after the last promotion progress is still
                // measured against row 2.
                threshold = thresholds[this.tier - 1, index];
            }
            if (this.missCount < this.missTolerance)
            {
                return (byte) Math.Min(255L, (100L * this.sampleCount) / threshold);
            }
            // Once misses reach the tolerance, the count is lowered by the misses beyond it: 40
            // samples with 5 misses and a tolerance of 3 give 38.
            return (byte) Math.Min(255u, (uint) (100 * ((this.sampleCount - this.missCount) + this.missTolerance)) / threshold);
        }

        /// <summary>
        /// Returns the episode to state 0 and tier 0; graceCount and output are left alone, so
        /// callers that end an episode set output themselves.
        /// </summary>
        private void Reset()
        {
            this.temperatureSum = 0f;
            this.sampleCount = 0;
            this.missCount = 0;
            this.tier = 0;
            this.state = 0;
        }

        /// <summary>
        /// Advances the state machine by one sample and then stamps that sample with the activity
        /// flag, tier and output that result.
        /// </summary>
        private void Process(Sample sample)
        {
            // current is reused further down as a scratch byte for the decremented grace and
            // incremented miss counters.
            byte current = this.state;
            switch (current)
            {
                case 0:
                    if ((sample.LeafWet && (sample.Temperature > 0f)))
                    {
                        // Re-arms the grace on every qualifying sample, so gaps are bridged
                        // anywhere in the candidate and not just once.
                        this.graceCount = 2;
                        this.temperatureSum += sample.Temperature;
                        this.sampleCount++;
                        // The transition is checked before the first-sample mark, so a startCount
                        // of 1 both confirms and marks the same sample. An absorbed grace sample may
                        // already have brought the count to startCount, so this pulse confirms it.
                        if (this.sampleCount >= this.startCount)
                        {
                            this.tier = 0;
                            this.graceCount = 0;
                            this.state = 1;
                        }
                        if ((this.sampleCount == 1))
                        {
                            // Event code 4 marks the first sample of a candidate start.
                            sample.EventCode = 4;
                        }
                        this.output = this.ComputeOutput();
                    }
                    else
                    {
                        if ((this.graceCount > 0))
                        {
                            // With grace set to 2, the first non-qualifying sample lands on 1 and
                            // is absorbed; the second lands on 0 and drops the candidate.
                            this.graceCount = current = (byte) (this.graceCount - 1);
                            // The grace has run out: the candidate is dropped and this sample is
                            // marked with event code 1.
                            if ((current == 0))
                            {
                                this.sampleCount = 0;
                                this.temperatureSum = 0f;
                                sample.EventCode = 1;
                                this.output = 0;
                            }
                            else
                            {
                                // An absorbed gap sample adds its temperature to the mean even
                                // when it is at or below zero.
                                this.temperatureSum += sample.Temperature;
                                this.sampleCount++;
                            }
                        }
                        else
                        {
                            // No candidate is running, so the counters stay at zero and IsActive
                            // comes out false.
                            this.sampleCount = 0;
                            this.temperatureSum = 0f;
                        }
                        break;
                    }
                    break;

                case 1:
                    // In state 1 every sample, wet or not, adds to the count and sum before the
                    // wetness checks.
                    this.sampleCount++;
                    this.temperatureSum += sample.Temperature;
                    if (((sample.Humidity >= this.humidityThreshold) || sample.LeafWet))
                    {
                        this.missCount = 0;
                        this.output = this.ComputeOutput();
                        // Tiers 0 and 1 show at most 100; the cap is applied before promotion, so
                        // the sample that reaches tier 2 still shows at most 100.
                        if (((this.tier < 2) && (this.output > 100)))
                        {
                            this.output = 100;
                        }
                        if ((this.tier < 3) && this.IsAboveThreshold())
                        {
                            // Event codes 5, 6 and 7 mark the sample on which tiers 1, 2 and 3 are
                            // reached. Only one promotion can happen per sample.
                            switch (this.tier)
                            {
                                case 0:
                                    sample.EventCode = 5;
                                    break;

                                case 1:
                                    sample.EventCode = 6;
                                    break;

                                case 2:
                                    sample.EventCode = 7;
                                    break;
                            }
                            this.tier++;
                        }
                    }
                    else
                    {
                        // A miss is any sample below humidityThreshold without leaf wetness; the
                        // next wet sample clears the run.
                        this.missCount = current = (byte) (this.missCount + 1);
                        if ((current < this.missTolerance))
                        {
                            this.output = this.ComputeOutput();
                            if (((this.tier < 2) && (this.output > 100)))
                            {
                                this.output = 100;
                            }
                            // Promotion and the top-tier exit are only reached while misses stay
                            // below missTolerance.
                            if ((this.tier < 3))
                            {
                                if (this.IsAboveThreshold())
                                {
                                    switch (this.tier)
                                    {
                                        case 0:
                                            sample.EventCode = 5;
                                            break;

                                        case 1:
                                            sample.EventCode = 6;
                                            break;

                                        case 2:
                                            sample.EventCode = 7;
                                            break;
                                    }
                                    this.tier++;
                                }
                            }
                            else
                            {
                                // Once the top tier is reached, the first tolerated miss ends the
                                // episode with event code 3.
                                this.Reset();
                                sample.EventCode = 3;
                                this.output = 0;
                            }
                        }
                        else if ((this.missCount >= this.maxMisses))
                        {
                            this.Reset();
                            sample.EventCode = 2;
                            this.output = 0;
                        }
                        break;
                    }
                    break;
            }
            // True while a candidate or episode holds samples, including grace-absorbed ones;
            // after a reset or a dropped candidate it is false.
            if ((this.sampleCount > 0))
            {
                sample.IsActive = true;
            }
            else
            {
                sample.IsActive = false;
            }
            // Written on every sample, so a sample shows the tier after any promotion it caused.
            sample.Stage = this.tier;
            sample.InfectionPercent = this.output;
        }

        /// <summary>
        /// Runs Process over every sample in list order; the detector's state carries over between
        /// samples and between calls.
        /// </summary>
        public void ProcessAll()
        {
            // Starting at zero means the first sample never triggers a reset, as long as its
            // scaled time is not negative.
            float previous = 0f;
            for (int i = 0; i < this.samples.Count; i++)
            {
                Sample sample = (Sample) this.samples[i];
                float scaledTime = this.ToScaledTime(sample.Timestamp);
                // Only a backward step of more than 2 units (24 minutes) resets; forward gaps of
                // any length keep the episode running.
                if ((previous - scaledTime) > 2f)
                {
                    this.Reset();
                }
                this.Process(sample);
                previous = scaledTime;
            }
        }

        private long ToScaledTime(DateTime time)
        {
            // ToOADate counts days, so multiplying by 120 gives 12-minute units and the cast
            // truncates; half a day becomes 60.
            return (long) (time.ToOADate() * 120.0);
        }
    }
}
