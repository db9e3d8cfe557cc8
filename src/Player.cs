/*
 * Drives one character's running, throws, passes, two kinds of tackle and three power-ups through
 * public methods, while trigger callbacks resolve contacts. Ball possession is kept both here, in
 * isHoldingBall, and on the shared GameManager.Instance.Ball, in onPlayer, player and isOnFire,
 * and each possession change writes to both. The flags isTackling, isNagTackling, isShooting and
 * isStunned are set by coroutines and read by Move and the trigger handlers, so a tackle only has
 * an effect while its coroutine runs. Stuns switch off the capsule collider and the controller's
 * collision detection for their whole length.
 */
using System.Collections;
using System.Collections.Generic;
using Team;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(ControllerCharacterAnimator))]


public class Player : MonoBehaviour
{
    #region Public members
    [Header("General")]
    [SerializeField] private float speed;
    /// <summary>
    /// Recomputed on every Move from speed, and scaled by the drunkenness slowdown ratio while
    /// DrunkBehaviour is active.
    /// </summary>
    float effectiveSpeed;

    [Header("Tackle")]
    [SerializeField] private float tackleDetectionRange = 5f;
    [SerializeField] private float tackleDistance = 3f;
    [SerializeField] private float tackleSpeed = 3f;
    [SerializeField] private float tackleStunDuration = 3f;
    [SerializeField] private float tackleCoolDown = 1f;
    [SerializeField] private float nagTackleStunDuration = 6f;
    [SerializeField] private float bombStunDuration = 2f;
    
    /// <summary>
    /// Both stamps start at construction, so IsTackleReady stays false for the first tackleCoolDown
    /// seconds, and CatchBall's 100 ms guard also applies right after spawn.
    /// </summary>
    private System.DateTime lastCatchTime = System.DateTime.Now;
    private System.DateTime lastTackleTime = System.DateTime.Now;

    public Team.Team team;
    public audioPlayer AudioPlayer;
    public DrunkBehaviour DrunkBehaviour;
    

    public bool IsSelected => team.IsPlayerSelected(this);

    public bool isStunned = false;
    public bool isShooting = false;
    public bool isTackling = false;
    /// <summary>
    /// Push direction handed to the victim's Smashed when this player's nag tackle lands.
    /// </summary>
    public Vector3 nagTackleDirection;
    public float speedNagTackleToGive;

    public Vector3 Direction { get; private set; }
    public ControllerCharacterAnimator Animator { get; private set; }
    public bool HasTheBall => isHoldingBall;
    public PowerUp.PowerUpType CurrentPowerUp { get; private set; }
    /// <summary>
    /// Strict comparison: with tackleCoolDown 1, a tackle 0.8 s after the last one is refused and a
    /// tackle at 1.2 s is allowed.
    /// </summary>
    public bool IsTackleReady => (System.DateTime.Now - lastTackleTime).TotalSeconds > tackleCoolDown;
    #endregion
    #region Privates members
    private CharacterController controller;

    private bool isHoldingBall = false;
    private bool isSpedUp = false;
    private bool strengthUsed = false;
    private bool isNagTackling = false;
    private List<ParticleCollisionEvent> collisionEvents;

    private GameObject currentPowerUpObject;
    #endregion

    #region CoreFunctions
    void Start()
    {
        Animator = GetComponent<ControllerCharacterAnimator>();
        AudioPlayer = GetComponent<audioPlayer>();
        controller = GetComponent<CharacterController>();
        DrunkBehaviour = GetComponent<DrunkBehaviour>();
        // Starting out facing +X gives Quaternion.LookRotation and the pass angle test a defined
        // direction before any input arrives.
        Direction = new Vector3(1, 0, 0);
        collisionEvents = new List<ParticleCollisionEvent>();
    }

