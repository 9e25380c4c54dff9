/*
 * Flickers a Light by pulling its intensity each frame toward a random value between 3 below and 7
 * above its starting intensity.
 */
using UnityEngine;

public class FogoSrc : MonoBehaviour
{

    private Light luz;

    private float max;

    // Use this for initialization
    void Start()
    {

        luz = GetComponent<Light>();

        max = luz.intensity;

    }

    void LateUpdate()
    {

        float rnd = Random.Range(max - 3, max + 7);

        // The blend factor 100 × deltaTime reaches 1 at 100 fps or less, so at those rates the
        // intensity jumps straight to the random value.
        luz.intensity = Mathf.Lerp(luz.intensity, rnd, 100f * Time.deltaTime);

    }
}
