/*
 * Keeps a three-row grid of piece transforms, turns a column by a third of a turn or flips a row,
 * and after each move checks every piece's local rotation against a table of target angles keyed
 * by object name. Awake builds the grid from the three row lists and fills that table.
 * RotateVertically and RotateHorizontally first update the grid, then animate the affected
 * transforms by parenting them to RotationPoint for the move, then call CheckPuzzle, which calls
 * Solve on a match. IsInTransition is set for the length of each move, and Randomize chains random
 * moves one after another.
 */
using Quadanor.Core;
using Quadanor.Core.ConditionReaction;
using Quadanor.Riddlord.Inventory;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

namespace Quadanor.Riddlord.Interactions
{
	public class CylinderFocusStageTwoSolver : Singleton<CylinderFocusStageTwoSolver>
	{

		public UnityEvent OnSolved;
		public UnityEvent BlockInputReaction;
		public UnityEvent UnblockInputReaction;
		public bool IsSolved;
		public GameObject Arrows;
		public bool ArrowsState = true;
		/// <summary>
		/// Seconds left before Update hides Arrows. It counts down only while ArrowsState is true,
		/// and nothing here resets it.
		/// </summary>
		float m_arrowsTimer = 10;

		[SerializeField] bool m_isInTransition;
		/// <summary>
		/// The setter acts only when the value changes, so setting true twice raises
		/// BlockInputReaction once. True raises BlockInputReaction and false raises
		/// UnblockInputReaction.
		/// </summary>
		public bool IsInTransition
		{
			get { return m_isInTransition; }
			set
			{
				if (m_isInTransition != value)
				{
					m_isInTransition = value;
					if (value)
					{
						if (BlockInputReaction != null)
						{
							BlockInputReaction.Invoke();
						}
					}
					else
					{
						if (UnblockInputReaction != null)
						{
							UnblockInputReaction.Invoke();
						}
					}
				}
			}
		}
		public List<Transform> Triangles;
		public List<Transform> Row1;
		public List<Transform> Row2;
		public List<Transform> Row3;
		public Transform RotationPoint;
		public float RotationSpeed = 1;
		public int RandomizationSteps = 10;
		/// <summary>
		/// m_grid[row, column] is the piece currently in that logical slot. The width comes from
		/// Row1.Count, so Row2 and Row3 need at least as many entries or Awake throws.
		/// </summary>
		Transform[,] m_grid;
		public float RotationDirection;
		protected override void Awake()
		{
			m_grid = new Transform[3, Row1.Count];
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < Row1.Count; j++)
				{
					switch (i)
					{
						case 0:
							m_grid[i, j] = Row1[j];
							break;
						case 1:
							m_grid[i, j] = Row2[j];
							break;
						case 2:
							m_grid[i, j] = Row3[j];
							break;
					}
				}
			}

			// CheckPuzzle and PuzzleSolver match these keys against Transform.name, and pieces
			// whose names are missing here are never checked. Angles are compared as rotations, so
			// a reading of (270, 0, 60) matches (-90, 0, 60).
			m_correctRotations = new Dictionary<string, Vector3>();
			m_correctRotations.Add("c1_p2",			new Vector3(-90, 0, 60));
			m_correctRotations.Add("c1_p3",			new Vector3(-90, 0, -60));
			m_correctRotations.Add("c1_triangle_1", new Vector3(-90, 0, 0));

			m_correctRotations.Add("c2_p2",			new Vector3(-90, 0, 60));
			m_correctRotations.Add("c2_p3",			new Vector3(-90, 0, -60));
			m_correctRotations.Add("c2_triangle_2", new Vector3(-90, 0, 0));

			m_correctRotations.Add("c3_p2",			new Vector3(-90, 0, 60));
			m_correctRotations.Add("c3_p3",			new Vector3(-90, 0, -60));
			m_correctRotations.Add("c3_triangle_3", new Vector3(-90, 0, 0));