    // Called on Update by PlayerInputs
    public void Move(Vector3 input)
    {
        if (isStunned == false)
        { 
            // Zero input keeps the last Direction, so the character keeps facing the way it last
            // moved.
            if(input.y != 0 || input.x != 0)
            {
                // Stick axes map into the XZ plane: input (1, 0) gives Direction (0, 0, -1), and
                // input (0, 1) gives (1, 0, 0).
                Direction = new Vector3(input.y, 0, -input.x);
            }
            
            effectiveSpeed = speed;
            if (DrunkBehaviour.isActiveAndEnabled)
            {
                effectiveSpeed *= DrunkBehaviour.GetDrunkennessSlowDownRatio();
            }

            // The deviation is applied on every call, whether or not DrunkBehaviour is enabled.
            // With zero input it compounds, because Direction carries over as the next frame's
            // base.
            Direction =  DrunkBehaviour.GetDrunkennessDirectionDeviation() * Direction;
            
            //Player move
            if (isTackling == false && isShooting == false && input.magnitude > 0.1f)
            {
                // Run animation
                Animator.AnimateRunning();
                transform.rotation = Quaternion.LookRotation(Direction);

                // Direction is normalized, so run speed does not depend on how far the stick is
                // pushed. Gravity is added to the step, and the whole step is scaled by deltaTime.
                controller.Move((Vector3.Normalize(Direction) * effectiveSpeed + Physics.gravity) * Time.deltaTime);
            }
            else if (isShooting == false)
            {
                // Idle animation
                Animator.AnimateIdle();
            }
            else
            {
                // While shooting, the character only turns toward Direction and does not move.
                transform.rotation = Quaternion.LookRotation(Direction);

            }
        }
    }
    // Called on A press by PlayerInputs
    public void Shoot(float strength)
    {
        Animator.RelaunchAnimation(1.75f);
        AudioPlayer.playSound(1, true, 1f, 0.2f, 0.2f);
        isShooting = false;
        // A shot with a burning ball in hand uses up the Strength power-up here. It also sets
        // strengthUsed, so StrengthPowerUp does not clear the slot again.
        if (isHoldingBall && GameManager.Instance.Ball.isOnFire)
        {
            CurrentPowerUp = PowerUp.PowerUpType.Empty;
            strengthUsed = true;
        }
        // Strength is clamped to 0.5–2 and multiplied by 30, giving forces from 15 to 60; for
        // example, strength 3 gives 60. SendBall replaces this with 60 when the ball is burning.
        StartCoroutine(SendBall(30f * Mathf.Clamp(strength, .5f, 2f), Direction.normalized));
    }
    // Called on B press by PlayerInputs
    public void Pass()
    {
        // Control passes to the receiver before the ball leaves. The ball goes at a fixed force of
        // 20, aimed at where the teammate stands when the call is made.
        Animator.RelaunchAnimation(1f);
        Animator.AnimatePass();
        // Picks the teammate whose bearing is closest to this player's Direction.
        Player teammate = team.GetNearestPlayerInDirection(this);
        Vector3 dirPassing = teammate.transform.position - gameObject.transform.position;
        transform.LookAt(teammate.transform.position);

        GameManager.Instance.Ball.FollowPlayer();
        team.SetPlayerSelected(teammate);
        StartCoroutine(SendBall(20f, dirPassing.normalized));
    }

