// Stand-in for Unity's plain components: Animator, renderers and materials, camera, UI image and
// canvas group, particle system, audio, and UnityEvent. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        internal float value;
    }

    /// <summary>
    /// There is no controller asset: a parameter exists once it has been set, with the type of its
    /// first setter.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, AnimatorControllerParameter> parameterMap = new Dictionary<string, AnimatorControllerParameter>();

        public float speed { get; set; } = 1;

        public AnimatorControllerParameter[] parameters => new List<AnimatorControllerParameter>(parameterMap.Values).ToArray();

        public void SetBool(string name, bool value)
        {
            Parameter(name, AnimatorControllerParameterType.Bool).value = value ? 1 : 0;
        }

        public void SetTrigger(string name)
        {
            Parameter(name, AnimatorControllerParameterType.Trigger).value = 1;
        }

        public void SetFloat(string name, float value)
        {
            Parameter(name, AnimatorControllerParameterType.Float).value = value;
        }

        public bool GetBool(string name)
        {
            return parameterMap.TryGetValue(name, out AnimatorControllerParameter parameter) && parameter.value != 0;
        }

        private AnimatorControllerParameter Parameter(string name, AnimatorControllerParameterType type)
        {
            if (!parameterMap.TryGetValue(name, out AnimatorControllerParameter parameter))
                parameterMap[name] = parameter = new AnimatorControllerParameter { name = name, type = type };
            return parameter;
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; }
        public float endWidth { get; set; }

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, points, Mathf.Min(positions.Length, points.Length));
        }

        public Vector3 GetPosition(int index)
        {
            return points[index];
        }
    }

    public class Camera : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;

            public float rateOverTime
            {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }

        private float rate = 10;

        public EmissionModule emission => new EmissionModule { system = this };
    }

    public struct ParticleCollisionEvent
    {
    }

    /// <summary>
    /// A blank, named placeholder: there are no sound files.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        private float volumeValue = 1;

        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Host side (no Unity member): the clip this source played last.
        /// </summary>
        public AudioClip lastPlayed { get; private set; }

        public void Play()
        {
            lastPlayed = clip;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
            lastPlayed = oneShot;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}
