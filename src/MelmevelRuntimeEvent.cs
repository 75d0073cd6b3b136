using System;
using UnityEngine;

/// <summary>
/// Something that started or ended during the simulation, e.g. a person's behaviour or a door
/// opening; SimulationManager.EnqueueRuntimeEvent stamps it with the scenario time.
/// </summary>
public class MelmevelRuntimeEvent {

	/// <summary>
	/// Scenario time at which the event happened.
	/// </summary>
	public DateTime timeStamp;

	/// <summary>
	/// The object the event is about (a person, a door, a slide ...).
	/// </summary>
	public GameObject subject;

	/// <summary>
	/// What the subject does, e.g. a behaviour name or "opening".
	/// </summary>
	public string action;

	/// <summary>
	/// What the action is done on, e.g. the behaviour target or "door".
	/// </summary>
	public string objectName;

	/// <summary>
	/// True when the action starts, false when it ends.
	/// </summary>
	public bool started;

	public MelmevelRuntimeEvent(DateTime timeStamp, GameObject subject, string action, string objectName, bool started) {
		this.timeStamp = timeStamp;
		this.subject = subject;
		this.action = action;
		this.objectName = objectName;
		this.started = started;
	}
}
