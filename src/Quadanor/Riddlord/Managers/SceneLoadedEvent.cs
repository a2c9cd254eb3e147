/*
 * A serializable UnityEvent that carries a TransitionManager scene value, so it can be set up in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Riddlord.Managers;

namespace Quadanor.Riddlord.Managers
{
    [System.Serializable]
    public class SceneLoadedEvent : UnityEvent<TransitionManager.Scenes>
    {
    }
}
