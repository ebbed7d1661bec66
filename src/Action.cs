/*
 * Holds one undoable step as two parameterless Unity events, one reverting it and one reapplying
 * it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class Action
{
	[System.Serializable]
	public class myBaseEvent : UnityEvent
	{
	}

	[SerializeField]
	public myBaseEvent Undo = new myBaseEvent();
	[SerializeField]
	public myBaseEvent Redo = new myBaseEvent();
}
