/*
 * Plays named sounds through AudioManager when another collider enters this object's trigger or
 * collides with it, using each entry in soundGroups whose tag or physic material matches. Both
 * handlers share the triggered flag, so with triggerOnce set only the first matching contact of
 * either kind plays a sound until EndDemoListener clears it.
 */
using UnityEngine;
using System;

public class ContactEffects : MonoBehaviour {

    //I N S P E C T O R    V A R S
    public ContactSoundGroup[] soundGroups;
    public bool mover;
    public bool triggerOnce = true;



    //P R I V A T E    V A R S
    bool triggered;    

    void OnTriggerEnter(Collider otherCollider) {
        foreach (ContactSoundGroup contactSoundGroup in soundGroups) {
            // Only groups whose type is OnTriggerEnter respond here.
            if (contactSoundGroup.type == CollisionType.OnTriggerEnter) {
                // A group matches on an equal tag, on an empty incomingTag, which matches any
                // collider, or on an equal physic material.
                if (
                    otherCollider.tag == contactSoundGroup.incomingTag ||
                    contactSoundGroup.incomingTag == String.Empty ||
                    contactSoundGroup.incomingPhysicMaterial == otherCollider.material) {

                    // Contacts in the first second of play make no sound and leave triggered
                    // unset.
                    if (Time.time > 1) {
                        float vol = 1;
                        // A volumeOverride of zero or below falls back to 1: 0.4 plays at 0.4, 0
                        // plays at 1.
                        if (contactSoundGroup.volumeOverride > 0) {
                            vol = contactSoundGroup.volumeOverride;
                        }

                        // Same as !triggered || !triggerOnce; with triggerOnce on and two matching
                        // groups, only the first plays because the flag is set right after it.
                        if ((!triggered && triggerOnce) || !triggerOnce) {
                            AudioManager.PlaySound(contactSoundGroup.sound, transform, vol);
                        }
                        triggered = true;                        

                        
                    }
                    
                }
            }
        }
    }

    void OnCollisionEnter(Collision c) {
        foreach (ContactSoundGroup contactSoundGroup in soundGroups) {
            // Every group is checked regardless of its type, but only when this object has a
            // Rigidbody; the sound is placed at the other collider's transform.
            if (GetComponent<Rigidbody>() != null) {
                if (
                    c.collider.tag == contactSoundGroup.incomingTag ||
                    contactSoundGroup.incomingTag == String.Empty ||
                    contactSoundGroup.incomingPhysicMaterial == c.collider.material) {

                    float vol = 1;
                    if (contactSoundGroup.volumeOverride > 0) {
                        vol = contactSoundGroup.volumeOverride;
                    }

                    if ((!triggered && triggerOnce) || !triggerOnce) {
                        AudioManager.PlaySound(contactSoundGroup.sound, c.transform, vol);
                    }
                    triggered = true;
                    
                }
            }
        }
    }

    void PlayContactSoundFromCollider(Collision c, ContactSoundGroup csg, Transform transform) {
        if (Time.time > 1) {
            AudioManager.PlaySound(csg.sound, transform);
            
        }
    }

    void EndDemoListener() {
        this.triggered = false;
    }

    

    [Serializable]
    public class ContactSoundGroup {
        public CollisionType type;
        public string sound;
        public string incomingTag;
        public PhysicMaterial incomingPhysicMaterial;
        public Source source;
        public float volumeOverride = 1f;

        public enum Source { 
            ThisTransform, 
            Loudspeaker, 
            ThatTransform, 
            ContactPoint 
        }
    }

    public enum CollisionType { 
        OnTriggerEnter,
        OnCollisionEnter
    }
}
