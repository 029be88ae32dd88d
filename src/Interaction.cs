/*
 * Marks an object the player can interact with. On Start it finds the object named Player,
 * registers itself in that player's InteractHandler and subscribes to the input action. The
 * handler decides which single Interaction is shown through SetShown, which raises onShown or
 * onHidden on each change. Pressing the input raises onInteract only on the shown one, and not
 * while time is paused. While above zero, the disable counter or the player's noInteract counter
 * withholds the prompt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class Interaction : MonoBehaviour
{
    [Header("References")]
    public InputActionReference inputAction;
    public int disable;
    [HideInInspector] public int timesInteracted;

    [Header("Stats")]
    public float interactDistance = 5;

    [Header("Interact")]
    public bool isCurrentlyShown;
    public UnityEvent onInteract;
    public UnityEvent onShown;
    public UnityEvent onHidden;

    [HideInInspector] public Player player;
    [HideInInspector] public Character playerChar;
    InteractHandler interactHandler;

    [HideInInspector] public float lastDistance;

    void Start()
    {
        // Subscribed here and removed in OnDestroy, so each instance listens to the action until
        // it is destroyed.
        inputAction.action.started += InteractEvent;
        GameObject playerObj = GameObject.Find("Player");
        player = playerObj.GetComponent<Player>();
        playerChar = playerObj.GetComponent<Character>();
        interactHandler = playerObj.GetComponent<InteractHandler>();
        interactHandler.interactions.Add(this);
    }

    /// <summary>
    /// Hides the prompt and stops listening before leaving. The removal tolerates a handler that is
    /// already gone.
    /// </summary>
    void OnDestroy(){
        onHidden.Invoke();
        inputAction.action.started -= InteractEvent;
        try
        {
            interactHandler.interactions.Remove(this);
        }
        catch{}
    }

    public void InteractEvent(InputAction.CallbackContext context){
        if(Time.timeScale == 0f){ return; }
        Interact();
    }

    public void SetShown(bool shouldShow){
        // Repeated calls with the same state raise no event.
        if(shouldShow == isCurrentlyShown){ return; }
        isCurrentlyShown = shouldShow;
        if(shouldShow){
            onShown.Invoke();
        }
        else{
            onHidden.Invoke();
        }
    }

    /// <summary>
    /// Stores the distance for the handler's sort, but only when the disable, noInteract and alive
    /// checks pass.
    /// </summary>
    public bool canInteract(){
        if(player == null || disable > 0 || player.noInteract > 0 || !playerChar.isAlive){ return false; }
        float distance = Vector3.Distance(player.transform.position, transform.position);
        lastDistance = distance;
        if(distance <= interactDistance){ return true; }
        return false;
    }
    
    public void Interact(){
        // Input for a prompt that is not shown is ignored.
        if(isCurrentlyShown){
            timesInteracted++;
            onInteract.Invoke();
        }
    }
}
