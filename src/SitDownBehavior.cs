/*
 * Sits a person down, using the on-seat-block or aisle variant chosen by the animator's
 * OnSeatBlock flag. The first settled frame sets Seated. A later settled frame outside the
 * sit-down state marks the person seated and completes.
 */
using UnityEngine;

public class SitDownBehavior : MelmevelBehavior
{
    private bool completeAfterMoving;
    private Person myCharacter;
    private bool hasClipToPlay;
    private Animator animator;
    private string animationName;

    // Use this for initialization
    private void Start()
    {
        this.completed = false;
        this.completeAfterMoving = false;
        this.myCharacter = this.GetComponent<Person>();
        this.animator = this.GetComponent<Animator>();
        this.animator.enabled = true;
        if (animator.GetBool("OnSeatBlock")) this.animationName = "SitDownOnSeatBlock";
        else this.animationName = "SitDownOnAisle";
    }

    // Update is called once per frame
    private void Update()
    {
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(this.animationName) && !this.animator.IsInTransition(0))
        {
            if (this.completeAfterMoving)
            {
                this.myCharacter.isSeated = true;
                this.completed = true;
            }
            else
            {
                // Requested only once; completeAfterMoving sends later settled frames to
                // completion.
                this.animator.SetBool("Seated", true);
                this.completeAfterMoving = true;
            }
        }
    }
}
