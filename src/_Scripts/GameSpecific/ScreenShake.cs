/*
 * Run as a coroutine, this jitters the main camera in x and y around where it stood when the shake
 * began, with one new random offset per frame for duration seconds, and then puts the camera back
 * exactly there.
 */
using UnityEngine;
using System.Collections;

public class ScreenShake : MonoBehaviour {

    public float duration;
    public float magnitude;

    public IEnumerator Shake() {

        float elapsed = 0f;
        print("boloc");

        Vector3 originalCamPos = Camera.main.transform.position;

        while (elapsed < duration) {

            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // Full strength for the first 75% of duration, then fading linearly to zero; at 87.5%
            // elapsed, 4 * 0.875 - 3 = 0.5, so damper is 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

            yield return null;
        }

        Camera.main.transform.position = originalCamPos;
    }
}
