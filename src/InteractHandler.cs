/*
 * Picks the single nearest available Interaction each frame and keeps only its prompt shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractHandler : MonoBehaviour
{
    public List<Interaction> interactions = new List<Interaction>();
    public Interaction current;
    Interaction newCurrent;
    
    void LateUpdate()
    {
        // The candidate list is rebuilt each frame; canInteract also refreshes lastDistance, which
        // the sort uses to put the nearest candidate first.
        List<Interaction> allInteractions = new List<Interaction>();
        newCurrent = null;
        // While time is paused no interaction is chosen, so any prompt that is shown gets hidden.
        if(Time.timeScale > 0f){
            foreach(Interaction interact in interactions){
                if(interact.canInteract()){
                    allInteractions.Add(interact);
                }
            }
            //Find closest
            if(allInteractions.Count > 0){
                if(allInteractions.Count > 1){
                    //Lesser -> Greater
                    allInteractions.Sort(delegate(Interaction a, Interaction b){ 
                        if(a.lastDistance < b.lastDistance){
                            return -1;
                        }
                        else if(a.lastDistance > b.lastDistance){
                            return 1;
                        }
                        return 0;
                    });
                }
                newCurrent = allInteractions[0];
            }
        }
        // The old prompt is hidden before the new one is shown, and nothing changes while the
        // nearest one stays the same.
        if(newCurrent == null || newCurrent != current){
            if(current != null){
                current.SetShown(false);
            }
            if(newCurrent != null){ 
                current = newCurrent; 
                newCurrent.SetShown(true);
            }
            else{
                current = null;
            }
        }
    }
}
