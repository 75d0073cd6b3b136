/*
 * Lets other threads hand actions to Update, which runs every queued action on Unity's main thread
 * each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DoOnMainThread : MonoBehaviour
{
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();

    public virtual void Update()
    {
        // dispatch stuff on main thread
		while(ExecuteOnMainThread.Count > 0){
			ExecuteOnMainThread.Dequeue().Invoke();
		}
    }
}
