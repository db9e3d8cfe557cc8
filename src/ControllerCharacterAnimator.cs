/*
 * Drives a character's Animator. Each public Animate method names one controller parameter, and
 * Animate clears every other non-float parameter before firing that one as a trigger. Defeat,
 * victory and taunt each pick one of three parameter names at random, while tackle and trip also
 * set a float parameter before firing. setBool, PauseAnimation and RelaunchAnimation act on the
 * Animator directly. The Animator is fetched in Start, so these calls depend on Start having run
 * first.
 */
using UnityEngine;

public class ControllerCharacterAnimator : MonoBehaviour
{
    // Const
    private const string SHOOT_ANIMATION_BOOL      = "shoot";
    private const string IDLE_ANIMATION_BOOL       = "idle";
    private const string IDLE_DRUNK_ANIMATION_BOOL = "idleDrunk";
    private const string WALKING_ANIMATION_BOOL    = "walking";
    private const string RUNNING_ANIMATION_BOOL    = "running";
    private const string WALKING_DRUNK_ANIMATION_BOOL = "walkingDrunk";
    private const string PASS_ANIMATION_BOOL       = "pass";
    private const string DEFEAT1_ANIMATION_BOOL     = "defeat1";
    private const string DEFEAT2_ANIMATION_BOOL     = "defeat2";
    private const string DEFEAT3_ANIMATION_BOOL     = "defeat3";
    private const string VICTORY1_ANIMATION_BOOL    = "victory1";
    private const string VICTORY2_ANIMATION_BOOL    = "victory2";
    private const string VICTORY3_ANIMATION_BOOL    = "victory3";
    private const string TAUNT1_ANIMATION_BOOL     = "taunt1";
    private const string TAUNT2_ANIMATION_BOOL     = "taunt2";
    private const string TAUNT3_ANIMATION_BOOL     = "taunt3";
    private const string PUNCH_ANIMATION_BOOL      = "punch";
    private const string TACKLE_ANIMATION_BOOL     = "tackle";
    private const string NAG_TACKLE_ANIMATION_BOOL = "nagTackle";
    private const string DRINK_ANIMATION_BOOL      = "drink";
    private const string DEATH_ANIMATION_BOOL      = "death";
    private const string TRIP_ANIMATION_BOOL       = "trip";
    private const string DODGE_ANIMATION_BOOL      = "dodge";

    /// <summary>
    /// Each pool holds three parameter names, and the random picks below index into these arrays.
    /// </summary>
    private string[] defeatAnimations = new string[] { DEFEAT1_ANIMATION_BOOL, DEFEAT2_ANIMATION_BOOL, DEFEAT3_ANIMATION_BOOL};
    private string[] victoryAnimations = new string[] { VICTORY1_ANIMATION_BOOL, VICTORY2_ANIMATION_BOOL, VICTORY3_ANIMATION_BOOL };
    private string[] tauntAnimations = new string[] { TAUNT1_ANIMATION_BOOL, TAUNT2_ANIMATION_BOOL, TAUNT3_ANIMATION_BOOL };
    // Component
    private Animator animator;

    public void AnimateIdle()
    {
        Animate(IDLE_ANIMATION_BOOL);
    }

    public void AnimateIdleDrunk()
    {
        Animate(IDLE_DRUNK_ANIMATION_BOOL);
    }

    public void AnimateWalking()
    {
        Animate(WALKING_ANIMATION_BOOL);
    }

    public void AnimateRunning()
    {
        Animate(RUNNING_ANIMATION_BOOL);
    }

    public void AnimateWalkingDrunk()
    {
        Animate(WALKING_DRUNK_ANIMATION_BOOL);
    }
    public void AnimatePass()
    {
        Animate(PASS_ANIMATION_BOOL);
    }
    public void AnimateDefeat()
    {
        // Random.Range with int bounds excludes the maximum, so with three entries the index is 0,
        // 1 or 2.
        Animate(defeatAnimations[Random.Range(0,defeatAnimations.Length)]);
    }
    public void AnimateVictory()
    {
        Animate(victoryAnimations[Random.Range(0, victoryAnimations.Length)]);
    }
    public void AnimateTaunt()
    {
        Animate(tauntAnimations[Random.Range(0, tauntAnimations.Length)]);
    }
    public void AnimatePunch()
    {
        Animate(PUNCH_ANIMATION_BOOL);
    }
    public void AnimateTackle(float tackleSpeed)
    {
        // The float is the reciprocal of the argument: a tackleSpeed of 0.5 gives 2 and a
        // tackleSpeed of 2 gives 0.5, while 0 gives infinity under float division.
        animator.SetFloat("tackleSpeed", 1 / tackleSpeed);
        Animate(TACKLE_ANIMATION_BOOL);
    }

    public void AnimateNagTackle(float tackleSpeed)
    {
        animator.SetFloat("tackleSpeed", 1 / tackleSpeed);
        Animate(NAG_TACKLE_ANIMATION_BOOL);
    }

    public void AnimateDrink()
    {
        Animate(DRINK_ANIMATION_BOOL);
    }
    public void AnimateDeath()
    {
        Animate(DEATH_ANIMATION_BOOL);
    }
    public void AnimateTrip(float tripSpeed)
    {
        // Unlike the tackle methods, this passes the trip speed through unchanged.
        animator.SetFloat("tripSpeed", tripSpeed);
        Animate(TRIP_ANIMATION_BOOL);
    }
    public void AnimateDodge()
    {
        Animate(DODGE_ANIMATION_BOOL);
    }
    public void AnimateShoot()
    {
        Animate(SHOOT_ANIMATION_BOOL);
    }

    /// <summary>
    /// Sets one bool without clearing any other parameter, unlike Animate.
    /// </summary>
    public void setBool(string boolName, bool value)
    {
        animator.SetBool(boolName, value);
    }

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    private void DisableOtherAnimations(Animator animator, string animation)
    {

        foreach (AnimatorControllerParameter param in animator.parameters)
        {
            // Float parameters such as tackleSpeed and tripSpeed keep their values, and isStunned
            // is left as it is, so a stun state survives a new animation. Every other parameter
            // except the requested one is set to false.
            if(param.type!= AnimatorControllerParameterType.Float && param.name != animation && param.name != "isStunned")
            {
                animator.SetBool(param.name, false);
            }
        }
    }

    private void Animate(string boolName)
    {
        // Clearing runs before the trigger, so the requested parameter is not among those reset.
        DisableOtherAnimations(animator, boolName);
        animator.SetTrigger(boolName);

    }

    public void PauseAnimation()
    {
        // A speed of 0 freezes the Animator on its current frame. RelaunchAnimation resumes
        // playback at any given speed, with 1 being the normal rate.
        animator.speed = 0;
    }

    public void RelaunchAnimation(float speed)
    {
        animator.speed = speed;
    }
}
