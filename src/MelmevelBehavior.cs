using UnityEngine;

/// <summary>
/// Base class for every simulated action component; SafelyDestroy removes it and reports the
/// removal.
/// </summary>
public abstract class MelmevelBehavior : MonoBehaviour
{
    public string behaviorName;

    public string target;
    //if this is set to HEALTHY, then the instruction should only be executed at the beginning of the game, 
    //otherwise the KO/chair will no longer show up once the character becomes injured
    public Schemas.HealthConditionType healthCondition;
    //this is to record which condition this behavior was triggered by, in case the boolean condition turns false again
    //and consequently destroyed this current behavior.
    public Schemas.BooleanConditionType booleanConditionType;

    /// <summary>
    /// Set by the behavior itself; the parent ChoiceBehavior or SequenceBehavior polls it and then
    /// destroys the child.
    /// </summary>
    public bool completed;
    /// <summary>
    /// Child currently running under a compound behavior; null when nothing has started.
    /// </summary>
    public MelmevelBehavior subBehavior;

    /// <summary>
    /// This function must be called instead of Destroy() so the simulation manager knows that the behavior has been removed.
    /// It also calls SafelyDestroy() on the sub-behavior if there is one.
    /// </summary>
    public virtual void SafelyDestroy()
    {
        // Destroys the whole chain depth first, so every nested behavior also reports its end
        // event.
        if (subBehavior)
            subBehavior.SafelyDestroy();

        SimulationManager.simulationManagerInstance.EnqueueRuntimeEvent(gameObject, behaviorName, target, false);

        // Disabled first: a behavior replaced before its Update in this frame must not start a
        // sub-behavior that would outlive it.
        enabled = false;
        Destroy(this);
    }
}
