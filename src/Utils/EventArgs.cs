/*
 * Event arguments that carry one value of any type to handlers.
 */
using System;

namespace Fork
{
	public class EventArgs<T> : EventArgs
	{
		public T Value { get; }

		public EventArgs(T value)
		{
			Value = value;
		}
	}
}
