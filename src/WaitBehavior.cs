/*
 * Holds a person still. For the first second it feeds zero speed and turn into locomotion; after
 * that it switches the animator off beyond the no-animation distance. It completes only when a
 * boolean condition type is set and evaluates true for this person and target.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WaitBehavior : MelmevelBehavior {

    private Animator animator;
    private MelmevelLocomotion locomotion;
    private Transform user;
    private float timeFromStart;

    private void Start() {
        completed = false;
        animator = ((Animator)GetComponent("Animator"));
        animator.enabled = true;
        locomotion = new MelmevelLocomotion(animator);
        user = GameObject.FindGameObjectWithTag("Player").transform;
        timeFromStart=0;
    }

    private void Update() {
        // Checked every frame; nothing here sets completed back to false, so one true result is
        // enough.
        if(booleanConditionType != null && BooleanCondition.Evaluate(booleanConditionType,GetComponent<Person>(),target)) {
            completed = true;
        }
        // Animation is never disabled during a transition or during the first second.
        if(timeFromStart>1f) {
          float distanceToUser = Utils.FloorDistance(user.position,transform.position);
          if (distanceToUser > SimulationManager.simulationManagerInstance.noAnimDistance && !animator.IsInTransition(0)) {
              animator.enabled = false;
          } else {
              animator.enabled = true;
          }
        } else {
          timeFromStart += Time.deltaTime;
          locomotion.Do(0,0);
        }
    }

    public override void SafelyDestroy() {
        base.SafelyDestroy();
    }
}
