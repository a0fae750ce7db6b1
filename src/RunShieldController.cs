/*
 * Ties this particle effect to the Animator's Speed float each frame. Start-colour brightness
 * follows Speed clamped to 0–1, and the z scale follows Speed clamped to 0–2 times 1.5. Speed 0.5
 * gives half-bright particles and a z scale of 0.75.
 */
using UnityEngine;

public class RunShieldController : MonoBehaviour
{
    public Animator animator;

    private ParticleSystem.MainModule _pMain;
    private ParticleSystem.EmissionModule _pEmission;

    public bool isSpawning = true;

    private void Start()
    {
        _pMain = GetComponent<ParticleSystem>().main;
        _pEmission = GetComponent<ParticleSystem>().emission;
    }

    void OnEnable()
    {
        // Fetched here too because OnEnable runs before Start on first activation.
        _pMain = GetComponent<ParticleSystem>().main;

        _pMain.startColor = Color.white;

        transform.localScale = new Vector3(1.0f, 1.0f, 3.0f);
    }

    void Update()
    {
        _pMain.startColor = Color.white * Mathf.Clamp01(animator.GetFloat("Speed"));
        
        float scale = Mathf.Clamp(animator.GetFloat("Speed"), 0.0f, 2.0f) * 1.5f;
        transform.localScale = new Vector3(1.0f, 1.0f, scale);

        _pEmission.enabled = isSpawning;
    }
}
