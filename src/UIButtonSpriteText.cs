using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Sprite Text")]
public class UIButtonSpriteText : MonoBehaviour {
	/// <summary>
	/// Sprite used on the button when it's in 'down' or 'pressed' state.
	/// </summary>
	public string clicked = "Clicked";

	/// <summary>
	/// Sprite used on the button when it's in 'hover' (mouse only) state.
	/// </summary>
	public string hover = "Hover";

	/// <summary>
	/// Sprite used on the button when it's disabled and doesn't react to input.
	/// </summary>
	public string disabled = "Disabled";

	public UISprite sprite;

	public UILabel label;

	public Color colorNormal;

	public Color colorHover;

	public Color colorClicked;

	public Color colorDisabled;

	protected string mSprite;

	protected bool mStarted;

	protected bool mHighlighted;

	/// <summary>
	/// Sprite used on the button in its normal state.
	/// </summary>
	public string normal {
		get {
			if(!mStarted) {
				Init();
			}

			return mSprite;
		}
		set {
			mSprite = value;
		}
	}

	/// <summary>
	/// Whether the collider is currently active.
	/// </summary>
	public bool isEnabled {
		// The enabled state is the collider's enabled flag; with no collider the button counts as
		// disabled.
		get {
			Collider col = collider;
			return col && col.enabled;
		}
		set {
			Collider col = collider;
			// Without a collider, setting this does nothing.
			if(!col) {
				return;
			}

			// The look is refreshed only when the flag actually changes.
			if(col.enabled != value) {
				col.enabled = value;
				UpdateColor(value);
			}
		}
	}

	void Start() {
		if(!mStarted) {
			Init();
			mStarted = true;
		}
	}

	protected virtual void OnEnable() {
		if(isEnabled) {
			// On re-enable, a button that was highlighted takes its hover look again only if the
			// pointer is still over it.
			if(mStarted && mHighlighted) {
				OnHover(UICamera.IsHighlighted(gameObject));
			}
		} else {
			UpdateColor(false);
		}
	}

	void OnDisable() {
	}

	/// <summary>
	/// Captures the current sprite name as the normal sprite. With no UISprite found, the component
	/// disables itself.
	/// </summary>
	protected void Init() {
		if(sprite == null) {
			sprite = GetComponentInChildren<UISprite>();
		}

		if(sprite != null) {
			mSprite = sprite.spriteName;
		} else {
			enabled = false;
		}

		// Applies the disabled look at once if the collider is off.
		OnEnable();
	}

	public virtual void OnPress(bool isPressed) {
		if(enabled && isEnabled) {
			if(!mStarted) {
				Start();
			}

			// On release the button goes back to hover if still highlighted, otherwise to the
			// normal sprite.
			sprite.spriteName = isPressed ? clicked : (UICamera.IsHighlighted(gameObject) ? hover : mSprite);
			label.effectColor = isPressed ? colorClicked : (UICamera.IsHighlighted(gameObject) ? colorHover : colorNormal);
		}
	}

	public virtual void OnHover(bool isOver) {
		if(enabled && isEnabled) {
			if(!mStarted) {
				Start();
			}

			sprite.spriteName = isOver ? hover : mSprite;
			label.effectColor = isOver ? colorHover : colorNormal;
			mHighlighted = isOver;
		}
	}

	public void UpdateColor(bool shouldBeEnabled) {
		if(sprite) {
			// mStarted is set before Init because Init calls OnEnable, which can call back here;
			// setting it first stops that loop.
			if(!mStarted) {
				mStarted = true;
				Init();
			}

			sprite.spriteName = shouldBeEnabled ? normal : disabled;
			label.effectColor = shouldBeEnabled ? colorNormal : colorDisabled;
		}
	}
}
