/*
 * Runs the title menu. It blinks a prompt until Space is first pressed, then speeds up the blink
 * and turns it green, plays an FMOD one-shot, plays the Animator's "Intro" state and, two seconds
 * after the press, starts the game through Globals and hides this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuMaster : MonoBehaviour
{
    Animator anim;
    bool pressed;
    public Text blinker;
    float blinkSpeed;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        blinkSpeed = 0.4f;
        StartCoroutine(Blink());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && !pressed)
		{
            StartCoroutine(StartMenu());
            // pressed keeps a second Space press from restarting the sequence.
            pressed = true;
        }
    }
    IEnumerator StartMenu()
	{
        blinkSpeed = 0.1f;
        blinker.color = Color.green;
        FMODUnity.RuntimeManager.PlayOneShot("event:/City Level Up 1", Vector3.zero);
        yield return new WaitForSeconds(0.8f);
        anim.Play("Intro");
        yield return new WaitForSeconds(1.2f);
        Globals.instance.StartGame();
        gameObject.SetActive(false);
    }
    IEnumerator Blink()
	{
        while (gameObject.activeSelf)
        {
            blinker.enabled = false;
            // The prompt is hidden for 70% of blinkSpeed and shown for all of it, so 0.28 s off
            // and 0.4 s on, then 0.07 s and 0.1 s once started.
            yield return new WaitForSeconds(blinkSpeed*0.7f);
            blinker.enabled = true;
            yield return new WaitForSeconds(blinkSpeed);
        }
        
    }
}
