using System.Collections.Generic;

namespace Spine {
	/// <summary>
	/// Every timeline kind implements this one method. Apply also receives lastTime, which the
	/// parameter docs leave out. firedEvents is a list the caller supplies.
	/// </summary>
	public interface Timeline {
		/// <param name="skeleton">The skeleton the timeline is being applied to. This provides access to the bones, slots, and other skeleton components the timeline may change.</param>
		/// <param name="time">The time this timeline should be applied to.</param>
		/// <param name="firedEvents">Any event keyframes are fired via Event.Event.()</param>
		/// <param name="alpha">0 effectively does nothing. 1 applies the full value of the timeline and is the easiest to use if only one timeline is applied. Between 0 and 1 the last value for each value is blended 
		/// towards the value of this timeline, rather than fully replacing it. For example, a translate timeline to move the bone to x:10 y:10 while alpha is 0.5 will set the bone's 
		/// x and y values to 50% of 10 (5) * 50% of the bone's current local x and y position.</param>
		void Apply (Skeleton skeleton, float lastTime, float time, List<Event> firedEvents, float alpha);
	}
}
