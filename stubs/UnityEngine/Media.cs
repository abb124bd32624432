// Stand-in for the Unity engine (not Unity's code): placeholder sprites, sound and animation, and
// the UI's texts, images and buttons, with only the members that the scripts and the example call.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A blank placeholder known by its name.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Prints the name of each clip it plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    /// <summary>
    /// Plays one placeholder clip from the moment its object becomes active: when clipLength
    /// scaled seconds have passed, the method named clipEvent runs on the object's behaviours.
    /// </summary>
    public class Animator : Behaviour
    {
        public float clipLength;
        public string clipEvent;
        private float time = -1;

        internal void Step(bool active, float deltaTime)
        {
            float before = Math.Max(time, 0);
            time = active ? before + deltaTime : -1;
            if (active && clipEvent != null && before < clipLength && time >= clipLength)
                Host.SendAll(gameObject, clipEvent);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// A press on a disabled button does nothing.
        /// </summary>
        public void Press()
        {
            if (enabled)
                onClick.Invoke();
        }
    }
}
