// Stands in for NGUI: EventDelegate, a callback kept in an event list and run when the list is executed.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	EventDelegate(Callback callback)
	{
		mCallback = callback;
	}

	/// <summary>Adds the callback to the list unless it is there already.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		for (int i = 0; i < list.Count; ++i)
			if (list[i].mCallback == callback) return list[i];
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; ++i)
			list[i].mCallback();
	}
}
