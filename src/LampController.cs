/*
 * Switches off a random registered lamp every cooldownTime seconds after an initial waitTime, when
 * RunnerEnabled is set at Start. It runs its own coroutine, separate from the loop in
 * GameController. Pressing F1 logs every lamp's state through the event system.
 */
using UnityEngine;

public class LampController : MonoBehaviour
{
    public float cooldownTime = 10.0f;
    public float waitTime = 1.0f;
    public bool RunnerEnabled = true;
    public LampEventSystem lampEventSystem;


    void Start()
    {
        // Checked only once in Start; changing RunnerEnabled later neither starts nor stops the
        // loop.
        if(RunnerEnabled)
        {
            StartCoroutine(Runner());
        }
    }

    System.Collections.IEnumerator Runner() 
    {
        yield return new WaitForSeconds(waitTime);
        while (true) 
        {
            Debug.Log("Cooldown below zero");

            // May return an already-off lamp or null when none are registered; both cases leave
            // lamps unchanged this cycle.
            Lamp randomLamp = lampEventSystem.GetRandomLamp();

            if(randomLamp != null)
            {
                Debug.Log("Shutting down lamp");
                randomLamp.SwitchOff();
            }
            else
            {
                Debug.Log("GetRandomLamp returned null");                
            }
           
            yield return new WaitForSeconds(cooldownTime);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            Debug.LogError("LampController debug test");
            lampEventSystem.DebugPrint();  
        }
    }
}
