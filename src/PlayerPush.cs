/*
 * Pushes a touched object: move walks the player along its facing at a third of run speed, and
 * changeDirection or jump end the push through the object's PlayerTriggerPushObjects component.
 */
using UnityEngine;

public class PlayerPush : IMovementBehavior<PlayerPush> {
    private Vector3 vectorDirection;
    private GameObject cube;

    private void Update() {
        // With speed 30 this is 10 units/s; vectorDirection stays zero until move sets it.
        player.davidController.Move(vectorDirection * player.speed / 3 * Time.deltaTime);
    }

    public override void move () {
        soundsManager.idle();
        player.isPushing = true;
        vectorDirection = playerVectorDirection();
        player.davidAnimation.Play (animationManager.pushAnimation);
    }

    public override void touchObject (GameObject touchObject) {
        cube = touchObject;
    }

    public override void changeDirection() {
        // Needs touchObject to have stored an object that carries PlayerTriggerPushObjects.
        PlayerTriggerPushObjects pushObject = cube.GetComponent(typeof(PlayerTriggerPushObjects)) as PlayerTriggerPushObjects;
        pushObject.stopCube();
        enabled = false;
    }

    public override void jump() {
        player.direction = SwipeDirection.None;
        PlayerTriggerPushObjects pushObject = cube.GetComponent(typeof(PlayerTriggerPushObjects)) as PlayerTriggerPushObjects;
        pushObject.deactivateCube();
        enabled = false;
    }

}
