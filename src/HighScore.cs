/*
 * Holds the best score as an asset that outlives scene reloads.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "DUUNARI/HighScore")]
public class HighScore : ScriptableObject
{
    public int playerHighScore;
}
