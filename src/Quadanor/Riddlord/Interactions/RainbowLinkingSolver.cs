/*
 * Singleton running a ray-to-socket linking puzzle. Clicking a ray makes it SelectedRay, whose
 * setter sends any previous unsolved ray home and carries the new one to RayReanimatorPosition;
 * clicking a socket while a ray is held marks that ray solved and sends it to its own
 * CorrectLinkPosition. After each placement CheckPuzzle sets IsSolved once every ray in Rays is
 * solved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Quadanor.Core;

namespace Quadanor.Riddlord.Interactions
{
    public class RainbowLinkingSolver : Singleton<RainbowLinkingSolver>
    {
        public UnityEvent OnSolved;
        
        public bool IsSolved;

        public UnityEvent OnRaySelected;
        public UnityEvent OnSocketSelected;
        
        public Transform RayReanimatorPosition;
        
        /// <summary>
        /// The current selected ray
        /// </summary>
        public RainbowRay SelectedRay
        {
            get
            {
                return m_selectedRay;
            }
            set
            {
                if (m_selectedRay != null)
                {
                    m_selectedRay.CorrectLinkCollider.enabled = false;
                    
                    //Move lost ray to default position
                    Debug.Log(m_selectedRay.name);
                    // A solved ray keeps its main collider off here, so once placed it can no
                    // longer be clicked and selected again.
                    if (m_selectedRay.Solved == false)
                    {
                        Debug.Log("MoveToDefaultPosition");
                        m_selectedRay.Collider.enabled = true;
                        m_selectedRay.MoveToDefaultPosition();
                    }
                }

                m_selectedRay = value;

                if (m_selectedRay != null)
                {
                    // While selected, the ray's own collider is off so it cannot be clicked again,
                    // and its CorrectLinkCollider is enabled only for as long as it stays
                    // selected.
                    m_selectedRay.Collider.enabled = false;         
                    m_selectedRay.CorrectLinkCollider.enabled = true;
                    
                    // Move to new selected ray
                    m_selectedRay.MoveToReanimatorPosition();

                    if (OnRaySelected != null)
                    {
                        OnRaySelected.Invoke();
                    }
                }
            }
        }
                
        public List<RainbowRay> Rays;
        
        public UnityEvent PlaySoundOnClickOnRay;
        public UnityEvent PlaySoundOnClickOnSocket;
    
        [SerializeField]
        private RainbowRay m_selectedRay;

        private void OnEnable()
        {
            m_instance = this;
        }
        
        public void ActivateRays()
        {
            foreach (var ray in Rays)
            {                
                ray.Transform.gameObject.SetActive(true);
            }
        }
        
        public void OnRayClick(RainbowRay ray)
        {
            if (IsSolved == true)
            {
                return;
            }
            
            // Clicking the held ray again does nothing, so it is not sent home and back.
            if (SelectedRay == ray)
            {
                return;
            }
            
            if (PlaySoundOnClickOnRay != null)
            {
                PlaySoundOnClickOnRay.Invoke();
            }
            
            SelectedRay = ray;
        }

        public void OnSocketClick(RainbowSocket socket)
        {
            // The clicked socket is not consulted: any socket accepts the held ray, which always
            // goes to its own CorrectLinkPosition.
            if (SelectedRay != null)
            {
                // Solved must be set before SelectedRay is cleared; otherwise the setter would
                // re-enable the ray's collider and send it back to its default position.
                SelectedRay.Solved = true;
                SelectedRay.MoveToSocketPosition();
                SelectedRay = null;
                
                if (PlaySoundOnClickOnSocket != null)
                {
                    PlaySoundOnClickOnSocket.Invoke();
                }
                
                if (OnSocketSelected != null)
                {
                    OnSocketSelected.Invoke();
                }
                
                CheckPuzzle();
            }
            
        }
        
        public void ReturnSelectedRay()
        {            
            Debug.Log("ReturnSelectedRay");
            if (SelectedRay != null)
            {
                Debug.Log("SelectedRay = null");
                // Clearing through the setter sends an unsolved held ray back to its default
                // position.
                SelectedRay = null;             
            }
        }
        
        /// <summary>
        /// Only moves every ray to its socket; Solved flags, IsSolved and OnSolved are left
        /// unchanged.
        /// </summary>
        public void FastSolve()
        {
            foreach (var ray in Rays)
            {
                ray.MoveToSocketPosition();
            }
        }
        
        public void CheckPuzzle()
        {
            // An empty Rays list passes this loop, so the puzzle counts as solved at once.
            foreach (var ray in Rays)
            {
                if (ray.Solved == false)
                {
                    return;
                }
            }

            IsSolved = true;
            
            if (OnSolved != null)
            {
                OnSolved.Invoke();
            }
        }
    }
}
