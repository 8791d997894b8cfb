using UnityEngine;

/// <summary>
/// On the player: the names of the player's clips, which the movement behaviours play through
/// the player's tk2dSpriteAnimator.
/// </summary>
public class AnimationManager : MonoBehaviour
{
    // Running
    public string runAnimation = "run";
    public string stopAnimation = "stop";
    public string idleAnimation = "idle";

    // Jumps and falls
    public string initialjumpAnimation = "initialJump";
    public string fallAnimation = "fall";
    public string finalFallAnimation = "finalFall";
    public string doublejumpAnimation = "doubleJump";
    public string longFallAnimation = "longFall";
    public string finalLongFallAnimation = "finalLongFall";
    public string bigJumpAnimation = "bigJump";
    public string cannonverticalAnimation = "cannonVertical";

    // Slides
    public string initialSlideAnimation = "initialSlide";
    public string slideAnimation = "slide";
    public string finalSlideAnimation = "finalSlide";

    // Effects, played by the effect animator
    public string smokeAnimation = "smoke";
    public string bigSmokeAnimation = "bigSmoke";
    public string sparkAnimation = "spark";

    // Hits and death
    public string dieAnimation = "die";
    public string die2Animation = "die2";
    public string die3Animation = "die3";

    // Walls, ledges, ropes and handrails
    public string wallAnimation = "wall";
    public string wallJumpAnimation = "wallJump";
    public string climbAnimation = "climb";
    public string climb2Animation = "climb2";
    public string climbFinalAnimation = "climbFinal";
    public string ropeAnimation = "rope";
    public string swing1Animation = "swing1";
    public string swing2Animation = "swing2";
    public string swing3Animation = "swing3";
    public string swing4Animation = "swing4";
    public string swing5Animation = "swing5";
    public string swing6Animation = "swing6";
    public string swing7Animation = "swing7";
    public string swing8Animation = "swing8";
    public string swing9Animation = "swing9";
    public string swing10Animation = "swing10";
    public string pushAnimation = "push";

    // Attacks
    public string attackAnimation = "attack";
    public string airAttackAnimation = "airAttack";

    // Ski, car and flight
    public string skiAnimation = "ski";
    public string carAnimation = "car";
    public string initialFlyAnimation = "initialFly";
    public string flyAnimation = "fly";
    // The loop after the flight's first frames: the same clip that PlayerFly checks as "flying",
    // so a second hoop in mid-flight does not start the flight clips over.
    public string flyDelegateAnimation = "fly";
}
