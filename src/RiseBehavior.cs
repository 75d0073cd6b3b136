/*
 * Gets a bent-down person back up. On the first frame the animator is settled outside the Idle
 * state, BentDown is cleared on both the animator and the Person. completed is set once the base
 * layer reports Idle.
 */
using UnityEngine;

public class RiseBehavior : MelmevelBehavior
{
    public bool completeAfterMoving;
    private Animator myAnimator;
    public string animationName;
    private Person myPerson;
    private bool doneOnce;

    // Use this for initialization.
    private void Start()
    {
        this.completed = false;
        this.completeAfterMoving = false;
        this.myAnimator = this.GetComponent<Animator>();
        this.myAnimator.enabled = true;
        this.myPerson = this.GetComponent<Person>();
        this.animationName = "Idle";
        this.doneOnce = false;
    }

    // Update is called once per frame
    private void Update()
    {
        if (this.myAnimator.GetCurrentAnimatorStateInfo(0).IsName(this.animationName))
        {
            this.completed = true;
        }
        else if (!this.myAnimator.IsInTransition(0) && !this.doneOnce)
        {
            // doneOnce keeps the flags from being cleared again while the animator is still
            // heading to Idle.
            this.doneOnce = true;
            this.myAnimator.SetBool("BentDown", false);
            this.myPerson.isBentDown = false;
        }
    }

    public override void SafelyDestroy()
    {
        base.SafelyDestroy();
    }
}
