/*
 * Raises EventSave only if no save exists under the active scene's name, so listeners wired in the
 * inspector create that scene's first save once.
 */
using Quadanor.Core.Saver;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


public class FirstSaveScene : MonoBehaviour
{

    public UnityEvent EventSave; 

    // Use this for initialization
    void Start()
    {

    }

    public void CreateFirstSave() {

        if (!Saver.ifSaved(SceneManager.GetActiveScene().name))
        {
            EventSave.Invoke();
        }    
    }
}
