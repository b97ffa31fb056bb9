/*
 * Activates the dialogue object and permits the character's movement ability the first time any
 * Enemy-tagged health takes damage.
 */
using MoreMountains.Tools;
using MoreMountains.TopDownEngine;
using UnityEngine;

public class l2_dialogue : MonoBehaviour, MMEventListener<MMDamageTakenEvent>
{
    [SerializeField] GameObject dialogueActivation;
    [SerializeField] CharacterMovement characterMovement;

    public void OnMMEvent(MMDamageTakenEvent damageTakenEvent)
    {
        // An already active dialogue object means this work is done, so later damage events change
        // nothing.
        if (dialogueActivation.activeSelf)
            return;
        if (damageTakenEvent.AffectedHealth.CompareTag("Enemy"))
        {
            dialogueActivation.SetActive(true);
            characterMovement.AbilityPermitted = true;
         
        }
    }

    private void OnEnable()
    {
        this.MMEventStartListening<MMDamageTakenEvent>();
    }
    
    private void OnDisable()
    {
        this.MMEventStopListening<MMDamageTakenEvent>();
    }
}