    // Called on Y press by PlayerInputs
    public void SlideTackle()
    {
        // Refused while holding the ball, while already sliding or during the cooldown. The
        // cooldown is stamped when the tackle starts, not when it ends.
        if(isHoldingBall == false && isTackling == false && IsTackleReady)
        {
            AudioPlayer.playSound(0, true, 1f, 0.2f, 0.2f);
            lastTackleTime = System.DateTime.Now;
            GameObject ballCarrier = GameManager.Instance.Ball.player;
            if (ballCarrier != null)
            {
                Vector3 ballCarrierPos = ballCarrier.transform.position;
                // Only a carrier within tackleDetectionRange (default 5) is aimed at, by turning
                // to face it; otherwise the slide follows the current forward direction.
                if (Vector3.Distance(ballCarrierPos, transform.position) < tackleDetectionRange)
                {
                    transform.LookAt(ballCarrierPos);
                    StartCoroutine(SlideTackle(transform.forward, tackleDistance, tackleSpeed));
                }
                else 
                {
                    StartCoroutine(SlideTackle(transform.forward, tackleDistance, tackleSpeed));
                }
            }
            else
            {
                StartCoroutine(SlideTackle(transform.forward, tackleDistance, tackleSpeed));
            }
        }
    }
    // Called on X press by PlayerInputs
    public void NagTackle()
    {
        if (isHoldingBall == false && isNagTackling == false && IsTackleReady)
        {
            // Shares lastTackleTime with SlideTackle, so either kind of tackle starts the cooldown
            // for both.
            lastTackleTime = System.DateTime.Now;
            speedNagTackleToGive = speed;
            GameObject ballCarrier = GameManager.Instance.Ball.player;
            if (ballCarrier != null)
            {
                Vector3 ballCarrierPos = ballCarrier.transform.position;
                if (Vector3.Distance(ballCarrierPos,transform.position) < tackleDetectionRange)
                {
                    transform.LookAt(ballCarrierPos);
                    StartCoroutine(NagTackle(transform.forward, tackleDistance, tackleSpeed));
                }
                else
                {
                    StartCoroutine(NagTackle(transform.forward, tackleDistance, tackleSpeed));
                }
            }
            else
            {
                StartCoroutine(NagTackle(transform.forward, tackleDistance, tackleSpeed));
            }
        }
        
    }
    
    public void TakePowerUp(PowerUp.PowerUpType powerUp)
    {
        // A player holds at most one power-up; picking up Empty, or picking up anything while
        // already holding one, is ignored.
        if (powerUp != PowerUp.PowerUpType.Empty && CurrentPowerUp == PowerUp.PowerUpType.Empty)
        {
            CurrentPowerUp = powerUp;
            // Index into GameManager.PowerUps that selects the icon prefab: Speed is 0, Strength
            // is 1, Bomb is 2.
            int powerUpArrayIndex = -1;
            if (CurrentPowerUp == PowerUp.PowerUpType.Speed)
            {
                powerUpArrayIndex = 0;
            } else if (CurrentPowerUp == PowerUp.PowerUpType.Strength)
            {
                powerUpArrayIndex = 1;
            }
            else if (CurrentPowerUp == PowerUp.PowerUpType.Bomb)
            {
                powerUpArrayIndex = 2;
            }
            
            // The icon is parented to the player so it follows them, then shrunk to 70% and raised
            // 2.5 units above the player's origin.
            currentPowerUpObject = Instantiate(FindObjectOfType<GameManager>().PowerUps[powerUpArrayIndex], gameObject.transform.position, Quaternion.identity, gameObject.transform);
            currentPowerUpObject.transform.localScale *= 0.7f;
            currentPowerUpObject.transform.position += new Vector3(0,2.5f,0);
            
        }
    }

    public void UseItem()
    {
        Animator.RelaunchAnimation(1f);
        // Each power-up has its own condition. If it fails (already sped up, or Strength without
        // the ball), the item and its icon stay. CurrentPowerUp is cleared inside each coroutine,
        // not here.
        if (CurrentPowerUp != PowerUp.PowerUpType.Empty)
        {
            if (CurrentPowerUp == PowerUp.PowerUpType.Speed && !isSpedUp)
            {
                StartCoroutine(SpeedPowerUp());
                Destroy(currentPowerUpObject);
            }
            if (CurrentPowerUp == PowerUp.PowerUpType.Strength && isHoldingBall)
            {
                StartCoroutine(StrengthPowerUp());
                Destroy(currentPowerUpObject);
            }
            // The bomb has no condition and can be used at any time.
            if(CurrentPowerUp == PowerUp.PowerUpType.Bomb)
            {
                StartCoroutine(BombPowerUp());
                Destroy(currentPowerUpObject);
            }
        }
    }
    #endregion

