// Stand-in for the Unity engine's rendering, physics, camera and audio components (UnityEngine). Nothing is drawn:
// the components hold what the game's scripts set and read. Audio is a device: a clip played prints a line.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color;

        public Material(Color color) => this.color = color;

        public Material(Material source) : this(source.color) => name = source.name;

        public void SetFloat(string propertyName, float value) { }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class MeshRenderer : Component
    {
        private bool ownMaterials;
        public Material[] sharedMaterials = new Material[0];
        public Rendering.ShadowCastingMode shadowCastingMode;
        public bool receiveShadows;

        // The renderer's own copies of its shared materials, made on first use.
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray();
                    ownMaterials = true;
                }
                return sharedMaterials;
            }
        }

        internal override Component CloneFor(GameObject owner)
        {
            var copy = (MeshRenderer)base.CloneFor(owner);
            copy.ownMaterials = false;
            return copy;
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 size;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.behaviours.OfType<Camera>().FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy);
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = loop;
            Console.WriteLine("[audio] plays " + clip.name + (loop ? " (looping)" : ""));
        }

        public void Stop()
        {
            if (isPlaying) Console.WriteLine("[audio] stops " + clip.name);
            isPlaying = false;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
