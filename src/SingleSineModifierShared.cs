/*
 * Waves every instance's strip mesh in step from one static phasor. In each frame, the first
 * instance to run Update rebuilds the shared scratch vertices from the first instance's base
 * vertices. Every instance then assigns that buffer to its own mesh.
 */
using UnityEngine;


public class SingleSineModifierShared : MonoBehaviour
{
	private const int NUM_OF_COLUMNS = 51;
	private const int NUM_OF_ROWS = 2;

	[System.Serializable]
	public class PhasorInfo
	{
		public float phaseSpeed = 4f;
		public float amplitude = 0.1f;
		public float phaseOffset = 0.1f;
		public float freq = 5f;

		public float phase = 0f;
		public float amplitudeTaper = 0f;
		public float currentAmplitude = 0;
	}

	private Mesh _mesh;

	private static Vector3[] _originalVertices;
	private static Vector3[] _scratchVertices;
	private static float lastTimeUpdated = -1f;
	public static PhasorInfo phasor = new PhasorInfo();


	void Start()
	{
		_mesh = GetComponent<MeshFilter>().mesh;
		if (_originalVertices == null)
		{
			_originalVertices = _mesh.vertices;
			_scratchVertices = new Vector3[_originalVertices.Length];
		}
		// Every instance writes the same value, 0.1 / 25 = 0.004, so the order of Start calls does
		// not matter.
		phasor.amplitudeTaper = phasor.amplitude / (NUM_OF_COLUMNS / 2);
	}

	void Update()
	{
		// Cache this computation
		if (Time.time != lastTimeUpdated)
		{
			// Time.time is the same for all Update calls within a frame, so only the first caller
			// recomputes.
			lastTimeUpdated = Time.time;

			UpdatePhasor(phasor);

			for (int i = 0; i < NUM_OF_COLUMNS; ++i)
			{
				// Calc vertex
				for (int j = 0; j < NUM_OF_ROWS; j++)
				{
					int idx = i*NUM_OF_ROWS + j;

					Vector3 v = _originalVertices[idx];

					float m = EvaluatePhasor(phasor, i);

					v.y += m;

					_scratchVertices[idx] = v;
				}

				if (i < NUM_OF_COLUMNS / 2)
				{
					phasor.currentAmplitude += phasor.amplitudeTaper;
				}
				else
				{
					phasor.currentAmplitude -= phasor.amplitudeTaper;
				}
			}
		}

		_mesh.vertices = _scratchVertices;
	}

	void UpdatePhasor(PhasorInfo p)
	{
		p.phase += p.phaseSpeed * Time.deltaTime;
		p.currentAmplitude = 0;
	}

	float EvaluatePhasor(PhasorInfo p, int columnIndex)
	{
		return p.currentAmplitude * Mathf.Sin(p.freq * (p.phase + p.phaseOffset * (columnIndex+1)));
	}
}
