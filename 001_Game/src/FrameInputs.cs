/*
 * Serializable list of recorded frames; IsEmpty is true until a frame is added.
 */
using Game.GamePlayRecord;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FrameInputs
{
    public List<RecordedFrame> inputs = new List<RecordedFrame>();
    public bool IsEmpty => inputs.Count == 0;
    public void Add(RecordedFrame value)
    {
        inputs.Add(value);
    }
}
