using UnityEngine;

[RequireComponent(typeof(PoolObject))]
public class TextAnnouncement : MonoBehaviour 
{
	public float introTime = 0.5f;
	public float stayTime = 0.5f;
	public float outroTime = 0.25f;
	public float upSpeed = 5;
	
	private PoolObject _poolObject;
	private UILabel _label;
	private Vector3 _originalScale;
	public float spinColorSpeed = 0;
	public Color startSpinColor = Color.red;
	private HSBColor hsbColor;
	
	// Use this for initialization
	void Awake () 
	{
		_originalScale = transform.localScale;
		_poolObject = GetComponent<PoolObject>();
		_label = GetComponentInChildren<UILabel>();
		
		iTween.Init(gameObject);
	}
	
	void Update () 
	{
		// Rises upSpeed units per second.
		transform.localPosition += new Vector3(0, upSpeed * Time.deltaTime, 0);
		_label.MarkAsChangedLite(); // because we scale a tween it might not update this automatically
	}
	
	public void SetText(string text)
	{
		// Pooled reuse may leave old tweens running, so they are stopped first.
		iTween.Stop(gameObject);
		
		_label.text = text;
	
		Vector3 shrunkScale = _originalScale * 0.01f; // set from so as to not have a pop visual and fixes the target scale to not wiggle
		transform.localScale = shrunkScale;	

		// Grows over introTime, then after intro plus stay shrinks back to 1% and despawns; the
		// defaults give 1.25 s.
		MyTween.ScaleTo(this, _originalScale, introTime, 0, MyTween.Ease.easeOutBack);
		MyTween.ScaleTo(this, shrunkScale, outroTime, introTime + stayTime, MyTween.Ease.easeInBack, delegate() 
		{
			_poolObject.Despawn();
		});
	
		if (spinColorSpeed != 0)
		{
			hsbColor = new HSBColor(startSpinColor);
			
			// Hue runs from 0 to spinColorSpeed over the whole life; the % 1 wraps it, so a speed
			// of 2 cycles twice.
			MyTween.ValueTo(this, 0, 1 * spinColorSpeed, introTime + stayTime + outroTime, delegate(float hue) 
			{
				hsbColor.h = hue % 1.0f;
				_label.color = hsbColor.ToColor();
			});
		}
	}
}
