/*
 * Drives the player each frame: WASD input becomes a camera-relative direction that sets the
 * Rigidbody velocity, and the body turns toward the point the mouse ray hits. A timed dodge sets
 * its own velocity and adds a health modifier, which is removed when the dodge ends, followed by a
 * cooldown. Integer counters let several sources block dodging, interacting or automatic turning
 * at once. On death, a coroutine saves best scores and then runs a timed fade sequence before
 * loading the title scene. The input handlers (Move, DodgeInputAction, SpawnInventory) take Input
 * System callback contexts, while cheat keys use the legacy Input class.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.VFX;

public class Player : MonoBehaviour
{
    [Header("Dodge")]
    public float dodgeLength = 0.5f;
    /// <summary>
    /// Multiplies the unit dodge direction, so the dodge speed on the ground is this value in units
    /// per second.
    /// </summary>
    public float dodgeMoveSpeed = 15f;
    /// <summary>
    /// Seconds after a dodge ends before another one is allowed; DodgeCooldown waits this long.
    /// </summary>
    public float dodgeCooldown = .4f;
    [Header("Settings")]
    public float slerpSpeed = 10;
    [HideInInspector]
    public float slerpMult = 1;

    /// <summary>
    /// Set by Dodge and cleared by StopDodge; while it is true, Update uses dodgeVel instead of
    /// walking input.
    /// </summary>
    public bool isDodging = false;
    public bool onDodgeCooldown = false;
    /// <summary>
    /// Whether dodging is disabled or not, an integer so more than one thing can disable it.
    /// </summary>
    public int noDodge = 0;
    [HideInInspector]
    public float currentDodgeTime = 0;
    /// <summary>
    /// Whether interacting is disabled or not, an integer so more than one thing can clear it.
    /// </summary>
    [HideInInspector]
    public int noInteract = 0;
    /// <summary>
    /// Disables the built in rotation function on the viewmodel so it can be handled manually.
    /// </summary>
    [HideInInspector]
    public int noSlerp = 0;
    /// <summary>
    /// The same instance is added to and removed from character.healthMods, so Remove finds exactly
    /// what Dodge added.
    /// </summary>
    DodgeMod dodgeMod = new DodgeMod();

    [Header("References")]
    public GameObject mapCam;
    public VisualEffect dodgeVFX;
    Character character;
    [HideInInspector]
    public Camera cam;
    public ParticleSystem walkingPart;

    [Header("Death")]
    Image gameFade;
    TMP_Text deathText;
    TMP_Text layerText;
    Rigidbody rb;
    Pause pause;
    Vector3 vel;
    /// <summary>
    /// Direction frozen when the dodge starts; x drives world x and y drives world z.
    /// </summary>
    Vector3 dodgeVel;
    Animator animator;
    /// <summary>
    /// Last yaw computed from the mouse, returned again when the cursor ray hits nothing.
    /// </summary>
    Quaternion lastMouseRot;
    /// <summary>
    /// True while walkingPart is playing, so Play and Stop are only called when moving starts or
    /// stops.
    /// </summary>
    bool walkPartCD = false;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        character = GetComponent<Character>();
        animator = GetComponentInChildren<Animator>();
        gameFade = GameObject.Find("GameFade").GetComponent<Image>();
        deathText = GameObject.Find("DeathText").GetComponent<TMP_Text>();
        layerText = GameObject.Find("LayerDeath").GetComponent<TMP_Text>();
        cam = Camera.main;
        pause = GameObject.Find("ScaleHUD").GetComponent<Pause>();
    }
    /// <summary>
    /// Movement, Rotation Actions, Cheat Codes
    /// </summary>
    void Update()
    {
        // Nothing moves or rotates while dead or paused; the else branch stops walking particles
        // and freezes idle animation instead, until play goes on.
        if (character.isAlive && Time.timeScale > 0)
        {
            animator.SetFloat("IdleSpeedMult", 1);
            #region Movement
            if (isDodging)
            {
                currentDodgeTime -= Time.deltaTime;
                // Keeps the current vertical velocity so gravity still applies during a dodge.
                rb.linearVelocity = new Vector3(dodgeVel.x * dodgeMoveSpeed, rb.linearVelocity.y, dodgeVel.y * dodgeMoveSpeed);
                animator.SetBool("IsMoving", false);
                if (currentDodgeTime <= 0)
                {
                    StopDodge();
                }
            }
            else if (!character.isStunned())
            {
                float currentMoveSpeed = character.GetMoveSpeed();
                // The mask's speedMult scales both horizontal parts of the velocity; without a
                // mask only the character's move speed is used.
                if (Inventory.equippedMask != null)
                {
                    rb.linearVelocity = new Vector3(vel.x * currentMoveSpeed * Inventory.equippedMask.speedMult, rb.linearVelocity.y, vel.y * currentMoveSpeed * Inventory.equippedMask.speedMult);
                }
                else
                {
                    rb.linearVelocity = new Vector3(vel.x * currentMoveSpeed, rb.linearVelocity.y, vel.y * currentMoveSpeed);
                }
                animator.SetBool("IsMoving", vel.magnitude > 0);
                animator.SetFloat("RunSpeedMult", character.moveSpeedMult);
            }
            else
            {
                animator.SetBool("IsMoving", false);
            }
            #endregion
            #region Rotation

            // Updated even when noSlerp is set, so the fallback rotation stays current for code
            // that handles turning by hand.
            lastMouseRot = GetMouseRotation();
            if (noSlerp == 0) transform.localRotation = Quaternion.Slerp(transform.localRotation, lastMouseRot, Time.deltaTime * (slerpSpeed * slerpMult));
            #endregion
            #region Particle Systems
            
            float walkingSpeed = rb.linearVelocity.magnitude;
            // The 0.5 threshold uses the full velocity, including falling, so a fast vertical
            // speed can also start the particles.
            if (walkingSpeed >= 0.5 && !walkPartCD)
            {
                walkingPart.Play();
                walkPartCD = true;
            }
            else if (walkingSpeed < 0.5 && walkPartCD)
            { 
                walkingPart.Stop();
                walkPartCD = false;
            }
            #endregion
        }
        else
        {
            walkingPart.Stop();
            walkPartCD = false;
            animator.SetBool("IsMoving", false);
            animator.SetFloat("IdleSpeedMult", 0);
        }
        #region CheatCodes
        // Cheat keys are checked outside the alive/paused check, so they work while dead or
        // paused; the return after Kill skips the reload check for that frame.
        if (Input.GetKeyDown(KeyCode.K) && Input.GetKey(KeyCode.LeftShift))
        {
            character.Kill();
            return;
        }
        if (Input.GetKeyDown(KeyCode.P) && Input.GetKey(KeyCode.LeftShift))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        #endregion
    }
    private void LateUpdate()
    {
        // Follows the player on x and z but keeps the map camera's own height.
        if (mapCam) mapCam.transform.position = new Vector3(transform.position.x, mapCam.transform.position.y, transform.position.z);
    }
    /// <summary>
    /// Read input for movement.
    /// </summary>
    /// <param name="context"></param>
    public void Move(InputAction.CallbackContext context)
    {
        // Stored as Vector2 data in a Vector3, so y holds the world z direction read by Update.
        vel = context.ReadValue<Vector2>();
        if (vel.magnitude > 0)
        {
            // Subtracts the camera yaw from the input angle. Example: input (0,1) is 90°, and with
            // camera yaw 90° the result is 0°, giving vel (1,0), so "up" moves along world +x. The
            // rebuilt vector always has length 1, so partial stick input still moves at full
            // speed.
            float thetaRads = Mathf.Atan2(vel.y, vel.x) - cam.transform.eulerAngles.y * Mathf.Deg2Rad;
            vel = new Vector2(Mathf.Cos(thetaRads), Mathf.Sin(thetaRads));
        }
    }
    public void SpawnInventory(InputAction.CallbackContext context)
    {
        // Acts only on the started phase, so holding the key opens the inventory once.
        if (context.started && Inventory.equippedMask != null)
        {
            UiManager.spawnInventory.Invoke();
        }
    }
    public void DodgeInputAction(InputAction.CallbackContext context)
    {
        if (!context.started)
        {
            return;
        }
        Dodge();
    }
    public void Dodge()
    {
        // A dodge is refused while one is already running, during cooldown, while any source holds
        // noDodge above zero, or after death.
        if (isDodging || onDodgeCooldown || noDodge > 0 || !character.isAlive)
        {

        }
        else
        {
            if (vel.magnitude > 0)
            {
                // Uses the movement direction at the moment of the press; later input does not
                // steer the dodge.
                dodgeVel = vel;
            }
            else
            {
                // When standing still, the dodge goes toward negative world x and negative z.
                dodgeVel = new Vector3(-0.71f, -0.71f, 0);
            }
            if (dodgeVFX) dodgeVFX.Play();
            AudioManager.Instance.PlaySound("dodge", transform, 0.86f, -1, 1, 0.6f);
            isDodging = true;
            currentDodgeTime = dodgeLength;
            // Removed again in StopDodge, so the modifier lasts only as long as the dodge.
            character.healthMods.Add(dodgeMod);
        }
    }
    void StopDodge()
    {
        // The guard stops a second call from starting an extra cooldown coroutine or removing the
        // modifier twice.
        if (isDodging == false)
            return;
        onDodgeCooldown = true;
        isDodging = false;
        currentDodgeTime = 0;
        character.healthMods.Remove(dodgeMod);
        StartCoroutine(DodgeCooldown());
    }
    IEnumerator DodgeCooldown()
    {
        yield return new WaitForSeconds(dodgeCooldown);
        onDodgeCooldown = false;
    }
    public void OnDeathEvent()
    {
        StartCoroutine(PlayerDeath());
    }
    IEnumerator PlayerDeath()
    {
        int myKills = LevelGeneration.playerKills;
        int myLayer = LevelGeneration.floor;

        // The default of -1 means the first run always saves, since the floor and kill counts it
        // is compared with are 0 or more.
        int highestLayer = PlayerPrefs.GetInt("HighestLayer", -1);
        int highestKills = PlayerPrefs.GetInt("HighestKills", -1);

        if (myLayer > highestLayer) PlayerPrefs.SetInt("HighestLayer", myLayer);

        if (myKills > highestKills) PlayerPrefs.SetInt("HighestKills", myKills);



        yield return new WaitForSeconds(0.75f);
        // Raises the pause block counter and then unpauses, so the death sequence plays with the
        // game running and the player cannot pause it.
        pause.noPause++;
        pause.SetPaused(false);
        float alpha = 0;
        // The fade rises at 0.5 per second, so it reaches 0.82 alpha after about 1.64 seconds.
        while (alpha <= 0.82f)
        {
            gameFade.color = new Color(0, 0, 0, alpha);
            yield return null;
            alpha += Time.deltaTime / 2;
        }
        yield return new WaitForSeconds(0.25f);
        deathText.enabled = true;

        // "Kill" gets "." for exactly one kill and "s." for any other count, including zero.
        layerText.text = "Survived to Layer " + myLayer + " with " + myKills + " Kill";
        layerText.enabled = true;
        if (myKills == 1)
        {
            layerText.text += ".";
        }
        else
        {
            layerText.text += "s.";
        }

        alpha = 0;
        // The texts fade in at one third of full alpha per second, about 3 seconds.
        while (alpha <= 1f)
        {
            deathText.color = new Color(1, 0, 0, alpha);
            layerText.color = new Color(1, 1, 1, alpha);
            yield return null;
            alpha += Time.deltaTime / 3;
        }
        yield return new WaitForSeconds(0.75f);
        // Continues the black fade from 0.82 to fully opaque at 0.2 per second, about 0.9 seconds.
        alpha = 0.82f;
        while (alpha <= 1f)
        {
            gameFade.color = new Color(0, 0, 0, alpha);
            yield return null;
            alpha += Time.deltaTime / 5;
        }
        alpha = 1;
        while (alpha >= 0)
        {
            deathText.color = new Color(1, 0, 0, alpha);
            layerText.color = new Color(1, 1, 1, alpha);
            yield return null;
            alpha -= Time.deltaTime / 2f;
        }

        // The fade-out loop stops at a small leftover alpha, so the texts are set fully
        // transparent here.
        deathText.color = new Color(1, 0, 0, 0);
        layerText.color = new Color(1, 1, 1, 0);

        yield return new WaitForSeconds(0.9f);
        SceneManager.LoadScene("Title");
    }
    public Quaternion GetMouseRotation()
    {
        Vector3 cursorPosition;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        // The ray is limited to 50 units; a miss keeps the previous rotation instead of turning.
        if (Physics.Raycast(ray, out RaycastHit raycastHit, 50))
        {
            cursorPosition = raycastHit.point;
            Vector3 direction = cursorPosition - transform.position;
            // Flattening y keeps the player upright and turns it only around the vertical axis.
            direction.y = 0;
            return Quaternion.LookRotation(direction);
        }
        else
        {
            return lastMouseRot;
        }
    }
}
