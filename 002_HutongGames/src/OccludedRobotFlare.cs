/*
 * Fades the attached light to zero while a collider on OccludingLayers lies within 200 units along
 * the direction opposite the camera's forward, and back to its starting intensity otherwise.
 * Occlusion is checked every 0.1 s of game time.
 */
using UnityEngine;

public class OccludedRobotFlare : MonoBehaviour 
{
	private const float Frequency = 0.1f;
    private const float InterpolationTime = 0.2f;

    public LayerMask OccludingLayers;

    private Light light;
    private Camera mainCam;

    private float baseValue;
    private float timer = 0;
    private bool occluded = false;

    void Start()
    {
        light = GetComponent<Light>();
        if (light == null)
        {
            enabled = false;
            return;
        }

        baseValue = light.intensity;
        // A random start phase keeps separate flares from all raycasting on the same frame.
        timer = Random.Range(0f, Frequency);
        mainCam = Camera.main;
    }

    void Update()
    {
        CheckForOccluders();
        UpdateIntensity();
    }

    void UpdateIntensity()
    {
        float desiredValue = occluded ? 0 : baseValue;
        // The light moves baseValue per 0.2 s, so a full fade in or out takes 0.2 s.
        light.intensity = Mathf.MoveTowards(light.intensity, desiredValue, 
            Time.deltaTime * baseValue / InterpolationTime);
    }

    void CheckForOccluders()
    {
        timer += Time.deltaTime;
        if (timer < Frequency)
            return;

        timer = 0;

        Ray ray = new Ray(transform.position, -mainCam.transform.forward);
        occluded = Physics.Raycast(ray, 200, OccludingLayers.value);
    }
}
