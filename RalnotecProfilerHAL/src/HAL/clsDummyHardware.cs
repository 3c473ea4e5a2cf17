/*
 * Simulated sensor that produces readings without hardware. Each displacement drifts randomly from
 * the last one and jumps to a new random level every stepChangeCount readings, and is clamped to
 * the base class's ±3.3 range. Position rises by 0.1 per sample. TerminateRecording and
 * ResetPosition switch the remaining-data value reported with each sample.
 */
using System;

namespace Ralnotec.Profiler.HAL
{
    public class clsDummyHardware : clsHardwareBase, IHardwareInterface
    {
        const int kMaxSensorUpdateMsec = 50;

        private int stepChangeCount = 0;
        private double stepChangeAmount;
        private double drift;
        private int valueCount = 0;
        private double lastValue;
        private int _remainingData = 1;
        private double lastPosition = 0;

        private Random randomNumber;

        public bool ReadToEndOfBufferOnTerminate { get { return false; } }

        public clsDummyHardware(double DriftAmount, int StepChangeCount, double StepChangeAmount, double sensorWheelDiameter, int wheelSlots)
                : base(sensorWheelDiameter, wheelSlots)
        {
            // The fixed seed makes the sequence of readings repeat from run to run.
            randomNumber = new Random(42);
            drift = DriftAmount;
            stepChangeCount = StepChangeCount;
            stepChangeAmount = StepChangeAmount;
            // Starts at the midpoint of the range, which is 0 with the ±3.3 limits.
            lastValue = (this.GetSensorMaxDisplacement() + this.GetSensorMinDisplacement()) / 2;
        }

        public int GetSensorUpdateIntervalMsec()
        {
            return kMaxSensorUpdateMsec;
        }
        /// <summary>
        /// Returns a uniform value in [min, max). min must be below max, so a zero or negative
        /// drift or step amount makes GetSensorDisplacement throw ArgumentOutOfRangeException.
        /// </summary>
        double NextDouble(double min, double max)
        {
            if (min >= max)
                throw new System.ArgumentOutOfRangeException();

            return randomNumber.NextDouble() * (Math.Abs(max - min)) + min;
        }
        public double GetSensorDisplacement()
        {
            return GetSensorDisplacement(true);
        }
        /// <summary>
        /// stepChangeCount is used as a modulus, so it must be nonzero.
        /// </summary>
        public double GetSensorDisplacement(bool DriftFromPreviousValue)
        {
            valueCount++;

            double Value = 0;

            if (DriftFromPreviousValue)
            {
                Value = lastValue;
                if (valueCount % stepChangeCount == 0)
                {
                    // Subtracting lastValue makes Value land on the random draw itself: with
                    // stepChangeAmount 1, the reading jumps to a level in [-1, 1.1) before drift
                    // is added.
                    double stepChange = NextDouble(0 - stepChangeAmount, stepChangeAmount * 1.1) - lastValue;

                    Value = Value + stepChange;

                }
                // With drift 0.1, each change is drawn from [-0.1, 0.12), averaging +0.01, so
                // readings creep upward until clamped.
                double driftChange = NextDouble(0 - drift, drift * 1.2);
                Value = Value + driftChange;
                if (Value < GetSensorMinDisplacement()) Value = GetSensorMinDisplacement();
                else if (Value > GetSensorMaxDisplacement()) Value = GetSensorMaxDisplacement();
            }
            else
            {
                Value = NextDouble(GetSensorMinDisplacement(), GetSensorMaxDisplacement());
            }

            lastValue = Value;
            return Value;
        }

        public void ResetPosition()
        {
            lastPosition = 0;
            _remainingData = 1;
        }
        public void TerminateRecording()
        {
            // The -1 is the same end-of-data value that clsFileReaderHardware reports for its last
            // sample; ResetPosition restores 1.
            _remainingData = -1;
        }
        public bool GetSensorDataSimple(out double Position, out double Displacement, out int remaining_data)
        {
            Position = lastPosition;
            lastPosition = lastPosition + 0.1;

            Displacement = this.GetSensorDisplacement(true);
            remaining_data = _remainingData;

            return true;
        }
        public GetSensorDataReponse GetSensorData(int maxSamplesBeforeReturning)
        {
            throw new System.NotImplementedException("clsDummyHardware.GetSensorData not implemented");
        }
    }
}
