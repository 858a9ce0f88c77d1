/*
 * Starting the timer sets a deadline TIME_LIMIT seconds ahead; stopping clears the flag but keeps
 * the old end time.
 */
using UnityEngine;

public class TimingInfo
{
    public bool isTiming;
    public float TIME_LIMIT = 1.5f;
    public float endTime;

    public void SetTiming(bool _isTiming)
    {
        isTiming = _isTiming;
        if (isTiming)
        {
            endTime = Time.time + TIME_LIMIT;
        }
    }
}
