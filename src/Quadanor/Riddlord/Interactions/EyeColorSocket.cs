/*
 * Implements a socket one ray can occupy. Assigning Ray from either side fades the GlowingSphere's
 * "_TintColor" over about a second, toward the ray's material colour or toward a dim grey when
 * empty. Clicking a filled socket sends its ray home, unless the puzzle is solved or mid-move.
 */
using Quadanor.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Quadanor.Riddlord.Interactions
{
	public class EyeColorSocket : MonoBehaviour,IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField] EyeColorRay m_ray;

		/// <summary>
		/// The setter restarts the fade on every assignment, even when the value is unchanged.
		/// </summary>
		public EyeColorRay Ray 
		{
			get { return m_ray; }
			set
			{
				m_ray = value;
				Highlight(m_ray);
			}
		}
		public MeshRenderer GlowingSphere;
		public PuzzleColor Color;
		public void OnPointerClick(PointerEventData eventData)
		{
			if (Singleton<EyeColorPuzzleSolver>.Instance.IsSolved || Singleton<EyeColorPuzzleSolver>.Instance.IsRayInTransition)
			{
				return;
			}
			if(Ray!=null)
			{
				// When the ray's CurrentSocket is this socket, PlaceIntoDefault already clears Ray
				// here, so the next line clears it again and restarts the fade.
				Ray.PlaceIntoDefault();
				Ray = null;
			}
		}

		Coroutine m_glowingSphereColorCoroutineInstance;
		public void OnPointerDown(PointerEventData eventData)
		{
		}

		public void OnPointerUp(PointerEventData eventData)
		{
		}
		void Highlight(EyeColorRay ray)
		{
			Color targetColor = UnityEngine.Color.white;
			if(ray == null)
			{
				targetColor = new Color32(58, 58, 58, 198);
			}
			else
			{
				targetColor = ray.MeshRenderer.material.color;
			}
			if (m_glowingSphereColorCoroutineInstance!=null)
			{
				StopCoroutine(m_glowingSphereColorCoroutineInstance);
			}
			m_glowingSphereColorCoroutineInstance = StartCoroutine(SetGlowingSphereColor(targetColor));
		}

		/// <summary>
		/// The fade starts from the current tint, so an interrupted fade carries on from wherever
		/// it stopped.
		/// </summary>
		IEnumerator SetGlowingSphereColor(Color targetColor)
		{
			float lerp = 0;
			Color startColor = GlowingSphere.material.GetColor("_TintColor");
			while (lerp != 1)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime, 0, 1);
				GlowingSphere.material.SetColor("_TintColor", UnityEngine.Color.Lerp(startColor, targetColor, lerp));
				yield return null;
			}
			m_glowingSphereColorCoroutineInstance = null;
		}

	}
}