    #region Methods

    public void Stun(float stunTime)
    {
        Animator.RelaunchAnimation(1f);
        isShooting = false;
        // isShooting is reset even when already stunned, but a second stun during the first
        // neither stacks nor extends it.
        if (isStunned == false)
        {
            StartCoroutine(StunCoroutine(stunTime));
        }
    }
    public void Smashed(float stunTime, Vector3 direction, float speed)
    {
        // Same rule as Stun: a player who is already stunned ignores a new smash.
        if (isStunned == false)
        {
            StartCoroutine(SmashedCoroutine(stunTime, direction, speed));
        }
    }
    public void Vibrate()
    {
    }
    #endregion

    #region Coroutines

    IEnumerator SlideTackle(Vector3 Direction, float distance, float speed)
    {
        // Calcul temps du tackle
        float tackleTimer = 0f;
        // Lasts distance/speed seconds; with the defaults 3/3 that is 1 s, covering about 3 units.
        // isTackling is true for exactly that time, which blocks running in Move and lets the
        // trigger handlers steal the ball.
        float duration = distance / speed;
        isTackling = true;
        Animator.AnimateTackle(duration);

        //Tant que le tackle ne se termine pas on essaye de bouger notre personnage
        while (tackleTimer < duration) {
            tackleTimer += Time.deltaTime;
            // The Direction parameter hides the property, so the slide keeps its starting heading
            // even while Move changes Direction. The last frame can run past duration by up to one
            // deltaTime.
            controller.Move((Direction.normalized * speed + Physics.gravity) * Time.deltaTime);
            yield return true;
        }
        isTackling = false;
    }
    IEnumerator NagTackle(Vector3 Direction, float distance, float speed)
    {
        // Calcul temps du tackle
        float tackleTimer = 0f;
        float duration = distance / speed;
        // Same timing as SlideTackle, but the isNagTackling flag makes contacts knock the ball
        // loose and smash the victim instead of stealing the ball.
        isNagTackling = true;
        Animator.AnimateNagTackle(duration);

        //Tant que le tackle ne se termine pas on essaye de bouger notre personnage
        while (tackleTimer < duration) {
            tackleTimer += Time.deltaTime;
            controller.Move((Direction.normalized * speed + Physics.gravity) * Time.deltaTime);
            yield return true;
        }
        isNagTackling = false;
    }
    IEnumerator SendBall(float norm, Vector3 Direction)
    {
        // The ball leaves 0.05 s after the call, and isHoldingBall stays true until then.
        yield return new WaitForSeconds(.05f);
        isShooting = false;
        Ball ball = GameManager.Instance.Ball;
        // Cancels any running tween on the ball and fades it back to opaque white over 0.1 s.
        LeanTween.cancel(ball.gameObject);
        LeanTween.color(ball.gameObject, new Color(1, 1, 1, 1), .1f);
        // Turns physics and the collider back on, undoing what CatchBall switched off at pickup.
        ball.GetComponent<Rigidbody>().isKinematic = false;
        if (ball.isOnFire == false)
        {
            ball.Shoot(norm, Direction);
        }
        else
        {
            // A burning ball always leaves at force 60, whatever strength was asked for.
            ball.Shoot(60, Direction);
        }
        
        ball.GetComponent<Collider>().enabled = true;
        // The 100 ms catch guard in CatchBall counts from the stamp taken just below.
        isHoldingBall = false;
        // Attendre un peu avant de réinitialiser lastCatchTime  pour éviter de se prendre la balle dans la gueule  tout de suite 
        lastCatchTime = System.DateTime.Now;
    }
    
    private void OnTriggerEnter(Collider collider)
    {
        // First contact both catches a free ball and resolves tackles; OnTriggerStay repeats only
        // the tackle part for as long as the overlap lasts.
        CatchBall(collider);
    }
    
