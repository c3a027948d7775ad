/*
 * Tracks one lamp through three states: lit, switched off with bulb, and bulb removed. Game loops
 * switch it off, the player removes the bulb, then attaches one to relight it, and the relight is
 * reported to the LampEventSystem for scoring. Update picks the sprite for the current state every
 * frame.
 */
using UnityEngine;

public class Lamp : MonoBehaviour
{
    bool LampEnabled = true;
    bool BulbRemoved = false;
    SpriteRenderer renderer;
    public Sprite OnSprite;
    public Sprite OffSprite;
    public Sprite NoBulbSprite;

    public LampEventSystem lampEventSystem;

    public bool isSwitchOn()
    {
        return LampEnabled;
    }

    public void RemoveBulb()
    {
        this.BulbRemoved = true;
        lampEventSystem.LampRemovedEvent(this);
    }

    public bool HasBulb()
    {
        return !BulbRemoved;
    }

    public void SwitchOff()
    {
        if (LampEnabled == false)
        {
            return;
        }
        
        Debug.Log("Lamp switched off");
        LampEnabled = false;
        // Clearing the flag means an off lamp must have its bulb removed before SwitchOn will
        // accept it.
        BulbRemoved = false;
    }

    public void SwitchOn()
    {
        // Only a lamp whose bulb was removed can be relit, which forces the remove-then-attach
        // sequence.
        if (BulbRemoved == false)
        {
            return;
        }

        LampEnabled = true;
        Debug.Log("Lamp switched off");

        lampEventSystem.LampEnabledEvent(this);
    }

    void Start()
    {
        lampEventSystem.RegisterLamp(this);
        this.renderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Lit takes priority, so the bulb flag is only consulted for off lamps.
        if(this.isSwitchOn())
        {
            this.renderer.sprite = OnSprite;
            return;
        }
        
        if(this.BulbRemoved)
        {   
            this.renderer.sprite = NoBulbSprite;
            return;
        }

        this.renderer.sprite = OffSprite;
    }

}
