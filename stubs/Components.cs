// A stand-in for Unity's built-in components, UI and TextMesh Pro, not the engine: no renderer,
// no physics, no sound. Each component only holds what the scripts set on it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color { get; set; }

        public void SetFloat(string name, float value) => floats[name] = value;
    }

    /// <summary>Each renderer has a material of its own.</summary>
    public class Renderer : Component
    {
        private Material ownMaterial;

        public Material material => ownMaterial ?? (ownMaterial = new Material());
        public Material[] materials => new[] { material };
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Play makes no sound here, unlike Unity's AudioSource.
        /// </summary>
        public void Play() { }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void Play(string stateName) { }
    }

    public enum ForceMode
    {
        Impulse,
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints { get; set; }

        /// <summary>
        /// AddForce is ignored here; in Unity it pushes the body.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { }
    }

    public class ConstantForce : Behaviour { }

    public class Canvas : Behaviour { }

    public class Camera : Behaviour { }

    public class Collision { }
}

namespace UnityEngine.Serialization
{
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        [field: SerializeField] public Color color { get; set; } = new Color(1f, 1f, 1f);
    }

    public class RawImage : Behaviour { }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        [field: UnityEngine.SerializeField] public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