    private void OnTriggerStay(Collider collider)
    {
        TacklePlayer(collider);
    }
    
    private void OnParticleCollision(GameObject other)
    {
        // Any particle collision stuns for bombStunDuration (default 2 s).
        Stun(bombStunDuration);
    }

    
    private void CatchBall(Collider collider)
    {
        Ball ball = GameManager.Instance.Ball;
        // The tween cancel and the colour reset run for every trigger contact, before any check.
        LeanTween.cancel(ball.gameObject);
        LeanTween.color(ball.gameObject, new Color(1, 1, 1, 1), .1f);
        // si la balle est en feu on attrape pas
        if (ball.isOnFire)
        {
            // Returning here also skips the tackle branches below, so while the ball burns,
            // tackles are resolved only by TacklePlayer.
            return;
        }
        if (ball.onPlayer == false && collider.gameObject.CompareTag("Ball"))
        {
            // Example: after a throw at t = 0, this player ignores the ball until t is past 100
            // ms; other players are not held back.
            if ((System.DateTime.Now - lastCatchTime).TotalMilliseconds > 100)
            {
                // Pickup makes this player the team's selected one, freezes the ball's physics and
                // disables its collider; ball.player marks the carrier for tacklers.
                team.SetPlayerSelected(this);
                isHoldingBall = true;
                collider.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                ball.onPlayer = true;
                ball.GetComponent<Collider>().enabled = false;
                ball.player = gameObject;
            }
            
        }
        else if (isTackling && collider.gameObject.CompareTag("Player"))
        {
            if (ball.onPlayer && ball.player == collider.gameObject)
            {
                // A slide steal stuns the carrier and hands the ball over directly. onPlayer stays
                // true, so the ball is never free in between.
                ball.player.GetComponent<Player>().Stun(tackleStunDuration);
                ball.player = gameObject;
                collider.GetComponent<Player>().isHoldingBall = false;
                isHoldingBall = true;
            }
        }
        else if (isNagTackling && collider.gameObject.CompareTag("Player"))
        {
            if (ball.onPlayer && ball.player == collider.gameObject)
            {
                // A nag tackle knocks the ball loose instead of taking it.
                ball.onPlayer = false;
                ball.player = null;
                ball.GetComponent<Collider>().enabled = true;
                collider.GetComponent<Player>().isHoldingBall = false;
            }

            // The victim is smashed whether or not it carried the ball, and pushed along
            // nagTackleDirection at this player's speed.
            collider.GetComponent<Player>().Smashed(nagTackleStunDuration, nagTackleDirection, speed);
        }
    }
    private void TacklePlayer(Collider collider)
    {
        // Runs on every frame of overlap, so a tackle that begins while already touching the
        // target still lands. The isStunned guards in Stun and Smashed stop later frames from
        // restarting the effect.
        Ball ball = GameManager.Instance.Ball;
        LeanTween.cancel(ball.gameObject);
        LeanTween.color(ball.gameObject, new Color(1, 1, 1, 1), .1f);
        // Skips contacts with this player's own collider.
        if (collider.gameObject != gameObject)
        {
            if (isTackling && collider.gameObject.CompareTag("Player"))
            {
                if (ball.onPlayer && ball.player == collider.gameObject)
                {
                    ball.player.GetComponent<Player>().Stun(tackleStunDuration);
                    ball.player = gameObject;
                    collider.GetComponent<Player>().isHoldingBall = false;
                    isHoldingBall = true;
                }
            } else if (isNagTackling && collider.gameObject.CompareTag("Player"))
            {
                if (ball.onPlayer && ball.player == collider.gameObject)
                {
                    ball.onPlayer = false;
                    ball.player = null;
                    ball.GetComponent<Collider>().enabled = true;
                    collider.GetComponent<Player>().isHoldingBall = false;
                }

                collider.GetComponent<Player>().Smashed(nagTackleStunDuration, nagTackleDirection, speed);
            }
        }
    }


