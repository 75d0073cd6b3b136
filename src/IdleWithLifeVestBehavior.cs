/*
 * Sets the life-vest idle flag on the animator at start and clears it in SafelyDestroy; Update
 * does nothing.
 */
using UnityEngine;

public class IdleWithLifeVestBehavior : MelmevelBehavior {
    private Animator animator;

    void Start() {
        animator = GetComponent<Animator>();
        animator.enabled = true;
        animator.SetBool("IdleWithLifeVest", true);
    }

    void Update() {

    }

    public override void SafelyDestroy() {
        animator.SetBool("IdleWithLifeVest", false);
        base.SafelyDestroy();
    }
}
