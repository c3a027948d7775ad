/*
 * Represents one position on the player's grid, linked to neighbours in four directions and
 * optionally to a lamp. Player calls OnRemoveBulb and OnAttachBulb on its current node. Update
 * brightens the idle or bulb-changing sprite on the node the player stands on and dims the rest.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
    public Node Left;
    public Node Right;
    public Node Up;
    public Node Down;

    public Lamp Lamp;
    public Player PlayerObject;

    public SpriteRenderer Idle;
    public SpriteRenderer ChangingBulb;

    private Color ActiveColor = Color.white;
    public Color DimmedColor;

    /// <summary>
    /// Stays true from a bulb action until every player button is released, keeping the changing
    /// sprite lit meanwhile.
    /// </summary>
    private bool IsChangingBulb;

    private bool IsActive()
    {
        return PlayerObject.Current.gameObject == this.gameObject;
    }

    public void OnRemoveBulb()
    {
        // The implicit bool check treats a missing or destroyed lamp as absent; only an off lamp
        // can lose its bulb.
        if (!Lamp || Lamp.isSwitchOn())
        {
            return;
        }

        IsChangingBulb = true;
        Lamp.RemoveBulb();
    }

    public void OnAttachBulb()
    {
        // Attaching needs a lamp that is off and has no bulb, matching the check in Lamp.SwitchOn.
        if (!Lamp || Lamp.isSwitchOn() || Lamp.HasBulb())
        {
            return;
        }

        IsChangingBulb = true;
        Lamp.SwitchOn();
    }

    void Start()
    {
    
    }

    void Update()
    {
        if (!PlayerObject.IsButtonDown())
        {
            IsChangingBulb = false;
        }

        Idle.color = IsActive() && !IsChangingBulb ? ActiveColor : DimmedColor;
        ChangingBulb.color = IsActive() && IsChangingBulb ? ActiveColor : DimmedColor;
    }
}