    IEnumerator SpeedPowerUp()
    {
        isSpedUp = true;
        Animator.AnimateDrink();
        AudioPlayer.playSound(0, true, 50f, 0, 0);
        yield return new WaitForSeconds(0.2f);
        AudioPlayer.playSound(1, true, 100f, 0, 0);
        // Speed doubles for 2 s and is then halved, for example 6 → 12 → 6.
        speed *= 2;
        yield return new WaitForSeconds(2);
        speed /= 2;
        isSpedUp = false;
        CurrentPowerUp = PowerUp.PowerUpType.Empty;
        // The slot is freed only after the boost ends; the player then waits on DrunkFor with
        // amount 50 for 8.
        yield return DrunkBehaviour.DrunkFor(new DrunkBehaviour.DrunkennessGain()
        {
            amount = 50,
            duration = 8
        });
    }
    IEnumerator StrengthPowerUp()
    {
        Ball ball = GameManager.Instance.Ball;
        // Reset so that a Shoot during the 4.5 s of fire can use up the power-up. If no such shot
        // happens, the slot is freed once the fire goes out.
        strengthUsed = false;
        ball.SetOnFire();
        yield return new WaitForSeconds(4.5f);
        ball.ExtinguishFire();
        if (!strengthUsed)
        {
            CurrentPowerUp = PowerUp.PowerUpType.Empty;
        }
        yield return DrunkBehaviour.DrunkFor(new DrunkBehaviour.DrunkennessGain()
        {
            amount = 50,
            duration = 8
        });
    }
    IEnumerator BombPowerUp()
    {
        // Spawns the triggered bomb prefab at the player's position and frees the slot at once,
        // before the drunkenness phase.
        Instantiate(FindObjectOfType<GameManager>().triggeredBomb, this.gameObject.transform.position, Quaternion.identity);
        CurrentPowerUp = PowerUp.PowerUpType.Empty;
        yield return DrunkBehaviour.DrunkFor(new DrunkBehaviour.DrunkennessGain()
        {
            amount = 30,
            duration = 6
        });
    }
    public IEnumerator StunCoroutine(float stunTime)
    {
        // The integer Random.Range excludes its upper bound, so sound 2 or 3 plays.
        AudioPlayer.playSound(Random.Range(2, 4), true, 1f, 0f, 0f);
        
        Animator.setBool("isStunned", true);
        isStunned = true;
        // Collision stays off for the whole stun, and both switches are restored after the wait.
        GetComponent<CapsuleCollider>().enabled = false;
        controller.detectCollisions = false;
        Animator.AnimateTrip(stunTime);
        yield return new WaitForSeconds(stunTime);
        isStunned = false;
        GetComponent<CapsuleCollider>().enabled = true;
        controller.detectCollisions = true;
        Animator.setBool("isStunned", false);
        // Only the plain stun sets idle at the end; SmashedCoroutine does not.
        Animator.setBool("idle", true);
    }
    public IEnumerator SmashedCoroutine(float stunTime, Vector3 direction, float speed)
    {
        float timer = 0f;
        AudioPlayer.playSound(Random.Range(2, 4), true, 1f, 0f, 0f);
        Animator.setBool("isStunned", true);
        isStunned = true;
        GetComponent<CapsuleCollider>().enabled = false;
        controller.detectCollisions = false;
        Animator.AnimateTrip(stunTime);
        // The push lasts 0.7 s, and the stun wait only starts after it, so a nag tackle with the
        // default 6 s keeps the victim down for about 6.7 s.
        while (timer < 0.7f) {
            timer += Time.deltaTime;
            controller.Move((direction.normalized * speed + Physics.gravity) * Time.deltaTime);
            yield return true;
        }
        yield return new WaitForSeconds(stunTime);
        isStunned = false;
        GetComponent<CapsuleCollider>().enabled = true;
        controller.detectCollisions = true;
        Animator.setBool("isStunned", false);
    }
    #endregion
}
