// Stand-in for Unity 4's UnityEngine (the engine): the built-in components, plain, only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Material
    {
        public Color color = Color.white;
        public readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public Material sharedMaterial { get { return material; } set { material = value; } }
        /// <summary>
        /// Only the enabled flag and the object's active state count here, unlike Unity, where the
        /// renderer must be seen by a camera.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        internal override void OnCloned() { material = new Material { color = material.color }; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public class Projector : Behaviour
    {
        public float aspectRatio = 1f;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f, volume = 1f, pan, minDistance = 1f, maxDistance = 500f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Playing only sets a flag that stays true until Stop, whereas Unity's isPlaying turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Follows the play flag only, unlike Unity, where the system stays alive while its
        /// particles remain.
        /// </summary>
        public bool IsAlive() { return isPlaying; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 force;
        /// <summary>
        /// The force mode is ignored and the force is only added to a field, so the body never
        /// moves. AddForceAtPosition also ignores its position.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode) { force = force + f; }
        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode) { force = force + f; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit { point = ray.origin, collider = this };
            Vector3 d = ray.origin - transform.position;
            // The ray's direction and the distance are ignored. Only the origin's x and y are
            // tested against a box of size around the transform. For example, a size of (2, 2, 2)
            // hits when both offsets are at most 1.
            return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.y) <= size.y / 2;
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller;
        public GameObject gameObject;
        public Vector3 normal, point, moveDirection;
        public Rigidbody rigidbody { get { return gameObject ? gameObject.rigidbody : null; } }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collision(GameObject gameObject) { this.gameObject = gameObject; }
        public Transform transform { get { return gameObject.transform; } }
    }

    // Moves its transform; the floor is y = 0. Walls and ramps are sent by the host through Collide.
    public class CharacterController : Collider
    {
        public float slopeLimit = 45f;
        public float height = 2f;
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0f;
            if (isGrounded)
                p.y = 0f;
            transform.position = p;
            if (isGrounded)
                Collide(null, Vector3.up, motion);
        }

        public void Collide(GameObject other, Vector3 normal, Vector3 motion)
        {
            gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { controller = this, gameObject = other, normal = normal, point = transform.position, moveDirection = motion });
        }
    }

    public class AnimationState
    {
        public string name;
        public float time, speed = 1f, length = 1f, weight;
    }

    // One state per clip name, made on first use, 1 s long (the art is missing).
    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private AnimationState playing;
        private string queued;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s))
                    states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        /// <summary>
        /// Always gives true, even for a name with no clip. A missing name gets a fresh 1 s state,
        /// unlike Unity, which returns false.
        /// </summary>
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            playing = this[name];
            playing.weight = 1f;
            return true;
        }

        /// <summary>
        /// The fade length is ignored and the clip starts at once. Blend below likewise sets its
        /// weight straight away.
        /// </summary>
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public bool IsPlaying(string name) { return playing != null && playing.name == name; }
        public void Rewind(string name) { this[name].time = 0f; }
        public void Blend(string name, float targetWeight, float fadeLength) { this[name].weight = targetWeight; }
        public void PlayQueued(string name) { queued = name; }

        internal void Advance(float deltaTime)
        {
            if (playing == null)
                return;
            playing.time = Mathf.Clamp(playing.time + deltaTime * playing.speed, 0f, playing.length);
            if (queued != null && (playing.time == playing.length || playing.time == 0f))
            {
                Play(queued);
                queued = null;
            }
        }

        internal override void OnCloned()
        {
            states = states.Values.ToDictionary(s => s.name, s => new AnimationState { name = s.name, time = s.time, speed = s.speed, length = s.length, weight = s.weight });
            playing = playing == null ? null : states[playing.name];
        }
    }

    // One plain mapping: 100 pixels a world unit, the camera's position at the centre of its view.
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public static Camera current;
        public static Camera main { get { return Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
        public float pixelWidth { get { return rect.width * Screen.width; } }
        public float pixelHeight { get { return rect.height * Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2) / 100f, c.y + (p.y - pixelHeight / 2) / 100f, c.z + p.z);
        }

        /// <summary>
        /// The ray always points along +z, whatever way the camera is turned.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0f, 0f, 1f)); }
    }
}
