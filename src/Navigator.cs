/*
 * Navigator keeps CurrentIndex into a time-ordered TimeSeriesList of Sample objects, moves it by
 * whole-day steps or to a chosen date, and asks the GraphControl to redraw. When HandleGraphPaint
 * is registered with the graph's paint event, each redraw recomputes HasNext and HasPrevious and
 * raises positionChanged. TimeSeriesList and RecordList are ArrayLists with timestamp comparers
 * for sorting, adjacent duplicate removal, and linear forward and backward searches. RecordList
 * also selects the readings whose times fall in a range of graph x units. Reading derives its
 * StartTime and EndTime window from its time and hour counts. The searches and duplicate removal
 * expect lists already sorted by their comparers.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace App
{
	public class Navigator
	{
		/// <summary>
		/// Delegate for an event listener
		/// </summary>
		public delegate void PositionChangedHandler(object sender, EventArgs e);
		/// <summary>
		/// ChartScrollEvent. Fires when the graph is drawn
		/// </summary>
		PositionChangedHandler positionChanged;	
		/// <summary>
		/// Current data's index
		/// </summary>
		public int CurrentIndex;

		/// <summary>
		/// Drives HasPrevious in UpdateState; within this class only Reset writes it, setting it
		/// back to 0.
		/// </summary>
		public int PendingCount;
		
		public int Tally;
		
		public bool ShowTemperature;
		
		public bool ShowAdditionalTemperature;
		
		public bool ShowHumidity;
		
		public bool ShowLeafWetness;

		public bool ShowInfectionPercent;

		public bool ShowInfections;

		public bool ShowPrecipitation;

		public bool ShowSprays;

		public bool ShowDewPoint;

		public bool UseDeviceModel;
		/// <summary>
		/// True when there is data after the current one
		/// </summary>
		public bool HasNext;
		/// <summary>
		/// True when there is pending data
		/// </summary>
		public bool HasPrevious;

		
		/// <summary>
		/// Day step used by MoveForward and MoveBackward; set it through Offset so the graph width
		/// follows.
		/// </summary>
		int offset = 0;
		
		TimeSeriesList series;
		
		GraphControl graph;
		/// <summary>
		///  ChartScrollEvent. Fires when the graph is drawn
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void AddPositionChanged(PositionChangedHandler handler)
		{
			positionChanged += handler;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemovePositionChanged(PositionChangedHandler handler)
		{
			positionChanged -= handler;
		}
	
		/// <summary>
		/// Uses this property to get or set the step in days, which also sets the graph's width
		/// </summary>
		public int Offset
		{
			get
			{
				return offset;
			}
			set
			{
				// offset is kept as given even when the graph falls back. ScaledWidth turns a
				// positive value into 120 units per day, so 3 shows three days, while 0 or less
				// resets the graph to 120 without a redraw.
				offset = value;
				graph.ScaledWidth = value;
			}
		}
		
		public Navigator(TimeSeriesList series, GraphControl graph)
		{
			this.series = series;
			this.graph = graph;
			offset = 0;
			// Starts on the last sample. With an empty list this is -1, and then the move methods
			// find nothing while NavigateTo throws.
			CurrentIndex = this.series.Count - 1;
			ShowTemperature = false;
			ShowAdditionalTemperature = false;
			ShowHumidity = false;
			ShowInfectionPercent = false;
			UseDeviceModel = false;
		}
		
		public void MoveForward()
		{
			try
			{
				// The floor of the OLE Automation date is midnight of the current sample's day,
				// and offset adds whole days. Example: a sample at 18:00 with offset 2 targets
				// midnight two days later, and FindNext returns the first sample at or after that,
				// or the last sample if none is that late. With offset 0 the current sample itself
				// matches.
				Sample sample = (Sample)series[CurrentIndex];
				double day = Math.Floor(sample.Timestamp.ToOADate());
				day += offset;
				DateTime target = System.DateTime.FromOADate(day);
				int index = series.FindNext(CurrentIndex, target);
				if (index != -1)
				{
					CurrentIndex = index;
					graph.Redraw();
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// previous date 
		/// </summary>

		public void MoveBackward()
		{
			// Any failure, such as an index outside the list, leaves CurrentIndex unchanged and
			// skips the redraw.
			try
			{
				Sample sample = (Sample)series[CurrentIndex];
				// The ceiling moves to the next midnight before offset days are subtracted.
				// Example: a sample at 18:00 with offset 1 targets midnight at the start of its
				// own day, so FindPrevious returns the last sample at or before that moment.
				double day = Math.Ceiling(sample.Timestamp.ToOADate());
				day -= offset;
				DateTime target = System.DateTime.FromOADate(day);
				int index = series.FindPrevious(CurrentIndex, target);
				if (index != -1)
				{
					CurrentIndex = index;
					graph.Redraw();
				}
			}
			catch (Exception)
			{
			}
		}
		
		private void UpdateState()
		{
			// HasNext depends only on whether a later index exists, while HasPrevious comes from
			// PendingCount rather than from CurrentIndex.
			if (CurrentIndex + 1 >= series.Count)
			{
                HasNext = false;
			}
			else
			{
                HasNext = true;
			}
			if (PendingCount > 0)
			{
				HasPrevious = true;
			}
			else
			{
                HasPrevious = false;
			}
			// Raised after both flags are set, so listeners read the updated values.
			if (positionChanged != null)
			{
				positionChanged(this, new EventArgs());
			}
		}
		/// <summary>
		/// go to special data
		/// </summary>

		
		public void NavigateTo(System.DateTime target)
		{
			int index;
			// Direction comes from comparing the full target with the current timestamp, but both
			// searches compare against target.Date. A target later on the current sample's own day
			// therefore gives midnight, which the current sample already passes, and the index
			// stays the same. There is no try block here, so an out-of-range CurrentIndex throws
			// to the caller.
			Sample sample = (Sample)series[CurrentIndex];
			if (target > sample.Timestamp)
			{
				index = series.FindNext(CurrentIndex, target);
			}
			else
			{
				index = series.FindPrevious(CurrentIndex, target);
			}
			if (index != -1)
			{
				CurrentIndex = index;
				graph.Redraw();
			}
		}
		
		/// <summary>
		/// This method is the Drawevent of the graph control
		/// </summary>
		public void HandleGraphPaint(object sender, GraphControl.GraphPaintEventArgs e)
		{
			// Once registered with the graph, this runs on every Draw, which is how moves, resizes
			// and repaints reach positionChanged listeners.
			UpdateState();//call the  statechangeevent
		}
		/// <summary>
		/// reset the current data
		/// </summary>
		public void Reset()
		{
			// Clears the counters and moves to the first sample without redrawing or raising
			// positionChanged.
			Tally = 0;
			PendingCount = 0;
			CurrentIndex = 0;
		}
	}

	public class TimeSeriesList : ArrayList
	{

		public class TimeSeriesComparer : IComparer
		{
			/// <summary>
			/// Orders samples by ascending Timestamp for ArrayList.Sort; equal timestamps compare
			/// as 0.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				Sample first = (Sample) x;
				Sample second = (Sample) y;
				if (first.Timestamp > second.Timestamp)
				{
					return 1;
				}
				if (first.Timestamp < second.Timestamp)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Keeps the first sample of each run of equal adjacent timestamps; equal timestamps that
		/// are not next to each other survive, so sort first. Example: times A, A, A, B become A,
		/// B, with index staying at 0 while both copies are removed.
		/// </summary>
		public void RemoveDuplicates()
		{
			Sample current = null;
			Sample next = null;
			for (int index = 0; index < base.Count; index++)
			{
				current = (Sample) this[index];
				if (index + 1 >= base.Count)
				{
					break ;
				}
				next = (Sample) this[index + 1];
				if (current.Timestamp == next.Timestamp)
				{
					this.RemoveAt(index + 1);
					while (true)
					{
						if (index + 1 >= base.Count)
						{
							break ;
						}
						next = (Sample) this[index + 1];
						if (!(current.Timestamp == next.Timestamp))
						{
							break ;
						}
						this.RemoveAt(index + 1);
					}
				}
			}
		}
		/// <summary>
		/// previous date or time
		/// </summary>
		public int FindPrevious(int start, System.DateTime target)
		{
			Sample sample;
			// Walks back from start and returns the first index whose timestamp is at or before
			// midnight of the target day; if none is, it ends on index 0. A negative start returns
			// -1, and a start past the end throws inside the try and also returns -1.
			int found = -1;
			try
			{
				for (int index = start; index >= 0; index--)
				{
					sample = (Sample) this[index];
					found = index;
					if (sample.Timestamp <= target.Date)
					{
						break ;
					}
				}
				return found;
			}
			catch (System.Exception)
			{
				return -1;
			}
		}

		/// <summary>
		/// go to special date 
		/// </summary>
		public int FindNext(int start, System.DateTime target)
		{
			Sample sample;
			// Walks forward from start and returns the first index at or after midnight of the
			// target day, or the last index if none is. A start at or past the end returns -1, and
			// a negative start throws inside the try and also returns -1.
			int found = -1;
			try
			{
				for (int index = start; index < base.Count; index++)
				{
					sample = (Sample) this[index];
					found = index;
					if (sample.Timestamp >= target.Date)
					{
						break ;
					}
				}
				return found;
			}
			catch (System.Exception)
			{
				return -1;
			}
		}
	}


	public class RecordList : ArrayList
	{

		public class RecordComparer : IComparer
		{
			/// <summary>
			/// Same ascending order as TimeSeriesComparer, keyed on Reading.Time.
			/// </summary>
			int IComparer.Compare(object x, object y)
			{
				Reading first = (Reading) x;
				Reading second = (Reading) y;
				if (first.Time > second.Time)
				{
					return 1;
				}
				if (first.Time < second.Time)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// Same adjacent-run removal as TimeSeriesList, comparing Reading.Time.
		/// </summary>
		public void RemoveDuplicates()
		{
			Reading current = null;
			Reading next = null;
			for (int index = 0; index < base.Count; index++)
			{
				current = (Reading) this[index];
				if (index + 1 >= base.Count)
				{
					break ;
				}
				next = (Reading) this[index + 1];
				if (current.Time == next.Time)
				{
					this.RemoveAt(index + 1);
					while (true)
					{
						if (index + 1 >= base.Count)
						{
							break ;
						}
						next = (Reading) this[index + 1];
						if (!(current.Time == next.Time))
						{
							break ;
						}
						this.RemoveAt(index + 1);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors TimeSeriesList.FindPrevious on Reading.Time, with the same results when nothing
		/// matches or start is out of range.
		/// </summary>
		public int FindPrevious(int start, System.DateTime target)
		{
			Reading reading;
			int found = -1;
			try
			{
				for (int index = start; index >= 0; index--)
				{
					reading = (Reading) this[index];
					found = index;
					if (reading.Time <= target.Date)
					{
						break ;
					}
				}
				return found;
			}
			catch (System.Exception)
			{
				return -1;
			}
		}


		/// <summary>
		/// go to special time 
		/// </summary>

		public int FindNext(int start, System.DateTime target)
		{
			// Mirrors TimeSeriesList.FindNext on Reading.Time, returning the last index when
			// nothing reaches the target day.
			Reading reading;
			int found = -1;
			try
			{
				for (int index = start; index < base.Count; index++)
				{
					reading = (Reading) this[index];
					found = index;
					if (reading.Time >= target.Date)
					{
						break ;
					}
				}
				return found;
			}
			catch (System.Exception)
			{
				return -1;
			}
		}

		private float ToScaledTime(System.DateTime time)
		{
			// OLE Automation dates count days, so multiplying by 120 gives 120 units per day,
			// matching the graph's ScaledWidth at zoom 1. Example: noon lies 60 units after the
			// start of its day.
			return (float) ((time.ToOADate() * 120f));
		}

		public System.Collections.ArrayList GetRecordsInRange(float from, float to)
		{
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			Reading reading = null;
			float position = 0f;
			// A reading is added at most once: its start, centre and end are tested in that order,
			// and the first one inside the inclusive range ends the inner loop. Only these three
			// points are tested, so a window that covers the whole range while all three lie
			// outside it is left out.
			for (int index = 0; index < base.Count; index++)
			{
				reading = (Reading) this[index];
				for (int point = 0; point < 3; point++)
				{
					switch (point)
					{
						case 0:
							position = this.ToScaledTime(reading.StartTime);
							break ;
						case 1:
							position = this.ToScaledTime(reading.Time);
							break ;
						case 2:
							position = this.ToScaledTime(reading.EndTime);
							break ;
					}
					if (from <= position && position <= to)
					{
						result.Add(reading);
						break ;
					}
				}
			}
			return result;
		}


	}

	public class Reading
	{
		
		/// <summary>
		/// StartTime and EndTime are derived from time and the two hour counts. The constructor and
		/// each setter recompute them, so direct writes to those public fields last only until the
		/// next such call.
		/// </summary>
		System.DateTime time;
		
		int hoursBefore;
		
		int hoursAfter;
		
		public System.DateTime StartTime;
		
		public System.DateTime EndTime;
		
		public string Label;
		
		public string Description;
	
		/// <summary>
		/// Timestamp
		/// </summary>
		public System.DateTime Time
		{
			get
			{
				return time;
			}
			set
			{
				time = value;
				UpdateRange();
			}
		}
		/// <summary>
		/// hours before the timestamp
		/// </summary>	
		public int HoursBefore
		{
			get
			{
				return hoursBefore;
			}
			set
			{
				hoursBefore = value;
				UpdateRange();
			}
		}
		/// <summary>
		/// hours after the timestamp
		/// </summary>	
		public int HoursAfter
		{
			get
			{
				return hoursAfter;
			}
			set
			{
				hoursAfter = value;
				UpdateRange();
			}
		}
		
		public Reading(System.DateTime time, int hoursBefore, int hoursAfter, string label, string description)
		{
			this.time = time;
			this.hoursBefore = hoursBefore;
			this.hoursAfter = hoursAfter;
			Label = label;
			Description = description;
			UpdateRange();
		}
		
		private void UpdateRange()
		{
			// Example: time 12:00 with 3 hours before and 5 hours after gives a window from 09:00
			// to 17:00.
			StartTime = time.AddHours(-hoursBefore);//start timestamp
            this.EndTime = time.AddHours(hoursAfter);//end timestamp
		}
		
	}
}
