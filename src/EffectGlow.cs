/*
 * Plays a repeating shine sweep across a sprite. On enable it gives the sprite renderer its own
 * material copy, then starts a coroutine that waits, moves the "_ShineLocation" shader value from
 * 0 up to 1 a step per frame, and resets it. Disabling the component stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EffectGlow : MonoBehaviour
{
    [SerializeField] float timeRepeat;
    Material material;
    [SerializeField] bool randomShine = true;

    [SerializeField] float speedLight = 1;

    private void Start()
    {
    }
    private void OnEnable()
    {
        if (material == null)
        {
            // The copy keeps shine changes on this sprite from showing on others that share the
            // material; the null check makes this happen only on the first enable.
            GetComponent<SpriteRenderer>().material = Instantiate(GetComponent<SpriteRenderer>().material);
            material = GetComponent<SpriteRenderer>().material;
        }
        StartCoroutine(LightControl(material));
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
    IEnumerator LightControl(Material material)
    {
        float light = 0;
        while (enabled)
        {
            if (randomShine)
            {
                // The int overload of Random.Range excludes its maximum, so the wait is a whole 5
                // to 9 seconds.
                yield return new WaitForSeconds(Random.Range(5, 10));
            }
            else
            {
                yield return new WaitForSeconds(timeRepeat);
            }

            while (light < 1)
            {
                material.SetFloat("_ShineLocation", light);
                // With speedLight 1 the step is 0.04, so one sweep takes about 25 frames.
                light += 0.04f * speedLight;
                yield return null;
            }
            light = 0;
            material.SetFloat("_ShineLocation", light);
            yield return null;
        }
    }
}
