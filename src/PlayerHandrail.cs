using UnityEngine;

/// <summary>
/// Handrail mode: a chain of animation callbacks swing1/6, then 2/7, 3/8, 4/9, 5/10, then
/// finalSwing, where the first clip in each pair is for the right hand.
/// </summary>
public class PlayerHandrail : IMovementBehavior<PlayerHandrail>
{
    //private atributes
    Vector3 position;
    /// <summary>
    /// -1 when last moving right, 1 when last moving left; a swipe in any other direction keeps the
    /// previous value.
    /// </summary>
    float directionFactor = 1;
    GameManager gm;
    HandSway hand = HandSway.right;

    //principal method of the movement
    public override void move()
    {
        //change the camera movement
        player.davidAnimation.StopAllCoroutines();
        if (gm == null)
            gm = GameManager.Instance;
        // Camera spring 3 applies for the swing; finalSwing sets it to 10.
        gm.ChangeCameraSpring(3);

        //decide the direction of the swing
        if (player.lastDirection == SwipeDirection.Right)
            directionFactor = -1;
        else if (player.lastDirection == SwipeDirection.Left)
            directionFactor = 1;

        //Change the movement state
        player.isSliding = true;

        //Play the first swing depending the hand
        if (hand == HandSway.right)
            player.davidAnimation.Play(animationManager.swing1Animation);
        else
            player.davidAnimation.Play(animationManager.swing6Animation);

        //call the callback method for the next swing
        player.davidAnimation.AnimationCompleted = swing2;

        //Play the swipe sound
        soundsManager.swipe();
    }

    //method to change the direction of the hand when the player come off of his hand
    public override void changeHand(HandSway newHand, Vector3 newPosition)
    {
        //desactivate the effect
        setEffectPosition(0);

        //fix the first swing delay
        Invoke("swing2Aux", 0.1f);

        //set state values
        hand = newHand;
        // Hand-offs are placed relative to this point; swing2Aux reads it 0.1 s later.
        position = newPosition;
    }

    /*method that fix the first swing delay, is necessary because if not, just need to be
     *in the position of the use the method, then the player can touch it*/
    void swing2Aux()
    {
        //desactivate the effect
        setEffectPosition(0);

        //set the position to the player depending the handrail position given at the beginning
        player.transform.position = new Vector3(position.x - (directionFactor * (player.davidController.height / 2) * player.transform.localScale.x), position.y - (((player.davidController.height / 4) * player.transform.localScale.y)), player.transform.position.z);

        //Play the swipe backward animation depending the hand
        if (hand == HandSway.right)
            player.davidAnimation.Play(animationManager.swing2Animation);
        else
            player.davidAnimation.Play(animationManager.swing7Animation);

        //call the callback for the next swing
        player.davidAnimation.AnimationCompleted = swing3;
    }

    //now "the swing2" is ok, is said the swing2, because they put in the frame 3 that's it
    void swing2(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        //dont wait the corrutine, only work when "the swing2" finish his job, else dont move the player
        CancelInvoke("swing2Aux");
        //also set the position
        player.transform.position = new Vector3(position.x - (directionFactor * (player.davidController.height / 2) * player.transform.localScale.x), position.y - (((player.davidController.height / 4) * player.transform.localScale.y)), player.transform.position.z);

        //Play depending the hand
        if (hand == HandSway.right)
            player.davidAnimation.Play(animationManager.swing2Animation);
        else
            player.davidAnimation.Play(animationManager.swing7Animation);
        
        //call the callback
        player.davidAnimation.AnimationCompleted = swing3;
    }

    //third swing, the position only changes for the left hand
    void swing3(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        if (hand == HandSway.right)
            player.davidAnimation.Play(animationManager.swing3Animation);
        else
        {
            // The left hand moves to 1/25 height behind and half height below the rail before
            // swing8.
            player.transform.position = new Vector3(position.x - (directionFactor * (player.davidController.height / 25) * player.transform.localScale.x), position.y - (((player.davidController.height / 2) * player.transform.localScale.y)), player.transform.position.z);
            player.davidAnimation.Play(animationManager.swing8Animation);
        }
        player.davidAnimation.AnimationCompleted = swing4;
    }

    //same that the previous one
    void swing4(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {

        player.transform.position = new Vector3(position.x - (directionFactor * (player.davidController.height / 25) * player.transform.localScale.x), position.y - (((player.davidController.height / 2) * player.transform.localScale.y)), player.transform.position.z);
        if (hand == HandSway.right)
            player.davidAnimation.Play(animationManager.swing4Animation);
        else
            player.davidAnimation.Play(animationManager.swing9Animation);
        player.davidAnimation.AnimationCompleted = swing5;
    }

    //swing correctly(like in the real life and in the science world)
    void swing5(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        // Throws the player 1.5 heights in front of the rail, barely above it.
        player.transform.position = new Vector3(position.x + (directionFactor * (player.davidController.height / 1.5f) * player.transform.localScale.x), position.y + (((player.davidController.height / 100) * player.transform.localScale.y)), player.transform.position.z);
        if (hand == HandSway.right)
            player.davidAnimation.Play(animationManager.swing5Animation);
        else
            player.davidAnimation.Play(animationManager.swing10Animation);
        player.davidAnimation.AnimationCompleted = finalSwing;
    }

    //the final, in this animation, the player get the final portion of the velocity grabbing the handrail ponting his hand at the out correpondly
    void finalSwing(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        // Errors from the camera change are swallowed so movement still returns to the fall.
        try
        {
            gm.ChangeCameraSpring(10);
        }
        catch
        {

        }
        player.canMove = true;
        Movement.Instance.swingFall();
    }

    void Update()
    {
    
        
    }
}
