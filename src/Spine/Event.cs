/*
 * Spine animation event instance holding a fixed time and event data plus settable int, float and
 * string payloads; the constructor rejects null data, and ToString returns the data's name.
 */
using System;

namespace Spine
{
	public class Event
	{
		internal readonly EventData data;
		internal readonly float time;
		internal int intValue;
		internal float floatValue;
		internal string stringValue;

		public EventData Data
		{
			get { return data; }
		}

		public float Time
		{
			get { return time; }
		}

		public int Int
		{
			get { return intValue; }
			set { intValue = value; }
		}

		public float Float
		{
			get { return floatValue; }
			set { floatValue = value; }
		}

		public string String
		{
			get { return stringValue; }
			set { stringValue = value; }
		}

		public Event(float time, EventData data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data", "data cannot be null.");
			}
			this.time = time;
			this.data = data;
		}

		public override string ToString()
		{
			return data.Name;
		}
	}
}
