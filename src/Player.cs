/*
 * Runs one physics-driven player body, either the fox or one of its clones, in a 2D level and
 * resolves everything it touches. Unity trigger and collision callbacks sort each contact into a
 * per-category queue, keyed by the first underscore-separated segment of the other object's name.
 * Each FixedUpdate merges those queues, in a fixed priority order, into one list and sends every
 * entry to a handler. The handlers cover ink torque, clones, stars, keys, warps, spikes, gravity
 * spheres, water jets, red stars, bounce bars and the goal. Handlers share state through
 * GameEngine statics and through this component's gravitySpheres and redStarForce, which
 * ApplyGravity uses later in the same step. Layer 10 is handled as the fox, while clones, which
 * CreateClone puts on layer 8, are destroyed or deactivated instead of ending the stage; a
 * stillness timer drives Spine sit and rolling animations and skin swaps.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Start expects a Rigidbody2D, a CircleCollider2D, an assigned trail and a child named "Player"
/// with a SkeletonAnimation; PlayerStatus and the skin code also look up children "CloudParticle",
/// "Particle", "Shield" and, when the name allows it, "RingEffect".
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// One queued contact: the other object's transform, its phase and, for collisions only, the
    /// Collision2D.
    /// </summary>
    private class InteractObject
    {
        /// <summary>
        /// Phase as set by the callbacks: 1 on enter, 0 while staying, -1 on exit.
        /// </summary>
        public int type;
        public Transform obj;
        /// <summary>
        /// Stays null for trigger contacts; the bounce-bar handler reads contacts from it.
        /// </summary>
        public Collision2D col;

        public InteractObject()
        {
        }
        public InteractObject(Transform obj, int type)
        {
            this.obj = obj;
            this.type = type;
        }
        public InteractObject(Transform obj, int type, Collision2D col)
        {
            this.obj = obj;
            this.type = type;
            this.col = col;
        }
    }
    [HideInInspector]
    public static GameObject FoxFire = null;

    private GameEngine gameEngine;
    private SkeletonAnimation spineAnim;

    public GameObject Clone;
    public GameObject DeathEffect;
    public GameObject CloneDeathEffect;
    public GameObject StarGetEffect;
    public GameObject BlackStarGetEffect;
    public GameObject RedStarGetEffect;
    public GameObject KeyGetEffect;
    public GameObject GoalEffect;
    public GameObject PortalEffect;
    public Animator SpikeBreak;
    public GameObject shieldBreak;
    public GameObject gravityGetEffect;
    public GameObject shieldEffect;
    public GameObject magnetEffect;
    public GameObject bounceBarEffect;
    public GameObject bubbleParticle;

    /// <summary>
    /// Cached in Start; MaxSpeed and PlayerStatus read it every step, so they depend on Start
    /// having run first.
    /// </summary>
    private Rigidbody2D rg;
    /// <summary>
    /// Assigned only when the object's name starts with "Player(Clone)"; PlayerStatus writes its
    /// emission for layer 10.
    /// </summary>
    private ParticleSystem ringEffect;

    public TrailRenderer trail;

    private AudioSource audiosource;
    private AudioSource effectSound;
    /// <summary>
    /// Holds Time.frameCount of the latest teleport.
    /// </summary>
    int timesincewarp;

    public AudioClip deathSound;
    public AudioClip goalInSound;
    public AudioClip getStarSound;
    public AudioClip spikeBreakSound;
    public AudioClip cloneCreateSound;
    public AudioClip cloneDeathSound;
    public AudioClip springballSound;
    public AudioClip gravitySound;
    public AudioClip getKeySound;
    public AudioClip portalSound;
    public AudioClip goalOpenSound;

    /// <summary>
    /// While true, AddTorque ignores ink contacts; BurnOutTimer clears it two seconds after
    /// BurnOut.
    /// </summary>
    bool burnOut;
    bool cloned;
    /// <summary>
    /// Set after a teleport so the portal the body lands in cannot send it back at once; cleared by
    /// leaving a warp trigger whose name differs from TriggerName.
    /// </summary>
    bool bWarped;
    bool bInterstellar;

    /// <summary>
    /// Full name of the warp trigger that caused the latest teleport.
    /// </summary>
    string TriggerName;

    float getStar;

    /// <summary>
    /// Right-hand kill boundary, computed in Start as level width minus 3.5, e.g. width 40 gives
    /// 36.5.
    /// </summary>
    float fBoundOffset;

    /// <summary>
    /// Static, so every Player instance shares it; set when the shield first absorbs a hit and read
    /// by ShieldTimer a second later.
    /// </summary>
    public static bool bCrush;
    public static bool bShieldAlive;
    float shieldTime;

    /// <summary>
    /// bStop means still while the game runs; bSit means the sit animation has played; bStartPose
    /// means the first rolling pose has played; bTransform blocks a second skin swap until motion
    /// resets it.
    /// </summary>
    bool bStop;
    bool bStartPose;
    bool bTransform;
    bool bSit;

    /// <summary>
    /// Merged list rebuilt from the category queues each step and emptied after dispatch.
    /// </summary>
    List<InteractObject> interactingObjects = new List<InteractObject>();
    /// <summary>
    /// Gravity spheres the body is currently inside; each one pulls in ApplyGravity every step
    /// until an exit event removes it.
    /// </summary>
    List<Transform> gravitySpheres = new List<Transform>();

    /// <summary>
    /// Per-category queues; the order in which SortInteractionsByPriority appends them decides
    /// which handlers run first within one step.
    /// </summary>
    List<InteractObject> int_LineAction = new List<InteractObject>();
    List<InteractObject> int_CloneTrigger = new List<InteractObject>();
    List<InteractObject> int_Items = new List<InteractObject>();
    List<InteractObject> int_RedStarInnerRing = new List<InteractObject>();
    List<InteractObject> int_RedStarOuterRing = new List<InteractObject>();
    List<InteractObject> int_RedStar = new List<InteractObject>();
    List<InteractObject> int_BlackHole = new List<InteractObject>();
    List<InteractObject> int_WaterJet = new List<InteractObject>();
    List<InteractObject> int_Marimo = new List<InteractObject>();
    List<InteractObject> int_WhiteBar = new List<InteractObject>();
    List<InteractObject> int_YellowBar = new List<InteractObject>();
    List<InteractObject> int_Star = new List<InteractObject>();
    List<InteractObject> int_DeathStar = new List<InteractObject>();
    List<InteractObject> int_Spike = new List<InteractObject>();
    List<InteractObject> int_StarKey = new List<InteractObject>();
    List<InteractObject> int_Warp = new List<InteractObject>();
    List<InteractObject> int_Goal = new List<InteractObject>();

    /// <summary>
    /// Sum of red-star forces gathered during HandleInteractions, applied once and reset to zero in
    /// ApplyGravity.
    /// </summary>
    Vector2 redStarForce = Vector2.zero;
    /// <summary>
    /// Seconds of stillness left before Sit runs.
    /// </summary>
    float sitTimer = 3f;

    void Start()
    {
        // Preview maps only switch physics simulation off in the else branch, and FixedUpdate
        // skips all its work for them.
        if (!Global.bPreviewMap)
        {
            // In MapEditor_Edit no GameEngine is looked up and the body becomes Static, which also
            // makes MaxSpeed skip clamping.
            if (Global.nMode != Global.Mode.MapEditor_Edit)
                gameEngine = GameObject.Find("GameEngine").GetComponent<GameEngine>();
            else GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            // A direction of 0 picks the facing from which half of the screen the body starts in;
            // any other value multiplies the x scales directly.
            if (Global.activeLevel.nFoxDirection == 0)
            {
                Vector3 currentPos = Camera.main.WorldToScreenPoint(transform.position);
                // Starting in the right half gives a negative x scale and puts Fox_Fire one unit
                // to the right; the left half mirrors both.
                if (currentPos.x > Screen.width * 0.5f)
                {
                    transform.localScale = new Vector3(-0.8f, 0.8f, 0.8f);
                    if (Global.nSelectedSkin == 2)
                        transform.FindChild("CloudParticle").transform.localScale = new Vector3(-1f, 1f, 1f);
                    if (Global.nMode != Global.Mode.MapEditor_Edit)
                    {
                        GameEngine.Fox_Fire.transform.position = new Vector3(transform.position.x + 1f, transform.position.y + 1f, 0f);
                        GameEngine.Fox_Fire.transform.localScale = new Vector3(-0.15f, 0.15f, 0.15f);
                    }
                }
                else if (currentPos.x <= Screen.width * 0.5f)
                {
                    transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                    if (Global.nSelectedSkin == 2)
                        transform.FindChild("CloudParticle").transform.localScale = new Vector3(1f, 1f, 1f);
                    if (Global.nMode != Global.Mode.MapEditor_Edit)
                    {
                        GameEngine.Fox_Fire.transform.position = new Vector3(transform.position.x - 1f, transform.position.y + 1f, 0f);
                        GameEngine.Fox_Fire.transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
                    }
                }
            }
            else
            {
                // Example: direction -1 gives scale (-0.8, 0.8, 0.8), Fox_Fire at x + 1 with x
                // scale -0.15, the same result as the right-half case above.
                transform.localScale = new Vector3(0.8f * Global.activeLevel.nFoxDirection, 0.8f, 0.8f);
                if (Global.nSelectedSkin == 2)
                    transform.FindChild("CloudParticle").transform.localScale = new Vector3(Global.activeLevel.nFoxDirection , 1f, 1f);
                if (Global.nMode != Global.Mode.MapEditor_Edit)
                {
                    GameEngine.Fox_Fire.transform.position = new Vector3(transform.position.x + Global.activeLevel.nFoxDirection * -1, transform.position.y + 1f, 0f);
                    GameEngine.Fox_Fire.transform.localScale = new Vector3(0.15f * Global.activeLevel.nFoxDirection, 0.15f, 0.15f);
                }
            }

            // Clones renamed by CreateClone fail this comparison, so the RingEffect lookup runs
            // only for objects whose first name segment is "Player(Clone)".
            string[] name = this.gameObject.name.Split('_');

            if (name[0] == "Player(Clone)")
                ringEffect = transform.FindChild("RingEffect").GetComponent<ParticleSystem>();

            // Sorting order 7 decides how the trail is layered against other renderers.
            trail.sortingOrder = 7;
            trail.enabled = true;
            rg = GetComponent<Rigidbody2D>();

            // The three play modes take the AudioSource from "GameEngine"; every other mode takes
            // it from an object named "GameObject".
            if (Global.nMode == Global.Mode.Game || Global.nMode == Global.Mode.CustomMap_Play || Global.nMode == Global.Mode.MapEditor_Play)
                audiosource = GameObject.Find("GameEngine").GetComponent<AudioSource>();
            else
                audiosource = GameObject.Find("GameObject").GetComponent<AudioSource>();


            fBoundOffset = Global.activeLevel.width - 3.5f;
            // Terrain values 3, 4, 8 and 9 are the ones that enable the bubble particles here and
            // select the swim animations elsewhere in this class.
            if (Global.activeLevel.nTerrain == 3 || Global.activeLevel.nTerrain == 4 || Global.activeLevel.nTerrain == 8 || Global.activeLevel.nTerrain == 9)
            {
                bubbleParticle.SetActive(true);
            }
            spineAnim = gameObject.transform.FindChild("Player").GetComponent<SkeletonAnimation>();

            // Only the layer 10 body gets a looping start animation; other layers keep whatever
            // the skeleton starts with.
            if (gameObject.layer == 10)
            {
                if (Global.activeLevel.nTerrain == 3 || Global.activeLevel.nTerrain == 4 || Global.activeLevel.nTerrain == 8 || Global.activeLevel.nTerrain == 9)
                {
                    spineAnim.AnimationState.SetAnimation(0, "Swim", true);
                }
                else spineAnim.AnimationState.SetAnimation(0, "Flying", true);
            }
        }
        else
        {
            // Preview bodies keep their Rigidbody2D but take no part in the physics simulation.
            rg = GetComponent<Rigidbody2D>();
            rg.simulated = false;
        }
    }

    /// <summary>
    /// Contacts reported by the physics step after the previous FixedUpdate are dispatched here.
    /// ApplyGravity must follow HandleInteractions because the gravity-sphere and red-star handlers
    /// only fill gravitySpheres and redStarForce. CheckAlive then tests the position that earlier
    /// handlers such as Warp may have changed.
    /// </summary>
    void FixedUpdate()
    {
        if (!Global.bPreviewMap)
        {
            MaxSpeed();
            HandleInteractions();
            ApplyGravity();
            CheckAlive();
            PlayerStatus();
            SitTimer();
        }
    }

    /// <summary>
    /// Contacts that arrive before GameEngine.bGameStart are dropped entirely, including enter
    /// events that would otherwise never be seen again.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (GameEngine.bGameStart)
            // Enqueue all the objects interacting with the player
            queueObjectsByType(new InteractObject(col.transform, 1));
    }

    void OnTriggerStay2D(Collider2D col)
    {
        if (GameEngine.bGameStart)
            queueObjectsByType(new InteractObject(col.transform, 0));
    }

    /// <summary>
    /// There is no collision exit handler, so only trigger contacts ever produce a -1 phase.
    /// </summary>
    void OnTriggerExit2D(Collider2D col)
    {
        if (GameEngine.bGameStart)
            queueObjectsByType(new InteractObject(col.transform, -1));
    }

    /// <summary>
    /// Collision contacts keep the Collision2D so handlers can read contact points.
    /// </summary>
    void OnCollisionEnter2D(Collision2D col)
    {
        if (GameEngine.bGameStart)
            queueObjectsByType(new InteractObject(col.transform, 1, col));
    }

    void OnCollisionStay2D(Collision2D col)
    {
        if (GameEngine.bGameStart)
            queueObjectsByType(new InteractObject(col.transform, 0, col));
    }

    /// <summary>
    /// Routes a contact by the first name segment and drops any name not listed. The instance-ID
    /// check keeps only the first entry per object within one step. If an enter and a stay for the
    /// same object arrive in the same step, the phase that arrived first is the one handled, and
    /// Warp, EnterGoal and the bounce bars act only on phase 1.
    /// </summary>
    void queueObjectsByType(InteractObject obj)
    {
        string[] name = obj.obj.gameObject.name.Split('_');

        switch (name[0])
        {
            // All four ink colours share one queue; their torque sign is chosen later in
            // HandleInteractions.
            case "BlueInk(Clone)":
                if (!int_LineAction.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_LineAction.Add(obj);
                }
                break;
            case "RedInk(Clone)":
                if (!int_LineAction.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_LineAction.Add(obj);
                }
                break;
            case "OrangeInk(Clone)":
                if (!int_LineAction.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_LineAction.Add(obj);
                }
                break;
            case "GreenInk(Clone)":
                if (!int_LineAction.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_LineAction.Add(obj);
                }
                break;
            case "YellowTrigger":
                if (!int_CloneTrigger.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_CloneTrigger.Add(obj);
                }
                break;
            case "Star(Clone)":
                if (!int_Star.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Star.Add(obj);
                }
                break;
            case "Goal(Clone)":
                if (!int_Goal.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Goal.Add(obj);
                }
                break;
            // Entry and exit portals share a queue and both go to Warp, which reads the
            // destination from the name.
            case "WarpEnter(Clone)":
                if (!int_Warp.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Warp.Add(obj);
                }
                break;
            case "WarpOut(Clone)":
                if (!int_Warp.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Warp.Add(obj);
                }
                break;
            case "GravitySphere(Clone)":
                if (!int_BlackHole.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_BlackHole.Add(obj);
                }
                break;
            // All three spike variants are handled by SpikeCollision.
            case "Spikes(Clone)":
                if (!int_Spike.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Spike.Add(obj);
                }
                break;
            case "AirSpikes(Clone)":
                if (!int_Spike.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Spike.Add(obj);
                }
                break;
            case "AngleSpikes(Clone)":
                if (!int_Spike.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Spike.Add(obj);
                }
                break;
            case "Star2(Clone)":
                if (!int_StarKey.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_StarKey.Add(obj);
                }
                break;
            // Magnet, shield and gravity-restore pickups share the item queue and differ only in
            // the number passed to ToggleObject.
            case "Magnet(Clone)":
                if (!int_Items.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Items.Add(obj);
                }
                break;
            case "Shield(Clone)":
                if (!int_Items.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Items.Add(obj);
                }
                break;
            case "RestoreGravity(Clone)":
                if (!int_Items.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Items.Add(obj);
                }
                break;
            case "SpringBall(Clone)":
                if (!int_Marimo.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_Marimo.Add(obj);
                }
                break;

            // Both jet trigger names go to one queue but lead to different handlers.
            case "JetTrigger":
                if (!int_WaterJet.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_WaterJet.Add(obj);
                }
                break;
            case "JetTriggerOff":
                if (!int_WaterJet.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_WaterJet.Add(obj);
                }
                break;
            // The trigger named "RedStarRing" feeds the inner-ring queue, which
            // RedStarAcceleration serves with the stronger pull.
            case "RedStarRing":
                if (!int_RedStarInnerRing.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_RedStarInnerRing.Add(obj);
                }
                break;
            case "RedStarOuterRing":
                if (!int_RedStarOuterRing.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_RedStarOuterRing.Add(obj);
                }
                break;
            case "RedStar(Clone)":
                if (!int_RedStar.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_RedStar.Add(obj);
                }
                break;
            case "BlackStar":
                if (!int_DeathStar.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_DeathStar.Add(obj);
                }
                break;
            case "WhiteBar(Clone)":
                if (!int_WhiteBar.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_WhiteBar.Add(obj);
                }
                break;
            case "YellowBar(Clone)":
                if (!int_YellowBar.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
                {
                    int_YellowBar.Add(obj);
                }
                break;

        }
    }

    /// <summary>
    /// Appends straight to the merged list unless an entry with the same instance ID is already
    /// present. Such entries come before every category queue, because SortInteractionsByPriority
    /// appends after the existing contents.
    /// </summary>
    void queueObjects(InteractObject obj)
    {
        if (!interactingObjects.Exists(o => o.obj.GetInstanceID() == obj.obj.GetInstanceID()))
        {
            interactingObjects.Add(obj);
        }
    }

    /// <summary>
    /// Appends the queues in this order: ink, clone triggers, items, red-star rings, red stars,
    /// gravity spheres, jets, spring balls, white and yellow bars, stars, black stars, spikes,
    /// keys, warps, goal. For example, a star and the goal touched in the same step are handled
    /// star first, so the star is counted before EnterGoal runs. Clearing each queue right after
    /// copying it makes each contact run once.
    /// </summary>
    void SortInteractionsByPriority()
    {
        // concat all the objects together
        interactingObjects.AddRange(int_LineAction);
        int_LineAction.Clear();
        interactingObjects.AddRange(int_CloneTrigger);
        int_CloneTrigger.Clear();
        interactingObjects.AddRange(int_Items);
        int_Items.Clear();
        interactingObjects.AddRange(int_RedStarInnerRing);
        int_RedStarInnerRing.Clear();
        interactingObjects.AddRange(int_RedStarOuterRing);
        int_RedStarOuterRing.Clear();
        interactingObjects.AddRange(int_RedStar);
        int_RedStar.Clear();
        interactingObjects.AddRange(int_BlackHole);
        int_BlackHole.Clear();
        interactingObjects.AddRange(int_WaterJet);
        int_WaterJet.Clear();
        interactingObjects.AddRange(int_Marimo);
        int_Marimo.Clear();
        interactingObjects.AddRange(int_WhiteBar);
        int_WhiteBar.Clear();
        interactingObjects.AddRange(int_YellowBar);
        int_YellowBar.Clear();
        interactingObjects.AddRange(int_Star);
        int_Star.Clear();
        interactingObjects.AddRange(int_DeathStar);
        int_DeathStar.Clear();
        interactingObjects.AddRange(int_Spike);
        int_Spike.Clear();
        interactingObjects.AddRange(int_StarKey);
        int_StarKey.Clear();
        interactingObjects.AddRange(int_Warp);
        int_Warp.Clear();
        interactingObjects.AddRange(int_Goal);
        int_Goal.Clear();
    }

    void HandleInteractions()
    {
        SortInteractionsByPriority();
        foreach (InteractObject c in interactingObjects)
        {
            // Skips objects destroyed after they were queued; Unity's equality reports destroyed
            // objects as null.
            if (c.obj != null)
            {
                string[] name = c.obj.gameObject.name.Split('_');
                switch (name[0])
                {
                    // Blue and green ink apply -26 torque, red and orange +26, so the two pairs
                    // spin the body in opposite directions.
                    case "BlueInk(Clone)":
                        AddTorque(c.obj, -26);
                        break;
                    case "RedInk(Clone)":
                        AddTorque(c.obj, 26);
                        break;
                    case "OrangeInk(Clone)":
                        AddTorque(c.obj, 26);
                        break;
                    case "GreenInk(Clone)":
                        AddTorque(c.obj, -26);
                        break;
                    case "YellowTrigger":
                        CloneTrigger(c.obj);
                        break;
                    case "Star(Clone)":
                        AcquireStar(c.obj);
                        break;
                    // EnterGoal needs the phase because it acts only on first entry.
                    case "Goal(Clone)":
                        EnterGoal(c.type);
                        break;
                    case "WarpEnter(Clone)":
                        Warp(c.obj, name, c.type);
                        break;
                    case "WarpOut(Clone)":
                        Warp(c.obj, name, c.type);
                        break;
                    case "GravitySphere(Clone)":
                        TriggerGravity(c.obj, c.type);
                        break;
                    case "Spikes(Clone)":
                        SpikeCollision(c.obj);
                        break;
                    case "AirSpikes(Clone)":
                        SpikeCollision(c.obj);
                        break;
                    case "AngleSpikes(Clone)":
                        SpikeCollision(c.obj);
                        break;
                    case "Star2(Clone)":
                        AcquireStarKey(c.obj, name);
                        break;
                    case "Magnet(Clone)":
                        ToggleObject(c.obj, 0);
                        break;
                    case "Shield(Clone)":
                        ToggleObject(c.obj, 1);
                        break;
                    case "RestoreGravity(Clone)":
                        ToggleObject(c.obj, 2);
                        break;
                    case "SpringBall(Clone)":
                        // The spring ball animates only on first contact, not on every stay event.
                        if(c.type == 1)
                        c.obj.gameObject.GetComponentInChildren<Animator>().SetTrigger("isSpring");
                        break;
                    
                    case "JetTrigger":
                        // The jet handlers work on the trigger's parent, whose name selects the
                        // jet axis.
                        JetAction_Parent(c.obj.parent, c.type);
                        break;
                    case "JetTriggerOff":
                        // Leaving the jet area through its off trigger restores the level's
                        // gravity on every phase.
                        GetComponent<Rigidbody2D>().gravityScale = Global.activeLevel.fGravity;
                        break;
                    case "RedStarRing":
                        // Both ring handlers pull toward the parent transform, which is the red
                        // star's centre.
                        RedStarAcceleration(c.obj.parent, c.type);
                        break;
                    case "RedStarOuterRing":
                        RedStarPull(c.obj.parent, c.type);
                        break;
                    case "RedStar(Clone)":
                        RedStarCollision(c.obj);
                        break;
                    case "BlackStar":
                        BlackStarCollision(c.obj);
                        break;
                    case "WhiteBar(Clone)":
                        // Only the first contact bounces, and the effect spawns at the first
                        // contact point of the stored Collision2D.
                        if (c.type == 1)
                        {
                            GameObject WhitebounceBar = Instantiate(bounceBarEffect, c.col.contacts[0].point, Quaternion.identity);
                            WhitebounceBar.GetComponent<Animator>().SetTrigger("White");
                            BounceBar();
                        }
                        break;
                    case "YellowBar(Clone)":
                        if (c.type == 1)
                        {
                            GameObject YellowbounceBar = Instantiate(bounceBarEffect, c.col.contacts[0].point, Quaternion.identity);
                            YellowbounceBar.GetComponent<Animator>().SetTrigger("Yellow");
                            BounceBar();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        // Emptied so the next step sees only newly queued contacts.
        interactingObjects.Clear();
    }

    /// <summary>
    /// Speeds the body up tenfold and clamps the result at once, e.g. speed 5 becomes 50, while
    /// speed 12 becomes 120 and is clipped to 70.
    /// </summary>
    void BounceBar()
    {
        GetComponent<Rigidbody2D>().velocity *= 10f;
        MaxSpeed();
    }

    /// <summary>
    /// The black star is always consumed. A layer 8 clone then dies and leaves
    /// GameEngine.gMapObjects. The fox with an active shield only plays the damage animation,
    /// starting ShieldTimer once thanks to the bCrush guard. In every other case the fox dies.
    /// </summary>
    void BlackStarCollision(Transform col)
    {
        Instantiate(BlackStarGetEffect, col.gameObject.transform.position, Quaternion.identity);
        Destroy(col.gameObject);
        if (transform.gameObject.layer == 8)
        {
            Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
            if (Global.isSFX)
                Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
            GameEngine.gMapObjects.Remove(transform.gameObject);
            Destroy(transform.gameObject);
        }
        else if (GameEngine.bShield && bShieldAlive)
        {
            shieldEffect.GetComponent<Animator>().SetTrigger("Damage");
            if (!bCrush)
            {
                bCrush = true;
                StartCoroutine(ShieldTimer());
            }
        }
        else
        {
            KillFox();
        }
    }
    /// <summary>
    /// Touching the red star itself only plays the effect and removes it; the damage cases belong
    /// to the black star and spikes.
    /// </summary>
    void RedStarCollision(Transform col)
    {
        Instantiate(RedStarGetEffect, col.gameObject.transform.position, Quaternion.identity);
        Destroy(col.gameObject);
    }

    /// <summary>
    /// Adds 500 along the unit vector toward the red star for each inner-ring entry this step, e.g.
    /// inner and outer ring together give 510 in one step.
    /// </summary>
    void RedStarAcceleration(Transform col, int type)
    {
        Vector2 pos = transform.position;
        Vector2 posTarget = col.transform.position;
        Vector2 dist = posTarget - pos;
        redStarForce += (dist.normalized * 500f);
    }

    /// <summary>
    /// The outer ring adds a weaker 10-unit pull toward the same centre, summed into redStarForce.
    /// </summary>
    void RedStarPull(Transform col, int type)
    {
        Vector2 pos = transform.position;
        Vector2 posTarget = col.transform.position;
        Vector2 dist = posTarget - pos;
        redStarForce += (dist.normalized * 10f);
    }

    /// <summary>
    /// Horizontal jets map to axis 0 and vertical jets to axis 1, while the diagonal jet uses axis
    /// 2, which keeps both components of the offset; any other parent name is ignored.
    /// </summary>
    void JetAction_Parent(Transform col, int type)
    {
        string[] name = col.gameObject.name.Split('_');

        switch (name[0])
        {
            case "WaterJetHorizontalRight(Clone)":
                JetAction(col, 0, type);
                break;
            case "WaterJetHorizontalLeft(Clone)":
                JetAction(col, 0, type);
                break;
            case "WaterJetVerticalUp(Clone)":
                JetAction(col, 1, type);
                break;
            case "WaterJetVerticalDown(Clone)":
                JetAction(col, 1, type);
                break;
            case "WaterJetDiagonal":
                // for moving diagonally, leave as is
                JetAction(col, 2, type);
                break;
        }
    }

    /// <summary>
    /// Pushes the body away from the jet with strength 300 / (1 + distance), counting only the x
    /// offset for axis 0 and only y (at half strength) for axis 1. Example: the body 2 units right
    /// of a horizontal jet has an offset of (2, 0) and a factor of 1/3, giving a force of (100, 0).
    /// Gravity is zero while the body is inside and set back to the level's gravity on exit; an
    /// offset of zero gives no push.
    /// </summary>
    void JetAction(Transform col, int direction, int type)
    {
        Vector2 pos = transform.position;
        Vector2 posTarget = col.transform.position;
        float multiplier = 1f;

        if (direction == 0)
        {
            pos.y = 0f;
            posTarget.y = 0f;
        }
        else if (direction == 1)
        {
            multiplier = 0.5f;
            pos.x = 0f;
            posTarget.x = 0f;
        }

        Vector2 dist = pos - posTarget;
        float magnitude = 1f / (1f + dist.magnitude);
        if (type == -1)
            GetComponent<Rigidbody2D>().gravityScale = Global.activeLevel.fGravity;
        else
            GetComponent<Rigidbody2D>().gravityScale = 0f;
        GetComponent<Rigidbody2D>().AddForce(magnitude * 300 * dist.normalized * multiplier);

    }

    /// <summary>
    /// Each ink contact adds the given torque plus a 10-unit pull toward the ink object. Once the
    /// spin exceeds 15000 degrees per second in either direction, the body burns out.
    /// </summary>
    void AddTorque(Transform col, int torque)
    {
        if (!burnOut)
        {
            GetComponent<Rigidbody2D>().AddTorque(torque);
            Vector2 pos = transform.position;
            Vector2 posTarget = col.position;
            Vector2 dist = posTarget - pos;
            GetComponent<Rigidbody2D>().AddForce(10f * dist.normalized);

            if (GetComponent<Rigidbody2D>().angularVelocity < -15000f || GetComponent<Rigidbody2D>().angularVelocity > 15000f)
            {
                BurnOut();
            }
        }
    }

    /// <summary>
    /// Stops the spin at once and blocks ink torque until BurnOutTimer ends two seconds later.
    /// </summary>
    void BurnOut()
    {
        burnOut = true;
        GetComponent<Rigidbody2D>().angularVelocity = 0f;
        StartCoroutine(BurnOutTimer());
    }

    IEnumerator BurnOutTimer()
    {
        yield return new WaitForSeconds(2f);
        burnOut = false;
        yield return null;
    }

    /// <summary>
    /// The clone trigger's parent name holds the slot index: the third segment for yellow bars,
    /// indexing GameEngine.bCloneBars, otherwise the second, indexing bCloneCount. Example: a
    /// parent named "Something_3" uses bCloneCount[3]. A missing or non-numeric segment makes
    /// int.Parse or the array access throw.
    /// </summary>
    void CloneTrigger(Transform col)
    {
        string[] name = col.gameObject.transform.parent.name.Split('_');
        if (name[0].Equals("YellowBar(Clone)"))
        {
            int index = int.Parse(name[2]);
            GameEngine.bCloneBars[index] = CreateClone(GameEngine.bCloneBars[index]);
        }
        else
        {
            int index = int.Parse(name[1]);
            GameEngine.bCloneCount[index] = CreateClone(GameEngine.bCloneCount[index]);
        }

    }

    /// <summary>
    /// A slot already marked true is left as is, so each trigger yields at most one clone.
    /// Otherwise a clone is made only while GameEngine.nCloneMax is above zero and the game has
    /// started. It copies spin, velocity, gravity scale and drag so it moves on from the same
    /// state. The false return leaves the slot free to try again later.
    /// </summary>
    bool CreateClone(bool bValid)
    {
        if (bValid)
        {
            return true;
        }

        if (!bValid && GameEngine.nCloneMax > 0 && GameEngine.bGameStart)
        {
            GameObject newClone = Instantiate(Clone, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, 0f), Quaternion.identity);
            if (Global.isSFX)
                Global.SFX.PlayOneShot(SoundManager.audioResource[23]);
            newClone.layer = 8;
            newClone.GetComponent<Rigidbody2D>().angularVelocity = GetComponent<Rigidbody2D>().angularVelocity;
            newClone.GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity;
            newClone.GetComponent<Rigidbody2D>().gravityScale = GetComponent<Rigidbody2D>().gravityScale;
            newClone.GetComponent<Rigidbody2D>().drag = GetComponent<Rigidbody2D>().drag;
            // The rename happens before the clone's Start runs, so its first name segment no
            // longer matches "Player(Clone)" and its RingEffect lookup is skipped.
            newClone.name = "PlayerClone";
            GameEngine.gMapObjects.Add(newClone);
            GameEngine.nCloneMax--;
            Data.SaveData("ClonesCreated");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays the effect and records the star's instance ID in GameEngine.nStars only if it is new;
    /// the sound follows the new count (1, 2 or 3) and counts above 3 play nothing. The star object
    /// is destroyed either way.
    /// </summary>
    void AcquireStar(Transform col)
    {
        Instantiate(StarGetEffect, col.gameObject.transform.position, Quaternion.identity);
        if (col.gameObject != null)
        {
            if (!GameEngine.nStars.Contains(col.gameObject.GetInstanceID())) //если не собираем звезду повторно
            {
                GameEngine.nStars.Add(col.gameObject.GetInstanceID());
                Data.SaveData("StarsCollected");
                switch (GameEngine.nStars.Count)
                {
                    case 1:
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[38]);
                        break;
                    case 2:
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[39]);
                        break;

                    case 3:
                        if (Global.isSFX)
                            Global.SFX.PlayOneShot(SoundManager.audioResource[40]);
                        break;
                }
            }
            Destroy(col.gameObject);

        }
    }

    void EnterGoal(int type)
    {
        // Only the layer 10 body, on its first goal contact and in one of the three play modes,
        // clears the stage.
        if (gameObject.layer == 10 && type == 1 && (Global.nMode == Global.Mode.Game || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play))
        {

            gameEngine.playPhaseRetry.enabled = false;
            GameEngine.audiosource.loop = false;
            Instantiate(GoalEffect, transform.gameObject.transform.position, Quaternion.identity);
            if (Global.isSFX)
                Global.SFX.PlayOneShot(SoundManager.audioResource[34]);
            // The fox and Fox_Fire are hidden before stageClear is set; clones react to stageClear
            // in their own CheckAlive by disappearing.
            gameObject.SetActive(false);
            GameEngine.Fox_Fire.SetActive(false);
            GameEngine.stageClear = true;
            gameEngine.ClearResult();
            gameEngine.StageClear();

        }

    }

    /// <summary>
    /// Destination x and y come from the third and fourth name segments, e.g.
    /// "WarpEnter(Clone)_a_12.5_-3" sends the body to (12.5, -3), parsed with the current culture.
    /// After a teleport bWarped blocks further warps. It clears only when the body leaves a warp
    /// trigger other than TriggerName, so exiting the portal it landed in re-arms warping.
    /// </summary>
    void Warp(Transform col, string[] name, int type)
    {
        if (type == 1 && name.Length > 2 && !bWarped)
        {
            Instantiate(PortalEffect, transform.gameObject.transform.position, Quaternion.identity);
            transform.position = new Vector3(float.Parse(name[2]), float.Parse(name[3]), 0f);
            timesincewarp = Time.frameCount;
            TriggerName = col.gameObject.name;
            Instantiate(PortalEffect, transform.gameObject.transform.position, Quaternion.identity);
            bWarped = true;
        }
        else if (type == -1 && TriggerName != col.gameObject.name)
        {
            bWarped = false;
        }
    }

    /// <summary>
    /// Hands the pickup to GameEngine.ToggleObject with 0 for magnet, 1 for shield and 2 for
    /// gravity restore, then removes it from the scene.
    /// </summary>
    void ToggleObject(Transform col, int num)
    {
        GameEngine.ToggleObject(num, col);
        Destroy(col.gameObject);
    }

    /// <summary>
    /// On exit the level gravity returns and the sphere stops pulling. On enter a sphere is added
    /// once, checked by instance ID, and stay events change nothing.
    /// </summary>
    void TriggerGravity(Transform col, int type)
    {
        if (type == -1)
        {
            GetComponent<Rigidbody2D>().gravityScale = Global.activeLevel.fGravity;
            gravitySpheres.Remove(col.transform);
        }
        else if (type == 1 && !gravitySpheres.Exists(o => o.GetInstanceID() == col.transform.GetInstanceID()))
            gravitySpheres.Add(col.transform);
    }

    /// <summary>
    /// Each active sphere turns off normal gravity and pulls with strength 100 / (1 + distance)
    /// toward its centre, e.g. 20 at distance 4; several spheres add up. The gathered red-star
    /// force is then applied once and reset to zero.
    /// </summary>
    void ApplyGravity()
    {
        foreach (Transform c in gravitySpheres)
        {
            GetComponent<Rigidbody2D>().gravityScale = 0f;
            Vector2 pos = transform.position;
            Vector2 posTarget = c.transform.position;
            Vector2 dist = posTarget - pos;
            float magnitude = 1f / (1f + dist.magnitude);
            GetComponent<Rigidbody2D>().AddForce(magnitude * 100 * dist.normalized);
        }
        GetComponent<Rigidbody2D>().AddForce(redStarForce);
        redStarForce = Vector2.zero;
    }


    /// <summary>
    /// The same three outcomes as a black star; the spike is always destroyed and also removed from
    /// GameEngine.gMapObjects, even when the shield absorbs the hit.
    /// </summary>
    void SpikeCollision(Transform col)
    {
        Instantiate(SpikeBreak, col.gameObject.transform.position, Quaternion.identity);
        GameEngine.gMapObjects.Remove(col.gameObject);
        Destroy(col.gameObject);
        if (transform.gameObject.layer == 8)
        {
            Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
            if (Global.isSFX)
                Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
            GameEngine.gMapObjects.Remove(transform.gameObject);
            Destroy(transform.gameObject);
        }
        else if (GameEngine.bShield && bShieldAlive)
        {
            shieldEffect.GetComponent<Animator>().SetTrigger("Damage");
            if (!bCrush)
            {
                bCrush = true;
                StartCoroutine(ShieldTimer());
            }
        }
        else
        {
            KillFox();
        }

    }

    /// <summary>
    /// Deactivating the fox stops its FixedUpdate, so later steps cannot run KillFox again;
    /// FailStage is called last, after the death effect and the playerDeath flag are in place.
    /// </summary>
    void KillFox()
    {
        GameEngine.audiosource.loop = false;
        Data.SaveData("TotalDeaths");
        GameEngine.playerDeath = true;
        GameEngine.Fox_Fire.SetActive(false);
        Instantiate(DeathEffect, transform.gameObject.transform.position, Quaternion.identity);
        if (Global.isSFX)
            Global.SFX.PlayOneShot(SoundManager.audioResource[24]);
        gameObject.SetActive(false);
        gameEngine.FailStage();
    }

    /// <summary>
    /// After one second, if bCrush is still set, the shield is switched off for every Player, its
    /// child object is hidden and the break effect spawns.
    /// </summary>
    IEnumerator ShieldTimer()
    {
        yield return new WaitForSeconds(1);
        if (bCrush)
        {
            bShieldAlive = false;
            GameEngine.bShield = false;
            transform.FindChild("Shield").gameObject.SetActive(GameEngine.bShield);
            Instantiate(shieldBreak, transform.localPosition, Quaternion.identity);
            yield return null;
        }
    }

    /// <summary>
    /// The key's third name segment is its index in GameEngine.bBlueStar. The AND over all flags is
    /// true only when every key has been taken, e.g. flags [true, false, true] give false. The
    /// goal's animator trigger and CircleCollider2D are turned on at that point.
    /// </summary>
    void AcquireStarKey(Transform col, string[] name)
    {
        Instantiate(KeyGetEffect, col.gameObject.transform.position, Quaternion.identity);
        GameEngine.bBlueStar[int.Parse(name[2])] = true;
        bool bNext = true;
        foreach (bool b in GameEngine.bBlueStar)
        {
            bNext &= b;
        }
        if (bNext) //если все звезды(ключи) из сет собраны, тогда открываем победную звезду
        {
            if (Global.isSFX)
                Global.SFX.PlayOneShot(SoundManager.audioResource[35]);
            GameEngine.GoalTrigger.GetComponent<Animator>().SetTrigger("Transform");
            GameEngine.GoalTrigger.GetComponent<CircleCollider2D>().enabled = true;
        }
        Destroy(col.gameObject);
    }

    /// <summary>
    /// Caps speed at 70 units per second; static bodies are skipped.
    /// </summary>
    void MaxSpeed()
    {
        if (rg.bodyType != RigidbodyType2D.Static)
            rg.velocity = Vector3.ClampMagnitude(rg.velocity, 70f);
    }

    /// <summary>
    /// The playable box is x from -5.5 to fBoundOffset and y from -21.5 to 20. The fox leaving it
    /// dies through KillFox. A clone is only deactivated, not destroyed, when it leaves the box,
    /// when the stage is cleared, or after the fox has died.
    /// </summary>
    void CheckAlive()
    {
        if (gameObject.layer == 10)
        {
            if (gameObject.transform.position.x < -5.5f || gameObject.transform.position.x > fBoundOffset || gameObject.transform.position.y < -21.5f || gameObject.transform.position.y > 20f)
            {
                KillFox();
            }
        }
        else
        {
            if (gameObject.transform.position.x < -5.5f || gameObject.transform.position.x > fBoundOffset || gameObject.transform.position.y < -21.5f || gameObject.transform.position.y > 20f)
            {
                Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
                if (Global.isSFX)
                    Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
                gameObject.SetActive(false);
            }

            else if (GameEngine.stageClear)
            {
                Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
                if (Global.isSFX)
                    Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
                gameObject.SetActive(false);
            }

            else if (GameEngine.playerDeath)
            {
                Instantiate(CloneDeathEffect, transform.gameObject.transform.position, Quaternion.identity);
                if (Global.isSFX)
                    Global.SFX.PlayOneShot(SoundManager.audioResource[22]);
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then makes the body kinematic and starts ring emission;
    /// ringEffect must already be assigned.
    /// </summary>
    IEnumerator StartMoving()
    {
        Debug.Log("Start Moving");
        yield return new WaitForEndOfFrame();
        rg.isKinematic = true;
        ringEffect.enableEmission = true;
    }

    /// <summary>
    /// Before the game starts the fox body is put to sleep every step and ring emission is on. In
    /// play modes its collider is also off until start, while editor modes leave the collider
    /// alone.
    /// </summary>
    void PlayerStatus()
    {
        if (gameObject.layer == 10)
        {
            if (Global.nMode == Global.Mode.Game || Global.nMode == Global.Mode.MapEditor_Play || Global.nMode == Global.Mode.CustomMap_Play)
            {
                if (!GameEngine.bGameStart)
                {
                    rg.Sleep();
                    transform.GetComponent<CircleCollider2D>().enabled = false;
                    ringEffect.enableEmission = true;
                }
                else
                {
                    transform.GetComponent<CircleCollider2D>().enabled = true;
                    ringEffect.enableEmission = false;
                }
            }
            else if (Global.nMode == Global.Mode.MapEditor_New || Global.nMode == Global.Mode.MapEditor_Edit || Global.nMode == Global.Mode.MapEditor_Edit_Camera)
            {
                if (!GameEngine.bGameStart)
                {
                    rg.Sleep();
                    ringEffect.enableEmission = true;
                }
                else
                {
                    ringEffect.enableEmission = false;
                }
            }
        }
        if (Global.nSelectedSkin == 2)
        {
            // Skin 2 tilts the cloud particles by the body's z angle plus 45, mirrored by facing,
            // e.g. z = 30 gives 75 when facing left and 15 when facing right.
            if (transform.localScale.x < 0) //Left
                transform.FindChild("CloudParticle").transform.localEulerAngles = new Vector3(0, 0, gameObject.transform.eulerAngles.z + 45f);
            else if (transform.localScale.x >= 0) //Right
                transform.FindChild("CloudParticle").transform.localEulerAngles = new Vector3(0, 0, gameObject.transform.eulerAngles.z * -1 + 45f);
        }

        // Counts as stopped when spin is within ±1 and velocity equals zero while the game runs.
        // Any movement resets the sit state and timer, and the rolling pose plays first if the
        // body had been sitting.
        if (gameObject.GetComponent<Rigidbody2D>().angularVelocity >= -1 && gameObject.GetComponent<Rigidbody2D>().angularVelocity <= 1
            && gameObject.GetComponent<Rigidbody2D>().velocity == Vector2.zero && GameEngine.bGameStart)
        {
            bStop = true;
        }
        else
        {
            if (bSit && bStop)
                FoxTransformPose();
            bTransform = false;
            bStop = false;
            bSit = false;
            sitTimer = 3f;
        }
    }

    /// <summary>
    /// The first call on the fox plays the rolling pose and subscribes FoxTransformSkin to the
    /// Spine event. Later calls only act when the current animation is a sit or swim one. Each call
    /// subscribes the handler again. For other layers nothing happens, because bStartPose is only
    /// set in the fox branch.
    /// </summary>
    public void FoxTransformPose()
    {
        if (!bStartPose && gameObject.layer == 10)
        {
            if (Global.activeLevel.nTerrain == 3 || Global.activeLevel.nTerrain == 4 || Global.activeLevel.nTerrain == 8 || Global.activeLevel.nTerrain == 9)
            {
                spineAnim.state.SetAnimation(0, "SwimRolling", false);
            }
            else
            {
                spineAnim.state.SetAnimation(0, "Rolling", false);
            }
            spineAnim.AnimationState.Event += FoxTransformSkin;
            bStartPose = true;
        }
        else if (bStartPose)
        {
            if (spineAnim.AnimationName == "SitIdle" || spineAnim.AnimationName == "Sit")
            {
                spineAnim.state.SetAnimation(0, "SitRolling", false);
                spineAnim.AnimationState.Event += FoxTransformSkin;
            }
            else if (spineAnim.AnimationName == "Swim" || spineAnim.AnimationName == "RollingSwim")
            {
                spineAnim.state.SetAnimation(0, "SwimRolling", false);
                spineAnim.AnimationState.Event += FoxTransformSkin;
            }
            
        }
    }

    /// <summary>
    /// On the "TransformSkin" event the skeleton is reloaded, then the skin flips between FoxParts
    /// and RollingFox for the fox, or between Clone and RollingClone for clones. Skin 2 also swaps
    /// which particle system emits. bTransform stops any further events from flipping it back until
    /// PlayerStatus sees movement.
    /// </summary>
    void FoxTransformSkin(TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "TransformSkin" && !bTransform)
        {
            spineAnim.skeletonDataAsset.Clear();
            spineAnim.Initialize(true);
            if (gameObject.layer == 10)
            {
                if (spineAnim.skeleton.Skin.Name == "FoxParts")
                {
                    if (Global.nSelectedSkin == 2)
                    {
                        transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = true;
                        transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = false;
                    }
                    spineAnim.skeleton.SetSkin("RollingFox");
                    spineAnim.skeleton.SetSlotsToSetupPose();
                    bTransform = true;
                }
                else if (spineAnim.skeleton.Skin.Name == "RollingFox")
                {
                    if (Global.nSelectedSkin == 2)
                    {
                        transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = false;
                        transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = true;
                    }
                    spineAnim.skeleton.SetSkin("FoxParts");
                    spineAnim.skeleton.SetSlotsToSetupPose();
                    bTransform = true;
                }
            }
            else
            {
                if (spineAnim.skeleton.Skin.Name == "Clone")
                {
                    if (Global.nSelectedSkin == 2)
                    {
                        transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = true;
                        transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = false;
                    }
                    spineAnim.skeleton.SetSkin("RollingClone");
                    spineAnim.skeleton.SetSlotsToSetupPose();
                    bTransform = true;
                }
                else if (spineAnim.skeleton.Skin.Name == "RollingClone")
                {
                    if (Global.nSelectedSkin == 2)
                    {
                        transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = false;
                        transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = true;
                    }
                    spineAnim.skeleton.SetSkin("Clone");
                    spineAnim.skeleton.SetSlotsToSetupPose();
                    bTransform = true;
                }
            }
        }
    }

    /// <summary>
    /// Time.deltaTime returns the fixed step inside FixedUpdate, e.g. a 0.02 s step reaches Sit
    /// after 150 still steps; Sit runs once per stop because bSit then stays true.
    /// </summary>
    private void SitTimer()
    {
        if (bStop && !bSit)
        {
            sitTimer -= Time.deltaTime;
            if (sitTimer <= 0f)
            {
                Sit();
                bSit = true;
                sitTimer = 3f;
            }
        }
    }


    /// <summary>
    /// The fox reloads its skeleton and takes the FoxParts skin, while clones take the Clone skin
    /// without a reload. Both play a one-shot sit (or RollingSwim on terrain 3, 4, 8, 9) followed
    /// by a looping idle.
    /// </summary>
    void Sit()
    {
        if (gameObject.layer == 10)
        {
            if (Global.nSelectedSkin == 2)
            {
                transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = false;
                transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = true;
            }
            spineAnim.skeletonDataAsset.Clear();
            spineAnim.Initialize(true);
            spineAnim.skeleton.SetSkin("FoxParts");
            spineAnim.skeleton.SetSlotsToSetupPose();
            if (Global.activeLevel.nTerrain == 3 || Global.activeLevel.nTerrain == 4 || Global.activeLevel.nTerrain == 8 || Global.activeLevel.nTerrain == 9)
            {
                spineAnim.state.SetAnimation(0, "RollingSwim", false);
                spineAnim.state.AddAnimation(0, "Swim", true, 0f);
            }
            else
            {
                spineAnim.state.SetAnimation(0, "Sit", false);
                spineAnim.state.AddAnimation(0, "SitIdle", true, 0f);
            }
        }
        else
        {
            if (Global.nSelectedSkin == 2)
            {
                transform.FindChild("Particle").GetComponent<ParticleSystem>().enableEmission = false;
                transform.FindChild("CloudParticle").GetComponent<ParticleSystem>().enableEmission = true;
            }
            spineAnim.skeleton.SetSkin("Clone");
            spineAnim.skeleton.SetSlotsToSetupPose();
            if (Global.activeLevel.nTerrain == 3 || Global.activeLevel.nTerrain == 4 || Global.activeLevel.nTerrain == 8 || Global.activeLevel.nTerrain == 9)
            {
                spineAnim.state.SetAnimation(0, "RollingSwim", false);
                spineAnim.state.AddAnimation(0, "Swim", true, 0f);
            }
            else
            {
                spineAnim.state.SetAnimation(0, "Sit", false);
                spineAnim.state.AddAnimation(0, "SitIdle", true, 0f);
            }
        }

        // Sets the animation child's rotation from the body's z angle, negated when facing right,
        // e.g. body z = 90 gives 90 facing left and -90 facing right.
        if (transform.localScale.x < 0) //Left
            spineAnim.transform.localEulerAngles = new Vector3(0, 0, gameObject.transform.eulerAngles.z);
        else if (transform.localScale.x >= 0) //Right
            spineAnim.transform.localEulerAngles = new Vector3(0, 0, gameObject.transform.eulerAngles.z * -1);
    }
}
