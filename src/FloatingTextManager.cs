using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts that rise from where they are shown and disappear once their duration has passed, in
/// scaled time.
/// </summary>
public class FloatingTextManager : MonoBehaviour
{
	// Rise in pixels and seconds on screen for texts shown at a world position
	public float positionTextRise = 30f;
	public float positionTextDuration = 1.5f;

	private class FloatingText
	{
		public Rect rect;
		public string text;
		public GUIStyle style;
		public float rise;
		public float duration;
		public float startTime;
		public Color shadow;
	}

	private List<FloatingText> texts = new List<FloatingText>();
	private UISettings uiSettings;

	public void Init()
	{
		uiSettings = UISettings.Instance;
		texts.Clear();
	}

	public void AddFloatingText(Rect rect, string text, GUIStyle style, float rise, float duration)
	{
		AddFloatingText(rect, text, style, rise, duration, uiSettings.shadowColor);
	}

	public void AddFloatingText(Rect rect, string text, GUIStyle style, float rise, float duration, Color shadow)
	{
		texts.Add(new FloatingText { rect = rect, text = text, style = style, rise = rise, duration = duration, startTime = Time.time, shadow = shadow });
	}

	/// <summary>
	/// Centres the text over the screen point of a world position.
	/// </summary>
	public void displayTextAtPosition(Vector3 worldPos, string text, GUIStyle style, Color shadow)
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		float width = style.CalcSize(new GUIContent(text)).x;
		AddFloatingText(new Rect(screenPos.x - width / 2f, Screen.height - screenPos.y - style.fontSize, width, style.fontSize),
		                text, style, positionTextRise, positionTextDuration, shadow);
	}

	public void Draw()
	{
		texts.RemoveAll(t => Time.time - t.startTime > t.duration);
		foreach (FloatingText t in texts)
		{
			float risen = t.rise * (Time.time - t.startTime) / t.duration;
			uiSettings.labelWithShadow(new Rect(t.rect.x, t.rect.y - risen, t.rect.width, t.rect.height), t.text, t.style, t.shadow);
		}
	}
}
