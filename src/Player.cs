/*
 * Moves the player between linked nodes and triggers bulb actions on the current node. Each frame
 * handles at most one newly pressed button, in the order Up, Down, Right, Left, Fire1, Fire2.
 * IsButtonDown reports whether any of those buttons is held.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Node Current;
    private bool WaitForInput = true;

    private void MoveIfNodeExists(Node node)
    {
        // The implicit bool check treats a missing neighbour as no move, leaving the player at the
        // grid edge.
        if (!node) { 
            return; 
        }

        Current = node;
    }

    public bool IsButtonDown()
    {
        // Uses GetButton for held buttons, unlike Update's GetButtonDown, so Node can tell when
        // all are released.
        return Input.GetButton("Up")
            || Input.GetButton("Down")
            || Input.GetButton("Left")
            || Input.GetButton("Right")
            || Input.GetButton("Fire1")
            || Input.GetButton("Fire2");
    }

    void Update()
    {
        if (Input.GetButtonDown("Up")) {
            MoveIfNodeExists(Current.Up);
        } else if (Input.GetButtonDown("Down")) {
            MoveIfNodeExists(Current.Down);
        } else if (Input.GetButtonDown("Right")) {
            MoveIfNodeExists(Current.Right);
        } else if (Input.GetButtonDown("Left")) {
            MoveIfNodeExists(Current.Left);
        } else if (Input.GetButtonDown("Fire1")) {
            Current.OnRemoveBulb();
        } else if (Input.GetButtonDown("Fire2")) {
            Current.OnAttachBulb();
        }

        WaitForInput = !IsButtonDown();
    }
}
