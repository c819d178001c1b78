// Stand-in for Unity's built-in components (engine not available here): Animator, ParticleSystem, Canvas,
// CanvasGroup, Camera, Renderer, SpriteRenderer, Collider2D, BoxCollider2D and Physics2D. Nothing is drawn
// or simulated: they keep the state they are given. Physics2D.Raycast hits the newest active, enabled
// BoxCollider2D whose box (around its position, no scale) holds the ray's origin.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string lastPlayedState { get; private set; }
        public string lastTrigger { get; private set; }

        /// <summary>
        /// This stub plays nothing. It only records the state name, and the layer and
        /// normalizedTime arguments are ignored. Unity's Animator actually switches to and plays
        /// that state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { lastPlayedState = stateName; }
        public void SetTrigger(string name) { lastTrigger = name; }
        public void StopPlayback() { }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
        }

        readonly List<Particle> particles = new List<Particle>();

        public bool enableEmission { get; set; } = true;
        public int maxParticles { get; set; } = 1000;

        public void Emit(int count)
        {
            // Emitted particles never move, age or die here, because nothing simulates them. In
            // Unity the particle system updates their position and lifetime each frame.
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle { remainingLifetime = 5 });
        }

        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
        {
            if (particles.Count < maxParticles) particles.Add(new Particle { position = position, remainingLifetime = lifetime });
        }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, n);
            return n;
        }

        // Particles whose remaining lifetime is 0 or less are gone.
        public void SetParticles(Particle[] particles, int size)
        {
            this.particles.Clear();
            for (int i = 0; i < size; i++)
                if (particles[i].remainingLifetime > 0) this.particles.Add(particles[i]);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        static Camera s_Main;

        /// <summary>
        /// In Unity, main is the enabled camera tagged MainCamera, or null if there is none. In
        /// this stub it is a bare Camera that is created on first use and has no GameObject, so its
        /// gameObject is null.
        /// </summary>
        public static Camera main { get { return s_Main ?? (s_Main = new Camera()); } }

        // The screen point itself, looking into the screen.
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, new Vector3(0, 0, 1)); }
    }

    public class Renderer : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// The direction argument is ignored in this stub: only colliders whose box holds the
        /// origin are hit. Unity casts the ray along the direction and reports the first collider
        /// it meets.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            for (int i = Engine.objects.Count - 1; i >= 0; i--)
            {
                GameObject go = Engine.objects[i];
                if (go.destroyed || !go.activeInHierarchy) continue;
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled) continue;
                Vector3 p = go.transform.position;
                if (System.Math.Abs(origin.x - p.x) <= box.size.x / 2 && System.Math.Abs(origin.y - p.y) <= box.size.y / 2)
                    return new RaycastHit2D { collider = box, point = origin };
            }
            return new RaycastHit2D();
        }
    }
}
