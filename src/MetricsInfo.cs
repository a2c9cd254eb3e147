/*
 * Draws a debug overlay through Unity's immediate-mode GUI: a smoothed frame-time and FPS label
 * and a label showing DevText. Update feeds a running frame-time average, and OnGUI sizes each
 * label's font from the screen height taken in Start and places the label in a strip picked by its
 * anchor.
 */
using System;
using UnityEngine;

public class MetricsInfo : MonoBehaviour
{
	public Font Font;
	public bool ShowFPS = true;
	public bool ShowPlaytime = true;
	public int FontSize = 8;
	public string DevText = "DEV: 1.** (*)";
	public Color FontColor = Color.white;

	public TextAnchor AnchorFPS = TextAnchor.LowerRight;
	public TextAnchor AnchorTime = TextAnchor.LowerLeft;

	float deltaTime = 0.0f;
	/// <summary>
	/// Read once in Start, so the labels do not follow later resolution changes.
	/// </summary>
	Vector2 screenSize;

	void Start()
	{
		screenSize.x = Screen.width;
		screenSize.y = Screen.height;
	}

	void Update()
	{
		// Moves the average 10% toward the latest frame, e.g. 0.016 + (0.026 - 0.016) * 0.1 =
		// 0.017 s; because it starts at zero, the first readings overstate FPS.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		if(ShowFPS)
		{
			ShowFpsGUI();
		}
		if(ShowPlaytime)
		{
			ShowTimeGUI();
		}
	}

	private void ShowFpsGUI()
	{
		GUIStyle labelStyle = new GUIStyle();
		labelStyle.alignment = AnchorFPS;
		// Integer math, so the size is rounded down: 1080 * 8 / 100 gives 86.
		labelStyle.fontSize = (int)screenSize.y * FontSize / 100;

		labelStyle.normal.textColor = FontColor;
		labelStyle.font = Font;

		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;

		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		
		GUI.Label(GetRect(AnchorFPS), text, labelStyle);
	}

	private void ShowTimeGUI()
	{
		GUIStyle labelStyle = new GUIStyle();
		labelStyle.alignment = AnchorTime;
		labelStyle.fontSize = (int)screenSize.y * FontSize / 100;

		labelStyle.normal.textColor = FontColor;
		labelStyle.font = Font;

		TimeSpan t = TimeSpan.FromSeconds(Time.time);
		string text = DevText;

		GUI.Label(GetRect(AnchorTime), text, labelStyle);
	}

	private Rect GetRect(TextAnchor anchor)
	{
		switch(anchor)
		{
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
				return new Rect(0, 0, screenSize.x, screenSize.y * 2.0f / 100);
			case TextAnchor.MiddleLeft:
			case TextAnchor.MiddleCenter:
			case TextAnchor.MiddleRight:
				return new Rect(0, screenSize.y/2, screenSize.x, screenSize.y * 2.0f / 100);
			case TextAnchor.LowerLeft:
			case TextAnchor.LowerCenter:
			case TextAnchor.LowerRight:
			default:
				// The bottom strip is 2% of screen height: on 1080 pixels it starts at 1058.4 and
				// is 21.6 tall.
				float coef = screenSize.y * 2.0f / 100;
				return new Rect(0, screenSize.y - coef, screenSize.x, coef);
		}
	}
}