			m_correctRotations.Add("c4_p2",			new Vector3(-90, 0, 60));
			m_correctRotations.Add("c4_p3",			new Vector3(-90, 0, -60));
			m_correctRotations.Add("c4_triangle",	new Vector3(-90, 0, 0));
		}
		private void Update()
		{
			if (ArrowsState)
			{
				m_arrowsTimer -= Time.deltaTime;

				if (m_arrowsTimer <= 0)
				{
					Arrows.SetActive(false);
					ArrowsState = false;
				}
			}

		}
		public void Randomize()
		{
			Singleton<CoroutineHandler>.Instance.StartCoroutine(RandomizationCoroutine(RandomizationSteps));
		}
		/// <summary>
		/// Each step picks a random slot, then either turns its column or flips its row. It waits
		/// for that move to end before the next one, so shuffle moves never overlap. RotationSpeed
		/// is halved for the shuffle and set back to 1 afterwards.
		/// </summary>
		IEnumerator RandomizationCoroutine(int steps)
		{
			RotationSpeed = 0.5f;
			for (int i = 0; i < steps; i++)
			{
				int rows = m_grid.GetLength(0);
				int columns = m_grid.GetLength(1);
				Transform detailTransform = m_grid[UnityEngine.Random.Range(0, rows), UnityEngine.Random.Range(0, columns)];
				CylinderFocusStageTwoDetail detail = detailTransform.GetComponent<CylinderFocusStageTwoDetail>();
				int plane = UnityEngine.Random.Range(0, 2);
				switch (plane)
				{
					case 0:
						// Integer Random.Range(-2, 2) returns -2, -1, 0 or 1, and Mathf.Sign maps
						// these to -1, -1, 1 and 1, so each direction has even odds.
						yield return StartCoroutine(RotateVerticallyCoroutine(detail, Mathf.Sign(UnityEngine.Random.Range(-2, 2))));
						break;
					case 1:
						yield return StartCoroutine(RotateHorizontallyCoroutine(detail));
						break;

				}
			}
			RotationSpeed =1;
		}
		/// <summary>
		/// Both GetColumn and GetRow search the whole grid for detail.Transform and return -1 when
		/// it is not there.
		/// </summary>
		public int GetColumn(CylinderFocusStageTwoDetail detail)
		{
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < Row1.Count; j++)
				{
					if (m_grid[i, j] == detail.Transform)
					{
						return j;
					}
				}
			}
			return -1;
		}
		public int GetRow(CylinderFocusStageTwoDetail detail)
		{
			for (int i = 0; i < 3; i++)
			{
				for (int j = 0; j < Row1.Count; j++)
				{
					if (m_grid[i, j] == detail.Transform)
					{
						return i;
					}
				}
			}
			return -1;
		}
		public void RotateVertically(CylinderFocusStageTwoDetail detail, float direction)
		{
			StartCoroutine(RotateVerticallyCoroutine(detail, direction));
		}
		IEnumerator RotateVerticallyCoroutine(CylinderFocusStageTwoDetail detail, float direction)
		{
			IsInTransition = true;

			int column = GetColumn(detail);
			List<Transform> toRotate = new List<Transform>();
			Transform[,] shifted = (Transform[,])m_grid.Clone();
			// The pivot is reset first, so the direction is read from its resting rotation and each
			// turn is a fresh 120 degrees rather than adding to the last one.
			RotationPoint.localRotation = Quaternion.Euler(Vector3.zero);
			// The requested direction is flipped when the reset pivot faces away from world
			// forward.
			direction = Mathf.Sign(direction * Vector3.Dot(RotationPoint.forward, Vector3.forward));
			int rows = m_grid.GetLength(0);
			// shifting
			if (direction<0)
			{
				// With three rows, a negative direction gives new [0,1,2] = old [1,2,0], moving
				// each piece up one row. A positive direction gives new [0,1,2] = old [2,0,1].
				for (int i = 0; i < rows - 1; i++)
				{
					shifted[i, column] = m_grid[i + 1, column];
				}
				shifted[rows - 1, column] = m_grid[0, column];
			}
			else if (direction>0)
			{
				for (int i = 1; i < rows; i++)
				{
					shifted[i, column] = m_grid[i - 1, column];
				}
				shifted[0, column] = m_grid[rows - 1, column];
			}

			// preparations for rotation
			for (int i = 0; i < rows; i++)
			{
				toRotate.Add(m_grid[i, column]);
			}
			// The column's triangle turns with its pieces but is not in the grid. Triangles is
			// indexed by column, so it needs one entry per column.
			toRotate.Add(Triangles[column]);
			// The grid is replaced before the animation starts, so GetRow and GetColumn already
			// report the new slots while pieces are still moving.
			m_grid = shifted;
			yield return StartCoroutine(PhysicalRotationVerticalCoroutine(toRotate, direction));
			CheckPuzzle();
			IsInTransition = false;
		}
		/// <summary>
		/// Pieces are parented to RotationPoint, keeping their world pose. After the turn they go
		/// back to their recorded parents, still keeping their world pose, so the turn stays in
		/// each piece's own rotation. Because Slerp starts from the current pivot rotation, the
		/// motion eases out. It ends when lerp reaches 1, after about one second at speed 1 or two
		/// seconds at the shuffle's 0.5.
		/// </summary>
		IEnumerator PhysicalRotationVerticalCoroutine(List<Transform> transforms, float direction)
		{
			float lerp = 0;

			List<Transform> defaultParents = transforms.Select(x => x.parent).ToList();
			// 120 degrees is a third of a full turn, matching the one-row shift made in the grid.
			Quaternion targetRotation = Quaternion.Euler(0, 120 * direction, 0);
			foreach (Transform piece in transforms)
			{
				piece.SetParent(RotationPoint, true);
			}

			while (lerp != 1)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0, 1);
				RotationPoint.localRotation = Quaternion.Slerp(RotationPoint.localRotation, targetRotation, lerp);
				yield return null;
			}
			RotationPoint.localRotation = targetRotation;
			// One extra frame passes with the pivot at its final angle before the pieces are
			// unparented.
			yield return null;
			for (int i = 0; i < transforms.Count; i++)
			{
				transforms[i].SetParent(defaultParents[i], true);
			}

		}

		public void RotateHorizontally(CylinderFocusStageTwoDetail detail)
		{
			StartCoroutine(RotateHorizontallyCoroutine(detail));
		}
		/// <summary>
		/// The whole row is reversed rather than rotated. With four columns, new [0,1,2,3] = old
		/// [3,2,1,0]. Triangles are not moved here.
		/// </summary>
		public IEnumerator RotateHorizontallyCoroutine(CylinderFocusStageTwoDetail detail)
		{

			IsInTransition = true;
			int row = GetRow(detail);
			List<Transform> toRotate = new List<Transform>();
			Transform[,] shifted = (Transform[,])m_grid.Clone();
			int columns = m_grid.GetLength(1);

			// shift + reverse
			for (int i = 0; i < columns; i++)
			{
				shifted[row, i] = m_grid[row, columns - i - 1];
			}

			// preparations for rotation
			for (int i = 0; i < columns; i++)
			{
				toRotate.Add(m_grid[row, i]);
			}
			m_grid = shifted;
			yield return StartCoroutine(PhysicalRotationHorizontalCoroutine(toRotate, row));
			CheckPuzzle();
			IsInTransition = false;
		}
		IEnumerator PhysicalRotationHorizontalCoroutine(List<Transform> transforms, int row)
		{
			float lerp = 0;
			// This resets the pivot before pieces attach, so each flip starts from identity. Row 0
			// turns 180 degrees about Z, and rows 1 and 2 use Euler (180, 60, 0) and (180, -60,
			// 0).
			RotationPoint.localRotation = Quaternion.Euler(Vector3.zero);

			List<Transform> defaultParents = transforms.Select(x => x.parent).ToList();
			foreach (Transform piece in transforms)
			{
				piece.SetParent(RotationPoint, true);
			}
			Quaternion targetRotation = Quaternion.identity;
			switch (row)
			{
				case 0:
					targetRotation = Quaternion.Euler(0, 0, 180);
					break;
				case 1:
					targetRotation = Quaternion.Euler(180, 60, 0);
					break;
				case 2:
					targetRotation = Quaternion.Euler(180, -60, 0);
					break;

			}

			while (lerp != 1)
			{
				lerp = Mathf.Clamp(lerp + Time.deltaTime * RotationSpeed, 0, 1);
				RotationPoint.localRotation = Quaternion.Slerp(RotationPoint.localRotation, targetRotation, lerp);
				yield return null;
			}
			RotationPoint.localRotation = targetRotation;
			yield return null;
			for (int i = 0; i < transforms.Count; i++)
			{
				transforms[i].SetParent(defaultParents[i], true);
			}
		}
		Dictionary<string, Vector3> m_correctRotations;
		/// <summary>
		/// Triangles are checked first, then every grid piece, and the method returns at the first
		/// mismatch. Solve runs only when every listed name is within tolerance.
		/// </summary>
		void CheckPuzzle()
		{
			StringBuilder gridLog = new StringBuilder();

			foreach (Transform triangle in Triangles)
			{
				if (m_correctRotations.ContainsKey(triangle.name))
				{
					if (!EulerAnglesApproximately(triangle.localEulerAngles, m_correctRotations[triangle.name]))
					{
						return;
					}
				}
			}
			for (int i = 0; i < m_grid.GetLength(0); i++)
			{
				for (int j = 0; j < m_grid.GetLength(1); j++)
				{
					Transform piece = m_grid[i, j];
					if (m_correctRotations.ContainsKey(piece.name))
					{
						if (!EulerAnglesApproximately(piece.localEulerAngles, m_correctRotations[piece.name]))
						{
							return;
						}
					}
				}
			}
			Debug.Log(gridLog.ToString());

			Solve();
		}
		/// <summary>
		/// Sets IsSolved, resets the preview item through PreviewItemController with an argument of
		/// 1, then raises OnSolved. It can be called directly, without CheckPuzzle.
		/// </summary>
		public void Solve()
		{
			IsSolved = true;
			Singleton<PreviewItemController>.Instance.ResetItemRotationAndScale(1f);
			if (OnSolved != null)
			{
				OnSolved.Invoke();
			}
		}

		#region Tools
		/// <summary>
		/// Writes the target angles onto each grid piece where it stands, without moving pieces
		/// between slots, then runs CheckPuzzle. Triangles are left as they are, so the check
		/// passes only if they already match.
		/// </summary>
		public void PuzzleSolver()
		{
			for (int i = 0; i < m_grid.GetLength(0); i++)
			{
				for (int j = 0; j < m_grid.GetLength(1); j++)
				{
					string pieceName = m_grid[i, j].name;
					if (m_correctRotations.ContainsKey(pieceName))
					{
						m_grid[i, j].localEulerAngles = m_correctRotations[pieceName];
					}
				}
			}
			CheckPuzzle();
		}
		/// <summary>
		/// Prints piece names tab-separated, one grid row per line, with "xx_xx" for an empty slot.
		/// </summary>
		void LogGrid()
		{
			StringBuilder s = new StringBuilder();
			for (int i = 0; i < m_grid.GetLength(0); i++)
			{
				for (int j = 0; j < m_grid.GetLength(1); j++)
				{
					s.Append(m_grid[i, j] != null ? m_grid[i, j].name : "xx_xx");
					s.Append("\t");
				}
				s.Append("\n");
			}
			Debug.Log(s.ToString());
		}
		#region Utils
		/// <summary>
		/// Compares each axis after wrapping it, with a strict delta. For example, 350 against -5
		/// wraps to 350 against 355, a difference of 5.
		/// </summary>
		public bool Equals(Vector3 angleA, Vector3 angleB, float delta)
		{
			angleA = ClampVector3(angleA);
			angleB = ClampVector3(angleB);
			return Mathf.Abs(Mathf.DeltaAngle(angleA.x, angleB.x)) < delta
				&& Mathf.Abs(Mathf.DeltaAngle(angleA.y, angleB.y)) < delta
				&& Mathf.Abs(Mathf.DeltaAngle(angleA.z, angleB.z)) < delta;
		}
		public Vector3 ClampVector3(Vector3 v)
		{
			v.x = ClampVectorComponent(v.x);
			v.y = ClampVectorComponent(v.y);
			v.z = ClampVectorComponent(v.z);
			return v;
		}
		/// <summary>
		/// Adds or subtracts 360 once only, so -90 becomes 270 but -400 becomes -40. Only inputs in
		/// [-360, 720) end up in [0, 360).
		/// </summary>
		public float ClampVectorComponent(float c)
		{
			if (c < 0)
			{
				c += 360;
			}
			else if (c >= 360)
			{
				c -= 360;
			}
			return c;
		}
		public bool EulerAnglesEqual(Vector3 e1, Vector3 e2)
		{
			return QuaternionsEqual(Quaternion.Euler(e1), Quaternion.Euler(e2));
		}
		public bool EulerAnglesApproximately(Vector3 e1, Vector3 e2)
		{
			return QuaternionApproximately(Quaternion.Euler(e1), Quaternion.Euler(e2));
		}
		public bool QuaternionsEqual(Quaternion q1, Quaternion q2)
		{
			// Either an exact component match or Unity's approximate == operator counts as equal.
			return q1.Equals(q2) || q1 == q2;
		}
		/// <summary>
		/// The absolute value is used because q and -q are the same rotation. For unit quaternions
		/// the dot product is cos(θ/2), so a dot above 0.99 allows a difference of about 16
		/// degrees.
		/// </summary>
		public bool QuaternionApproximately(Quaternion q1, Quaternion q2, float range = 0.01f)
		{
			return Mathf.Abs(Quaternion.Dot(q1, q2)) > 1 - range;
		}
		#endregion
		#endregion

	}
}
