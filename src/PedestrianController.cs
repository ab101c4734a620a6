/*
 * Runs a pedestrian as a small state machine over ActionType, on top of the walking behaviour of
 * WalkerController. Routine states go through the StartNextAnimation coroutine, which sets a
 * random Animator blend value, waits one clip length and then returns the pedestrian to walking
 * via SetNextStep. StartFighting starts fights, and CheckDistance then polls them every 0.5 s
 * through InvokeRepeating. Flight starts on low health, a punch or a nearby shot reported by
 * ShootsController, and RetreatTimer ends it. Further is the shared dispatcher: it stops every
 * coroutine and clears the blend values before it starts the next state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;


public class PedestrianController : WalkerController
{

    protected Animator animator;
    private GameObject target;
    private Transform targetTransform;
    private Transform selfTransform;
    public Transform dangerPoint;

    public bool isOtherBehaviour = false;
    private MovementType moveType;
    private ActionType actionType = ActionType.Moving;
    /// <summary>
    /// Melee range in world units; CheckDistance compares against its square, scaled by 1.25 and by
    /// 10.
    /// </summary>
    private float distance = 1.05f;
    private RaycastHit hit;
    /// <summary>
    /// Set in Start to distance squared (1.05 × 1.05 = 1.1025), so range tests can use sqrMagnitude
    /// without a square root.
    /// </summary>
    private float sqrDistance;
    /// <summary>
    /// Current behaviour; Further and StartNextAnimation dispatch on it, and Fighting and Runaway
    /// block Fear and non-forced flight.
    /// </summary>
    protected enum ActionType
    {
        Fighting,
        Talking,
        Activity,
        Fear,
        Moving,
        Idle,
        Runaway
    }

    private Damager damager;
    public ParticleSystem Blood;
    /// <summary>
    /// Static, so one array of blend values serves every pedestrian.
    /// </summary>
    private static float[] animatorValues = new float[] { 0.5f, 0.6f, 0.7f };

    /// <summary>
    /// Reads the agent speed directly; values written outside 0 to 1 inclusive are dropped without
    /// notice.
    /// </summary>
    public float MoveSpeed
    {
        get { return AI.Agent.speed; }
        set
        {
            if (value >= 0 && value <= 1)
            {
                SetSpeed(value);
            }
        }
    }

    protected override void Awake()
    {
        ci = GetComponent<CharacterInfo>();
        hpControl = GetComponent<Healther>();
        animator = GetComponent<Animator>();
        base.Awake();
        selfTransform = transform;
        damager = GetComponent<Damager>();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ShootsController.Instance.Shoots -= CheckShooting;
        ShootsController.Instance.Death -= CheckShooting;
        StopAllCoroutines();
        hpControl.OnDeath -= ViewBlood;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Blood is shown only by ViewBlood, so a re-enabled pedestrian starts with it stopped and
        // hidden.
        Blood.Stop();
        Blood.gameObject.SetActive(false);

        if (PlayerCrosshair.Instance != null)
        {
            PlayerCrosshair.Instance.AddMeshToList(GetComponentInChildren<SkinnedMeshRenderer>());
        }

        if (!damager.enabled)
        {
            damager.enabled = true;
        }

        // Shots and deaths both route to CheckShooting; OnDisable and ViewBlood remove the same
        // handlers so a disabled or dead pedestrian stops reacting.
        ShootsController.Instance.Shoots += CheckShooting;
        ShootsController.Instance.Death += CheckShooting;
        actionType = ActionType.Moving;
        SetAnimator("Walking", 1, 6, 0.1f, 0.2f);
        // After one frame this starts the walk through StartNextAnimation's Moving case.
        StartCoroutine(StartNextAnimation(ActionType.Moving));
        hpControl.OnDeath += ViewBlood;
    }

    private CharacterInfo ci;
    protected void Start()
    {
        sqrDistance = distance * distance;
        // The flee threshold is Health / fleeDivisor: with Health 100, women flee at HP 50 or less
        // and others at 25 or less.
        fleeDivisor = hpControl.isWoman ? 2 : 4;
    }

    private int fleeDivisor;
    private Healther hpControl;

    /// <summary>
    /// Death handler: unhooks every event first so no further reaction runs, then places the blood
    /// effect 0.2 above the ground under the body.
    /// </summary>
    private void ViewBlood(GameObject sender)
    {
        ShootsController.Instance.Shoots -= CheckShooting;
        ShootsController.Instance.Death -= CheckShooting;
        hpControl.OnDeath -= ViewBlood;
        ShootsController.Instance.CheckPedestriansAfterDeath(gameObject);
        Blood.gameObject.SetActive(true);
        var bloodPosition = selfTransform.position;
        bloodPosition.y = ControllerTerrain.GetHeightByRaycast(ref bloodPosition) + 0.2f;
        Blood.gameObject.transform.position = bloodPosition;
        // Detaching the particle system keeps it from being destroyed along with the pedestrian
        // three seconds later.
        Blood.gameObject.transform.SetParent(null);
        Blood.Clear();
        Blood.Play();
        Destroy(gameObject, 3);
    }

    /// <summary>
    /// Clears all coroutines and blend values, then dispatches on actionType; Moving and Runaway
    /// start nothing here, since Go or Retreat already drive their motion.
    /// </summary>
    private void Further()
    {
        StopAllCoroutines();
        StopAllAnimations();
        switch (actionType)
        {
            case ActionType.Runaway:
                break;
            case ActionType.Talking:
                StartCoroutine(StartNextAnimation(ActionType.Talking));
                break;
            case ActionType.Activity:
                StartCoroutine(StartNextAnimation(ActionType.Activity));
                break;
            case ActionType.Fighting:
                if (hpControl.HP <= hpControl.Health / fleeDivisor && actionType != ActionType.Runaway)
                {
                    RunawayFromDanger(targetTransform, false);
                }
                break;
            case ActionType.Idle:
                StartCoroutine(StartNextAnimation(ActionType.Idle));
                break;
            case ActionType.Fear:
                StartCoroutine(StartNextAnimation(ActionType.Fear));
                break;
            case ActionType.Moving:
                break;

        }
    }

    /// <summary>
    /// With sqrDistance 1.1025, a target 3.4 units away (squared 11.56 ≥ 11.025) ends the fight and
    /// idles; at 2 units (4 ≥ 1.378) the pedestrian chases; under about 1.17 units it faces the
    /// target and strikes.
    /// </summary>
    private void CheckDistance()
    {
        if (actionType == ActionType.Runaway)
        {
            return;
        }

        if (hpControl.HP <= hpControl.Health / fleeDivisor)
        {
            RunawayFromDanger(targetTransform, true);
            return;
        }
        var toTarget = targetTransform.position - selfTransform.position;
        if (toTarget.sqrMagnitude >= sqrDistance * 10)
        {
            // Among the distance branches, only this one stops the polling; chasing and striking
            // keep it running.
            CancelInvoke(nameof(CheckDistance));
            StopAllAnimations();
            actionType = ActionType.Idle;
            moveType = MovementType.Idle;
            ci.MoveControl.Info.TypeMove = moveType;
            AI.TypeMove = moveType;
            Further();
        }
        else if (toTarget.sqrMagnitude >= sqrDistance * 1.25f)
        {
            StopFighting();
            Running();
        }
        else
        {
            if (target != null && target.GetComponent<Healther>() != null)
            {
                // A downed target ends the strike and damage, while polling continues.
                if (target.GetComponent<Healther>().HP <= 0)
                {
                    StopFighting();
                }
                else
                {
                    selfTransform.LookAt(targetTransform);
                    if (actionType != ActionType.Fighting)
                    {
                        StartFightingAnimation();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Chases the fight target: a pedestrian not already moving is halted and its animations
    /// cleared first, then the agent is pointed at the target's current position on each poll.
    /// </summary>
    private void Running()
    {
        if (actionType != ActionType.Moving)
        {
            if (AI != null && AI.enabled && AI.Agent.enabled)
            {
                AI.Stop();
            }
            StopAllAnimations();
        }

        AI.SetTarget(targetTransform.position);
        AI.LookAtTarget(targetTransform);
        if (AI.Agent.enabled)
        {
            AI.Move();
        }
        actionType = ActionType.Moving;
    }

    /// <summary>
    /// Waits one frame, applies the state's random blend value, holds for the current layer-0 state
    /// length and then hands over to SetNextStep.
    /// </summary>
    IEnumerator StartNextAnimation(ActionType type)
    {
        yield return null;
        moveType = MovementType.Idle;
        ci.MoveControl.Info.TypeMove = moveType;
        AI.TypeMove = moveType;
        actionType = type;
        StopFighting();
        StopAllAnimations();
        switch (actionType)
        {
            case ActionType.Activity:
                SetAnimator("Activity", 1, 5, 0.25f);
                break;

            case ActionType.Fear:
                SetAnimator("Fear", 0, 3, 0.25f, 0.5f);
                break;

            case ActionType.Moving:
                if (moveType == MovementType.Run)
                {
                    ci.MoveControl.Info.TypeMove = MovementType.Run;
                    AI.TypeMove = MovementType.Run;
                    SetAnimator("Walking", 1);
                }
                else
                {
                    // Sets the walking movement type in both the character info and the AI before
                    // resuming with the base walker's GoNext.
                    moveType = MovementType.Walk;
                    ci.MoveControl.Info.TypeMove = moveType;
                    AI.TypeMove = moveType;
                    SetAnimator("Walking", 1, 6, 0.1f, 0.2f);
                    GoNext();
                }
                break;

            case ActionType.Idle:
                SetAnimator("Idle", 1, 5, 0.25f);
                break;
        }
        // The clip length of whatever state layer 0 is in at this moment sets how long the action
        // lasts.
        var animationLength = animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(animationLength);
        SetNextStep();
    }

    /// <summary>
    /// Takes the opponent as fight target and polls CheckDistance at once and then every 0.5 s;
    /// actionType becomes Fighting only once CheckDistance finds the opponent in reach.
    /// </summary>
    public void StartFighting(Transform opponent)
    {
        StopAllCoroutines();
        StopAllAnimations();
        moveType = MovementType.Idle;
        ci.MoveControl.Info.TypeMove = moveType;
        AI.TypeMove = moveType;
        targetTransform = opponent;
        target = opponent.gameObject;
        InvokeRepeating(nameof(CheckDistance), 0, 0.5f);
    }

    /// <summary>
    /// StopFighting reverses both damager.FightOn(true) and the KickHand flag.
    /// </summary>
    public void StartFightingAnimation()
    {
        StopAllAnimations();
        damager.FightOn(true);
        moveType = MovementType.Idle;
        ci.MoveControl.Info.TypeMove = moveType;
        AI.TypeMove = moveType;
        actionType = ActionType.Fighting;
        animator.SetBool("KickHand", true);
    }

    public void StopFighting()
    {
        damager.FightOn(false);
        animator.SetBool("KickHand", false);
    }

    /// <summary>
    /// Reaction to a hit while not already fighting: Random.Range(0, 2) returns 0 or 1, so half the
    /// time the pedestrian fights back and half the time it flees from the attacker.
    /// </summary>
    public void CheckStateAfterPunch(Transform attacker)
    {
        if (actionType != ActionType.Fighting)
        {
            if (UnityEngine.Random.Range(0, 2) == 1)
            {
                StartFighting(attacker);
            }
            else
            {
                StopFighting();
                RunawayFromDanger(attacker, false);
            }
        }
    }

    /// <summary>
    /// Sets the parameter to one of the values in animatorValues, chosen uniformly.
    /// </summary>
    private void SetAnimator(string tag, int minRange, int maxRange, float step, float baseValue = 0)
    {
        animator.SetFloat(tag, animatorValues[UnityEngine.Random.Range(0, animatorValues.Length)]);
    }

    /// <summary>
    /// Unlike the five-argument overload, this one writes only while the Animator is enabled.
    /// </summary>
    private void SetAnimator(string tag, float value)
    {
        if (animator.enabled)
        {
            animator.SetFloat(tag, value);
        }
    }

    /// <summary>
    /// Zeroes the state blend values and ends any strike; Walking is left alone, because Go and
    /// RunawayFromDanger set it themselves.
    /// </summary>
    private void StopAllAnimations()
    {
        animator.SetFloat("Talking", 0);
        animator.SetFloat("Activity", 0);
        animator.SetFloat("Fear", 0);
        animator.SetFloat("Idle", 0);
        StopFighting();
    }

    /// <summary>
    /// Go sets Moving, so Further only clears coroutines and blend values, and the routine cycle
    /// rests until another trigger.
    /// </summary>
    private void SetNextStep()
    {
        Go();
        Further();
    }

    /// <summary>
    /// Clears the fight target and restarts walking from a stopped agent.
    /// </summary>
    private void Go()
    {
        if (AI.Agent.isActiveAndEnabled)
        {
            AI.Stop();
        }
        SetAnimator("Walking", 1, 6, 0, 0.1f);
        actionType = ActionType.Moving;
        moveType = MovementType.Walk;
        ci.MoveControl.Info.TypeMove = moveType;
        AI.TypeMove = moveType;
        targetTransform = null;
        GoNext();
    }

    private void Idle()
    {
        actionType = ActionType.Idle;
    }

    /// <summary>
    /// Random.Range(0, 100) yields 0 to 99, half of them odd, so an invitation is accepted with a
    /// 50% chance; on acceptance the companion becomes the target and Talking runs through Further.
    /// </summary>
    public bool CanTalking(GameObject companion)
    {
        if (actionType != ActionType.Talking)
        {
            if (Random.Range(0, 100) % 2 == 1)
            {
                target = companion;
                actionType = ActionType.Talking;
                Further();
                return true;
            }
        }
        return false;
    }

    public void Fear(Transform tf)
    {
        // Ignored while fighting, fleeing or running, so a shot cannot turn a fleeing pedestrian
        // back to the fear animation.
        if (actionType != ActionType.Fighting && actionType != ActionType.Runaway && moveType != MovementType.Run)
        {
            StopCoroutine(nameof(StartNextAnimation));
            StopAllAnimations();
            actionType = ActionType.Fear;
            Further();
        }
    }

    public void RunawayFromDanger(Transform tf, bool force = false)
    {
        // A non-forced call leaves a fighting pedestrian fighting; low health and shots pass force
        // as true.
        if (force || actionType != ActionType.Fighting)
        {
            CancelInvoke(nameof(CheckDistance));
            StopAllCoroutines();
            StopAllAnimations();
            animator.SetFloat("Walking", 1);
            actionType = ActionType.Runaway;
            moveType = MovementType.Run;
            ci.MoveControl.Info.TypeMove = moveType;
            AI.TypeMove = moveType;
            Retreat(tf.position);
            // Each call restarts the timer with a fresh 7.5 to 15 s, so repeated shots prolong the
            // flight; when it runs out, Go resumes walking.
            StartCoroutine(RetreatTimer(UnityEngine.Random.Range(7.5f, 15f)));
        }
    }

    private IEnumerator RetreatTimer(float time)
    {
        yield return new WaitForSeconds(time);
        Go();
    }

    public void CheckShooting(GameObject sender)
    {
        // Random.Range(0, 5) gives 0 to 4, so one case in five tries Fear and the other four force
        // a runaway.
        if (sender != null && ShootsController.Instance.CheckDistance(selfTransform, sender.transform))
        {
            if (Random.Range(0, 5) == 2)
            {
                Fear(sender.transform);
            }
            else
            {
                RunawayFromDanger(sender.transform, true);
            }
        }
    }

    private void SetSpeed(float value)
    {
        // Changes are dropped while the AI or its agent is disabled.
        if (AI.enabled && AI.Agent.enabled)
        {
            AI.Agent.speed = value;
        }
    }
}
