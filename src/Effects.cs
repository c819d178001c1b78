/*
 * Flies dollar particles along a quadratic Bezier curve toward a destination. GiveDollas emits ten
 * particles and starts ParticleMover. That coroutine waits half a second and records each
 * particle's start position. Each frame it then moves the particles along the curve through
 * bezierCurvePoint toward moneyParticlesDestination. When the curve parameter reaches 1, the
 * particles are killed and this GameObject is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Effects : MonoBehaviour
{
    public Canvas effectsCanvas;

    public ParticleSystem dollarParticles;

    public float particleSpeed;

    public RectTransform bezierCurvePoint;
    public RectTransform particleSpawnPoint;
    public RectTransform moneyParticlesDestination;

    public void GiveDollas()
    {
        dollarParticles.Emit(10);
        StartCoroutine(ParticleMover(dollarParticles));
    }

    public IEnumerator ParticleMover(ParticleSystem particlesToMove)
    {
        yield return new WaitForSeconds(.5f);

        // The buffer holds ten entries, matching the emit count. GetParticles returns how many it
        // filled.
        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[10];

        List<Vector3> startingPositions = new List<Vector3>();

        int numberOfParticles = particlesToMove.GetParticles(particles);
        float t = 0;

        for(int i = 0; i < numberOfParticles; i ++)
        {
            startingPositions.Add(particles[i].position);
        }

        Vector3 destination = moneyParticlesDestination.localPosition;


        while (t < 1f)
        {
            // t grows by particleSpeed per second. With particleSpeed 2 the flight takes about
            // half a second; with 0 the loop never ends.
            t += Time.deltaTime * particleSpeed;
            numberOfParticles = particlesToMove.GetParticles(particles);

            for (int i = 0; i < numberOfParticles; i++)
            {
                
                particles[i].position = GetPointInBezierCurve(startingPositions[i],
                    new Vector3(bezierCurvePoint.localPosition.x, bezierCurvePoint.localPosition.y, 0),
                     new Vector3(destination.x, destination.y, 0), t);
            }
            particlesToMove.SetParticles(particles, numberOfParticles);
            yield return null;
        }
        numberOfParticles = particlesToMove.GetParticles(particles);
        for(int i = 0; i < numberOfParticles; i ++)
        {
            // Setting remaining lifetime to zero makes the particle system remove these particles.
            particles[i].remainingLifetime = 0;
        }
        particlesToMove.SetParticles(particles, numberOfParticles);
        gameObject.SetActive(false);
    }

    public Vector3 GetPointInBezierCurve(Vector3 start, Vector3 middle, Vector3 end, float t)
    {
        // Quadratic Bezier blend: at t = 0.5 the weights are 0.25 for start, 0.5 for middle and
        // 0.25 for end.
        return (1 - t) * (1 - t) * start + 2 * t * (1 - t) * middle + t * t * end;
    }
}
