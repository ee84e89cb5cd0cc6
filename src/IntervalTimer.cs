/*
 * One-shot timer whose ElapsedFlag callers poll: each start clears the flag, and the first elapse
 * sets it and stops the timer.
 */
namespace App
{
	public class IntervalTimer : System.Timers.Timer
	{
        public bool ElapsedFlag = false;

		public IntervalTimer()
		{
			this.Elapsed+=new System.Timers.ElapsedEventHandler(OnElapsed);
		}
        public void StartWithInterval(long ms)
        {
            ElapsedFlag = false;
            // Setting Interval to zero or less throws ArgumentException.
            this.Interval = ms;
            this.Start();
        }
        public void Cancel()
        {
            ElapsedFlag = false;
            this.Stop();
        }
        private void OnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            ElapsedFlag = true;
            this.Stop();
        }
	}
}
