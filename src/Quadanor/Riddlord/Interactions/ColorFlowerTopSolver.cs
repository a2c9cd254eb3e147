/*
 * Tracks a single selected top piece and places it when a spot is clicked. Clicking a piece
 * selects it, and clicking the same piece again clears the selection. OnPlacedElementClick sends
 * the selected piece to its spot. Each finished move calls CheckPuzzle, which marks the puzzle
 * solved once every piece in Elements is placed.
 */
using System.Collections.Generic;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
	public class ColorFlowerTopSolver : Singleton<ColorFlowerTopSolver>
	{
		public bool IsSolved;
		public UnityEvent OnSolved;

		public List<ColorFlowerTopElement> Elements;

		public ColorFlowerTopElement SelectedElement
		{
			get
			{
				return m_selectedElement;
			}
			set
			{
				// Switching pieces deselects the old one before selecting the new one. Assigning
				// the current piece again clears the selection.
				if (m_selectedElement != value)
				{
					if (m_selectedElement != null)
					{
						m_selectedElement.IsSelected = false;
					}

					m_selectedElement = value;

					
					if (m_selectedElement != null)
					{
						m_selectedElement.IsSelected = true;
					}
				}
				else
				{
					m_selectedElement.IsSelected = false;
					m_selectedElement = null;
				}
			}
		}

		public UnityEvent PlayMoveSound;
		public UnityEvent PlayPlaceSound;
		public UnityEvent PlayOnClickSound;

		[SerializeField] private ColorFlowerTopElement m_selectedElement;

		public void OnElementClick(ColorFlowerTopElement element)
		{
			if (IsSolved)
			{
				return;
			}

			if(PlayOnClickSound != null)
			{
				PlayOnClickSound.Invoke();
			}

			SelectedElement = element;
		}
		public void OnPlacedElementClick(GameObject placedGameObject)
		{
			if (IsSolved)
			{
				return;
			}

			if (SelectedElement != null)
			{
				// Place starts the move before the selection is cleared; clearing then deselects
				// the piece, so it shrinks back while it moves.
				PlayAllSounds();				
				SelectedElement.Place();
				SelectedElement = null;
			}
		}
		public void CheckPuzzle()
		{
			if (IsSolved)
			{
				return;
			}

			// An empty Elements list counts as all placed.
			foreach (ColorFlowerTopElement element in Elements)
			{
				if (!element.IsPlaced)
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

		private void PlayAllSounds()
		{
			if (PlayMoveSound != null)
			{
				PlayMoveSound.Invoke();
			}

			if (PlayPlaceSound != null)
			{
				PlayPlaceSound.Invoke();
			}
		}
	}
}
