/*
 * Shared asset that links lamps to the game controller: lamps register on Start, and the
 * controller and lamp loops query it for counts and random picks. Lamp events are forwarded to the
 * one registered controller. Because the asset outlives any scene, its list must be cleared before
 * a reload.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "DUUNARI/LampEventSystemSO")]
public class LampEventSystem : ScriptableObject
{
    /// <summary>
    /// Kept out of serialization so runtime lamp references are not saved into the asset.
    /// </summary>
    [System.NonSerialized]
    private List<Lamp> m_registeredLamps = new List<Lamp>();
    /// <summary>
    /// Holds one controller; a later RegisterGameController call replaces it.
    /// </summary>
    private GameController m_GameController;

    public void RegisterLamp(Lamp lamp)
    {
        if(lamp == null)
        {
            Debug.LogError("RegisterLamp -> null lamp given");
            return;
        }
        m_registeredLamps.Add(lamp);
    }

    //clears all registered lamps, needed when scene is reloaded
    public void RemoveRegisteredLamps()
    {
        m_registeredLamps.Clear();
    }

    public void RegisterGameController(GameController gameController)
    {
        Debug.Log("RegisterGameController -> gameController:" + gameController);
        m_GameController = gameController;
    }

    public void LampEnabledEvent(Lamp lamp)
    {
        Debug.Log("Player enabled lamp:" + lamp);
        if(m_GameController != null)
        {
            m_GameController.LampEnabledHandler();
        }
    }

    public void LampRemovedEvent(Lamp lamp)
    {
        Debug.Log("Player enabled lamp:" + lamp);
        if(m_GameController != null)
        {
            m_GameController.LampRemovedHandler();
        }
    }

    public void DebugPrint()
    {
        foreach (Lamp lamp in m_registeredLamps)
        {
            Debug.LogError("Lamp:" + lamp + " State:" + lamp.isSwitchOn());
        }
        Debug.LogError("Lamp count:" + m_registeredLamps.Count);
    }

    public Lamp GetRandomLamp()
    {
        Debug.Log("GetRandomLamp called");
        if(m_registeredLamps.Count <= 0)
        {
            Debug.LogWarning("LampEventSystem::getRandomLamp -> No registered lamps");
            return null;
        }
        // The int overload of Random.Range excludes the maximum, so the index always falls within
        // the list.
        return m_registeredLamps[UnityEngine.Random.Range(0, m_registeredLamps.Count)];
    }
    
    public Lamp GetRandomEnabledLamp()
    {
        if(m_registeredLamps.Count <= 0)
        {
            Debug.LogWarning("LampEventSystem::getRandomLamp -> No registered lamps");
            return null;
        }

        // Makes eleven random tries (i from 0 to 10) and returns the first switched-off lamp, or
        // null if all tries hit lit lamps.
        for(int i = 0; i <= 10; i++)
        {
            Lamp randomLamp = m_registeredLamps[UnityEngine.Random.Range(0, m_registeredLamps.Count)];
            if(!randomLamp.isSwitchOn())
            {
                return randomLamp;
            }
        }
        return null;
    }

    /// <summary>
    /// GameController ends the round when this reaches zero.
    /// </summary>
    public int GetEnabledLampCount()
    {
        int lampCount = 0;

        foreach (Lamp lamp in m_registeredLamps)
        {
            if(lamp.isSwitchOn())
            {
                lampCount += 1;
            }
        }

        return lampCount;
    }


    public int GetRegisteredLampCount()
    {
        return m_registeredLamps.Count;
    }
}
