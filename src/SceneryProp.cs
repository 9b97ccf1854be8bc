/*
 * Pooled background prop that randomizes its look on each spawn and measures its horizontal extent
 * for the scenery generator. OnSpawnMsg resets the prop to its prefab position, then sets the
 * aspect scale times random x and y factors and a random z rotation. Next it takes the smallest
 * and largest corner x over all child UITextures as MinX and MaxX, and only then adds yOffset.
 * Subclasses call the base first and then shift y.
 */
using UnityEngine;

[RequireComponent(typeof(PoolObject))]
public class SceneryProp : MonoBehaviour {
	
	/// <summary>
	/// Degrees around z; equal bounds, such as the default 0 and 0, give a fixed rotation.
	/// </summary>
	public float minRotation = 0;
	public float maxRotation = 0;
	public float yOffset = 0;
	
	/// <summary>
	/// Multipliers on top of AspectRatioFixer.ScaleChange; 1 and 1 leave the scale as it is.
	/// </summary>
	public float minXScale = 1;
	public float maxXScale = 1;
	
	public float minYScale = 1;
	public float maxYScale = 1;
	
	private Vector3 _originalScale;
	private Vector3 _originalPosition;
	
	protected Transform _transform;
	
	private float _minX;
	private float _maxX;
	private PoolObject _poolObject;
	
	public float MinX { get { return _minX; } }
	public float MaxX { get { return _maxX; } }
	
	protected virtual void Awake()
	{
		_transform = transform;
		_originalScale = _transform.localScale;
		_originalPosition = _transform.localPosition;
		_poolObject = GetComponent<PoolObject>();
	}
	
	protected virtual void OnSpawnMsg()
	{
		Vector3 newScale = _originalScale;
		newScale *= AspectRatioFixer.ScaleChange;
		newScale.x *= UnityEngine.Random.Range(minXScale, maxXScale);
		newScale.y *= UnityEngine.Random.Range(minYScale, maxYScale);
		_transform.localScale = newScale;
		_transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(minRotation, maxRotation)));
		_transform.localPosition = _originalPosition; // needs to reset to original position first to calculate the bounds
		AVDebug.Assert((_originalPosition.x == 0 && _originalPosition.y == 0), "Prefab position of Scenery is not at x/y 0,0 - " + name);
		
		UITexture[] textures = GetComponentsInChildren<UITexture>();
		AVDebug.Assert(textures != null && textures.Length > 0, "There must be UITextures in ScenerProp " + name);
		
		// Start from the extremes so that the first corner sets both bounds.
		_minX = float.MaxValue;
		_maxX = float.MinValue;
		
		foreach (UITexture texture in textures) 
		{
			Vector3[] corners = NGUIMath.CalculateWidgetCorners(texture);
			
			foreach (Vector3 corner in corners) 
			{
				if (corner.x < _minX)
				{
					_minX = corner.x;
				}
				
				if (corner.x > _maxX)
				{
					_maxX = corner.x;
				}
			}
		}
		
		// Applied after measuring, so yOffset does not affect the x bounds.
		_transform.localPosition += new Vector3(0, yOffset);
	}
	
	public void Despawn()
	{
		_poolObject.Despawn();
	}
}
