// Stand-in for Unity's UI, EventSystems, Events and SceneManagement modules and for FMOD's StudioEventEmitter:
// not the real ones. The emitter makes no sound; it keeps whether it plays and its parameters.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        /// <summary>
        /// Invokes onClick on every call; Unity's Button first checks that it is active and
        /// interactable and that the left button was used.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction appels;
        public void AddListener(UnityAction call) => appels += call;
        public void Invoke() => appels?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Moteur.sceneDemandee = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Array.IndexOf(Moteur.scenes, sceneName));
        public static Scene GetActiveScene() => new Scene { buildIndex = Moteur.sceneActive, name = Moteur.scenes[Moteur.sceneActive] };
    }
}

namespace FMODUnity
{
    public class StudioEventEmitter : MonoBehaviour
    {
        private bool joue;
        public Dictionary<string, float> parametres = new Dictionary<string, float>();

        public void Play() => joue = true;
        public void Stop() => joue = false;
        public bool IsPlaying() => joue;
        public void SetParameter(string name, float value) => parametres[name] = value;
    }
}
