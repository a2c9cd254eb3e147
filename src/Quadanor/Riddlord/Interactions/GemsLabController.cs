/*
 * Checks taps on a chain of gems in order. A tap is accepted only on an Istrue gem whose next or
 * backward link is the last accepted gem; it lights that gem, and once every gem in gems is lit
 * OnSolved fires. Any other tap, including a second tap on a lit gem, turns all gems off and
 * relights both end markers.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Quadanor.Riddlord.Camera;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class GemsLabController : Singleton<GemsLabController>
    {        
        public UnityEvent OnSolved;//ивент решения
        public List<GemsController> gems;
        /// <summary>
        /// Last accepted gem; null means none has been accepted since the last reset.
        /// </summary>
        private GemsController lastGem;
        public MeshRenderer startGems;
        public MeshRenderer endGems;
        public CameraOrbitCenter orbitCentre;
        // Use this for initialization
        void Start()
        {
            SetFirstGems();
        }

        public void ResetGems()
        {

            for (int i = 0; i < gems.Count; i++)
            {
                gems[i].StateOnTap = false;
                gems[i].SetEmmision(false);
            }

            lastGem = null;
            SetFirstGems();
        }
        
        public void CheckGems()//проверка драгов
        {
            // A gem that is never accepted, such as one with Istrue false, keeps this from
            // passing, so gems should hold only path gems.
            foreach (GemsController gem in gems)
            {
                if (!gem.StateOnTap)
                {
                    return;
                }
            }
            if (OnSolved != null)
                OnSolved.Invoke();//ивент решения
        }
        
        public void ChangeStateOfGems(GemsController gem) //смена сосотояние драгов
        {
            // On the first tap the opposite end marker goes dark; the link check below takes only
            // an end gem then (its outward link is empty).
            if (lastGem == null)
            {
                if (gem.gameObject == startGems.gameObject)
                {
                    endGems.material.DisableKeyword("_EMISSION");
                }
                else
                {
                    startGems.material.DisableKeyword("_EMISSION");
                }
            }

            if (gem.Istrue)
            {               
                // Toggling means a lit gem tapped again turns off, which resets everything below.
                gem.StateOnTap = !gem.StateOnTap;
                if (gem.StateOnTap)
                {
                    // Checking both links lets the path be walked from either end.
                    if (lastGem == gem.next || gem.backward == lastGem)
                    {                      
                        lastGem = gem;
                        gem.SetEmmision(true);
                        CheckGems();
                    }
                    else
                    {
                        ResetGems();
                    }
                }
                else
                {
                    ResetGems();
                }
            }
            else
            {
                ResetGems();
            }
        }
        public void ClearAllData()
        {
            // Destroys BoxCollider components on this object and its children, then this
            // controller component.
            foreach (var item in GetComponentsInChildren<Transform>())
            {
                Destroy(item.GetComponent<BoxCollider>());
            }
            Destroy(this);
        }
        void SetFirstGems()
        {
            startGems.material.EnableKeyword("_EMISSION");
            endGems.material.EnableKeyword("_EMISSION");
        }
    }
}
