/*
 * Holds the player on a pendulum: move() places the player below the parent's origin in local
 * space, tilts it 20 degrees, disables the controller and pauses the climb animation, and jump()
 * and verticalFall() re-enable the controller and pass control to Movement.Instance.
 */
using UnityEngine;

public class PlayerSwingPendulum : IMovementBehavior<PlayerSwingPendulum>
{
    #region #INHERIT METHODS

    public override void move()
    {
        CancelInvoke();
        // With a controller height of 90 the local y is -50.
        player.transform.localPosition = new Vector3(0, -player.davidController.height / 1.8f, player.transform.localPosition.z);
        player.transform.localEulerAngles = new Vector3(player.transform.localEulerAngles.x, player.transform.localEulerAngles.y, 20);
        player.davidController.enabled = false;
        player.davidAnimation.Play(animationManager.climbAnimation);
        player.davidAnimation.Paused = true;
        setEffectPosition(0f);
    }

    public override void jump()
    {
        player.davidController.enabled = true;
        Movement.Instance.jump();
    }

    public override void verticalFall()
    {
        // Turns to the opposite of lastDirection before falling.
        changePlayerDirection(player.controller.opDirection(player.lastDirection));
        player.davidController.enabled = true;
        this.enabled = false;
        player.davidAnimation.Paused = false;
        Movement.Instance.verticalFall();
    }

    #endregion
}
